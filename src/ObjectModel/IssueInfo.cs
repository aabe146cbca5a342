/*
 * One issue as read from the service's list of active issues.
 */
using Newtonsoft.Json;

namespace Telemetry.BL.RemoteIssueCreator.ObjectModel
{
    [JsonObject(MemberSerialization.OptIn)]
    public class IssueInfo
    {
        [JsonProperty]
        public int Id { get; set; }

        [JsonProperty]
        public string Title { get; set; }

        [JsonProperty]
        public string Status { get; set; }

        [JsonProperty]
        public string UriToIssue { get; set; }

        /// <summary>
        /// Not serialized; it is computed again from Status on each read.
        /// </summary>
        public string StatusText => IssueStatusLocalization.ToText(Status);
    }
}
