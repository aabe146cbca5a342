using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Telemetry.BL.RemoteIssueCreator.DjinDataProvider;
using Xunit;

namespace Telemetry.BL.RemoteIssueCreator.Tests
{
    public class DjinDataProviderTests
    {
        private static readonly char Separator = Path.DirectorySeparatorChar;

        [Fact]
        public void ProviderCollectsTheDaysFilesAndArchivesThem()
        {
            using (var folder = new WorkstationFolder())
            {
                var provider = folder.Provider;

                Assert.Equal(new Dictionary<string, string> { ["app_2024-03-05.txt"] = folder.PathOf("Logs/app_2024-03-05.txt") }, provider.GetDebugLogs(WorkstationFolder.Day));
                Assert.Equal(new Dictionary<string, string> { ["crash_2024-03-05.dmp"] = folder.PathOf("Dumps/crash_2024-03-05.dmp") }, provider.GetDumps(WorkstationFolder.Day));

                var schedules = provider.GetSchedules(WorkstationFolder.Day, provider.GetSchedules().Where(x => x.ScheduleName == "A"));
                var schedule = Assert.Single(schedules);
                Assert.Equal("A", schedule.Item1);
                Assert.Equal(new Dictionary<string, string> { [$"{Separator}A{Separator}2024-03-05{Separator}a.txt"] = folder.PathOf("Schedules/A/2024-03-05/a.txt") }, schedule.Item2);

                var settings = provider.GetSettings();
                var root_name = Path.GetFileName(folder.Root);
                Assert.Equal(new[] { $"{Separator}Settings{Separator}base1.ini", $"{Separator}{root_name}{Separator}ShPar.ini" }.OrderBy(x => x), settings.Keys.OrderBy(x => x));

                var archive_path = DjinDataProvider.DjinDataProvider.GetArchive(root_name + ".zip", settings);
                try
                {
                    using (var archive = ZipFile.OpenRead(archive_path))
                    {
                        Assert.Equal(new[] { "Settings/base1.ini", root_name + "/ShPar.ini" }.OrderBy(x => x), archive.Entries.Select(x => x.FullName).OrderBy(x => x));

                        using (var reader = new StreamReader(archive.GetEntry("Settings/base1.ini").Open()))
                        {
                            Assert.Equal("[base]", reader.ReadToEnd());
                        }
                    }
                }
                finally
                {
                    File.Delete(archive_path);
                }
            }
        }
    }
}
