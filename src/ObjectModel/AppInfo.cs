/*
 * Application details given to the data provider; RootPath is the folder searched for ShPar.ini.
 */
namespace Telemetry.BL.RemoteIssueCreator.ObjectModel
{
    public class AppInfo
    {
        public string WorkStation { get; set; }

        public string RootPath { get; set; }

        public string AppName { get; set; }

        public string AppVersion { get; set; }

        public string LicenceInfo { get; set; }
    }
}
