using System;

namespace WalkingSkeleton.Config
{
    /// <summary>
    /// One environment's settings, read with JsonUtility from the settings file shipped under
    /// Resources. "Development" may run with an unconfigured map.
    /// </summary>
    [Serializable]
    public sealed class EnvironmentConfig
    {
        public string environmentName;
        public string apiBaseUrl;
        public string realtimeGatewayUrl;
        // Map access, read by ClientMapAccess; the tile server's base URL is read by the tile source.
        public string mapStyleId;
        public int mapStyleRevision;
        public string mapAccessKey;
        public int mapCacheMegabytes;
        public string mapTileServerUrl;
    }

    /// <summary>
    /// Its Message is shown to the player as the fatal boot status.
    /// </summary>
    public sealed class EnvironmentConfigException : Exception
    {
        public EnvironmentConfigException(string message, Exception innerException = null) : base(message, innerException) { }
    }
}
