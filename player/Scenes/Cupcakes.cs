using JalteTra;
using CalterelTouch;
using MelvoRo;
using Robots.Cupcake;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The cupcake spot's pooled pieces, built into their pools (inactive): cupcakes, frost blobs and sprinkles.
    /// - Cupcake: its origin is its base. Its variations are multiplexers under its squishing body, each with a colour,
    ///   the place and size of the frosting base and the places sprinkles stick to; the last ones are weird. Its
    ///   invisible frost is the base of the frost stack; the crumbs' sprinkle places come first in its tree.
    /// - Frost: a blob that drops, sticks on the stack top and flies off as a blob; its sprinkle places lie on top.
    /// - Sprinkle: a small coloured bit of one of the given meshes.
    /// </summary>
    public static class Cupcakes
    {
        public const int TouchPriority = 30;

        /// <summary>Variations by colour; the last WeirdCount are weird.</summary>
        static readonly Color[] Colours =
        {
            new Color(0.9f, 0.5f, 0.6f), new Color(0.5f, 0.3f, 0.2f), new Color(1f, 0.9f, 0.6f),
            new Color(0.4f, 0.8f, 0.5f), new Color(0.5f, 0.4f, 0.9f)
        };
        const int WeirdCount = 2;
        const float Height = 0.6f;
        const int StickPlaces = 5;

        public static Cupcake Cupcake(Transform pool, string name)
        {
            GameObject go = Build.Object(name, pool);
            Places(go.transform, "CrumbsSprinklePositions", new Vector3(0f, 0.22f, 0f), 0.1f, 0.02f);

            GameObject body = Build.Object("Body", go.transform);
            body.AddComponent<VerticalSquishEffect>();
            for (int i = 0; i < Colours.Length; i++)
            {
                bool weird = i >= Colours.Length - WeirdCount;
                Variation(body.transform, (weird ? "Weird " : "Variation ") + i, Colours[i], weird);
            }

            Build.Object("FrostPosOn", go.transform, new Vector3(0f, Height, 0f)).AddComponent<Find_FrostPosCupcakeON>();
            Build.Object("FrostPosOff", go.transform, new Vector3(0f, 0.25f, 0f)).AddComponent<Find_FrostPosCupcakeOFF>();
            GameObject frost = Build.Object("InvisibleFrost", go.transform, new Vector3(0f, Height, 0f));
            CupcakeInvisibleFrost invisible = frost.AddComponent<CupcakeInvisibleFrost>();
            frost.AddComponent<VerticalSquishEffect>();
            Build.Circle(frost, 0.3f, Vector2.zero);
            invisible.SprinkleStickPositionManualSet = Places(frost.transform, "SprinklePositions", new Vector3(0f, 0.05f, 0f), 0.12f, 0f);

            TouchArea area = go.AddComponent<TouchArea>();
            area.Bounds = new Bounds(new Vector3(0f, 0.375f, 0f), new Vector3(0.8f, 0.75f, 0f));
            area.Priority = TouchPriority;
            Build.Circle(go, 0.3f, new Vector2(0f, 0.3f));
            Build.Audio(go, "Audio_Bounce");
            Cupcake cupcake = go.AddComponent<Cupcake>();
            go.SetActive(false);
            return cupcake;
        }

        static void Variation(Transform body, string name, Color colour, bool weird)
        {
            GameObject go = Build.Object(name, body);
            go.AddComponent<MeshAnimatorMultiplexer>();
            Build.Set(go.AddComponent<Find_CupcakeColor>(), "m_Color", colour);
            if (weird) go.AddComponent<Find_WierdCupcake>();
            Art(Build.Animator(go.transform, Build.Animation("Full", 1, 12)), new Vector3(0f, 0.5f * Height, 0f), new Vector2(0.6f, Height));
            Art(Build.Animator(go.transform, Build.Animation("Crums", 1, 12)), new Vector3(0f, 0.12f, 0f), new Vector2(0.7f, 0.25f));

            // A weird cupcake is taller and lopsided: its frosting base and sprinkles sit higher and to one side.
            Vector3 top = weird ? new Vector3(0.08f, Height + 0.1f, 0f) : new Vector3(0f, Height, 0f);
            Build.Set(Build.Object("FrostingCollision", go.transform, top).AddComponent<FrostingCollisionConfig>(), "m_Radius", weird ? 0.35f : 0.3f);
            GameObject config = Places(go.transform, "SprinkleConfig", top + new Vector3(0f, 0.05f, 0f), 0.12f, weird ? 0.04f : 0f);
            config.AddComponent<Find_SprinkleStickPositionsConfig>();
        }

        /// <summary>A holder of a row of sprinkle places, spaced along x, rising by tilt each step.</summary>
        static GameObject Places(Transform parent, string name, Vector3 localPosition, float spacing, float tilt)
        {
            GameObject go = Build.Object(name, parent, localPosition);
            for (int i = 0; i < StickPlaces; i++)
            {
                float step = i - (StickPlaces - 1) * 0.5f;
                Build.Object("Place " + i, go.transform, new Vector3(step * spacing, step * tilt, 0f)).AddComponent<Find_SprinkleStickPosition>();
            }
            return go;
        }

        public static Frost Frost(Transform pool, Color[] colours)
        {
            GameObject go = Build.Object("FrostBlob", pool);
            go.AddComponent<MeshAnimatorMultiplexer>();
            Art(Build.Animator(go.transform, Build.Animation("Drop", 4, 12)), Vector3.zero, new Vector2(0.4f, 0.4f));
            Art(Build.Animator(go.transform, Build.Animation("Frost", 1, 12)), Vector3.zero, new Vector2(0.6f, 0.35f));
            Art(Build.Animator(go.transform, Build.Animation("Splat", 4, 12)), Vector3.zero, new Vector2(0.7f, 0.2f));
            // The blob stretches as it falls: its scale is the falling code's.
            MeshAnimator blob = Build.Animator(go.transform, Build.Animation("Blob", 1, 12));
            Places(go.transform, "SprinklePositions", new Vector3(0f, 0.1f, 0f), 0.12f, 0f);
            Build.Circle(go, 0.25f, Vector2.zero);
            go.AddComponent<VerticalSquishEffect>();
            Sounds(go, "Audio_FrostStick");
            Frost frost = go.AddComponent<Frost>();
            Build.Set(frost, "m_FrostColors", colours);
            Build.Set(frost, "m_BlobTransform", blob.transform);
            go.SetActive(false);
            return frost;
        }

        public static Sprinkle Sprinkle(Transform pool, Mesh[] meshes, Color[] colours)
        {
            GameObject go = Build.Object("Sprinkle", pool);
            go.AddComponent<MeshFilter>().sharedMesh = meshes[0];
            go.AddComponent<MeshRenderer>();
            Sounds(go, "Audio_SprinkleStick");
            Sprinkle sprinkle = go.AddComponent<Sprinkle>();
            Build.Set(sprinkle, "m_Colors", colours);
            Build.Set(sprinkle, "m_Meshes", meshes);
            go.SetActive(false);
            return sprinkle;
        }

        /// <summary>A quad mesh of the given size, centred on its origin.</summary>
        public static Mesh Mesh(string name, float width, float height)
        {
            Mesh mesh = UnityEngine.Mesh.Quad(name);
            Vector3[] vertices = mesh.vertices;
            for (int i = 0; i < vertices.Length; i++) vertices[i] = Vector3.Scale(vertices[i], new Vector3(width, height, 1f));
            mesh.vertices = vertices;
            return mesh;
        }

        /// <summary>Variations of one sound, one clip each.</summary>
        public static AudioSetElementCollection Sounds(GameObject go, params string[] names)
        {
            AudioSetElementCollection collection = go.AddComponent<AudioSetElementCollection>();
            collection.Elements = new AudioSetElement[names.Length];
            for (int i = 0; i < names.Length; i++)
                collection.Elements[i] = new AudioSetElement { Name = names[i], AudioClip = Build.Clip(names[i]) };
            return collection;
        }

        static void Art(MeshAnimator animator, Vector3 localPosition, Vector2 size)
        {
            animator.transform.localPosition = localPosition;
            animator.transform.localScale = new Vector3(size.x, size.y, 1f);
        }
    }
}
