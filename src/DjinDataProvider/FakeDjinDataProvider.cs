/*
 * A provider with no data: every flag is false, every getter returns null, and saving user info
 * does nothing.
 */
using System.Collections.Generic;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;

namespace Telemetry.BL.RemoteIssueCreator.DjinDataProvider
{
    public class FakeDjinDataProvider : IDjinDataProvider
    {
        public bool CanGetDebugLogs => false;

        public bool CanGetDumps => false;

        public bool CanGetSchedules => false;

        public Dictionary<string, string> GetDebugLogs(System.DateTime date_time) => null;

        public Dictionary<string, string> GetDumps(System.DateTime date_time) => null;

        public List<ScheduleInfo> GetSchedules() => null;

        public List<System.Tuple<string, Dictionary<string, string>>> GetSchedules(System.DateTime date_time, IEnumerable<ScheduleInfo> shedules) => null;

        public Dictionary<string, string> GetSettings() => null;

        public AppInfo GetAppInfo() => null;

        public void SaveUserInfo(string login, string password)
        {
        }

        /// <summary>
        /// Returns null here, whereas DjinDataProvider returns a tuple of nulls when it has no
        /// delegate, so callers must handle both.
        /// </summary>
        public System.Tuple<string, string> GetUserInfo() => null;
    }
}
