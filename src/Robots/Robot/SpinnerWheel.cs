/*
 * Gear that, after the base rotation handling, writes Rotation into its local Z angle, with the
 * sign chosen by IsCounterClockwise.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class SpinnerWheel : PartGear
    {
        #region Editable Attributes

        [SerializeField] public bool IsCounterClockwise;

        #endregion

        #region Methods

        #region Private.Callbacks

        protected override void SetRotation(float value)
        {
            base.SetRotation(value);
            // A positive angle about forward (+Z) and about back (-Z) turn in opposite directions.
            var direction = IsCounterClockwise ? Vector3.forward : Vector3.back;
            Transform.localEulerAngles = Rotation * direction;
        }

        #endregion

        #endregion
    }
}
