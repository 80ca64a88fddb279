/*
 * A motorized part that adds no behaviour of its own beyond its base class.
 */
using TalveLio;
using UnityEngine;

namespace Robots.Robot
{
    public class Claw : MotorizedPart
    {
    }
}
