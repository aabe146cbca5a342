/*
 * A login and password pair, serialized whole to JSON and sent with each request to the issue
 * service.
 */
using Newtonsoft.Json;

namespace Telemetry.BL.RemoteIssueCreator.ObjectModel
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Authentication
    {
        [JsonProperty]
        public string Login { get; set; }

        [JsonProperty]
        public string Password { get; set; }
    }
}
