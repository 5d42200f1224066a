/*
 * Keeps map tiles on disk in one folder per hashed namespace, each tile stored as zoom/x_y.png
 * beside a .meta.json holding expiry, store time, entity tag and last-modified strings. The
 * constructor creates that folder, deletes integer-named folders under the cache root, then sums
 * sizes from disk and trims. Store and Refresh write through temporary files and adjust a running
 * byte total. When that total passes the limit, the tiles with the oldest last-access stamps go
 * first. File errors become misses or skipped writes rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace WalkingSkeleton.Map
{
    public sealed class TileDiskCache
    {
        /// <summary>
        /// TryRead drops any entry stored longer ago than this, whatever expiry Store was given.
        /// </summary>
        public static readonly TimeSpan MaximumRetention = TimeSpan.FromDays(7);

        private readonly string _namespaceRoot;
        private readonly long _limitBytes;
        private readonly Func<DateTime> _utcNow;
        /// <summary>
        /// Set only by the constructor once the folder exists, and cleared by access failures;
        /// while false, reads miss and writes, refreshes and removals do nothing.
        /// </summary>
        private bool _storageAvailable;
        /// <summary>
        /// Running total of data plus metadata bytes, changed by size differences and clamped at
        /// zero; RecalculateAndTrim resets it from the disk.
        /// </summary>
        private long _currentBytes;

        /// <summary>
        /// limitBytes must be at least 1; utcNow defaults to the system clock and drives expiry and
        /// retention checks.
        /// </summary>
        public TileDiskCache(string cacheRoot, string cacheNamespace, long limitBytes, Func<DateTime> utcNow = null)
        {
            if (string.IsNullOrWhiteSpace(cacheRoot))
            {
                throw new ArgumentException("A cache root is required.", nameof(cacheRoot));
            }

            if (string.IsNullOrWhiteSpace(cacheNamespace))
            {
                throw new ArgumentException("A cache namespace is required.", nameof(cacheNamespace));
            }

            if (limitBytes < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(limitBytes));
            }

            _namespaceRoot = Path.Combine(cacheRoot, HashNamespace(cacheNamespace));
            _limitBytes = limitBytes;
            _utcNow = utcNow ?? (() => DateTime.UtcNow);
            try
            {
                // An IO or access failure here leaves storage off; the cleanup and size scan that
                // follow catch their own file errors.
                Directory.CreateDirectory(_namespaceRoot);
                _storageAvailable = true;
                RemoveLegacyFlatCache(cacheRoot);
                RecalculateAndTrim();
            }
            catch (IOException)
            {
                _storageAvailable = false;
            }
            catch (UnauthorizedAccessException)
            {
                _storageAvailable = false;
            }
        }

        public long CurrentBytes { get { return _currentBytes; } }

        /// <summary>
        /// Returns the bytes even after expiry, passing whether expiry is still ahead of now plus
        /// the stored validators; missing, unreadable, out-of-range or over-retention entries are
        /// deleted and reported as a miss.
        /// </summary>
        public bool TryRead(MapTileId tile, out TileCacheEntry entry)
        {
            entry = default(TileCacheEntry);
            if (!_storageAvailable)
            {
                return false;
            }

            string dataPath = DataPath(tile);
            string metadataPath = MetadataPath(dataPath);
            CacheMetadata metadata;
            // Data without readable metadata counts as broken, and Remove deletes both halves so
            // nothing lingers.
            if (!File.Exists(dataPath) || !TryReadMetadata(metadataPath, out metadata))
            {
                Remove(tile);
                return false;
            }

            DateTime now = AsUtc(_utcNow());
            // Tick values outside DateTime's range would make the DateTime constructor throw, so
            // they are rejected first; a stored time of zero also covers metadata missing that
            // field. Example: stored 8 days before now exceeds the 7-day retention and is removed.
            if (metadata.storedUtcTicks <= 0 || metadata.storedUtcTicks > DateTime.MaxValue.Ticks ||
                metadata.expiresUtcTicks < 0 || metadata.expiresUtcTicks > DateTime.MaxValue.Ticks ||
                now - new DateTime(metadata.storedUtcTicks, DateTimeKind.Utc) > MaximumRetention)
            {
                Remove(tile);
                return false;
            }

            try
            {
                byte[] data = File.ReadAllBytes(dataPath);
                if (data.Length == 0)
                {
                    Remove(tile);
                    return false;
                }

                // Stamping last access makes TrimToLimit evict this tile later than untouched
                // ones.
                TryTouch(dataPath, now);
                entry = new TileCacheEntry(
                    data,
                    metadata.expiresUtcTicks > now.Ticks,
                    metadata.entityTag,
                    metadata.lastModified);
                return true;
            }
            catch (IOException)
            {
                // A read IO error deletes the entry, while an access error leaves the files and
                // only reports a miss.
                Remove(tile);
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces any existing entry for the tile; empty data throws even when storage is off,
        /// and null validators are stored as empty strings.
        /// </summary>
        public void Store(MapTileId tile, byte[] data, DateTime expiresUtc, string entityTag, string lastModified)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException("Tile bytes are required.", nameof(data));
            }

            if (!_storageAvailable)
            {
                return;
            }

            string dataPath = DataPath(tile);
            string metadataPath = MetadataPath(dataPath);
            // Measuring the old entry first lets the total change by the difference. Example:
            // total 500 KB, replacing a 10 KB entry with 12 KB gives 502 KB.
            long previousSize = EntrySize(dataPath, metadataPath);
            CacheMetadata metadata = new CacheMetadata
            {
                expiresUtcTicks = AsUtc(expiresUtc).Ticks,
                storedUtcTicks = AsUtc(_utcNow()).Ticks,
                entityTag = entityTag ?? string.Empty,
                lastModified = lastModified ?? string.Empty
            };

            try
            {
                // The zoom folder may not exist yet for the first tile at that zoom.
                Directory.CreateDirectory(Path.GetDirectoryName(dataPath));
                // Data is written before metadata, so a failure between the two on a new tile
                // leaves data without metadata, which TryRead then deletes.
                AtomicWrite(dataPath, data);
                AtomicWrite(metadataPath, Encoding.UTF8.GetBytes(UnityEngine.JsonUtility.ToJson(metadata)));
                TryTouch(dataPath, _utcNow());
                _currentBytes = Math.Max(0, _currentBytes - previousSize + EntrySize(dataPath, metadataPath));
                if (_currentBytes > _limitBytes)
                {
                    TrimToLimit();
                }
            }
            catch (IOException)
            {
                // After an IO error the running total may not match the disk, so it is rebuilt
                // from a full scan.
                RecalculateAndTrim();
            }
            catch (UnauthorizedAccessException)
            {
                // An access error turns storage off for the rest of this instance.
                _storageAvailable = false;
            }
        }

        /// <summary>
        /// Updates only the metadata of an existing entry, keeping its bytes; blank validators keep
        /// the stored ones, a missing entry is left alone and write errors are ignored.
        /// </summary>
        public void Refresh(MapTileId tile, DateTime expiresUtc, string entityTag, string lastModified)
        {
            if (!_storageAvailable)
            {
                return;
            }

            string dataPath = DataPath(tile);
            string metadataPath = MetadataPath(dataPath);
            CacheMetadata metadata;
            if (!File.Exists(dataPath) || !TryReadMetadata(metadataPath, out metadata))
            {
                return;
            }

            long previousSize = EntrySize(dataPath, metadataPath);
            metadata.expiresUtcTicks = AsUtc(expiresUtc).Ticks;
            metadata.entityTag = string.IsNullOrWhiteSpace(entityTag) ? metadata.entityTag : entityTag;
            metadata.lastModified = string.IsNullOrWhiteSpace(lastModified) ? metadata.lastModified : lastModified;
            try
            {
                AtomicWrite(metadataPath, Encoding.UTF8.GetBytes(UnityEngine.JsonUtility.ToJson(metadata)));
                TryTouch(dataPath, _utcNow());
                _currentBytes = Math.Max(0, _currentBytes - previousSize + EntrySize(dataPath, metadataPath));
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        public void Remove(MapTileId tile)
        {
            if (!_storageAvailable)
            {
                return;
            }

            string dataPath = DataPath(tile);
            string metadataPath = MetadataPath(dataPath);
            long size = EntrySize(dataPath, metadataPath);
            TryDelete(dataPath);
            TryDelete(metadataPath);
            _currentBytes = Math.Max(0, _currentBytes - size);
        }

        private void RecalculateAndTrim()
        {
            _currentBytes = EnumerateEntries().Sum(entry => entry.Size);
            if (_currentBytes > _limitBytes)
            {
                TrimToLimit();
            }
        }

        /// <summary>
        /// Deletes entries by oldest last-access stamp until the total is at or under the limit.
        /// Example: limit 100, total 130, oldest entries of 20 and 15 bytes are removed, leaving
        /// 95.
        /// </summary>
        private void TrimToLimit()
        {
            foreach (DiskEntry entry in EnumerateEntries().OrderBy(entry => entry.LastAccessUtc))
            {
                if (_currentBytes <= _limitBytes)
                {
                    return;
                }

                TryDelete(entry.DataPath);
                TryDelete(entry.MetadataPath);
                _currentBytes = Math.Max(0, _currentBytes - entry.Size);
            }
        }

        /// <summary>
        /// Yields one entry per .png file in any zoom folder, sized as data plus metadata if
        /// present; metadata files without a .png are not counted here, and files that fail to stat
        /// are skipped.
        /// </summary>
        private IEnumerable<DiskEntry> EnumerateEntries()
        {
            if (!Directory.Exists(_namespaceRoot))
            {
                yield break;
            }

            string[] files;
            try
            {
                files = Directory.GetFiles(_namespaceRoot, "*.png", SearchOption.AllDirectories);
            }
            catch (IOException)
            {
                yield break;
            }
            catch (UnauthorizedAccessException)
            {
                yield break;
            }

            foreach (string dataPath in files)
            {
                string metadataPath = MetadataPath(dataPath);
                long size;
                DateTime lastAccess;
                try
                {
                    FileInfo dataInfo = new FileInfo(dataPath);
                    size = dataInfo.Length;
                    lastAccess = dataInfo.LastAccessTimeUtc;
                    if (File.Exists(metadataPath))
                    {
                        size += new FileInfo(metadataPath).Length;
                    }
                }
                catch (IOException)
                {
                    continue;
                }
                catch (UnauthorizedAccessException)
                {
                    continue;
                }

                yield return new DiskEntry(dataPath, metadataPath, size, lastAccess);
            }
        }

        /// <summary>
        /// Example: zoom 5, x 10, y 12 maps to the namespace folder's 5/10_12.png.
        /// </summary>
        private string DataPath(MapTileId tile)
        {
            return Path.Combine(
                _namespaceRoot,
                tile.Zoom.ToString(CultureInfo.InvariantCulture),
                string.Format("{0}_{1}.png", tile.X, tile.Y));
        }

        private static string MetadataPath(string dataPath)
        {
            return dataPath + ".meta.json";
        }

        /// <summary>
        /// Missing files add zero, and a failure partway returns whatever was summed so far.
        /// </summary>
        private static long EntrySize(string dataPath, string metadataPath)
        {
            long size = 0;
            try
            {
                if (File.Exists(dataPath))
                {
                    size += new FileInfo(dataPath).Length;
                }

                if (File.Exists(metadataPath))
                {
                    size += new FileInfo(metadataPath).Length;
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            return size;
        }

        /// <summary>
        /// A missing file, a read or access error, or an ArgumentException while parsing all make
        /// the metadata count as unreadable.
        /// </summary>
        private static bool TryReadMetadata(string path, out CacheMetadata metadata)
        {
            metadata = null;
            try
            {
                if (!File.Exists(path))
                {
                    return false;
                }

                metadata = UnityEngine.JsonUtility.FromJson<CacheMetadata>(File.ReadAllText(path));
                return metadata != null;
            }
            catch (Exception exception) when (exception is IOException ||
                exception is UnauthorizedAccessException || exception is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes to a uniquely named temporary file, then replaces the target, deleting it first
        /// because the two-argument File.Move fails when the destination exists. The finally block
        /// removes the temporary file if the move never happened; after a successful move it is
        /// gone and the delete does nothing.
        /// </summary>
        private static void AtomicWrite(string path, byte[] data)
        {
            string temporaryPath = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            try
            {
                File.WriteAllBytes(temporaryPath, data);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                File.Move(temporaryPath, path);
            }
            finally
            {
                TryDelete(temporaryPath);
            }
        }

        /// <summary>
        /// The last-access stamp is the eviction order key; on failure the file keeps its previous
        /// stamp.
        /// </summary>
        private static void TryTouch(string path, DateTime utcNow)
        {
            try
            {
                File.SetLastAccessTimeUtc(path, AsUtc(utcNow));
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (NotSupportedException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        private static void TryDelete(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Times of Unspecified kind are treated as local by ToUniversalTime and converted.
        /// </summary>
        private static DateTime AsUtc(DateTime value)
        {
            return value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();
        }

        // A deterministic namespace prevents different tile endpoints from sharing
        // coordinates without exposing provider URLs or contact information in local paths.
        private static string HashNamespace(string value)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                // The first 12 bytes of the SHA-256 hash become 24 lowercase hex characters, so a
                // namespace string always maps to the same folder name.
                byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(value));
                StringBuilder builder = new StringBuilder(24);
                for (int i = 0; i < 12; i++)
                {
                    builder.Append(hash[i].ToString("x2", CultureInfo.InvariantCulture));
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Deletes, with contents, each immediate subfolder of the cache root whose name parses as
        /// an int; the 24-character hashed folders survive because they either contain letters or
        /// overflow int.
        /// </summary>
        private static void RemoveLegacyFlatCache(string cacheRoot)
        {
            if (!Directory.Exists(cacheRoot))
            {
                return;
            }

            string[] directories;
            try
            {
                directories = Directory.GetDirectories(cacheRoot);
            }
            catch (IOException)
            {
                return;
            }
            catch (UnauthorizedAccessException)
            {
                return;
            }

            foreach (string directory in directories)
            {
                int ignored;
                if (!int.TryParse(Path.GetFileName(directory), out ignored))
                {
                    continue;
                }

                try
                {
                    Directory.Delete(directory, true);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        /// <summary>
        /// JsonUtility writes and reads the public fields of this serializable class as the
        /// .meta.json contents.
        /// </summary>
        [Serializable]
        private sealed class CacheMetadata
        {
#pragma warning disable 0649
            public long expiresUtcTicks;
            public long storedUtcTicks;
            public string entityTag;
            public string lastModified;
#pragma warning restore 0649
        }

        /// <summary>
        /// Snapshot of one entry's paths, combined size and last-access time, used for sizing and
        /// eviction order.
        /// </summary>
        private readonly struct DiskEntry
        {
            public DiskEntry(string dataPath, string metadataPath, long size, DateTime lastAccessUtc)
            {
                DataPath = dataPath;
                MetadataPath = metadataPath;
                Size = size;
                LastAccessUtc = lastAccessUtc;
            }

            public string DataPath { get; }
            public string MetadataPath { get; }
            public long Size { get; }
            public DateTime LastAccessUtc { get; }
        }
    }
}
