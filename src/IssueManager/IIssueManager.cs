/*
 * Contracts for reporting issues: check credentials, list active issues and post a new one. The
 * remote variant adds setup with a debug log and a service address, and exposes login state.
 */
using System.Collections.Generic;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.Utils.CommonUtils.DebugLog;

namespace Telemetry.BL.RemoteIssueCreator.IssueManager
{
    public interface IIssueManager
    {
        bool TryCheckAuthentication(Authentication authentication, out bool result);

        List<IssueInfo> GetActiveIssues();

        bool TryWriteNewIssue(IssueMessage message);

    }

    public interface IRemoteIssueManager : IIssueManager
    {
        void Initialize(ISimpleDebugLogManager debug_log, string service_uri);

        bool Logged { get; }

        string LoginName { get; }
    }
}
