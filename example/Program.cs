using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.BL.RemoteIssueCreator.ViewModels;
using Telemetry.BL.RemoteIssueCreator.Views;
using Telemetry.Utils.CommonUtils.DebugLog;
using Telemetry.Utils.PresentationUtils;

namespace Telemetry.BL.RemoteIssueCreator.Example
{
    /// <summary>
    /// Example host: opens the issue component over a workstation's root folder.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                MessageBox.Show("Usage: Telemetry.BL.RemoteIssueCreator.Example <service address> <root folder>");
                return 1;
            }

            var root_path = Path.GetFullPath(args[1]);
            var user_info_path = Path.Combine(root_path, "UserInfo.txt");
            var schedules_path = Path.Combine(root_path, "Schedules");
            var logs_path = Path.Combine(root_path, "Logs");
            var assembly_name = Assembly.GetExecutingAssembly().GetName();

            // Each subfolder of Schedules is one schedule.
            var schedules = (Directory.Exists(schedules_path) ? Directory.GetDirectories(schedules_path) : new string[0])
                .Select(x => new ScheduleInfo { ScheduleName = Path.GetFileName(x), Path = x })
                .ToList();

            var app_info = new AppInfo
            {
                WorkStation = Environment.MachineName,
                RootPath = root_path,
                AppName = assembly_name.Name,
                AppVersion = assembly_name.Version.ToString(),
            };

            // The login and the remembered password, one a line; a null password is left out.
            var djin_data_provider = new DjinDataProvider.DjinDataProvider(schedules, Path.Combine(root_path, "Dumps"), logs_path, Path.Combine(root_path, "Settings"), app_info,
                user_info => File.WriteAllLines(user_info_path, new[] { user_info.Item1, user_info.Item2 }.TakeWhile(x => x != null)),
                () =>
                {
                    var lines = File.Exists(user_info_path) ? File.ReadAllLines(user_info_path) : new string[0];
                    return new Tuple<string, string>(lines.ElementAtOrDefault(0), lines.ElementAtOrDefault(1));
                });

            var app = new Application();
            var view_model = new IssuesViewModel(new DailyFileDebugLog(logs_path, assembly_name.Name), djin_data_provider, args[0]);
            var window = new MvvmWindow(new IssuesView(), view_model);
            view_model.MainWindow = window;
            app.MainWindow = window;

            return app.Run(window);
        }

        /// <summary>
        /// Appends each line to the day's file in the logs folder, where the debug logs are collected.
        /// </summary>
        private class DailyFileDebugLog : ISimpleDebugLogManager
        {
            private readonly string _logsPath;
            private readonly string _name;

            public DailyFileDebugLog(string logs_path, string name)
            {
                _logsPath = logs_path;
                _name = name;
            }

            public void Write(string message)
            {
                Directory.CreateDirectory(_logsPath);
                File.AppendAllText(Path.Combine(_logsPath, $"{_name}_{DateTime.Now:yyyy-MM-dd}.txt"), $"{DateTime.Now:HH:mm:ss} {message}{Environment.NewLine}");
            }
        }
    }
}
