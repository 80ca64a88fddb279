namespace Robots.Core
{
    using System.Linq;
    using UnityEngine;
    
    /**
     *  This overrides the default spot transition so that we can play some unique effects for the
     *  photo spot.
     *  
     *  @inherits DefaultSpotTransition
     *  @since revision build-1_0_8
     */
    public class TakePhotoSpotTransition : DefaultSpotTransition
    {
        /**
         *  This is the transition when we are leaving a spot - we need to worry about the intro transitions here.
         *  but easily overridden in other spots, like the observatory, because they fill and do not transition out to
         *  something like the Stand By home spot.
         *
         *  @return UnityEngine.YieldInstruction instruction
         *  @since revision build-1_0_8
         */
        public override YieldInstruction TransitionFromSpot(SpotType spotType, bool animated) {
            
            // load position from the photo spot
            Vector3 photoSpot = WorldController.GetSpotMarker(SpotType.TakePhotoSpot).CameraPosition;

            // IGA-306 don't allow dr harvey to look at the camera when taking the photo
            // it's creepy
            WorldController.DrHarvey.AlignToSpot(photoSpot);

            // Harvey is aligned before the base transition starts, so the alignment applies from
            // the transition's first frame.
            return base.TransitionFromSpot(spotType, animated);
        }
    }
}
