using Robots.Sparkles;
using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// Represents a Part that can emit from it.
	/// </summary>
	public class EmittingPart : MotorizedPart { }
}
