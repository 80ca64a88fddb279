/*
 * Runs the world scene that holds the robot, the camera and one additively loaded scene per
 * SpotType, and moves between those spots. Child components, and the markers, transitions and
 * face-expression groups for each spot, are looked up lazily from this object's hierarchy and
 * cached. Spot scenes are loaded and unloaded by coroutines tracked per spot, so a repeated
 * request waits on the one already running and a load cancels a pending unload. GoToSpot runs one
 * transition coroutine at a time. It loads the new spot, hides the old controller, plays the
 * transition, unloads the old spot, moves the camera and robot, waits for the new controller to
 * register through SetSpotController and then shows it, raising events at each stage.
 */
using TalsaVio;
using JalteTra;
using CalterelNavigation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Robots.Core {

    public class WorldController : SceneController {

        /// <summary>
        /// The fields below are caches filled on first access by the matching properties, and each
        /// is marked NonSerialized so none of them is saved with the object.
        /// </summary>
        [System.NonSerialized]
        CameraController m_CameraController;

        [System.NonSerialized]
        RobotController m_RobotController;

        [System.NonSerialized]
        WorldAudioController m_WorldAudioController;

        [System.NonSerialized]
        HugbotArm m_HugbotArm;

        [System.NonSerialized]
        DrHarvey m_DrHarvey;

        [System.NonSerialized]
        AudioSet m_AudioSet;

        [System.NonSerialized]
        HomeButton m_HomeButton;

        /// <summary>
        /// Controllers registered per spot through SetSpotController. An entry here is what
        /// GoToSpotAsync, UnloadSpotAsync and UnloadSpotImpl treat as the spot being loaded and
        /// ready.
        /// </summary>
        [System.NonSerialized]
        Dictionary<SpotType, SpotController> m_SpotControllers;

        [System.NonSerialized]
        Dictionary<SpotType, SpotMarker> m_SpotMarkers;

        [System.NonSerialized]
        Dictionary<SpotType, SpotTransition> m_SpotTransitions;

        [System.NonSerialized]
        Dictionary<SpotType, SpotFaceExpressionGroup> m_SpotFaceExpressionGroups;

        /// <summary>
        /// Running load coroutine per spot. LoadSpotImpl removes its own entry when it finishes, so
        /// a key that is present means a load is still in progress, which WaitUntilLoaded polls
        /// for.
        /// </summary>
        [System.NonSerialized]
        Dictionary<SpotType, IEnumerator> m_LoadCoroutines;

        /// <summary>
        /// Running unload coroutine per spot. UnloadSpotImpl removes its own entry at the end, and
        /// WaitUntilUnloaded polls for that removal.
        /// </summary>
        [System.NonSerialized]
        Dictionary<SpotType, IEnumerator> m_UnloadCoroutines;

        /// <summary>
        /// Non-null while a GoToSpotAsync transition is running. GoToSpot refuses new requests
        /// until GoToSpotAsync resets it to null.
        /// </summary>
        [System.NonSerialized]
        IEnumerator m_GoToSpotCoroutine;

        /// <summary>
        /// Found with GetComponentInChildren on first access and cached, so later calls reuse the
        /// same reference. The properties below follow the same pattern.
        /// </summary>
        public DrHarvey DrHarvey {
            get {
                this.m_DrHarvey = (this.m_DrHarvey ?? this.GetComponentInChildren<DrHarvey>());
                return this.m_DrHarvey;
            }
        }

        public WorldAudioController AudioController {
            get {
                this.m_WorldAudioController = (this.m_WorldAudioController ?? this.GetComponentInChildren<WorldAudioController>());
                return this.m_WorldAudioController;
            }
        }

        public CameraController CameraController {
            get {
                m_CameraController = (m_CameraController ?? GetComponentInChildren<CameraController>());
                return m_CameraController;
            }
        }

        public RobotController RobotController {
            get {
                m_RobotController = (m_RobotController ?? GetComponentInChildren<RobotController>());
                return m_RobotController;
            }
        }

        public HugbotArm HugbotArm {
            get {
                m_HugbotArm = (m_HugbotArm ?? GetComponentInChildren<HugbotArm>());
                return m_HugbotArm;
            }
        }

        AudioSet AudioSet {
            get {
                m_AudioSet = (m_AudioSet ?? GetComponentInChildren<AudioSet>());
                return m_AudioSet;
            }
        }

        #region Unity messages

        void Start() {
            // Makes this world's scene the active scene, so objects instantiated later without a
            // parent are placed in it rather than in one of the additively loaded spot scenes.
            SceneManager.SetActiveScene(gameObject.scene);
            if (this.HomeButton != null) {
                this.HomeButton.Action = this.OnHomeButtonActivated;
            }
            // The SpotStarter is told when the world has started, if one exists, and it is cleared
            // again in OnWillBeDestroyed.
            if (SpotStarter.Instance != null) {
                SpotStarter.Instance.OnWorldControllerStarted(this);
            }
            // Play initial audio for ChooseTorso
            AudioController.PlaySpotAudio(SpotType.ChooseTorsoSpot);
        }

        #endregion

        #region Home Button

        public HomeButton HomeButton {
            get {
                return m_HomeButton = m_HomeButton ?? GetComponentInChildren<HomeButton>();
            }
        }

        /// <summary>
        /// Navigates back to the scene named "Title". Nothing happens if there is no SceneNavigator
        /// instance.
        /// </summary>
        void OnHomeButtonActivated() {
            if (SceneNavigator.Instance) {
                SceneNavigator.Instance.NavigateToScene("Title");
            }
        }

        #endregion

        #region SceneController

        /// <summary>
        /// The home button is shown only once the scene has finished transitioning in, after the
        /// base class has handled the event.
        /// </summary>
        public override void OnSceneDidTransitionIn(SceneController sceneController, SceneTransition transition) {
            base.OnSceneDidTransitionIn(sceneController, transition);
            if (this.HomeButton != null) {
                this.HomeButton.Show();
            }
        }

        #endregion

        /// <summary>
        /// Tears down every spot. For each SpotType value it stops any load or unload still running
        /// and drops its entry, then destroys the registered controller and its scene. Stopping the
        /// coroutines first means none of them resumes afterwards to touch the dictionaries or
        /// raise events.
        /// </summary>
        public override void OnWillBeDestroyed() {
            foreach (SpotType spotType in System.Enum.GetValues(typeof(SpotType))) {
                if (this.LoadCoroutines.ContainsKey(spotType)) {
                    this.StopCoroutine(this.LoadCoroutines[spotType]);
                    this.LoadCoroutines.Remove(spotType);
                }

                if (this.UnloadCoroutines.ContainsKey(spotType)) {
                    this.StopCoroutine(this.UnloadCoroutines[spotType]);
                    this.UnloadCoroutines.Remove(spotType);
                }

                this.DestroySpot(spotType);
            }

            if (SpotStarter.Instance != null) {
                SpotStarter.Instance.Clear();
            }
        }

        #region SpotController

        /// <summary>
        /// Returns null when no controller is registered for the spot.
        /// </summary>
        public SpotController GetSpotController(SpotType spotType) {
            return this.SpotControllers.ContainsKey(spotType) ? this.SpotControllers[spotType] : null;
        }

        /// <summary>
        /// Passing null removes the entry. Registering a different controller while one is already
        /// registered throws InvalidOperationException, and registering the same one again only
        /// repositions it. For example, with A registered for a spot, SetSpotController(spot, B)
        /// throws, while SetSpotController(spot, A) moves A back onto its marker.
        /// </summary>
        public void SetSpotController(SpotType spotType, SpotController spotController) {
            if (spotController == null) {
                this.SpotControllers.Remove(spotType);
            } else {
                if (this.SpotControllers.ContainsKey(spotType) && this.SpotControllers[spotType] != spotController) {
                    throw new System.InvalidOperationException(string.Format("Spot controller already exists: {0}", spotType));
                }
                if (this.SpotControllers.ContainsKey(spotType)) {
                    this.SpotControllers[spotType] = spotController;
                    PositionSpotController(spotController);
                } else {
                    this.SpotControllers.Add(spotType, spotController);
                    PositionSpotController(spotController);
                }
            }
        }

        /// <summary>
        /// Places the controller on its spot marker's position. A null controller, or a spot with
        /// no marker, is left where it is.
        /// </summary>
        public void PositionSpotController(SpotController spotController) {
            if (spotController) {
                SpotMarker marker = GetSpotMarker(spotController.SpotType);
                if (marker) {
                    spotController.Transform.position = marker.Transform.position;
                }
            }
        }

        /// <summary>
        /// Created empty on first use and filled only through SetSpotController.
        /// </summary>
        Dictionary<SpotType, SpotController> SpotControllers {
            get {
                if (this.m_SpotControllers == null) {
                    this.m_SpotControllers = new Dictionary<SpotType, SpotController>();
                }
                return this.m_SpotControllers;
            }
        }

        #endregion

        #region SpotMarker

        public SpotMarker GetSpotMarker(SpotType spotType) {
            return this.SpotMarkers.ContainsKey(spotType) ? this.SpotMarkers[spotType] : null;
        }

        /// <summary>
        /// Built once from every SpotMarker child, inactive ones included. Dictionary.Add throws
        /// ArgumentException if two markers share a SpotType.
        /// </summary>
        Dictionary<SpotType, SpotMarker> SpotMarkers {
            get {
                if (this.m_SpotMarkers == null) {
                    this.m_SpotMarkers = new Dictionary<SpotType, SpotMarker>();
                    foreach (SpotMarker marker in this.GetComponentsInChildren<SpotMarker>(true)) {
                        this.m_SpotMarkers.Add(marker.SpotType, marker);
                    }
                }
                return this.m_SpotMarkers;
            }
        }

        #endregion

        #region SpotTransition

        SpotTransition GetSpotTransition(SpotType spotType) {
            return this.SpotTransitions.ContainsKey(spotType) ? this.SpotTransitions[spotType] : null;
        }

        /// <summary>
        /// Unlike markers and face-expression groups, only active SpotTransition children are
        /// collected, and only on first access, so a transition that is inactive at that moment is
        /// never found. A duplicate SpotType throws ArgumentException.
        /// </summary>
        Dictionary<SpotType, SpotTransition> SpotTransitions {
            get {
                if (this.m_SpotTransitions == null) {
                    this.m_SpotTransitions = new Dictionary<SpotType, SpotTransition>();
                    foreach (SpotTransition transition in this.GetComponentsInChildren<SpotTransition>()) {
                        this.m_SpotTransitions.Add(transition.SpotType, transition);
                    }
                }
                return this.m_SpotTransitions;
            }
        }

        /// <summary>
        /// GoToSpotAsync starts this without waiting for it, so the sound plays 0.85 s into the
        /// transition while the rest carries on. It is skipped when there is no AudioSet child.
        /// </summary>
        IEnumerator TransitionAudio() {
            //Wait for the curtain
            yield return new WaitForSeconds(0.85f);

            if (AudioSet != null) {
                AudioSet.Play("Transition");
            }
        }

        /// <summary>
        /// Same pattern with a 1.3 s delay. GoToSpotAsync starts it only when going from
        /// TakePhotoSpot to ChooseTorsoSpot.
        /// </summary>
        IEnumerator FinishAudio() {
            //Wait for the curtain
            yield return new WaitForSeconds(1.3f);

            if (AudioSet != null) {
                AudioSet.Play("Finish Sting");
            }
        }

        #endregion

        #region SpotFaceExpressionGroup

        SpotFaceExpressionGroup GetSpotFaceExpressionGroup(SpotType spotType) {
            return this.SpotFaceExpressionGroups.ContainsKey(spotType) ? this.SpotFaceExpressionGroups[spotType] : null;
        }

        /// <summary>
        /// Built once from all SpotFaceExpressionGroup children, inactive ones included. A
        /// duplicate SpotType throws ArgumentException.
        /// </summary>
        Dictionary<SpotType, SpotFaceExpressionGroup> SpotFaceExpressionGroups {
            get {
                if (this.m_SpotFaceExpressionGroups == null) {
                    this.m_SpotFaceExpressionGroups = new Dictionary<SpotType, SpotFaceExpressionGroup>();
                    foreach (SpotFaceExpressionGroup group in this.GetComponentsInChildren<SpotFaceExpressionGroup>(true)) {
                        this.m_SpotFaceExpressionGroups.Add(group.SpotType, group);
                    }
                }
                return this.m_SpotFaceExpressionGroups;
            }
        }

        #endregion

        #region SpotController Management

        /// <summary>
        /// Starts loading a spot's scene and returns something a coroutine can yield on until the
        /// load finishes, or null if a controller is already registered. A pending unload of the
        /// same spot is stopped and its entry removed here, because a stopped coroutine never
        /// reaches its own cleanup. If a load is already running, a waiter is returned instead of
        /// loading twice.
        /// </summary>
        public YieldInstruction LoadSpotAsync(SpotType spotType) {
            if (this.UnloadCoroutines.ContainsKey(spotType)) {
                this.StopCoroutine(this.UnloadCoroutines[spotType]);
                this.UnloadCoroutines.Remove(spotType);
            }
            if (this.GetSpotController(spotType) == null) {
                if (this.LoadCoroutines.ContainsKey(spotType)) {
                    return this.StartCoroutine(this.WaitUntilLoaded(spotType));
                } else {
                    this.LoadCoroutines.Add(spotType, this.LoadSpotImpl(spotType));
                    return this.StartCoroutine(this.LoadCoroutines[spotType]);
                }
            } else {
                return null;
            }
        }

        /// <summary>
        /// Starts unloading a spot that is loaded or still loading, and otherwise returns null. A
        /// second request while an unload is running returns a waiter on the first one. A running
        /// load is not cancelled, because UnloadSpotImpl waits for it to finish.
        /// </summary>
        public YieldInstruction UnloadSpotAsync(SpotType spotType) {
            if (this.LoadCoroutines.ContainsKey(spotType) || this.GetSpotController(spotType) != null) {
                if (this.UnloadCoroutines.ContainsKey(spotType)) {
                    return this.StartCoroutine(this.WaitUntilUnloaded(spotType));
                } else {
                    this.UnloadCoroutines.Add(spotType, this.UnloadSpotImpl(spotType));
                    return this.StartCoroutine(this.UnloadCoroutines[spotType]);
                }
            } else {
                return null;
            }
        }

        Dictionary<SpotType, IEnumerator> LoadCoroutines {
            get {
                // Created on first access.
                this.m_LoadCoroutines = (this.m_LoadCoroutines ?? (this.m_LoadCoroutines = new Dictionary<SpotType, IEnumerator>()));
                return this.m_LoadCoroutines;
            }
        }

        Dictionary<SpotType, IEnumerator> UnloadCoroutines {
            get {
                this.m_UnloadCoroutines = (this.m_UnloadCoroutines ?? (this.m_UnloadCoroutines = new Dictionary<SpotType, IEnumerator>()));
                return this.m_UnloadCoroutines;
            }
        }

        /// <summary>
        /// Loads the scene named after the enum value, so SpotType.ChooseTorsoSpot loads a scene
        /// called "ChooseTorsoSpot". The load is additive, so the world scene stays loaded. The
        /// entry is removed only after DidLoad fires, which is what releases WaitUntilLoaded.
        /// Finishing the load does not itself register a controller.
        /// </summary>
        IEnumerator LoadSpotImpl(SpotType spotType) {
            this.NotifyWorldControllerWillLoadSpot(spotType);
            yield return SceneManager.LoadSceneAsync(spotType.ToString(), LoadSceneMode.Additive);
            this.NotifyWorldControllerDidLoadSpot(spotType);
            this.LoadCoroutines.Remove(spotType);
            yield break;
        }

        /// <summary>
        /// Yields one frame at a time until the spot's load entry is gone, and ends at once if
        /// there is none.
        /// </summary>
        IEnumerator WaitUntilLoaded(SpotType spotType) {
            while (this.LoadCoroutines.ContainsKey(spotType)) {
                yield return null;
            }
        }

        /// <summary>
        /// Waits for any running load, so a spot asked to unload mid-load is removed after it
        /// arrives. The controller is destroyed, with events, only if one registered; otherwise the
        /// coroutine just clears its own entry.
        /// </summary>
        IEnumerator UnloadSpotImpl(SpotType spotType) {
            if (this.LoadCoroutines.ContainsKey(spotType)) {
                yield return this.StartCoroutine(this.WaitUntilLoaded(spotType));
            }
            if (this.GetSpotController(spotType) != null) {
                this.NotifyWorldControllerWillUnloadSpot(spotType);
                this.DestroySpot(spotType);
                this.NotifyWorldControllerDidUnloadSpot(spotType);
            }
            this.UnloadCoroutines.Remove(spotType);
            yield break;
        }

        IEnumerator WaitUntilUnloaded(SpotType spotType) {
            while (this.UnloadCoroutines.ContainsKey(spotType)) {
                yield return null;
            }
        }

        /// <summary>
        /// Unregisters the controller first, then destroys its object and unloads the scene that
        /// contains it. Reading gameObject.scene after Destroy works because Unity defers
        /// destruction to the end of the frame. If the stored controller is already destroyed, the
        /// spot is only unregistered.
        /// </summary>
        void DestroySpot(SpotType spotType) {
            if (this.SpotControllers.ContainsKey(spotType)) {
                var spotController = this.SpotControllers[spotType];
                this.SetSpotController(spotType, null);
                if (spotController) {
                    GameObject.Destroy(spotController.gameObject);
                    SceneManager.UnloadSceneAsync(spotController.gameObject.scene);
                }
            }
        }

        #endregion

        #region Go To Spot

        /// <summary>
        /// The spot currently targeted. It changes at the start of a transition, not at the end,
        /// and holds the enum's default value until the first GoToSpot.
        /// </summary>
        public SpotType SpotType { get; private set; }

        public SpotType PreviousSpotType { get; private set; }

        /// <summary>
        /// Requests for the spot already targeted are ignored. While a transition is running, a
        /// request is dropped with a warning rather than queued.
        /// </summary>
        public void GoToSpot(SpotType spotType, bool animated) {
            if (this.SpotType != spotType) {
                if (this.m_GoToSpotCoroutine == null) {
                    this.m_GoToSpotCoroutine = this.GoToSpotAsync(spotType, animated);
                    this.StartCoroutine(this.m_GoToSpotCoroutine);
                } else {
                    Debug.LogWarningFormat("Cannot go to spot [{0}] because a SpotTransition is already running", spotType);
                }
            }
        }

        IEnumerator GoToSpotAsync(SpotType spotType, bool animated) {
            // The old spot and its controller are read before SpotType changes below.
            var oldType = this.SpotType;
            var oldController = this.GetSpotController(oldType);
            var newType = spotType;
            var newController = this.GetSpotController(newType);
            var newMarker = this.GetSpotMarker(newType);

            this.NotifyWorldControllerWillGoToSpot(oldType, newType, animated);
            this.PreviousSpotType = oldType;
            // Set before the first yield, so during the transition SpotType already names the
            // destination and repeated GoToSpot calls for it are ignored.
            this.SpotType = newType;
            // The result is not yielded, so the scene load runs in parallel with the disappear and
            // transition steps. Readiness is checked later by polling for the controller.
            this.LoadSpotAsync(newType);
            this.RobotController.RestoreRestPose();
            //load face exp in parallel with other actions
            var faceExpressionLoad = this.RobotController.LoadFaceExpressions(GetSpotFaceExpressionGroup(spotType));

            // The old spot is hidden only if it had a registered controller.
            if (oldController) {
                this.NotifySpotControllerWillDisappear(oldController, animated);
                yield return this.StartCoroutine(oldController.DisappearAsync(animated));
                this.NotifySpotControllerDidDisappear(oldController, animated);
            }

            var spotTransition = this.GetSpotTransition(newType);

            // The transition sound plays for every destination except ChoosePartsSpot.
            if (newType != SpotType.ChoosePartsSpot) {
                this.StartCoroutine(TransitionAudio());
            }

            if (newType == SpotType.ChooseTorsoSpot && oldType == SpotType.TakePhotoSpot) {
                this.StartCoroutine(FinishAudio());
            }

            // The transition object for the destination spot drives the visual change from the old
            // spot, and the coroutine waits for it to finish.
            yield return spotTransition.TransitionFromSpot(oldType, animated);

            // The old spot is unloaded without waiting for it to finish.
            this.UnloadSpotAsync(oldType);

            this.CameraController.SetPosition(newMarker.CameraPosition);
            this.RobotController.Transform.position = newMarker.RobotPosition;

            // Polls until the new spot's controller has registered. The loop yields at least one
            // frame even if the controller is already there.
            while (newController == null) {
                newController = this.GetSpotController(newType);
                yield return null;
            }

            // The face expressions started loading near the top must be ready before the new spot
            // appears.
            yield return faceExpressionLoad;

            this.NotifySpotControllerWillAppear(newController, animated);
            yield return this.StartCoroutine(newController.AppearAsync(animated));
            // Cleared before the DidAppear and DidGoToSpot handlers run, so those handlers may
            // start another GoToSpot.
            this.m_GoToSpotCoroutine = null;
            this.NotifySpotControllerDidAppear(newController, animated);
            this.NotifyWorldControllerDidGoToSpot(oldType, newType, animated);
            this.RobotController.MarkSpotVisited(newType);
            AudioController.PlaySpotAudio(spotType);

            yield break;
        }

        #endregion

        #region SpotController Events

        /// <summary>
        /// Arguments are this controller, the spot controller affected and the animated flag. All
        /// four events are raised only from GoToSpotAsync.
        /// </summary>
        public event System.Action<WorldController, SpotController, bool> OnSpotControllerWillDisappear;

        public event System.Action<WorldController, SpotController, bool> OnSpotControllerDidDisappear;

        public event System.Action<WorldController, SpotController, bool> OnSpotControllerWillAppear;

        public event System.Action<WorldController, SpotController, bool> OnSpotControllerDidAppear;

        /// <summary>
        /// Each Notify method raises its event only when it has subscribers, and the handlers run
        /// synchronously inside the calling coroutine step.
        /// </summary>
        void NotifySpotControllerWillDisappear(SpotController spotController, bool animated) {
            if (this.OnSpotControllerWillDisappear != null) {
                this.OnSpotControllerWillDisappear(this, spotController, animated);
            }
        }

        void NotifySpotControllerDidDisappear(SpotController spotController, bool animated) {
            if (this.OnSpotControllerDidDisappear != null) {
                this.OnSpotControllerDidDisappear(this, spotController, animated);
            }
        }

        void NotifySpotControllerWillAppear(SpotController spotController, bool animated) {
            if (this.OnSpotControllerWillAppear != null) {
                this.OnSpotControllerWillAppear(this, spotController, animated);
            }
        }

        void NotifySpotControllerDidAppear(SpotController spotController, bool animated) {
            if (this.OnSpotControllerDidAppear != null) {
                this.OnSpotControllerDidAppear(this, spotController, animated);
            }
        }

        #endregion

        #region WorldController Events

        /// <summary>
        /// Arguments are this controller, the old spot, the new spot and the animated flag.
        /// </summary>
        public event System.Action<WorldController, SpotType, SpotType, bool> OnWorldControllerWillGoToSpot;

        public event System.Action<WorldController, SpotType, SpotType, bool> OnWorldControllerDidGoToSpot;

        /// <summary>
        /// Load events come from LoadSpotImpl. Unload events come from UnloadSpotImpl and fire only
        /// when a registered controller is destroyed.
        /// </summary>
        public event System.Action<WorldController, SpotType> OnWorldControllerWillLoadSpot;

        public event System.Action<WorldController, SpotType> OnWorldControllerDidLoadSpot;

        public event System.Action<WorldController, SpotType> OnWorldControllerWillUnloadSpot;

        public event System.Action<WorldController, SpotType> OnWorldControllerDidUnloadSpot;

        void NotifyWorldControllerWillGoToSpot(SpotType oldType, SpotType newType, bool animated) {
            if (this.OnWorldControllerWillGoToSpot != null) {
                this.OnWorldControllerWillGoToSpot(this, oldType, newType, animated);
            }
        }

        void NotifyWorldControllerDidGoToSpot(SpotType oldType, SpotType newType, bool animated) {
            if (this.OnWorldControllerDidGoToSpot != null) {
                this.OnWorldControllerDidGoToSpot(this, oldType, newType, animated);
            }
        }

        void NotifyWorldControllerWillLoadSpot(SpotType spotType) {
            if (this.OnWorldControllerWillLoadSpot != null) {
                this.OnWorldControllerWillLoadSpot(this, spotType);
            }
        }

        void NotifyWorldControllerDidLoadSpot(SpotType spotType) {
            if (this.OnWorldControllerDidLoadSpot != null) {
                this.OnWorldControllerDidLoadSpot(this, spotType);
            }
        }

        void NotifyWorldControllerWillUnloadSpot(SpotType spotType) {
            if (this.OnWorldControllerWillUnloadSpot != null) {
                this.OnWorldControllerWillUnloadSpot(this, spotType);
            }
        }

        void NotifyWorldControllerDidUnloadSpot(SpotType spotType) {
            if (this.OnWorldControllerDidUnloadSpot != null) {
                this.OnWorldControllerDidUnloadSpot(this, spotType);
            }
        }

        #endregion
    }
}
