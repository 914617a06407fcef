// Stand-in for UnityEngine.Resources and the assets it loads: Resources/<path>.* next to the
// program. .csv, .json and .txt load as TextAsset, .prefab as a prefab (a GameObject outside the
// scene), .asset as a ScriptableObject. Art is not shipped: every Sprite path gives a blank Sprite
// named after the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }

        public override string ToString()
        {
            return m_Text;
        }
    }

    /// <summary>A picture; here only its name, since nothing is drawn.</summary>
    public sealed class Sprite : Object
    {
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.InitSerializedFields(so);
            return so;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        private static readonly string[] s_TextExtensions = { ".csv", ".json", ".txt" };

        /// <summary>The folder that holds Resources/; the program's own folder.</summary>
        internal static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        internal static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object loaded;
            if (s_Loaded.TryGetValue(key, out loaded) && loaded)
            {
                return loaded;
            }
            loaded = LoadFile(path, type);
            if (loaded != null)
            {
                s_Loaded[key] = loaded;
            }
            return loaded;
        }

        private static Object LoadFile(string path, Type type)
        {
            if (type == typeof(Sprite))
            {
                return new Sprite { name = path };
            }
            string file = Path.Combine(Root, path);
            if ((type == typeof(Object) || type == typeof(GameObject)) && File.Exists(file + ".prefab"))
            {
                return PrefabLoader.LoadPrefab(File.ReadAllText(file + ".prefab"), path);
            }
            if ((type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)) && File.Exists(file + ".asset"))
            {
                return PrefabLoader.LoadAsset(File.ReadAllText(file + ".asset"), type, path);
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                foreach (string ext in s_TextExtensions)
                {
                    if (File.Exists(file + ext))
                    {
                        return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
                    }
                }
            }
            return null;
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
        }
    }
}
