/*
 * Builds a robot puppet and its detachable parts as trees of GameObjects with tuned components,
 * and produces the face-expression assets in code. BuildRobot places the torso, then five limbs
 * whose sockets are fractions of the torso size, then the bolt emitter and the behaviours.
 * BuildStarter reuses BuildRobot and reads each limb's prong position back to lay loose parts
 * there. Every part goes through BuildPart, which derives its touch box and collider from one
 * size. A head's FaceLoader and RegisterResources both name expressions through ExpressionPath.
 * Built face parts and expression markers take their placement from the same FacePartTypes,
 * MarkerPosition and MarkerScale.
 */
using CalterelTouch;
using JalteTra;
using MelvoRo;
using Robots.Core;
using Robots.Robot;
using TalveLio;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The robot and its parts, built in code (placeholder art, named clips), and the face expression resources.
    /// - BuildRobot(name, parent, localPosition[, torsoWidth, torsoLength]): a whole RoboPuppet, built into whatever is
    ///   being built (a scene builder or a prefab). Its origin is its hips (the torso's pivot). With the default 1.2 x 1.2
    ///   torso its prongs rest at about (0, 1.8) (neck), (+-1.3, 0.5) (arms) and (+-0.42, -0.84) (legs); a head on the
    ///   neck reaches up to about 2.8.
    /// - Prefab(name): the same robot kept outside every scene (Host.Prefab), to be instantiated.
    /// - BuildStarter(spot, limbs, parts): a spot's RobotStarter with a robot and loose parts at its prongs.
    /// - BuildLimb(...): one limb with all its controllers, a Bezier and a prong (the robot's five, a dispenser's one).
    /// - BuildHead(name, parent, localPosition, faceType), BuildSpinner, BuildClaw, BuildEmittingPart: parts, unattached.
    ///   Parts reach out along their local +x from their origin (where the prong holds them). Their TouchArea has no
    ///   camera: whoever places them sets it, as the spots do.
    /// - RegisterResources(): every FaceExpression under ExpressionPath(faceType, expressionType), the paths a head's
    ///   FaceLoader names.
    /// </summary>
    public static class Robot
    {
        /// <summary>
        /// Limb draggers get 20 and the torso dragger 10, so a touch can rank limbs apart from the
        /// torso.
        /// </summary>
        public const int LimbTouchPriority = 20;
        public const int TorsoTouchPriority = 10;
        /// <summary>
        /// Every robot limb socket sits at this z in the robot's space, in front of the torso's
        /// shape at z 0.
        /// </summary>
        const float LimbDepth = 0.05f;

        #region Robot

        public static RoboPuppet Prefab(string name)
        {
            // The factory passes no parent and the origin, so the robot's root sits at the
            // prefab's origin.
            return Host.Prefab(() => BuildRobot(name, null, Vector3.zero));
        }

        public static RoboPuppet BuildRobot(string name, Transform parent, Vector3 localPosition)
        {
            return BuildRobot(name, parent, localPosition, 1.2f, 1.2f);
        }

        /// <summary>
        /// Socket positions scale with the torso size. For the default 1.2 x 1.2, the shoulders are
        /// at y 0.9 and x ±0.54, the hips at x ±0.3 and y 0, and the neck at y 1.2.
        /// </summary>
        public static RoboPuppet BuildRobot(string name, Transform parent, Vector3 localPosition, float torsoWidth, float torsoLength)
        {
            GameObject go = Build.Object(name, parent, localPosition);
            RoboPuppet robot = go.AddComponent<RoboPuppet>();
            RoboPuppetJolter jolter = go.AddComponent<RoboPuppetJolter>();
            jolter.TorsoForce = 0.15f;
            jolter.NeckForce = 0.12f;
            jolter.ArmForce = 0.2f;
            jolter.LegForce = 0.1f;
            RoboPuppetSwayer swayer = go.AddComponent<RoboPuppetSwayer>();
            swayer.AccelerationThreshold = 0.005f;
            swayer.AccelerationLimit = 0.2f;
            swayer.TorsoSwayAmount = 0.5f;
            swayer.LimbSwayAmount = 1f;
            swayer.VelocitySmoothing = 0.5f;
            go.AddComponent<RoboPuppetRestPointAnimator>();
            go.AddComponent<RoboPuppetFaceMotionTracker>().InputGain = 20f;

            Transform t = go.transform;
            float w = torsoWidth;
            // Shoulders sit three quarters of the way up the torso, for example 0.75 * 1.2 = 0.9.
            float shoulder = 0.75f * torsoLength;
            BuildTorso(t, w, torsoLength);
            BuildLimb("Neck", LimbType.Neck, t, new Vector3(0f, torsoLength, LimbDepth), 0.7f, Vector2.up, 0.16f);
            // Traced: (-1, -0.5) normalizes to about (-0.894, -0.447), and the reach is 0.85 * 1 =
            // 0.85. The prong ends up at (-0.54 - 0.76, 0.9 - 0.38), about (-1.30, 0.52).
            BuildLimb("ArmLeft", LimbType.ArmLeft, t, new Vector3(-0.45f * w, shoulder, LimbDepth), 1f, new Vector2(-1f, -0.5f), 0.12f);
            BuildLimb("ArmRight", LimbType.ArmRight, t, new Vector3(0.45f * w, shoulder, LimbDepth), 1f, new Vector2(1f, -0.5f), 0.12f);
            BuildLimb("LegLeft", LimbType.LegLeft, t, new Vector3(-0.25f * w, 0f, LimbDepth), 1f, new Vector2(-0.15f, -1f), 0.16f);
            BuildLimb("LegRight", LimbType.LegRight, t, new Vector3(0.25f * w, 0f, LimbDepth), 1f, new Vector2(0.15f, -1f), 0.16f);
            // The emitter sits at mid-torso height, 0.5 units nearer -z than the torso.
            BuildBoltEmitter(t, new Vector3(0f, 0.5f * torsoLength, -0.5f));
            BuildBehaviours(t);
            return robot;
        }

        /// <summary>
        /// The robot starter of a spot started alone, at the world robot's place: its RobotStarter and robot, then the
        /// parts named ("TwoEyedHead", "Spinner" or "Claw"), in the order given, each lying at the prong of its limb.
        /// </summary>
        public static void BuildStarter(Transform spot, LimbType[] limbs, params string[] parts)
        {
            // The starter is offset from the spot by World.RobotOffset, and the robot sits at the
            // starter's origin.
            GameObject go = Build.Object("RobotStarter", spot, World.RobotOffset);
            go.AddComponent<RobotStarter>();
            RoboPuppet robot = BuildRobot("Robot", go.transform, Vector3.zero);
            // parts[i] is paired with limbs[i], so limbs needs at least as many entries as parts,
            // or the index throws. Extra limbs are ignored.
            for (int i = 0; i < parts.Length; i++)
            {
                // The robot must already be built here, because the position is read from its
                // prong.
                Vector3 prong = ProngPosition(go.transform, robot, limbs[i]);
                switch (parts[i])
                {
                    case "Spinner": BuildSpinner(parts[i], go.transform, prong); break;
                    case "Claw": BuildClaw(parts[i], go.transform, prong); break;
                    // Every name other than "Spinner" and "Claw" builds a two-eyed head, whatever
                    // the name says. Emitting parts cannot be made here.
                    default: BuildHead(parts[i], go.transform, prong, FaceType.TwoEyed); break;
                }
            }
        }

        static Vector3 ProngPosition(Transform starter, RoboPuppet robot, LimbType limb)
        {
            // BuildLimb gives each limb one PartProng child. The prong's world position is
            // converted into the starter's local space, so the part lands on it even though it is
            // the starter's child and not the limb's.
            return starter.InverseTransformPoint(robot.FindLimbByType(limb).GetComponentInChildren<PartProng>().transform.position);
        }

        /// <summary>The torso pivots at its base; its neck socket (the top) is sprung to an anchor.</summary>
        static void BuildTorso(Transform robot, float width, float length)
        {
            GameObject go = Build.Object("Torso", robot);
            go.AddComponent<Torso>();
            // The torso animation starts with a playback speed of 0.
            go.AddComponent<TorsoAnimator>().PlaybackSpeed = 0f;
            TorsoDragger dragger = go.AddComponent<TorsoDragger>();
            dragger.TouchPriority = TorsoTouchPriority;
            dragger.StrengthScale = 0.8f;
            dragger.DistanceLimit = 1.5f;
            TorsoRestorer restorer = go.AddComponent<TorsoRestorer>();
            restorer.Strength = 0.06f;
            restorer.Damping = 0.12f;
            restorer.AddedLinearStiffness = 0.06f;
            TorsoMover mover = go.AddComponent<TorsoMover>();
            mover.AngularMass = 8f;
            mover.LinearMass = 4f;
            TorsoLimbReactor reactor = go.AddComponent<TorsoLimbReactor>();
            reactor.Strength = 0.05f;
            reactor.LengthTrim = 0.9f;
            reactor.DisplacementLimit = 1f;

            // The torso pivots at its base, so the shape is centred at half the length and spans y
            // 0 to length. With the default length that is 0 to 1.2, centred at 0.6.
            Vector3 middle = new Vector3(0f, 0.5f * length, 0f);
            GameObject shape = Build.Object("Shape", go.transform, middle);
            shape.transform.localScale = new Vector3(width, length, 1f);
            Build.Quad(shape);
            shape.AddComponent<TorsoShape>();

            // Same size and centre as the shape, but 0.01 further along -z, so the two quads do
            // not share a depth.
            GameObject body = Build.Object("Body", go.transform, middle + 0.01f * Vector3.back);
            body.transform.localScale = new Vector3(width, length, 1f);
            body.AddComponent<MeshAnimatorMultiplexer>();
            // Two animators go under the multiplexer: a one-frame Idle and an 8-frame Loop, both
            // at 12 fps.
            Build.Animator(body.transform, Build.Animation("Idle", 1, 12));
            Build.Animator(body.transform, Build.Animation("Loop", 8, 12));
        }

        /// <summary>
        /// A limb from its origin at localPosition, its end resting along restDirection at most of its length, drawn as
        /// a Bezier tube whose controls sit under it, with a prong at its end.
        /// </summary>
        public static RoboLimb BuildLimb(string name, LimbType type, Transform parent, Vector3 localPosition, float length,
            Vector2 restDirection, float width)
        {
            // The limb's origin is its socket; all the geometry below is placed relative to it.
            GameObject go = Build.Object(name, parent, localPosition);
            RoboLimb limb = go.AddComponent<RoboLimb>();
            limb.Length = length;
            limb.Type = type;
            LimbDragger dragger = go.AddComponent<LimbDragger>();
            dragger.TouchPriority = LimbTouchPriority;
            dragger.GrabRadius = 0.4f;
            dragger.DragResponse = 0.3f;
            LimbDangler dangler = go.AddComponent<LimbDangler>();
            dangler.Damping = 0.05f;
            dangler.Gravity = 0.01f;
            dangler.LengthTrim = 0.9f;
            LimbTriggerer triggerer = go.AddComponent<LimbTriggerer>();
            triggerer.Strength = 0.1f;
            triggerer.DistanceLimit = 1f;
            LimbRestorer restorer = go.AddComponent<LimbRestorer>();
            restorer.Strength = 0.1f;
            restorer.Damping = 0.3f;
            restorer.DistanceLimit = 1f;
            restorer.MinRestLengthRatio = 0.5f;
            restorer.MaxRestLengthRatio = 0.95f;
            go.AddComponent<LimbMover>();
            go.AddComponent<LimbResolver>().ResponseControlA = 0.5f;
            go.AddComponent<LimbSequencer>();

            // Normalizing makes only the direction of restDirection count. A zero vector
            // normalizes to zero and would put every control point at the origin.
            Vector2 direction = restDirection.normalized;
            // The controls sit a third of the length from each end of the reach, which gives a
            // straight tube. For length 1: StartControl at 0.333, EndControl at 0.85 - 0.333 =
            // 0.517, and EndPoint at 0.85.
            float control = length / 3f;
            float reach = 0.85f * length;
            GameObject bezier = Build.Object("Bezier", go.transform);
            bezier.AddComponent<MeshFilter>();
            bezier.AddComponent<MeshRenderer>();
            BezierRenderer renderer = bezier.AddComponent<BezierRenderer>();
            renderer.Width = width;
            renderer.StartControl = Build.Object("StartControl", bezier.transform, control * direction).transform;
            renderer.EndControl = Build.Object("EndControl", bezier.transform, (reach - control) * direction).transform;
            renderer.EndPoint = Build.Object("EndPoint", bezier.transform, reach * direction).transform;

            // The prong sits exactly at the tube's EndPoint, so a part held there appears at the
            // visible end of the limb.
            PartProng prong = Build.Object("Prong", go.transform, reach * direction).AddComponent<PartProng>();
            prong.SnapDistance = 0.6f;
            prong.SnapSpeed = 0.15f;
            prong.AttachForceStrength = 0.1f;
            prong.StretchLength = 0.8f;
            return limb;
        }

        /// <summary>Bolts wait, hidden, in the pool; a burst sends out BurstSize of them with the "Bolt" sound.</summary>
        static void BuildBoltEmitter(Transform robot, Vector3 localPosition)
        {
            GameObject go = Build.Object("BoltEmitter", robot, localPosition);
            // A burst takes 4 bolts from a pool of 10 built below.
            go.AddComponent<BoltEmitter>().BurstSize = 4;
            Build.Audio(go, "Bolt");
            GameObject pool = Build.Object("BoltPool", go.transform);
            pool.AddComponent<BoltPool>();
            // Each bolt gets its quad and its Bolt settings now: speed 0.04 to 0.09, 6 frames to
            // grow and 14 to shrink, and a target scale of 0.15 to 0.3.
            for (int i = 0; i < 10; i++)
            {
                GameObject bolt = Build.Object("Bolt", pool.transform);
                Build.Quad(bolt);
                Bolt b = bolt.AddComponent<Bolt>();
                b.SpeedMin = 0.04f;
                b.SpeedMax = 0.09f;
                b.GrowFrames = 6;
                b.ShrinkFrames = 14;
                b.TargetScaleMin = 0.15f;
                b.TargetScaleMax = 0.3f;
                b.Friction = 0.08f;
                b.Gravity = 0.004f;
                // Pool members start inactive, so no bolt shows until one is sent out.
                bolt.SetActive(false);
            }
        }

        static void BuildBehaviours(Transform robot)
        {
            GameObject go = Build.Object("Behaviours", robot);
            go.AddComponent<RobotBehaviourController>();
            // The controller's only child behaviour is Idle, a bob of 0.05 at frequency 0.5.
            IdleBehaviour idle = Build.Object("Idle", go.transform).AddComponent<IdleBehaviour>();
            idle.BobAmp = 0.05f;
            idle.BobFreq = 0.5f;
        }

        #endregion

        #region Parts

        /// <summary>A head: its face (eyes, pupils, mouth as its face type has them) looks out along the part's +x.</summary>
        public static Head BuildHead(string name, Transform parent, Vector3 localPosition, FaceType faceType)
        {
            // Heads have size 1, so their touch box spans x 0 to 1 and y ±0.5 ahead of the prong.
            Head head = BuildPart<Head>(name, parent, localPosition, 1f);
            head.AttachedExpressionType = FaceExpressionType.Happy;
            head.DetachedExpressionType = FaceExpressionType.Worried;
            head.DroppedExpressionType = FaceExpressionType.Dizzy;
            head.TapTorsoExpressionTypes = new[] { FaceExpressionType.Giggle, FaceExpressionType.Laugh, FaceExpressionType.Silly };
            head.EnterTriggerExpressionTypes = new[] { FaceExpressionType.Whoa, FaceExpressionType.Happy, FaceExpressionType.Kawaii };
            FaceLoader loader = head.gameObject.AddComponent<FaceLoader>();
            loader.FaceType = faceType;
            // The loader gets one reference for every expression type, each holding
            // ExpressionPath(faceType, type). These are the same keys RegisterResources registers.
            foreach (FaceExpressionType type in FaceUtil.FaceExpressionTypes)
                loader.SetReference(type, Build.Set(new ResourceReference(), "m_ResourcePath", ExpressionPath(faceType, type)));
            // The shape is centred at x 0.5, so the unit-sized head art covers the same span as
            // its touch box.
            Build.Art(head.transform, "Shape", new Vector3(0.5f, 0f, 0f), Vector3.one);

            GameObject face = Build.Object("Face", head.transform, new Vector3(0.5f, 0f, -0.01f));
            // Rotating the face by -90° about z turns its local +y into the part's +x. Eyes (y
            // 0.08 or 0.2) therefore sit farther out along the part than the mouth (y -0.24).
            face.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
            face.AddComponent<FaceAnimator>();
            face.AddComponent<FaceLook>();
            face.AddComponent<FaceMotionTracker>();
            // One child per face part, named after its type. It uses the same position and scale
            // the expression markers use, so the parts and markers line up.
            foreach (FacePartType type in FacePartTypes(faceType))
            {
                GameObject go = Build.Object(type.ToString(), face.transform, MarkerPosition(faceType, type));
                go.transform.localScale = MarkerScale(faceType, type);
                // The part's type is written into its field m_Type through Build.Set.
                Build.Set(go.AddComponent<FacePart>(), "m_Type", type);
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                go.AddComponent<MeshAnimatorLayer>();
                go.AddComponent<MeshAnimator>();
            }
            return head;
        }

        /// <summary>A motorized part whose wheel spins while the motor runs.</summary>
        public static Spinner BuildSpinner(string name, Transform parent, Vector3 localPosition)
        {
            // Spinners use size 0.7, so the touch box spans x 0 to 0.7. The wheel is centred at
            // 0.4 with a 0.6 scale.
            Spinner spinner = BuildPart<Spinner>(name, parent, localPosition, 0.7f);
            spinner.gameObject.AddComponent<PartMotor>();
            Build.Art(spinner.transform, "Axle", new Vector3(0.2f, 0f, 0f), new Vector3(0.4f, 0.15f, 1f));
            GameObject wheel = Build.Object("Wheel", spinner.transform, new Vector3(0.4f, 0f, -0.01f));
            wheel.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            Build.Quad(wheel);
            wheel.AddComponent<SpinnerWheel>().Ratio = 1f;
            return spinner;
        }

        /// <summary>A motorized claw: its two fingers open and close as the motor turns.</summary>
        public static Claw BuildClaw(string name, Transform parent, Vector3 localPosition)
        {
            // The palm spans x 0 to 0.4. The fingers are pivoted at x 0.35, 0.1 above and below
            // the centre line.
            Claw claw = BuildPart<Claw>(name, parent, localPosition, 0.7f);
            claw.gameObject.AddComponent<PartMotor>();
            Build.Art(claw.transform, "Palm", new Vector3(0.2f, 0f, 0f), new Vector3(0.4f, 0.4f, 1f));
            // The two fingers mirror each other: opposite y offsets and opposite ±25° angles, so
            // they start spread apart.
            Finger(claw.transform, "FingerUpper", 0.1f, 25f);
            Finger(claw.transform, "FingerLower", -0.1f, -25f);
            return claw;
        }

        /// <summary>A motorized part that sends out stars from its nozzle as the motor turns.</summary>
        public static EmittingPart BuildEmittingPart(string name, Transform parent, Vector3 localPosition)
        {
            EmittingPart part = BuildPart<EmittingPart>(name, parent, localPosition, 0.7f);
            part.gameObject.AddComponent<PartMotor>();
            // The horn art spans x 0 to 0.7. The emitter sits at 0.5, and its emit position
            // another 0.2 out, at 0.7, the horn's tip.
            Build.Art(part.transform, "Horn", new Vector3(0.35f, 0f, 0f), new Vector3(0.7f, 0.4f, 1f));
            GameObject go = Build.Object("Emitter", part.transform, new Vector3(0.5f, 0f, 0f));
            Emitter_MikeStars emitter = go.AddComponent<Emitter_MikeStars>();
            // Stars get a sideways velocity between -0.03 and 0.03, an upward one between 0.02 and
            // 0.06, spin up to ±10 about z, and live 0.5 to 1.
            emitter.Ratio = 0.005f;
            emitter.EmitRadius = 0.1f;
            emitter.SpawnVelocityMin = new Vector2(-0.03f, 0.02f);
            emitter.SpawnVelocityMax = new Vector2(0.03f, 0.06f);
            emitter.SpawnRotationSpeedMin = new Vector3(0f, 0f, -10f);
            emitter.SpawnRotationSpeedMax = new Vector3(0f, 0f, 10f);
            emitter.LifeTimeMin = 0.5f;
            emitter.LifeTimeMax = 1f;
            Build.Object("EmitPosition", go.transform, new Vector3(0.2f, 0f, 0f)).AddComponent<Find_EmitPosition>();
            GameObject pool = Build.Object("Stars", go.transform);
            pool.AddComponent<EmitterItemPool>();
            // The pool holds 16 stars, each made inactive after its fields are set.
            for (int i = 0; i < 16; i++)
            {
                GameObject star = Build.Object("Star", pool.transform);
                Build.Quad(star);
                EmitterItem_Star item = star.AddComponent<EmitterItem_Star>();
                // Damping and scale range are written by field name through Build.Set, with scales
                // from 0.05 to 0.25 on every axis.
                Build.Set(item, "m_VelocityDamper", 0.05f);
                Build.Set(item, "m_MinScale", 0.05f * Vector3.one);
                Build.Set(item, "m_MaxScale", 0.25f * Vector3.one);
                star.SetActive(false);
            }
            return part;
        }

        /// <summary>A part of the given size: its touch box and trigger circle lie ahead of its origin along +x.</summary>
        static T BuildPart<T>(string name, Transform parent, Vector3 localPosition, float size) where T : Part
        {
            GameObject go = Build.Object(name, parent, localPosition);
            T part = go.AddComponent<T>();
            // The box is centred at half the size along +x and is size wide and tall, so it spans
            // x 0 to size and y ±size/2. For 0.7 that is x 0 to 0.7 and y ±0.35.
            Build.Set(go.AddComponent<TouchArea>(), "m_Bounds", new Bounds(new Vector3(0.5f * size, 0f, 0f), new Vector3(size, size, 0f)));
            // The trigger circle is on a child, as Part.Collider looks for it (and a cupcake knows a head by it).
            Build.Circle(Build.Object("Collider", go.transform), 0.5f * size, new Vector2(0.5f * size, 0f));
            return part;
        }

        static void Finger(Transform claw, string name, float y, float angle)
        {
            GameObject go = Build.Object(name, claw, new Vector3(0.35f, y, -0.01f));
            // The finger is rotated about its pivot, and its art is offset 0.15 along the rotated
            // x, so the 0.3-long finger reaches out from the pivot.
            go.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
            go.AddComponent<ClawFinger>().Ratio = 0.5f;
            Build.Art(go.transform, "Art", new Vector3(0.15f, 0f, 0f), new Vector3(0.3f, 0.08f, 1f));
        }

        #endregion

        #region Face expressions

        public static void RegisterResources()
        {
            // Registers one resource for every pair of face type and expression type, matching the
            // references every head's loader holds.
            foreach (FaceType faceType in FaceUtil.FaceTypes)
                foreach (FaceExpressionType type in FaceUtil.FaceExpressionTypes)
                {
                    // Each registered factory captures its own copy of the pair and builds that
                    // one expression when Host invokes it.
                    FaceType f = faceType;
                    FaceExpressionType t = type;
                    Host.RegisterResource(ExpressionPath(f, t), () => Expression(f, t));
                }
        }

        public static string ExpressionPath(FaceType faceType, FaceExpressionType type)
        {
            // Enum names form the path, for example FaceType.TwoEyed with Happy gives
            // "FaceExpressions/TwoEyed/Happy".
            return "FaceExpressions/" + faceType + "/" + type;
        }

        /// <summary>
        /// In, Loop and Out at 24 fps. Idle loops long; Blink is In only, so the head goes back to Idle after it;
        /// the startled faces come in at once (Immediate). Every part's marker grows in over In and shrinks over Out.
        /// The In of each expression but Idle and Blink says its name.
        /// </summary>
        static FaceExpression Expression(FaceType faceType, FaceExpressionType type)
        {
            FaceExpression expression = ScriptableObject.CreateInstance<FaceExpression>();
            expression.name = faceType + " " + type;
            expression.FaceType = faceType;
            expression.ExpressionType = type;
            // Whoa, Shocked and Wince are the three types that use Immediate mode; every other
            // type is Normal.
            bool startled = type == FaceExpressionType.Whoa || type == FaceExpressionType.Shocked || type == FaceExpressionType.Wince;
            expression.ExpressionMode = startled ? FaceExpressionMode.Immediate : FaceExpressionMode.Normal;
            bool idle = type == FaceExpressionType.Idle;
            // Blink returns early with a single 6-frame In phase: no Loop, no Out and no voice.
            if (type == FaceExpressionType.Blink)
            {
                expression.SetAnimation(FaceExpressionAnimationType.In, Phase(faceType, type, FaceExpressionAnimationType.In, 6));
                return expression;
            }
            // Idle's In is 4 frames, and every other expression's In is 8 frames, a third of a
            // second at 24 fps.
            FaceExpressionAnimation phaseIn = Phase(faceType, type, FaceExpressionAnimationType.In, idle ? 4 : 8);
            if (!idle)
            {
                // The voice is a single element playing the clip named after the expression type,
                // at pitch 1 and volume 0.8. It is attached to the In phase only.
                AudioAnimation voice = ScriptableObject.CreateInstance<AudioAnimation>();
                voice.name = type.ToString();
                AudioAnimationElement element = new AudioAnimationElement { AudioClip = Build.Clip(type.ToString()), Pitch = 1f, Volume = 0.8f };
                voice.Elements = new[] { element };
                phaseIn.AudioAnimations = new[] { voice };
            }
            // Idle loops over 48 frames, 2 seconds at 24 fps. The other loops last 24 frames, 1
            // second.
            FaceExpressionAnimation loop = Phase(faceType, type, FaceExpressionAnimationType.Loop, idle ? 48 : 24);
            FaceExpressionAnimation phaseOut = Phase(faceType, type, FaceExpressionAnimationType.Out, idle ? 4 : 6);
            expression.SetAnimation(FaceExpressionAnimationType.In, phaseIn);
            expression.SetAnimation(FaceExpressionAnimationType.Loop, loop);
            expression.SetAnimation(FaceExpressionAnimationType.Out, phaseOut);
            return expression;
        }

        static FaceExpressionAnimation Phase(FaceType faceType, FaceExpressionType type, FaceExpressionAnimationType phase, int frames)
        {
            // Each phase holds a mesh animation and a marker animation for every part of the face
            // type, all with the same frame count at 24 fps.
            FaceExpressionAnimation animation = new FaceExpressionAnimation();
            animation.AnimationType = phase;
            animation.FrameCount = frames;
            animation.FrameRate = 24;
            foreach (FacePartType part in FacePartTypes(faceType))
            {
                // The mesh animation is named from type, phase and part, for example "Happy In
                // Mouth".
                animation.SetMeshAnimation(part, Build.Animation(type + " " + phase + " " + part, frames, 24));
                MarkerAnimation markers = ScriptableObject.CreateInstance<MarkerAnimation>();
                markers.name = type + " " + phase + " " + part;
                MarkerAnimationFrame[] list = new MarkerAnimationFrame[frames];
                for (int i = 0; i < frames; i++)
                {
                    // t runs from 0 on the first frame to 1 on the last. A single frame gets t = 1
                    // and avoids dividing by zero.
                    float t = frames > 1 ? i / (frames - 1f) : 1f;
                    float grow = 1f;
                    // In grows markers from 0.6 to full size, Out shrinks them back to 0.6, and
                    // Loop keeps 1. For an 8-frame In, frame 3 has t = 3/7 ≈ 0.43, giving about
                    // 0.77.
                    if (phase == FaceExpressionAnimationType.In) grow = Mathf.Lerp(0.6f, 1f, t);
                    if (phase == FaceExpressionAnimationType.Out) grow = Mathf.Lerp(1f, 0.6f, t);
                    list[i] = new MarkerAnimationFrame
                    {
                        Active = true,
                        Position = MarkerPosition(faceType, part),
                        Scale = grow * (Vector2)MarkerScale(faceType, part)
                    };
                }
                markers.Frames = list;
                animation.SetMarkerAnimation(part, markers);
            }
            return animation;
        }

        static FacePartType[] FacePartTypes(FaceType faceType)
        {
            switch (faceType)
            {
                case FaceType.OneEyed:
                    // One-eyed faces have 3 parts, three-eyed faces 7, and every other face type,
                    // two-eyed included, 5. Each eye is listed before its pupil and the mouth
                    // comes last.
                    return new[] { FacePartType.CenterEye, FacePartType.CenterPupil, FacePartType.Mouth };
                case FaceType.ThreeEyed:
                    return new[]
                    {
                        FacePartType.LeftEye, FacePartType.LeftPupil, FacePartType.CenterEye, FacePartType.CenterPupil,
                        FacePartType.RightEye, FacePartType.RightPupil, FacePartType.Mouth
                    };
                default:
                    return new[]
                    {
                        FacePartType.LeftEye, FacePartType.LeftPupil, FacePartType.RightEye, FacePartType.RightPupil, FacePartType.Mouth
                    };
            }
        }

        /// <summary>Where a face part sits on the face; a pupil sits in the middle of its eye.</summary>
        static Vector2 MarkerPosition(FaceType faceType, FacePartType part)
        {
            // Three-eyed faces spread their side eyes to ±0.26 instead of ±0.2 to leave room for
            // the centre eye.
            float side = faceType == FaceType.ThreeEyed ? 0.26f : 0.2f;
            switch (part)
            {
                case FacePartType.LeftEye:
                case FacePartType.LeftPupil:
                    return new Vector2(-side, 0.08f);
                case FacePartType.RightEye:
                case FacePartType.RightPupil:
                    return new Vector2(side, 0.08f);
                case FacePartType.CenterEye:
                case FacePartType.CenterPupil:
                    // On a three-eyed face the centre eye is raised to 0.2, above the side eyes at
                    // 0.08. On a one-eyed face it shares their height.
                    return new Vector2(0f, faceType == FaceType.ThreeEyed ? 0.2f : 0.08f);
                default:
                    // Every type not matched above, the mouth included, sits low at y -0.24.
                    return new Vector2(0f, -0.24f);
            }
        }

        static Vector3 MarkerScale(FaceType faceType, FacePartType part)
        {
            // A lone eye is drawn larger, 0.4 against 0.28. A pupil is 0.4 of its eye: 0.16 or
            // about 0.11.
            float eye = faceType == FaceType.OneEyed ? 0.4f : 0.28f;
            switch (part)
            {
                case FacePartType.LeftEye:
                case FacePartType.CenterEye:
                case FacePartType.RightEye:
                    return new Vector3(eye, eye, 1f);
                case FacePartType.LeftPupil:
                case FacePartType.CenterPupil:
                case FacePartType.RightPupil:
                    return new Vector3(0.4f * eye, 0.4f * eye, 1f);
                default:
                    // Every other type, the mouth included, gets a flat 0.36 x 0.1.
                    return new Vector3(0.36f, 0.1f, 1f);
            }
        }

        #endregion
    }
}
