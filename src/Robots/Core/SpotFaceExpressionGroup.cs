/*
 * Inspector data that ties a SpotType to a set of face expressions, or to all of them when
 * IncludeAllFaceExpressions is set, in which case the explicit list is shown disabled.
 */
using System;
using UnityEngine;

using TalveLio;
using Robots.Robot;


namespace Robots.Core
{
	public class SpotFaceExpressionGroup : MonoBehaviour
	{
		
		#region Member Data
		
		[SerializeField] public SpotType SpotType = default(SpotType);
		
		[SerializeField] public bool IncludeAllFaceExpressions;
		
		[Disable( typeof( SpotFaceExpressionGroup ), "IsIncludeAllFaceExpressions", true )]
		[SerializeField] public FaceExpressionType[] FaceExpressionTypes = new FaceExpressionType[] { };
		
		#endregion
		

		#region Default Callbacks
		
		/// <summary>
		/// Its name matches the string given to the Disable attribute above, and the attribute's
		/// true argument disables the list while this returns true.
		/// </summary>
		static bool IsIncludeAllFaceExpressions( UnityEngine.Object instance )
		{
			return ( instance as SpotFaceExpressionGroup ).IncludeAllFaceExpressions;
		}

		#endregion
		
	}

}
