// Stand-in for R2API, the plugins' helper library: the members the plugin calls.
using RoR2;
using System;
using System.Reflection;
using UnityEngine;

namespace R2API
{
    public class R2APISubmoduleDependency : Attribute
    {
        public R2APISubmoduleDependency(params string[] submodules)
        {
        }
    }

    // Nothing here asks the provider for assets, so it holds nothing.
    public class AssetBundleResourcesProvider
    {
        public AssetBundleResourcesProvider(string modPrefix, AssetBundle assetBundle)
        {
        }
    }

    public static class LoadoutAPI
    {
        public struct SkinDefInfo
        {
            public SkinDef[] BaseSkins;
            public Sprite Icon;
            public string NameToken;
            public string UnlockableName;
            public GameObject RootObject;
            public CharacterModel.RendererInfo[] RendererInfos;
            public SkinDef.MeshReplacement[] MeshReplacements;
            public SkinDef.GameObjectActivation[] GameObjectActivations;
            public SkinDef.ProjectileGhostReplacement[] ProjectileGhostReplacements;
            public SkinDef.MinionSkinReplacement[] MinionSkinReplacements;
            public string Name;
        }

        /// <summary>
        /// This stub copies only the name, base skins, icon, token, renderer infos, mesh
        /// replacements and activations, and drops the unlock name, root object, ghost and minion
        /// replacements. R2API's CreateNewSkinDef sets those on the skin as well.
        /// </summary>
        public static SkinDef CreateNewSkinDef(SkinDefInfo skin)
        {
            return new SkinDef
            {
                name = skin.Name,
                baseSkins = skin.BaseSkins,
                icon = skin.Icon,
                nameToken = skin.NameToken,
                rendererInfos = skin.RendererInfos,
                meshReplacements = skin.MeshReplacements,
                gameObjectActivations = skin.GameObjectActivations
            };
        }
    }
}

namespace R2API.Utils
{
    public static class Reflection
    {
        private const BindingFlags StaticField = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T GetFieldValue<T>(this Type type, string name)
        {
            return (T)type.GetField(name, StaticField).GetValue(null);
        }

        public static void SetFieldValue<T>(this Type type, string name, T value)
        {
            type.GetField(name, StaticField).SetValue(null, value);
        }
    }
}
