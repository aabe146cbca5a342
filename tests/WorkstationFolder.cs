using System;
using System.Collections.Generic;
using System.IO;
using Telemetry.BL.RemoteIssueCreator.DjinDataProvider;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;

namespace Telemetry.BL.RemoteIssueCreator.Tests
{
    /// <summary>
    /// A workstation's folder tree in a temporary folder, with the provider over it as a host builds it.
    /// </summary>
    public sealed class WorkstationFolder : IDisposable
    {
        public static readonly DateTime Day = new DateTime(2024, 3, 5, 14, 30, 0);

        public string Root { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public DjinDataProvider.DjinDataProvider Provider { get; }

        public WorkstationFolder()
        {
            Write("ShPar.ini", "[root]");
            Write("Logs/app_2024-03-05.txt", "log of the 5th");
            Write("Logs/app_2024-03-06.txt", "log of the 6th");
            Write("Logs/app_2024-03-05.log", "not a text log");
            Write("Dumps/crash_2024-03-05.dmp", "dump of the 5th");
            Write("Dumps/crash_2024-03-06.dmp", "dump of the 6th");
            Write("Settings/base1.ini", "[base]");
            Write("Settings/other.ini", "[other]");
            Write("Schedules/A/2024-03-05/a.txt", "schedule A");
            Write("Schedules/A/2024-03-06/a.txt", "schedule A, next day");
            Write("Schedules/B/2024-03-05/b.txt", "schedule B");

            var schedules = new List<ScheduleInfo>();
            foreach (var folder in Directory.GetDirectories(Path.Combine(Root, "Schedules")))
            {
                schedules.Add(new ScheduleInfo { ScheduleName = Path.GetFileName(folder), Path = folder });
            }

            var app_info = new AppInfo { WorkStation = "WS-1", RootPath = Root, AppName = "Example", AppVersion = "1.0" };

            Provider = new DjinDataProvider.DjinDataProvider(schedules, Path.Combine(Root, "Dumps"), Path.Combine(Root, "Logs"), Path.Combine(Root, "Settings"),
                app_info, null, null);
        }

        public string PathOf(string relative_path) => Path.Combine(Root, relative_path.Replace('/', Path.DirectorySeparatorChar));

        public void Write(string relative_path, string text)
        {
            var path = PathOf(relative_path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public void Dispose() => Directory.Delete(Root, true);
    }
}
