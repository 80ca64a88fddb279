/*
 * Exposes an inspector-editable list of FaceExpression values on a component. It holds no logic.
 */
using UnityEngine;
using System.Collections.Generic;

using Robots.Core;
using Robots.Robot;


namespace Robots.ChooseParts
{
  public class FaceExpressionList : MonoBehaviour
  {
    [SerializeField]
    public List<FaceExpression> FaceExpressions;
  }
}
