// Stand-in for the game (RoR2) and its hooks (On.RoR2): the members the plugin uses, and the game's
// start, SurvivorCatalog.Init.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public enum SurvivorIndex
    {
        Captain
    }

    public class SurvivorDef
    {
        public GameObject bodyPrefab;
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;
    }

    public class CharacterModel : MonoBehaviour
    {
        public RendererInfo[] baseRendererInfos;

        public struct RendererInfo
        {
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public Renderer renderer;
        }
    }

    public class SkinDef : ScriptableObject
    {
        public SkinDef[] baseSkins;
        public Sprite icon;
        public string nameToken;
        public CharacterModel.RendererInfo[] rendererInfos;
        public MeshReplacement[] meshReplacements;
        public GameObjectActivation[] gameObjectActivations;

        public struct GameObjectActivation
        {
            public GameObject gameObject;
            public bool shouldActivate;
        }

        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }

        public struct ProjectileGhostReplacement
        {
        }

        public struct MinionSkinReplacement
        {
        }
    }

    public static class BodyCatalog
    {
        private static GameObject[] bodyPrefabs;

        private static SkinDef[][] skins;

        public static int FindBodyIndex(GameObject bodyPrefab)
        {
            return Array.IndexOf(bodyPrefabs, bodyPrefab);
        }

        public static SkinDef[] GetBodySkins(int bodyIndex)
        {
            return skins[bodyIndex];
        }

        internal static void SetBodyPrefabs(GameObject[] newBodyPrefabs)
        {
            bodyPrefabs = newBodyPrefabs;
            skins = bodyPrefabs.Select(body => body.GetComponentInChildren<ModelSkinController>()?.skins ?? new SkinDef[0]).ToArray();
        }
    }

    public static class SurvivorCatalog
    {
        private static SurvivorDef[] survivorDefs;

        public static SurvivorDef GetSurvivorDef(SurvivorIndex survivorIndex)
        {
            // Here Captain is index 0 and survivorDefs holds only Captain's definition. In the
            // game, SurvivorIndex starts with Commando and the catalog holds every survivor.
            return survivorDefs[(int)survivorIndex];
        }

        public static void Init()
        {
            // Unlike the game, where Init runs by itself at startup, this stub starts only when
            // called.
            On.RoR2.SurvivorCatalog.Run(Original);
        }

        // The original Init: makes the game's two bodies and fills the catalogs with them.
        private static void Original()
        {
            GameObject commandoBody = new GameObject("CommandoBody");
            commandoBody.AddComponent<CharacterModel>().baseRendererInfos = new[] { new CharacterModel.RendererInfo { defaultMaterial = new Material { name = "matCommando" } } };

            GameObject captainBody = new GameObject("CaptainBody");
            GameObject captainModel = new GameObject("mdlCaptain");
            captainBody.children.Add(captainModel);
            captainModel.AddComponent<ModelSkinController>().skins = new[] { new SkinDef { name = "skinCaptainDefault" } };
            for (int index = 0; index < 7; index++)
            {
                GameObject part = new GameObject("CaptainMesh" + index);
                part.AddComponent<Renderer>();
                captainModel.children.Add(part);
            }

            GameObject[] bodies = { commandoBody, captainBody };
            foreach (GameObject body in bodies)
            {
                Resources.assets["Prefabs/CharacterBodies/" + body.name] = body;
            }
            BodyCatalog.SetBodyPrefabs(bodies);
            survivorDefs = new[] { new SurvivorDef { bodyPrefab = captainBody } };
        }
    }
}

namespace On.RoR2
{
    // Each hook runs around the next, the one added last outermost, the original innermost.
    public static class SurvivorCatalog
    {
        public delegate void orig_Init();

        public delegate void hook_Init(orig_Init orig);

        public static event hook_Init Init;

        internal static void Run(orig_Init original)
        {
            orig_Init call = original;
            foreach (hook_Init hook in Init?.GetInvocationList() ?? new Delegate[0])
            {
                orig_Init next = call;
                call = () => hook(next);
            }
            call();
        }
    }
}
