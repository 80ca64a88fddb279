/*
 * A motorized part type that adds no members of its own to MotorizedPart.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class Spinner : MotorizedPart
    {
    }
}
