/*
 * Describes one attachment, either as a single file on disk or as a set of files to be packed into
 * an archive. The constructor used decides which.
 */
using System.Collections.Generic;

namespace Telemetry.BL.RemoteIssueCreator.ObjectModel
{
    public class AttachmentInfo
    {
        public string ViewName { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        public long Size { get; set; }

        public bool MustBeArchived { get; private set; }

        public Dictionary<string, string> ArchiveContent { get; private set; }

        public AttachmentInfo(string view_name, string file_name, string file_path, long size = 0)
        {
            ViewName = view_name;
            FileName = file_name;
            FilePath = file_path;
            Size = size;
        }

        /// <summary>
        /// Leaves FilePath null and Size zero and sets MustBeArchived, so ArchiveContent is the
        /// only source of content.
        /// </summary>
        public AttachmentInfo(string view_name, string file_name, Dictionary<string, string> archive_content)
        {
            ViewName = view_name;
            FileName = file_name;
            ArchiveContent = archive_content;
            MustBeArchived = true;
        }
    }
}
