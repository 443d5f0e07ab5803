/*
 * Deserialized body of the version request: release and beta version strings plus a maintenance
 * flag, mapped by JSON names.
 */
#nullable enable
using Newtonsoft.Json;
using System;

namespace IxroRix.API
{
    [Serializable]
    public class GetVersionResponse : HttpResponseBase
    {
        [JsonProperty("version")] public string Version;
        [JsonProperty("betaVersion")] public string BetaVersion;
        [JsonProperty("inMaintenance")] public bool InMaintenance;
    }
}
