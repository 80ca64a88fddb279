namespace Robots.TakePhoto
{
    using Robots.Core;
    using Robots.Robot;
    using Robots.Utils;
    using JalteTra;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /**
     *  This is the spot controller that is called directly from WorldController.
     *  It handles this spot's animations and transition animations.
     *
     *  @inherits SpotController
     *  @since revision v001.001.001.997
     */
    public class TakePhotoSpotController : SpotController
    {
        /**
         *  The photograph prefab to show after the photo is taken.
         *
         *  @type GameObject
         *  @since revision v002.004.001.100
         */
        [SerializeField]
        public GameObject PhotographPrefab;

        /**
         *  These are the camera that will render the isolated robot 
         *   to the texture.
         *
         *  @type Camera
         *  @since revision v002.004.001.100
         */
        [SerializeField]
        public Camera FrameCamera;

        /**
         *  This plays after POST SCAN text is shown and robot motion has been animated in.
         *
         *  @type Sequence
         *  @since revision 0.3.2.1
         */
        [SerializeField]
        public Sequence SceneInSequence;
        
        /**
         *  This is an animation that plays once a photo is taken.
         *
         *  @type Sequence
         *  @since revision 0.3.2.1
         */
        [SerializeField]
        public Sequence PostPhotoSequence;

        /**
         *  This is an animation that gets done once the photo is taken.
         *
         *  @type Sequence
         *  @since revision 0.3.2.1
         */
        [SerializeField]
        public Sequence ShipBoxSequence;

        /**
         *  This is where the photos need to go.
         *
         *  @type Transform
         *  @since revision 0.3.2.1
         */
        [SerializeField]
        public Transform PhotoParent;
        
        /**
         *  This is where the photo will stop when animating it from the robot.
         *
         *  @type Transform
         *  @since revision 0.3.2.1
         */
        [SerializeField]
        public Transform PhotoPosition;
        
        /**
         *  This is the particles we want to play when the robot packs into the box.
         *
         *  @type ParticleSystem
         *  @since revision 0.3.2.1
         */
        [SerializeField]
        public ParticleSystem PackingParticles;
        
        /**
         *  These are faces to play once the robot is packed away.
         *
         *  @type List<FaceExpressionType>
         *  @since revision 0.3.2.1
         */
        [SerializeField]
        public List<FaceExpressionType> PackingExpressions;
        
        /**
         *  A cached reference to the DradeFen.PhotoCamera component on this spot controller.
         *
         *  @type DradeFen.PhotoCamera
         *  @since revision 0.3.2.1
         */
        private DradeFen.PhotoCamera m_PhotoCamera;
        
        /**
         *  A cached reference to the camera rig component on this spot controller.
         *
         *  @type CameraRig
         *  @since revision 0.3.2.1
         */
        private CameraRig m_CameraRig;
        
        /**
         *  A cached reference to the AudioSet component on this spot controller.
         *
         *  @type AudioSet
         *  @since revision revision 0.3.3
         */
        private AudioSet m_AudioSet;
        
        /**
         *  Cached reference to the PartUnlock component on this spot controller.
         *
         *  @type PartUnlock
         *  @since revision 1.0.9
         */
        private PartUnlock m_PartUnlock;

        /**
         *  A reference to the PhotoCamera attached to this controller.
         *
         *  @type DradeFen.PhotoCamera
         *  @since revision 0.3.2.1
         */
        public DradeFen.PhotoCamera PhotoCamera {
            // Resolved lazily on first read and cached afterwards. A missing child component is
            // looked up again on every read.
            get {
                m_PhotoCamera = m_PhotoCamera ?? GetComponentInChildren<DradeFen.PhotoCamera>();
                return m_PhotoCamera;
            }
        }
        
        /**
         *  A reference to the camera rig attached to this controller.
         *
         *  @type CameraRig
         *  @since revision 0.3.2.1
         */
        public CameraRig CameraRig {
            // Resolved lazily like PhotoCamera. TakePhoto and OnPhotoTaken use it without a null
            // check.
            get {
                m_CameraRig = m_CameraRig ?? GetComponentInChildren<CameraRig>();
                return m_CameraRig;
            }
        }
        
        /**
         *  Whether the device is too slow for full size photos.
         *
         *  @type bool
         *  @since revision build-1_0_8
         */
        public bool IsSlowDevice {
            // This is hard-wired to false, so photos are always 1024 square and are always saved
            // to the camera roll.
            get {
                return false;
            }
        }
        /**
         *  EC-44 is the only hardware that would fail this semaphore
         *
         *  @type bool
         *  @since revision build-2_4_2_606
         */
        public static bool SupportsAntiAliasedRenderTexture {
            // Compares the lowercased board name of the native controller against a single board
            // string. Every other board reports support.
            get{
                string apq = "apq8084";
                string board = GalviBex.Controller.Instance.Native.Board.ToLower();
                return board != apq;
            }
        }
        
        /**
         *  The audio component on this spot controller
         *
         *  @type AudioSet
         *  @since revision revision 0.3.3
         */
        private AudioSet AudioSet {
            // TakePhoto checks this for null before playing the shutter sound. The Sticker and
            // Packing calls do not check.
            get {
                m_AudioSet = m_AudioSet ?? GetComponentInChildren<AudioSet>();
                return m_AudioSet;
            }
        }
        
        /**
         *  The part unlock component on this spot controller.
         *
         *  @type PartUnlock
         *  @since revision 1.0.9
         */
        private PartUnlock PartUnlock {
            get {
                m_PartUnlock = m_PartUnlock ?? GetComponentInChildren<PartUnlock>();
                return m_PartUnlock;
            }
        }

        //-Unity Methods------------------------------------------------------------------------
        /**
         *  Awake.
         *
         *  @return void
         *  @since revision v001.001.001.997
         */
        protected override void Awake() {
            base.Awake();
            // Hidden at preload so the unlock panel only appears once UnlockPartSequence calls
            // Show.
            PartUnlock.gameObject.SetActive(false); //-We don't need to show this when the spot preloads.
            // Initialized here so that AppearAsync can play it without further setup.
            SceneInSequence.Initialize();
        }

        /**
         *  Appear.
         *
         *  @param animated [bool] - Whether or not this spot controller should animate into appearance.
         *  @return Coroutine - Receive this as a generic coroutine, cast to YieldInstruction
         *  @since revision v002.004.005.102
         */
        public override IEnumerator AppearAsync(bool animated)
        {
            SetTouchAreaCameras();
            NotifySpotControllerWillAppear(animated);

            // Started by name so that TakePhoto can stop it with StopCoroutine using the same
            // string. A reference-started coroutine could not be stopped that way.
            StartCoroutine("RandomFacesAsync");

            // The did-appear notification waits for the whole intro sequence.
            yield return StartCoroutine(SceneInSequence.Play()); 
            
            NotifySpotControllerDidAppear(animated);
        }

        /**
         *  Dissappear.
         *
         *  @param animated [bool] - Whether or not this spot controller should animate into dissappearance.
         *  @return Coroutine - Receive this as a generic coroutine, cast to YieldInstruction
         *  @since revision v002.004.005.102
         */
        public override IEnumerator DisappearAsync(bool animated)
        {
            // Notify that we're gone
            NotifySpotControllerWillDisappear(animated);
            
            // Runs before the zoom-out so limbs and held parts are already released and hidden
            // while the camera pulls back.
            SetRobotInactive(); // just in case sometings mucked up a bit
            
            WorldController.DrHarvey.State = HostController.HostStates.Idle;
            
            yield return StartCoroutine(ZoomCameraOutAsync());
            // The pack step finishes before the fixed 2 second pause. The box shipping sequence it
            // starts keeps running during that pause.
            yield return StartCoroutine(PackRobotSequence());
            yield return new WaitForSeconds(2f);
            
            // This can return null when nothing is left to unlock. In that case the unlock display
            // is skipped.
            PartCatalogElement part = PartCatalog.Instance.UnlockNextElement();
            if(part != null) {
                yield return StartCoroutine(UnlockPartSequence(part));
            }
            
            //-Play transition out.
            yield return WorldController.DrHarvey.Play("Out3");
            
            // notify that we're done leaving
            NotifySpotControllerDidDisappear(animated);
        }
        
        /**
         *  Runs the coroutine that packs the robot with particles and dr. harvey hopping.
         *
         *  @return void
         *  @since revision v002.004.005.102
         */
        private IEnumerator PackRobotSequence() {
            WorldController.DrHarvey.PlaySequence(new string[] { "Bark" });
            PackingParticles.Play();
            yield return StartCoroutine(PackRobotAsync());
            // Not awaited. The shipping animation overlaps the wait and the unlock that follow in
            // DisappearAsync.
            StartCoroutine(ShipBoxSequence.Play());
        }
        /**
         *  Play the unlock part sequence after taking a photo.
         *
         *  @param part [PartCatalogElement] - The element of the part that was unlocked.
         *  @return void
         *  @since revision v002.004.005.102
         */
        private IEnumerator UnlockPartSequence(PartCatalogElement part) {
            // A copy of the icon is handed to PartUnlock, leaving the catalog's own icon object
            // untouched.
            Transform icon = GameObject.Instantiate(part.Icon.Transform);
            float iconDelay = 0.5f;
            icon.gameObject.SetActive(true);
            PartUnlock.Show(icon, iconDelay);
            WorldController.DrHarvey.PlaySequence(new string[] { "Point" });
            float partWaitTime = 3f;
            // The icon appears 0.5s in and the panel hides at 3s, so the icon is visible for about
            // 2.5s.
            yield return new WaitForSeconds(partWaitTime);
            PartUnlock.Hide();
        }
        //-Spot Controller Methods--------------------------------------------------------------
        /**
         *  Prompt the camera to take a picture, which shortly re-spawns the robot after the animation to shrink it.
         *
         *  @return void
         *  @since revision pre-release-1_0_12_499
         */
        public void TakePhoto() {
                        
            if(AudioSet != null) {
                AudioSet.Play("Shutter");
            }

            // Must match the string used in AppearAsync, or the random faces would keep overriding
            // later expressions.
            StopCoroutine("RandomFacesAsync");

            // Deactivating the rig hides it from the photo and from the rest of the step.
            // OnPhotoTaken then stops its coroutines.
            CameraRig.gameObject.SetActive(false); // we want to hide this ourselves from now on
            
            DradeFen.PhotoFlash.Create(Camera.main, 2f);
            
            int texSize = 1024;
            if(IsSlowDevice) {
                texSize = 256;
            }
            // The size is square. Because IsSlowDevice is false, the 256 branch is never taken.
            PhotoCamera.TakePhoto(texSize,texSize, OnPhotoTaken);
        }
        
        /**
         *  Retrieves your photo from the camera and composites it on top of the robot.
         *
         *  @param texture [Texture2D] - The final composited photo.
         *  @return void
         *  @since revision pre-release-1_0_12_499
         */
        protected void OnPhotoTaken(Texture2D texture) {
            // might be slow due to a MIP_MAP ( http://unity3d.com/support/documentation/ScriptReference/Texture2D.Apply.html )
            if(!IsSlowDevice) {
                // Skipped only on slow devices.
                DradeFen.CameraRoll.Save(texture);
            }
            
            // add the photo to our scene
            GameObject photoObj = Instantiate(PhotographPrefab);
            Photograph photo = photoObj.GetComponent<Photograph>();
            photo.SetPicture(texture);
            // Parented first, then placed at the anchor, so the photo follows later moves of
            // PhotoPosition.
            photo.Transform.parent = PhotoPosition; // keep the positions relative incase we move the PhotoPos game object.
            photo.Transform.position = PhotoPosition.position;
            
            float rotationTowardsWorld = -7f;
            photo.Transform.eulerAngles = new Vector3(0f, 0f, rotationTowardsWorld);
            
            // This scale is read back by SlidePhotoAsync, which animates from 0.35 × 0.85 × 1.3
            // down to 0.35 × 0.85 ≈ 0.30.
            float photoScale = 0.35f; // 35% of the main camera's scale, which should be 0.35
            photo.Transform.localScale = Vector3.one * photoScale;
            
            // Zoom to ideal viewport size
            float cameraSize = 1.12f;
            // The camera zoom and position are set before SlidePhotoAsync starts, so the slide is
            // framed around the photo's resting spot.
            Camera.orthographicSize = cameraSize;
            Vector3 cameraTargetPos = photo.Transform.position;
            // Keeps the camera's own depth so that only x and y move to the photo.
            cameraTargetPos.z = CameraTransform.position.z;
            CameraController.SetPosition(cameraTargetPos);
            
            // animate photo in
            StartCoroutine(SlidePhotoAsync(photo));
            
            // stop animating the camera rig
            CameraRig.StopAllCoroutines();

            // make him idle
            WorldController.DrHarvey.Play("Idle");
            // Not awaited. OnPhotoTaken returns immediately while the slide and post-photo
            // animations run.
            StartCoroutine(PostPhotoSequence.Play());
        }
        
        /**
         *  Set the size of the photo current prefab. it determines size by grabbing the screen size and using
         *  half of the circle's dimensions.
         *
         *  @return void
         */
        private void SizePhoto() {
            // get the world space corner
            Vector3 corner = UnityEngine.Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
            // Corner minus middle is half the view extent. Dividing by 0.5 doubles it, so scaleX
            // and scaleY equal the full visible world width and height.
            Vector3 middle = UnityEngine.Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
            
            // get the scale for the prefab
            float scaleX = ((corner.x - middle.x) / 0.5f); // get half of the dimensions to use as the circle's hypotenuse
            float scaleY = ((corner.y - middle.y) / 0.5f); // this should give us the dimensions we need for the photo
            
            // set the scale for the photo
            PhotographPrefab.GetComponent<Transform>().localScale = new Vector3(scaleX, scaleY, 1f);
        }
        
        /**
         *  This function gets the screen space rect of the world space frustum denoted by the provided bounds.
         *
         *  @param bounds [Bounds] - The bounds describing the bounding region in world space.
         *  @return Rect - The rectangle in screen space that corresponds to the frustum cast from the 
         *      bounds (Bounds) to the main camera (UnityEngine.Camera.main)
         *  @since revision v002.004.001.100
         */
        public Rect BoundsToScreenRect(Bounds bounds) {
            // switch to clip space
            Vector3 topLeft = UnityEngine.Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
            // Both corners are projected at z = 0. The result only matches what is seen if the
            // bounds lie near that plane.
            Vector3 bottomRight = UnityEngine.Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));
            
            // Screen y grows upward, so y is flipped to a top-left origin. The height is topLeft.y
            // minus bottomRight.y, which is positive when max.y is above min.y on screen.
            return new Rect(topLeft.x, Screen.height - topLeft.y, bottomRight.x - topLeft.x, topLeft.y - bottomRight.y);
        }
        
        /**
         *   Graceful function to kill the robot after the picture is taken.
         *
         *  @return void
         *  @since revision v001.001.001.997
         */
        private void KillRobot() {
            if(RobotController) {
                RobotController.KillRobot();
            }
        }
        
        /**
         *  Releases and hides the robot's limbs and any attached parts.
         *
         *  @return void
         *  @since revision v001.001.001.997
         */
        private void SetRobotInactive() {
            foreach(RoboLimb limb in Robot.Limbs) {
                // Disabled before Release so the dragger cannot pick the limb up again.
                limb.Dragger.enabled = false; // stop them
                limb.Dragger.Release(); // and free them
                
                // check to see if the limb is holding
                if(limb.Prong.AttachedPart != null) {
                    // Parts are released before the limb is shrunk, so they are not dragged to
                    // PhotoParent with it.
                    limb.Prong.AttachedPart.ForceRelease();
                    limb.Prong.AttachedPart.TouchArea.enabled = false;
                }
                
                // The head is left active and full length. Other limbs collapse to zero length at
                // PhotoParent and are hidden with their held part.
                if(limb.Type != LimbType.Neck) {
                    limb.Length = 0f; // we want to scale the limbs down to nothing
                    limb.EndPoint = PhotoParent.position;
                    limb.ApplyUpdate(); // set the limb's scale on the next update
                    limb.gameObject.SetActive(false);
                    
                    // The attached part is checked again because ForceRelease may already have
                    // cleared it.
                    if(limb.Prong != null && limb.Prong.AttachedPart != null) {
                        limb.Prong.AttachedPart.gameObject.SetActive(false);
                    }
                }
            }
        }
        
        /**
         *  Animate the photo sliding into its destination.
         *
         *  @param photo [Photograph] - The photograph to animate.
         *  @return void
         *  @since revision v001.001.001.997
         */
        private IEnumerator SlidePhotoAsync(Photograph photo) {
            // The photo stays hidden for 0.5s. The sticker sound then plays 0.4s after that, at
            // 0.9s, during the scale phase.
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(SlapStickerAudio());
            photo.gameObject.SetActive(true);
            
            float slideTime = 0.5f;
            float scaleTime = 0.3f;
            float totalTime = slideTime + scaleTime;
            
            // get our distinct positions
            Vector3 photoRestingSpot = photo.Transform.position;
            float photoOffScreenDistance = 2f;
            // The photo starts 2 world units below its resting spot.
            Vector3 photoOffscreen = photoRestingSpot - (Vector3.up * photoOffScreenDistance);
            
            float endScaleMultipler = 0.85f;
            float startScaleMultiplier = 1.3f; // percentage from the end
            
            // get our distinct scaling
            Vector3 endScale = photo.Transform.localScale * endScaleMultipler;
            // Example: with a current scale of 0.35, it shrinks from 0.35 × 0.85 × 1.3 ≈ 0.387 to
            // about 0.298.
            Vector3 startScale = endScale * startScaleMultiplier;
            
            float timer = 0;
            // The slide runs for 0–0.5s. The scale lerp stays at 0 until 0.5s, then runs until
            // 0.8s. Both are clamped, so the last frame lands exactly on the end values.
            while(timer <= totalTime) {
                timer += Time.deltaTime;
                
                // update the photo's position based on the time that's elapsed
                float positionLerp = Mathf.Clamp01(timer / slideTime);
                photo.Transform.position = CalterelEasing.Back.EaseOut(photoOffscreen, photoRestingSpot, positionLerp);
                
                // update the photo's scale
                float scaleLerp = Mathf.Clamp01((timer - slideTime) / scaleTime);
                photo.Transform.localScale = CalterelEasing.Back.EaseOut(startScale, endScale, scaleLerp);
        
                yield return null;
            }
        }
        
        /**
         *  Create the coroutine to move the camera in front of Dr. Harvey for the photo shot.
         *
         *  @return void
         *  @since revision v001.001.001.997
         */
        public void ZoomCameraOut() {
            SetRobotInactive();
            StartCoroutine(ZoomCameraOutAsync());
        }
        
        /**
         *   Moves the camera back out to view the robot reacting to the camera flash.
         *
         *  @return void
         *  @since revision v001.001.001.997
         */
        private IEnumerator ZoomCameraOutAsync() {
            float time = 1.4f;
            float t = 0;

            // Eases from the current zoom, whatever it is, to a size of 3.2 over 1.4s, heading
            // toward this spot's x and y at z = -10.
            float initialSize = Camera.orthographicSize;
            float targetSize = 3.2f;
            Vector3 cameraStartPosition = CameraTransform.position;
            Vector3 cameraTargetPosition = Transform.position;
            cameraTargetPosition.z = -10f;
            
            bool robotReacted = false;
            // The reaction face fires once, just after 0.98s, which is 70% of 1.4s.
            float robotReactTime = time * 0.7f;

            while (t <= time) {
                t += Time.deltaTime;

                if(!robotReacted && t > robotReactTime) {
                    // An empty PackingExpressions list throws here.
                    Robot.SetFaceExpressionType(PackingExpressions[Random.Range(0, PackingExpressions.Count)]);
                    robotReacted = true;
                }
                
                // t can pass time on the last frame, so the ratio can slightly exceed 1 on that
                // frame.
                Camera.orthographicSize = CalterelEasing.Quadratic.EaseOut(initialSize, targetSize, t / time);
                CameraController.SetPosition(CalterelEasing.Quadratic.EaseOut(cameraStartPosition, cameraTargetPosition, t / time));
                yield return null;
            }
        }
        
        /**
         *  Animate the photo stamp sound effect.
         *
         *  @return void
         *  @since revision v001.001.001.997
         */
        private IEnumerator SlapStickerAudio() {
            yield return new WaitForSeconds(0.4f);
            // Uses AudioSet with no null check, unlike TakePhoto.
            AudioSet.Play("Sticker");
        }
        
        /**
         *  Animate to tail pulling the robot into the box and play the itchy lid sound effect.
         *
         *  @return void
         *  @since revision v001.001.001.997
         */
        public void PackRobot() {
            PackingParticles.Play();
            StartCoroutine(PackRobotAsync());
        }
        
        /**
         *  Animate the tail pulling the robot down into its node.
         *
         *  @return void
         *  @since revision v001.001.001.997
         */
        private IEnumerator PackRobotAsync() {
            float time = 0.5f;
            float t = 0;
            Vector3 initialPos = RobotController.Transform.position;
            float offsetAmount = 1.25f;
            // Pulls the robot 1.25 units down over 0.5s with a back ease of force 5.
            Vector3 targetPos = initialPos - (Vector3.up * offsetAmount);
            
            float easeForce = 5f;
            
            AudioSet.Play("Packing");
            
            while (t <= time) {
                t += Time.deltaTime;
                
                RobotController.Transform.position = CalterelEasing.Back.EaseIn(initialPos, targetPos, t / time, easeForce);
                yield return null;
            }

            // The robot is only removed after the pull-down has fully played.
            KillRobot();
        }
        
        /**
         *  Make random faces to keep the robot looking alive.
         *
         *  @return void
         *  @since revision 0.2.4.2
         */
        private IEnumerator RandomFacesAsync() {
            // create available expressions
            List<Robots.Robot.FaceExpressionType> photoFaces = new List<Robots.Robot.FaceExpressionType>();
            photoFaces.Add(FaceExpressionType.Idle);
            photoFaces.Add(FaceExpressionType.Happy);
            photoFaces.Add(FaceExpressionType.Laugh);
            photoFaces.Add(FaceExpressionType.Giggle);
            photoFaces.Add(FaceExpressionType.Derp);
            photoFaces.Add(FaceExpressionType.Silly);
            photoFaces.Add(FaceExpressionType.Miffed);
            photoFaces.Add(FaceExpressionType.Kawaii);
            
            float minExpressionDelay = 2f;
            float maxExpressionDelay = 5f;
            // Starts just above zero so a face is picked on the first frame.
            float timer = 0.01f;
            for(; ; ) {
                timer -= Time.deltaTime;
                
                // see if we should change faces
                if(timer <= 0) {
                    // Clears the look target before each new face.
                    Robot.LookAt(null);
                    Robot.SetFaceExpressionType(photoFaces[Random.Range(0, photoFaces.Count)]);
                    // Added rather than assigned, so frame overshoot is carried over and delays
                    // stay 2–5s on average.
                    timer += Random.Range(minExpressionDelay, maxExpressionDelay);
                }
                yield return null;
            }
        }
    }
}
