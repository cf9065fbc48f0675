using RoR2;
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    // Plays the host: the loader adds the plugin to a game object, then the game starts its survivor
    // catalog. Prints Captain's skins and what the new one holds.
    public static class Program
    {
        public static void Main()
        {
            new GameObject("PluginLoader").AddComponent<KaidCap.KaidCap>();
            SurvivorCatalog.Init();

            GameObject captainBody = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Captain).bodyPrefab;
            SkinDef[] skins = BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(captainBody));
            Console.WriteLine("Captain's skins: " + string.Join(", ", skins.Select(skin => skin.name)));

            // Skins added by a hook come after the default skin, so the last one is the new skin.
            SkinDef newSkin = skins.Last();
            Console.WriteLine(newSkin.name + " (token " + newSkin.nameToken + ", icon " + newSkin.icon.name + ", based on " + newSkin.baseSkins[0].name + ")");
            Console.WriteLine("  hides: " + string.Join(", ", newSkin.gameObjectActivations.Where(activation => !activation.shouldActivate).Select(activation => activation.gameObject.name)));
            foreach (CharacterModel.RendererInfo rendererInfo in newSkin.rendererInfos)
            {
                // First throws if a dressed renderer has no mesh replacement, so each renderer
                // info needs a matching one.
                Mesh mesh = newSkin.meshReplacements.First(replacement => replacement.renderer == rendererInfo.renderer).mesh;
                // GetTexture gives null for a property that was never set, and that prints as
                // none.
                Console.WriteLine("  " + rendererInfo.renderer.name + ": mesh " + mesh.name + ", material " + rendererInfo.defaultMaterial.name + ", main texture " + (rendererInfo.defaultMaterial.GetTexture("_MainTex")?.name ?? "none"));
            }
        }
    }
}
