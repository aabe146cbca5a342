/*
 * A new issue to post: Id, Title and Body are serialized, while the attachments are sent as
 * separate parts.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Telemetry.BL.RemoteIssueCreator.ObjectModel
{
    [JsonObject(MemberSerialization.OptIn)]
    public class IssueMessage
    {
        [JsonProperty]
        public int? Id { get; set; }

        [JsonProperty]
        public string Title { get; set; }

        [JsonProperty]
        public string Body { get; set; }

        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        public List<AttachmentInfo> AttachedFiles { get; set; } = new List<AttachmentInfo>();
    }
}
