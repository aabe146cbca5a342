/*
 * A schedule's name and its folder, which holds one subfolder per day.
 */
namespace Telemetry.BL.RemoteIssueCreator.ObjectModel
{
    public class ScheduleInfo
    {
        public string ScheduleName { get; set; }

        public string Path { get; set; }

        public bool IsSelected { get; set; }
    }
}
