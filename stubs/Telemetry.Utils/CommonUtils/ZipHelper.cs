// Stand-in for the maker's ZIP helper: builds a real archive with System.IO.Compression.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Telemetry.Utils.CommonUtils.IO.Zip
{
    public static class ZipHelper
    {
        /// <summary>
        /// Zips the files named by the values, each under its key with leading separators dropped.
        /// </summary>
        public static byte[] ZipData(Dictionary<string, string> files)
        {
            using (var memory = new MemoryStream())
            {
                using (var archive = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    foreach (var file in files)
                    {
                        var entry = archive.CreateEntry(file.Key.Replace('\\', '/').TrimStart('/'));

                        // A log still held open for writing by another process is read too.
                        using (var source = File.Open(file.Value, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        using (var target = entry.Open())
                        {
                            source.CopyTo(target);
                        }
                    }
                }

                return memory.ToArray();
            }
        }
    }
}
