// Stand-in for UnityEngine's Resources, TextAsset, AsyncOperation, ResourceRequest and AssetBundle (Unity is
// not available here). Resources reads the files under <output folder>/Resources; a path has no extension.
// A file's extension gives its asset type: images (.png, .jpg, ...) Texture2D, sounds (.wav, .ogg, .mp3)
// AudioClip, anything else TextAsset. Art and sound are blank placeholders, so those come back as blank
// objects carrying the name. Resources.Add registers an in-memory asset (e.g. a prefab the host builds).
// Async requests complete at once (isDone is true; a coroutine yielding one resumes on the next frame).
// An asset bundle file is a zip archive: each entry is an asset named by its file name without folder and
// extension, typed by extension as above.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine {
    public class TextAsset : Object {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        public TextAsset(byte[] bytes, string name = "") { data = bytes; this.name = name; }
        public byte[] bytes => data;
        public string text {
            get {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; internal set; } = true;
    }

    public class ResourceRequest : AsyncOperation {
        public Object asset { get; internal set; }
    }

    public static class Resources {
        static readonly Dictionary<string, Object> added = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] Images = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif", ".tif", ".tiff", ".exr" };
        static readonly string[] Sounds = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };

        /// <summary>Stand-in API: makes an in-memory asset loadable at path (for objects that are no files, e.g. prefabs).</summary>
        public static void Add(string path, Object asset) => added[path] = asset;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance) {
            if (added.TryGetValue(path, out var a) && systemTypeInstance.IsInstanceOfType(a)) return a;
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)) {
                    // Each call builds a new object from the file, so two loads of the same path
                    // give two distinct objects; Unity hands back the asset it has already loaded.
                    var o = MakeAsset(Path.GetFileNameWithoutExtension(f), Path.GetExtension(f), () => File.ReadAllBytes(f), systemTypeInstance);
                    if (o != null) return o;
                }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        static Object[] LoadAll(string path, Type systemTypeInstance) {
            var result = added.Where(p => (p.Key == path || p.Key.StartsWith(path.TrimEnd('/') + "/")) && systemTypeInstance.IsInstanceOfType(p.Value))
                .Select(p => p.Value).ToList();
            var dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal)) {
                    var o = MakeAsset(Path.GetFileNameWithoutExtension(f), Path.GetExtension(f), () => File.ReadAllBytes(f), systemTypeInstance);
                    if (o != null) result.Add(o);
                }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };

        /// <summary>
        /// Nothing is freed here; Unity unloads assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        internal static Object MakeAsset(string name, string ext, Func<byte[]> read, Type want) {
            ext = ext.ToLowerInvariant();
            if (ext == ".meta") return null;
            var kind = Images.Contains(ext) ? typeof(Texture2D) : Sounds.Contains(ext) ? typeof(AudioClip) : typeof(TextAsset);
            if (!want.IsAssignableFrom(kind)) return null;
            Object o;
            if (kind == typeof(TextAsset)) o = new TextAsset(read());
            else {
                try { o = (Object)Activator.CreateInstance(kind, true); }
                catch (MissingMethodException) { o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(kind); }
            }
            if (o is Texture2D t) t.LoadImage(read());
            o.name = name;
            return o;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation {
        public Object asset => allAssets.FirstOrDefault();
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    public class AssetBundle : Object {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        readonly List<Object> loaded = new List<Object>();

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
        static AssetBundle LoadFromFile(string path) {
            try {
                var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
                using (var zip = ZipFile.OpenRead(path))
                    foreach (var e in zip.Entries.Where(e => e.Name != "")) {
                        using var s = e.Open();
                        var ms = new MemoryStream();
                        s.CopyTo(ms);
                        bundle.entries[e.FullName] = ms.ToArray();
                    }
                return bundle;
            } catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException) {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
        }

        IEnumerable<Object> Assets(string assetName, Type type) {
            foreach (var e in entries) {
                var n = Path.GetFileNameWithoutExtension(e.Key);
                // Only the entry's bare file name matches, without regard to case; Unity also
                // accepts the asset's full path within the bundle.
                if (assetName != null && !string.Equals(n, assetName, StringComparison.OrdinalIgnoreCase)) continue;
                // As with Resources.Load, each call makes a fresh object, where Unity returns the
                // asset it has already loaded.
                var o = Resources.MakeAsset(n, Path.GetExtension(e.Key), () => e.Value, type);
                if (o != null) { loaded.Add(o); yield return o; }
            }
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest { allAssets = Assets(name, type).Take(1).ToArray() };
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object => LoadAllAssetsAsync(typeof(T));
        public AssetBundleRequest LoadAllAssetsAsync(Type type) => new AssetBundleRequest { allAssets = Assets(null, type).ToArray() };

        public void Unload(bool unloadAllLoadedObjects) {
            if (unloadAllLoadedObjects) foreach (var o in loaded) EngineLoop.DestroyNow(o);
            loaded.Clear();
            entries.Clear();
            EngineLoop.DestroyNow(this);
        }
    }
}
