namespace WalkingSkeleton.Config
{
    /// <summary>
    /// The map access this build may use, taken from the environment's settings.
    /// </summary>
    public static class ClientMapAccess
    {
        // False, with a sentence for the log or the boot status, when the settings give no usable map
        // access. One style, key and cache size serve every platform.
        public static bool TryResolve(EnvironmentConfig env, bool isMobilePlatform, out ResolvedMapAccess access, out string error)
        {
            access = default(ResolvedMapAccess);
            if (env == null || string.IsNullOrWhiteSpace(env.mapStyleId))
            {
                error = "This build has no map style configured.";
                return false;
            }

            if (string.IsNullOrWhiteSpace(env.mapAccessKey))
            {
                error = "This build has no map access key.";
                return false;
            }

            if (string.IsNullOrWhiteSpace(env.mapTileServerUrl))
            {
                error = "This build has no map tile server configured.";
                return false;
            }

            if (env.mapCacheMegabytes < 1)
            {
                error = "This build has no map cache size configured.";
                return false;
            }

            access = new ResolvedMapAccess(env.mapStyleId.Trim(), env.mapStyleRevision, env.mapAccessKey.Trim(), env.mapCacheMegabytes);
            error = null;
            return true;
        }
    }

    public readonly struct ResolvedMapAccess
    {
        public ResolvedMapAccess(string mapStyleId, int styleRevision, string apiKey, int cacheMegabytes)
        {
            MapStyleId = mapStyleId;
            StyleRevision = styleRevision;
            ApiKey = apiKey;
            CacheMegabytes = cacheMegabytes;
        }

        public string MapStyleId { get; }
        public int StyleRevision { get; }
        public string ApiKey { get; }
        public int CacheMegabytes { get; }
    }
}
