/*
 * Gives static helpers for the face types: a Pascal case to underscore converter, and arrays of
 * every member of the face enums. The arrays are sorted by numeric value and rebuilt on each read.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Robots.Robot
{
	public static class FaceUtil
	{
		#region PascalToUnderscore
		public static string PascalToUnderscore(this string value) {
			// An underscore goes before each capital that is not the first character, then the
			// whole string is lowercased: "FaceExpression" becomes "face_expression".
			return Regex.Replace(value, "(?<=.)([A-Z])", "_$0").ToLower();
		}
		#endregion
		#region IntToFaceExpressionType
		/// <summary>
		/// Returns a FaceExpressionType from the value.
		/// Skips Unknown.
		/// </summary>
		/// <param name="value">Value.</param>
		public static FaceExpressionType IntToFaceExpressionType(int value) {
			// With four members, 0 gives 1 and 3 wraps to 0.
			return (FaceExpressionType)((value + 1) % FaceExpressionTypes.Length);
		}
		#endregion
		#region Properties
		public static FaceExpressionAnimationType[] FaceExpressionAnimationTypes { get {
				return Enum.GetValues(typeof(FaceExpressionAnimationType)).Cast<FaceExpressionAnimationType>().ToArray();
			} }

		public static FaceExpressionType[] FaceExpressionTypes { get {
				return Enum.GetValues(typeof(FaceExpressionType)).Cast<FaceExpressionType>().ToArray();
			} }

		public static FacePartType[] FacePartTypes { get {
				return Enum.GetValues(typeof(FacePartType)).Cast<FacePartType>().ToArray();
			} }

		public static FaceType[] FaceTypes { get {
				return Enum.GetValues(typeof(FaceType)).Cast<FaceType>().ToArray();
			} }
		#endregion
	}
}
