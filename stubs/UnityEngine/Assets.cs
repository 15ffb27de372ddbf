// Stand-in for the Unity engine's asset access: WWW over file:// and jar:file:// urls, asset
// bundles as zips of PNG files, Resources from JSON files, Application and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only five platforms are listed here; Unity's enum has many more members.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        IPhonePlayer = 8,
        Android = 11,
    }

    /// <summary>
    /// dataPath and persistentDataPath are plain writable fields in this stub, unlike Unity, where
    /// they are read-only properties set by the player.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// The player folder, standing for the unpacked game package.
        /// </summary>
        public static string dataPath = "player";
        public static string persistentDataPath = "save";
        public static RuntimePlatform platform = RuntimePlatform.Android;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
        }
    }

    /// <summary>
    /// Reads the whole file at once, then reports it as downloading, 64 KiB a frame.
    /// </summary>
    public class WWW : YieldInstruction
    {
        private const int BytesPerFrame = 65536;
        private readonly byte[] m_bytes;
        private readonly int m_startFrame;
        private readonly int m_frames = 1;
        private AssetBundle m_assetBundle;

        public readonly string url;
        public readonly string error;

        public WWW(string url)
        {
            this.url = url;
            m_startFrame = Time.frameCount;
            string path = LocalPath(url);
            if (path == null || !File.Exists(path))
            {
                error = "Couldn't open file " + (path ?? url);
                return;
            }
            m_bytes = File.ReadAllBytes(path);
            m_frames = Math.Max(1, (m_bytes.Length + BytesPerFrame - 1) / BytesPerFrame);
        }

        /// <summary>
        /// The version is ignored and nothing is cached here, unlike Unity, which keeps the bundle
        /// in its cache under that version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        /// <summary>
        /// file://PATH is PATH; jar:file://PACKAGE!/ENTRY is ENTRY inside the unpacked package. A
        /// package is a file, so one whose name ends in / is none.
        /// </summary>
        private static string LocalPath(string url)
        {
            if (url.StartsWith("jar:file://"))
            {
                int bang = url.IndexOf('!');
                return bang < 0 || url[bang - 1] == '/' ? null : Path.Combine(url.Substring(11, bang - 11), url.Substring(bang + 1).TrimStart('/'));
            }
            return url.StartsWith("file://") ? url.Substring(7) : null;
        }

        public float progress
        {
            get { return Math.Min(1f, (float)(Time.frameCount - m_startFrame) / m_frames); }
        }

        public bool isDone
        {
            get { return progress >= 1f; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (ReferenceEquals(m_assetBundle, null) && m_bytes != null)
                {
                    m_assetBundle = AssetBundle.Open(m_bytes);
                }
                return m_assetBundle;
            }
        }
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> m_entries = new Dictionary<string, byte[]>();
        private readonly List<Object> m_loaded = new List<Object>();

        internal static AssetBundle Open(byte[] bytes)
        {
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes)))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        using (MemoryStream data = new MemoryStream())
                        {
                            entry.Open().CopyTo(data);
                            bundle.m_entries[entry.FullName] = data.ToArray();
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogWarning("The asset bundle can't be loaded: not a bundle.");
                return null;
            }
            return bundle;
        }

        /// <summary>
        /// NAME.png decoded as a texture, or null.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            byte[] data;
            if (m_destroyed || type != typeof(Texture2D) || !m_entries.TryGetValue(name + ".png", out data))
            {
                return null;
            }
            Texture2D texture = new Texture2D(0, 0);
            if (!texture.LoadImage(data))
            {
                return null;
            }
            texture.name = name;
            m_loaded.Add(texture);
            return texture;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                m_loaded.ForEach(DestroyImmediate);
            }
            m_loaded.Clear();
            DestroyImmediate(this);
        }
    }

    public static class Resources
    {
        private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// PLAYER/Resources/PATH.json read into a new object of that type, or null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            Object asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), systemTypeInstance, s_options);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        /// <summary>
        /// Does nothing and returns void in this stub, unlike Unity, which unloads unreferenced
        /// assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        /// <summary>
        /// Every live component of that type, inactive ones too.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Component
        {
            // Only components on GameObjects are found here; Unity's version, constrained to
            // Object, also returns assets and other non-component objects.
            List<T> found = new List<T>();
            foreach (GameObject go in GameObject.s_all)
            {
                found.AddRange(go.GetComponents<T>());
            }
            return found.ToArray();
        }
    }
}
