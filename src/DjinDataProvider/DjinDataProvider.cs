/*
 * Gathers the files for an issue report from folders on disk: debug logs and dumps for one day,
 * per-schedule files from day-named subfolders, and settings files. Each getter first builds a
 * list of paths. GetFilesFromPathes then turns that list into a dictionary whose key is the file
 * name with a chosen number of parent folders in front, and whose value is the full path. The log
 * and dump flags are fixed in the constructor, but the getters check the folders again and return
 * an empty dictionary when a folder is missing. User credentials pass through delegates supplied
 * by the caller.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.Utils.CommonUtils.IO.Zip;

namespace Telemetry.BL.RemoteIssueCreator.DjinDataProvider
{
    public class DjinDataProvider : IDjinDataProvider
    {
        private readonly List<ScheduleInfo> _schedules;
        private readonly AppInfo _appInfo;
        private readonly System.Action<System.Tuple<string, string>> _saveUserInfo;
        private readonly System.Func<System.Tuple<string, string>> _getUserInfo;
        private readonly string _logsPath;
        private readonly string _baseSettingsPath;
        private readonly string _dumpsPath;

        public DjinDataProvider(List<ScheduleInfo> schedules, string dumps_path, string logs_path, string base_settings_path, AppInfo app_info, System.Action<System.Tuple<string, string>> save_user_info, System.Func<System.Tuple<string, string>> get_user_info)
        {
            _schedules = schedules;
            _dumpsPath = dumps_path;
            _logsPath = logs_path;
            _baseSettingsPath = base_settings_path;
            _appInfo = app_info;
            _saveUserInfo = save_user_info;
            _getUserInfo = get_user_info;
            // These flags are checked once here, so a folder created or removed later does not
            // change them, although the getters look at the folder again.
            CanGetDumps = Directory.Exists(_dumpsPath);
            CanGetDebugLogs = Directory.Exists(_logsPath);
            // This is always true, because schedule folders are checked per schedule and per day
            // in GetSchedulesPathes.
            CanGetSchedules = true;
        }

        public bool CanGetDebugLogs { get; private set; }

        public Dictionary<string, string> GetDebugLogs(System.DateTime date_time) => GetFilesFromPathes(GetLogPathes(date_time), 0);

        private IEnumerable<string> GetLogPathes(System.DateTime date_time)
        {
            var files_path = new List<string>();

            if (Directory.Exists(_logsPath))
            {
                // Matches .txt files whose name contains the day written as yyyy-MM-dd; the time
                // part of date_time plays no part.
                var filter = $"*{date_time:yyyy-MM-dd}*.txt";

                files_path.AddRange(Directory.GetFiles(_logsPath, filter));
            }

            return files_path;
        }

        public bool CanGetDumps { get; private set; }

        public Dictionary<string, string> GetDumps(System.DateTime date_time) => GetFilesFromPathes(GetDumpPathes(date_time), 0);

        /// <summary>
        /// Returns a new list, so callers can change it without touching the stored one; the
        /// ScheduleInfo items themselves are shared.
        /// </summary>
        public List<ScheduleInfo> GetSchedules() => _schedules.ToList();

        private IEnumerable<string> GetDumpPathes(System.DateTime date_time)
        {
            var files_path = new List<string>();

            if (Directory.Exists(_dumpsPath))
            {
                var filter = $"*{date_time:yyyy-MM-dd}*.*";

                files_path.AddRange(Directory.GetFiles(_dumpsPath, filter));
            }

            return files_path;
        }

        public bool CanGetSchedules { get; private set; }

        public List<System.Tuple<string, Dictionary<string, string>>> GetSchedules(System.DateTime date_time, IEnumerable<ScheduleInfo> shedules) =>
            shedules.Select(schedule_info => new System.Tuple<string, Dictionary<string, string>>(schedule_info.ScheduleName, GetFilesFromPathes(GetSchedulesPathes(date_time, schedule_info), 2))).ToList();

        private IEnumerable<string> GetSchedulesPathes(System.DateTime date_time, ScheduleInfo schedule_info)
        {
            var path = Path.Combine(schedule_info.Path, date_time.ToString("yyyy-MM-dd"));

            return Directory.Exists(path) ? Directory.EnumerateFiles(path) : new string[ 0 ];
        }

        public Dictionary<string, string> GetSettings() => GetFilesFromPathes(GetSettingsPathes(), 1);

        public AppInfo GetAppInfo() => _appInfo;

        /// <summary>
        /// Does nothing when no save delegate was given.
        /// </summary>
        public void SaveUserInfo(string login, string password) => _saveUserInfo?.Invoke(new System.Tuple<string, string>(login, password));

        /// <summary>
        /// Without a delegate this returns a tuple of two nulls rather than null.
        /// </summary>
        public System.Tuple<string, string> GetUserInfo() => _getUserInfo == null ? new System.Tuple<string, string>(null, null) : _getUserInfo();

        private IEnumerable<string> GetSettingsPathes()
        {
            var settings_files = new List<string>();

            if (Directory.Exists(_appInfo.RootPath))
            {
                // The path is added whenever the root folder exists; whether the file itself
                // exists is not checked.
                settings_files.Add(Path.Combine(_appInfo.RootPath, "ShPar.ini"));
            }

            if (Directory.Exists(_baseSettingsPath))
            {
                settings_files.AddRange(Directory.GetFiles(_baseSettingsPath, "base*.ini"));
            }

            return settings_files;
        }

        private static Dictionary<string, string> GetFilesFromPathes(IEnumerable<string> file_pathes, int file_path_level)
        {
            var result = new Dictionary<string, string>();

            foreach (var file_path in file_pathes)
            {
                // A later path with the same key replaces the earlier one.
                result[GetFileNameWithFolders(file_path, file_path_level)] = file_path;
            }

            return result;
        }

        private static string GetFileNameWithFolders(string file_path, int file_path_level)
        {
            var file_name = Path.GetFileName(file_path);

            file_path = Path.GetDirectoryName(file_path);
            var full_path = file_path;

            for (var i = 0; i < file_path_level; i++)
            {
                // Climbs one folder per level, and GetFullPath resolves the ".." into an absolute
                // path.
                full_path = Path.GetFullPath(Path.Combine(full_path, ".."));
            }

            // Removing that ancestor leaves only the kept folders. For example, C:\r\A\B\f.txt at
            // level 2 gives \A\B\f.txt, while at level 0 the whole directory is removed and only
            // f.txt remains.
            return Path.Combine(file_path.Replace(full_path, ""), file_name);
        }

        public static string GetArchive(string archive_name, Dictionary<string, string> files_for_archive)
        {
            var archive_path = Path.Combine(Path.GetTempPath(), archive_name);

            var data = ZipHelper.ZipData(files_for_archive);

            // Overwrites any file of the same name already in the temp folder, then returns the
            // path to the caller.
            File.WriteAllBytes(archive_path, data);

            return archive_path;
        }
    }
}
