using System.Collections.Generic;
using CalterelTouch;
using Robots.ChooseParts;
using Robots.Core;
using Robots.Robot;
using Robots.Sparkles;
using TalveLio;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The ChoosePartsSpot scene: a column of part dispensers (one per catalog category) that come in from the left,
    /// the skin dispenser at the right edge, the depth groups for grabbed and dropped parts, the blank part that fills
    /// empty prongs on leaving, the continue button to the power-up, and a robot with loose parts for a start here.
    /// Also the part catalog the dispensers draw from.
    /// </summary>
    public static class ChoosePartsSpot
    {
        public const string CatalogPath = "Robot/Parts/PartCatalog";

        /// <summary>Catalog categories (the dispensers' names) and their elements; a '*' marks a locked element.</summary>
        static readonly string[][] Categories = new string[][]
        {
            new string[] { "Heads", "TwoEyedHead", "OneEyedHead", "*ThreeEyedHead" },
            new string[] { "Spinners", "Spinner" },
            new string[] { "Claws", "Claw", "*GrabberClaw" },
            new string[] { "Emitters", "StarHorn" },
        };

        public static void Create()
        {
            GameObject root = new GameObject("ChoosePartsSpot");
            // The spot's own sounds come first among its AudioSets.
            Build.Audio(root, "AttachPart", "DetachPart");

            List<Transform> dispensers = new List<Transform>();
            for (int i = 0; i < Categories.Length; i++)
            {
                dispensers.Add(CreatePartDispenser(root.transform, Categories[i][0], new Vector3(-3.6f, 2.2f - 1.3f * i, -0.5f)));
            }
            CreateSkinDispenser(root.transform, new Vector3(3.2f, 1f, -0.5f));

            ChoosePartsSpotAnimator animator = root.AddComponent<ChoosePartsSpotAnimator>();
            animator.Dispensers = dispensers.ToArray();
            animator.HiddenOffset = new Vector3(-4f, 0f, 0f);
            animator.AppearDelay = 0.3f;
            animator.AppearDuration = 0.6f;

            ChoosePartsSpotController controller = root.AddComponent<ChoosePartsSpotController>();
            controller.SpotType = SpotType.ChoosePartsSpot;
            controller.GrabbedParts = Build.Object("GrabbedParts", root.transform, new Vector3(0f, 0f, -3f)).AddComponent<DepthGroup>();
            controller.DroppedParts = Build.Object("DroppedParts", root.transform, new Vector3(0f, 0f, -1f)).AddComponent<DepthGroup>();
            controller.PartCatalogResource = Resources.Load<PartCatalog>(CatalogPath);
            controller.BlankPart = Host.Prefab(() => BlankPart());

            Build.ContinueButton(root.transform, new Vector3(3.5f, -2.4f, -3f), SpotType.PowerUpSpot);

            Robot.BuildStarter(root.transform, new[] { LimbType.Neck, LimbType.ArmRight }, "TwoEyedHead", "Claw");
        }

        /// <summary>
        /// A dispenser named for its category: its one limb holds a part out to the right and lets it go when pulled
        /// far enough; its pool holds the category's unlocked parts; its sparkles show a freshly unlocked one.
        /// </summary>
        static Transform CreatePartDispenser(Transform root, string category, Vector3 localPosition)
        {
            GameObject go = Build.Object(category, root, localPosition);
            Build.Quad(Build.Object("Mount", go.transform, new Vector3(-0.3f, 0f, 0.1f)));
            go.AddComponent<PartDispenser>();
            PartDispenserLimbSwayer swayer = go.AddComponent<PartDispenserLimbSwayer>();
            swayer.AccelerationThreshold = 0.01f;
            swayer.AccelerationLimit = 0.5f;
            swayer.LimbSwayAmount = 0.5f;
            swayer.VelocitySmoothing = 0.8f;

            RoboLimb limb = Robot.BuildLimb("Limb", LimbType.ArmRight, go.transform, Vector3.zero, 0.7f, Vector2.right, 0.12f);
            limb.GetComponentInChildren<PartProng>().IsDetachEnabled = true;

            SparkleEmitter sparkles = Build.Object("Sparkles", go.transform, new Vector3(0f, 0f, -0.5f)).AddComponent<SparkleEmitter>();
            sparkles.IntervalInFrames = 6;
            sparkles.Radius = 0.6f;
            GameObject pool = Build.Object("SparklePool", sparkles.transform);
            pool.AddComponent<SparklePool>();
            for (int i = 0; i < 8; i++)
            {
                GameObject sparkle = Build.Object("Sparkle", pool.transform);
                Build.Quad(sparkle);
                Sparkle s = sparkle.AddComponent<Sparkle>();
                s.GrowDurationInFrames = 8;
                s.ShrinkDurationInFrames = 12;
                s.ScaleMin = 0.1f;
                s.ScaleMax = 0.25f;
                sparkle.SetActive(false);
            }

            Build.Object("Pool", go.transform).AddComponent<PartPool>();
            return go.transform;
        }

        /// <summary>Four skins and four colour sets, handed out one skin at a time; the marker is its right edge.</summary>
        static void CreateSkinDispenser(Transform root, Vector3 localPosition)
        {
            GameObject go = Build.Object("SkinDispenser", root, localPosition);
            TorsoSkinDispenser dispenser = go.AddComponent<TorsoSkinDispenser>();
            dispenser.RightMarker = Build.Object("RightMarker", go.transform, new Vector3(0.8f, 0f, 0f)).transform;

            GameObject skins = Build.Object("Skins", go.transform);
            skins.AddComponent<TorsoSkinPool>().TouchPriority = Robot.TorsoTouchPriority;
            foreach (string pattern in new string[] { "Stripes", "Dots", "Stars", "Checks" })
            {
                GameObject skin = Build.Object("Skin " + pattern, skins.transform);
                skin.AddComponent<TorsoSkin>();
                skin.AddComponent<TouchArea>().Bounds = new Bounds(Vector3.zero, new Vector3(1.2f, 1.2f, 0f));
                GameObject shape = Build.Object("Shape", skin.transform);
                shape.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                Build.Quad(shape);
                shape.AddComponent<TorsoSkinShape>();
                GameObject art = Build.Object(pattern, skin.transform, new Vector3(0f, 0f, -0.01f));
                art.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                Build.Quad(art);
                art.AddComponent<TorsoSkinPattern>();
            }

            GameObject sets = Build.Object("Colours", go.transform);
            sets.AddComponent<TorsoSkinMaterialSetPool>();
            foreach (string colour in new string[] { "Red", "Blue", "Green", "Yellow" })
            {
                TorsoSkinMaterialSet set = Build.Object(colour, sets.transform).AddComponent<TorsoSkinMaterialSet>();
                set.PatternMaterial = new Material((Shader)null);
                set.PatternMaterial.name = colour + " Pattern";
                set.ShapeMaterial = new Material((Shader)null);
                set.ShapeMaterial.name = colour + " Shape";
            }
        }

        /// <summary>A plain cap for a prong left empty.</summary>
        static Part BlankPart()
        {
            GameObject go = new GameObject("BlankPart");
            Part part = go.AddComponent<Part>();
            go.AddComponent<TouchArea>().Bounds = new Bounds(new Vector3(0.15f, 0f, 0f), new Vector3(0.3f, 0.3f, 0f));
            Build.Circle(go, 0.15f, new Vector2(0.15f, 0f));
            GameObject art = Build.Object("Cap", go.transform, new Vector3(0.15f, 0f, 0f));
            art.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
            Build.Quad(art);
            return part;
        }

        #region Catalog

        /// <summary>
        /// The part catalog: a category per dispenser, each element (a key that unlocks) with the parts it gives.
        /// </summary>
        public static PartCatalog Catalog()
        {
            GameObject go = new GameObject("PartCatalog");
            PartCatalog catalog = go.AddComponent<PartCatalog>();
            foreach (string[] category in Categories)
            {
                GameObject c = Build.Object(category[0], go.transform);
                c.AddComponent<PartCatalogCategory>();
                for (int i = 1; i < category.Length; i++)
                {
                    bool locked = category[i].StartsWith("*");
                    string key = category[i].TrimStart('*');
                    GameObject element = Build.Object(key, c.transform);
                    Build.Set(element.AddComponent<PartCatalogElement>(), "m_IsUnlocked", !locked);
                    Build.Quad(Build.Object("Icon", element.transform)).gameObject.AddComponent<PartCatalogIcon>();
                    CatalogPart(category[0], key, element.transform);
                }
            }
            return catalog;
        }

        static Part CatalogPart(string category, string key, Transform element)
        {
            switch (category)
            {
                case "Heads":
                    FaceType face = key == "OneEyedHead" ? FaceType.OneEyed : key == "ThreeEyedHead" ? FaceType.ThreeEyed : FaceType.TwoEyed;
                    return Robot.BuildHead(key, element, Vector3.zero, face);
                case "Spinners": return Robot.BuildSpinner(key, element, Vector3.zero);
                case "Claws": return Robot.BuildClaw(key, element, Vector3.zero);
                default: return Robot.BuildEmittingPart(key, element, Vector3.zero);
            }
        }

        #endregion
    }
}
