/*
 * Maps a status string from the service to a localized display text.
 */
using Telemetry.BL.RemoteIssueCreator.Properties;

namespace Telemetry.BL.RemoteIssueCreator.ObjectModel
{
    public static class IssueStatusLocalization
    {
        public static string ToText(this string status)
        {
            // Lowercased first so that case does not matter; a null status throws here.
            switch (status.ToLower())
            {
                case "new":
                    {
                        return Resources.IssueStatusNew;
                    }

                case "in progress":
                    {
                        return Resources.IssueStatusInProgress;
                    }

                case "resolved":
                    {
                        return Resources.IssueStatusResolved;
                    }

                case "awaiting":
                    {
                        return Resources.IssueStatusAwaiting;
                    }

                // Unknown statuses are shown as received, so "Closed" stays "Closed".
                default:
                    {
                        return status;
                    }
            }
        }
    }
}
