// Stand-in for the Unity engine: the members the plugin and the game's stand-in use. An art bundle
// is read from its placeholder list (src/kaid).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            T copy = (T)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            if (copy is Material material)
            {
                material.properties = new Dictionary<string, object>(material.properties);
            }
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Renderer : Component
    {
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color white => new Color { r = 1f, g = 1f, b = 1f, a = 1f };
    }

    public class Material : Object
    {
        internal Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetColor(string name, Color value) => properties[name] = value;

        public void SetFloat(string name, float value) => properties[name] = value;

        public void SetTexture(string name, Texture value) => properties[name] = value;

        public Texture GetTexture(string name)
        {
            properties.TryGetValue(name, out object value);
            return value as Texture;
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        internal readonly List<GameObject> children = new List<GameObject>();

        public GameObject(string name)
        {
            this.name = name;
        }

        // As in Unity, adding a component runs its Awake.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { name = name, gameObject = this };
            components.Add(component);
            MethodInfo awake = typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            awake?.Invoke(component, null);
            return component;
        }

        // In hierarchy order; every object here is active, so includeInactive changes nothing.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return components.OfType<T>().Concat(children.SelectMany(child => child.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            assets.TryGetValue(path, out Object asset);
            return asset as T;
        }
    }

    public class AssetBundle : Object
    {
        private readonly List<Object> assets = new List<Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            // Unity parses a binary bundle, but this stub reads text lines. Lines starting with #
            // are skipped. In the rest, the first word names a UnityEngine type and the second the
            // asset name. Each further word is a Material texture property, set to a new Texture
            // named after the asset and the property.
            AssetBundle bundle = new AssetBundle();
            StreamReader reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] words = line.Split(' ');
                if (line.StartsWith("#"))
                {
                    continue;
                }
                Object asset = (Object)Activator.CreateInstance(Type.GetType("UnityEngine." + words[0], true));
                asset.name = words[1];
                foreach (string property in words.Skip(2))
                {
                    ((Material)asset).SetTexture(property, new Texture { name = asset.name + property });
                }
                bundle.assets.Add(asset);
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return assets.OfType<T>().FirstOrDefault(asset => asset.name == name);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        On
    }
}
