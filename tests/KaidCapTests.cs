using RoR2;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Every Awake adds one more hook, so Captain may get one KaidCap skin per hook: the last is checked.
    public class KaidCapTests
    {
        [Fact]
        public void AwakeLoadsTheEmbeddedBundleOnce()
        {
            new GameObject("PluginLoader").AddComponent<KaidCap.KaidCap>();
            AssetBundle bundle = KaidCap.KaidCap.MainAssetBundle;
            // Getting a _BumpMap texture from KaidMat shows that the embedded bundle was read.
            Assert.NotNull(bundle.LoadAsset<Material>("KaidMat").GetTexture("_BumpMap"));

            new GameObject("PluginLoader").AddComponent<KaidCap.KaidCap>();
            // A second Awake keeps the same bundle object.
            Assert.Same(bundle, KaidCap.KaidCap.MainAssetBundle);
        }

        [Fact]
        public void InitGivesCaptainTheKaidSkin()
        {
            new GameObject("PluginLoader").AddComponent<KaidCap.KaidCap>();
            SurvivorCatalog.Init();

            AssetBundle bundle = KaidCap.KaidCap.MainAssetBundle;
            GameObject captainBody = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Captain).bodyPrefab;
            // Hierarchy order makes renderers[0] to [6] CaptainMesh0 to CaptainMesh6, the indexes
            // used below.
            Renderer[] renderers = captainBody.GetComponentsInChildren<Renderer>(true);
            SkinDef[] skins = BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(captainBody));
            SkinDef kaid = skins.Last();
            Assert.Equal(new[] { "skinCaptainDefault", "KaidCap", "Kaid" }, new[] { skins[0].name, kaid.name, kaid.nameToken });
            Assert.Same(skins[0], kaid.baseSkins.Single());

            // The skin hides meshes 3, 1 and 6 in that order, and dresses 0, 5, 4 and 2.
            Assert.Equal(new[] { 3, 1, 6 }.Select(index => renderers[index].gameObject), kaid.gameObjectActivations.Where(activation => !activation.shouldActivate).Select(activation => activation.gameObject));
            Renderer[] dressed = new[] { 0, 5, 4, 2 }.Select(index => renderers[index]).ToArray();
            Assert.Equal(dressed, kaid.meshReplacements.Select(replacement => replacement.renderer));
            Assert.Equal(dressed, kaid.rendererInfos.Select(rendererInfo => rendererInfo.renderer));
            Assert.Equal(new[] { "KaidMesh", "Beard", "Deagle", "Eyes" }.Select(bundle.LoadAsset<Mesh>), kaid.meshReplacements.Select(replacement => replacement.mesh));

            Material body = kaid.rendererInfos[0].defaultMaterial;
            Material kaidMaterial = bundle.LoadAsset<Material>("KaidMat");
            // The body material takes KaidMat's textures under the names _MainTex, _EmTex and
            // _NormalTex.
            Assert.Equal(new[] { "_MainTex", "_EmissionMap", "_BumpMap" }.Select(kaidMaterial.GetTexture), new[] { "_MainTex", "_EmTex", "_NormalTex" }.Select(body.GetTexture));
            Assert.Same(bundle.LoadAsset<Material>("Deagle").GetTexture("_BumpMap"), kaid.rendererInfos[2].defaultMaterial.GetTexture("_NormalTex"));
            // Material does not override Equals, so the beard and eyes slots must hold the
            // bundle's own materials.
            Assert.Equal(new[] { "BeardMat", "EyesMat" }.Select(bundle.LoadAsset<Material>), new[] { 1, 3 }.Select(index => kaid.rendererInfos[index].defaultMaterial));

            Material commandoMaterial = Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial;
            // The Commando material from Resources still has no _EmTex, so the skin's textures
            // were not written onto it.
            Assert.Null(commandoMaterial.GetTexture("_EmTex"));
        }
    }
}
