using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace WalkingSkeleton
{
    /// <summary>Downloads, disk-caches (the art is content-addressed, so it never goes
    /// stale) and Sprite-izes generated node art by content hash. Shared by gather and
    /// crafting-chip nodes and by world blueprints, which hang off different API
    /// groups but share one hash scheme.</summary>
    public sealed class NodeArtCache
    {
        private readonly string _artBaseUrl;
        private readonly string _cacheFolder;
        private readonly Dictionary<string, Sprite> _ready = new Dictionary<string, Sprite>(System.StringComparer.Ordinal);
        private readonly HashSet<string> _loading = new HashSet<string>(System.StringComparer.Ordinal);
        private readonly HashSet<string> _failed = new HashSet<string>(System.StringComparer.Ordinal);

        public NodeArtCache(string apiBaseUrl, string route = "resource-art", string cacheFolder = "nodeart")
        {
            // Base URL loses trailing slashes so the result always has one slash before "v1"; the
            // hash is appended directly.
            _artBaseUrl = apiBaseUrl.TrimEnd('/') + "/v1/content/" + route + "/";
            _cacheFolder = cacheFolder;
        }

        /// <summary>The finished sprite for a hash, or null while it is still fetching.</summary>
        public bool TryGet(string hash, out Sprite sprite)
        {
            // Empty or null hashes are never stored, so they always miss.
            if (!string.IsNullOrEmpty(hash) && _ready.TryGetValue(hash, out sprite))
            {
                return true;
            }
            sprite = null;
            return false;
        }

        /// <summary>Fetches the art for a hash if it is not already cached, in flight,
        /// or known-bad; idempotent, so call it every frame a hash is wanted.</summary>
        public void EnsureLoading(MonoBehaviour host, string hash)
        {
            // Only 64-character hashes are fetched; anything else is ignored without being marked
            // failed.
            if (string.IsNullOrEmpty(hash) || hash.Length != 64
                || _ready.ContainsKey(hash) || _loading.Contains(hash) || _failed.Contains(hash))
            {
                return;
            }
            // Marking in flight before starting the coroutine stops a second call in the same
            // frame from starting a duplicate download.
            _loading.Add(hash);
            host.StartCoroutine(LoadAsync(hash));
        }

        private IEnumerator LoadAsync(string hash)
        {
            string diskPath = DiskPath(hash);
            if (File.Exists(diskPath))
            {
                byte[] cached = null;
                // A read failure leaves cached null and drops through to the download.
                try { cached = File.ReadAllBytes(diskPath); } catch (IOException) { /* refetch below */ }
                if (cached != null && Finish(hash, cached))
                {
                    yield break;
                }
                // A corrupt cache file falls through to a fresh download, which overwrites it.
            }
            using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(_artBaseUrl + hash))
            {
                yield return request.SendWebRequest();
                // A failed request is remembered in _failed, so EnsureLoading never retries that
                // hash during this instance's lifetime.
                if (request.result != UnityWebRequest.Result.Success)
                {
                    _loading.Remove(hash);
                    _failed.Add(hash);
                    yield break;
                }

                byte[] pngBytes = request.downloadHandler.data;
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(diskPath));
                    File.WriteAllBytes(diskPath, pngBytes);
                }
                catch (IOException) { /* cache is best-effort */ }
                // The return value is not needed here; Finish itself records failure for bytes
                // that are not a decodable image.
                Finish(hash, pngBytes);
            }
        }

        private bool Finish(string hash, byte[] pngBytes)
        {
            // The 2x2 size is only a placeholder; LoadImage resizes the texture to the image.
            var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            if (!texture.LoadImage(pngBytes))
            {
                // Destroying the unused texture keeps failed decodes from leaking GPU memory.
                Object.Destroy(texture);
                _loading.Remove(hash);
                _failed.Add(hash);
                return false;
            }
            // Pixels-per-unit equals the texture width, so every sprite is one world unit wide
            // whatever its resolution.
            _ready[hash] = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height),
                new Vector2(0.5f, 0.5f), texture.width);
            _loading.Remove(hash);
            return true;
        }

        private string DiskPath(string hash)
        {
            return Path.Combine(Application.persistentDataPath, _cacheFolder, hash + ".png");
        }
    }
}
