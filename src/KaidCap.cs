/*
 * Loads an embedded asset bundle once, then adds an extra skin to the Captain survivor after the
 * game's survivor catalog is built. Awake keeps the bundle in a static field that AddKaid reads,
 * and hooks SurvivorCatalog.Init so AddKaid runs only after the original initializer has filled
 * the catalog. AddKaid copies a Commando material twice and fills each copy with textures from the
 * bundle. It then builds a skin that hides three Captain renderers and swaps the mesh and material
 * on four others. The new skin is added to the Captain's skin array and written back into
 * BodyCatalog's private skin table.
 */
using BepInEx;
using R2API;
using R2API.Utils;
using RoR2;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace KaidCap
{
    /// <summary>
    /// R2API loads only the submodules a plugin asks for; this list covers LoadoutAPI and the
    /// resource-provider type used below.
    /// </summary>
    [R2APISubmoduleDependency(new string[]
    {
        "PrefabAPI",
        "LoadoutAPI",
        "SurvivorAPI",
        "ResourcesAPI"
    })]
    [BepInDependency("com.bepis.r2api")]
    [BepInPlugin("com.Garterio.KaidCap", "KaidCap", "1.2.0")]

    public class KaidCap : BaseUnityPlugin
    {

        // Static so the bundle survives across calls and AddKaid can pull assets from it after
        // Awake has finished.
        public static AssetBundle MainAssetBundle;

        // Wraps the same bundle under the "@KaidCap" prefix; it is set together with the bundle.
        public static AssetBundleResourcesProvider Provider;

        private void Awake()
        {

            // Unity refuses to load a bundle that is already loaded, so this check keeps it to one
            // load per process.
            if (MainAssetBundle == null)
            {
                // The manifest name is the assembly's root namespace plus the embedded file name,
                // and it must match the build exactly.
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("KaidCap.kaid"))
                {
                    MainAssetBundle = AssetBundle.LoadFromStream(stream);
                    Provider = new AssetBundleResourcesProvider("@KaidCap", MainAssetBundle);
                }
            }

            // Calling orig first matters: the Captain's SurvivorDef does not exist until the
            // catalog has initialized.
            On.RoR2.SurvivorCatalog.Init += delegate (On.RoR2.SurvivorCatalog.orig_Init orig)
            {
                orig();
                AddKaid();
            };
        }

        private void AddKaid()
        {
            SurvivorDef survivorDef = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Captain);

            GameObject captainBody = survivorDef.bodyPrefab;
            // Passing true includes inactive children, so the fixed indices used below (0 through
            // 6) follow the full hierarchy order; the body needs at least seven renderers.
            Renderer[] renderers = captainBody.GetComponentsInChildren<Renderer>(true);
            ModelSkinController skinController = captainBody.GetComponentInChildren<ModelSkinController>();
            // The skin's RootObject must be the object carrying the ModelSkinController, so its
            // renderer and activation references resolve.
            GameObject root = skinController.gameObject;

            // Instantiate makes a private copy, so the changes below don't alter Commando's shared
            // material; only the shader and its settings are borrowed.
            Material newMainMaterial = Object.Instantiate(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
            newMainMaterial.SetColor("_Color", Color.white);
            newMainMaterial.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("KaidMat").GetTexture("_MainTex"));
            newMainMaterial.SetColor("_EmColor", Color.white);
            // An emission power of 0 leaves the emission texture assigned but adds no glow.
            newMainMaterial.SetFloat("_EmPower", 0f);
            newMainMaterial.SetTexture("_EmTex", MainAssetBundle.LoadAsset<Material>("KaidMat").GetTexture("_EmissionMap"));
            newMainMaterial.SetFloat("_NormalStrength", 1f);
            newMainMaterial.SetTexture("_NormalTex", MainAssetBundle.LoadAsset<Material>("KaidMat").GetTexture("_BumpMap"));

            // Same recipe as the main material, with the "Deagle" bundle material as the texture
            // source.
            Material newDeagleMaterial = Object.Instantiate(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
            newDeagleMaterial.SetColor("_Color", Color.white);
            newDeagleMaterial.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("Deagle").GetTexture("_MainTex"));
            newDeagleMaterial.SetColor("_EmColor", Color.white);
            newDeagleMaterial.SetFloat("_EmPower", 0f);
            newDeagleMaterial.SetTexture("_EmTex", MainAssetBundle.LoadAsset<Material>("Deagle").GetTexture("_EmissionMap"));
            newDeagleMaterial.SetFloat("_NormalStrength", 1f);
            newDeagleMaterial.SetTexture("_NormalTex", MainAssetBundle.LoadAsset<Material>("Deagle").GetTexture("_BumpMap"));

            // The default skin in BaseSkins is applied first, and this skin's changes are layered
            // on top of it.
            LoadoutAPI.SkinDefInfo skinDefInfo = new LoadoutAPI.SkinDefInfo
            {
                BaseSkins = new SkinDef[]
                {
                skinController.skins[0]
                },
                GameObjectActivations = new SkinDef.GameObjectActivation[]
                {
                
                    new SkinDef.GameObjectActivation
                    {
                        // Renderers 3, 1 and 6 are switched off while this skin is active.
                        gameObject = renderers[3].gameObject,
                        shouldActivate = false
                    },
                    new SkinDef.GameObjectActivation
                    {
                        gameObject = renderers[1].gameObject,
                        shouldActivate = false
                    },
                    new SkinDef.GameObjectActivation
                    {
                        gameObject = renderers[6].gameObject,
                        shouldActivate = false
                    }
                },
                Icon = MainAssetBundle.LoadAsset<Sprite>("icon"),
                Name = "KaidCap",
                NameToken = "Kaid",
                RootObject = root,
                UnlockableName = "",
                RendererInfos = new CharacterModel.RendererInfo[]
                {
                    new CharacterModel.RendererInfo
                    {
                        // Each renderer here (0, 5, 4, 2) also appears in MeshReplacements, so
                        // every swapped mesh gets a matching material.
                        defaultMaterial = newMainMaterial,
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = MainAssetBundle.LoadAsset<Material>("BeardMat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[5]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = newDeagleMaterial,
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[4]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = MainAssetBundle.LoadAsset<Material>("EyesMat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    }
                },
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = MainAssetBundle.LoadAsset<Mesh>("KaidMesh"),
                        renderer = renderers[0]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = MainAssetBundle.LoadAsset<Mesh>("Beard"),
                        renderer = renderers[5]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = MainAssetBundle.LoadAsset<Mesh>("Deagle"),
                        renderer = renderers[4]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = MainAssetBundle.LoadAsset<Mesh>("Eyes"),
                        renderer = renderers[2]
                    }
                },
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0]
            };

            // Resize keeps the existing skins and adds one empty slot at the end; with 2 skins the
            // length becomes 3 and the new skin goes in index 2.
            System.Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = LoadoutAPI.CreateNewSkinDef(skinDefInfo);

            // BodyCatalog holds its own per-body skin arrays in a private field, read here through
            // reflection.
            SkinDef[][] newSkins = typeof(BodyCatalog).GetFieldValue<SkinDef[][]>("skins");
            // The Captain's entry is replaced with the enlarged array so BodyCatalog also lists
            // the new skin.
            newSkins[BodyCatalog.FindBodyIndex(captainBody)] = skinController.skins;
            typeof(BodyCatalog).SetFieldValue("skins", newSkins);
        }
    }
}
