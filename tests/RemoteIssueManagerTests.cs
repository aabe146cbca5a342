using System;
using System.Linq;
using System.Net;
using System.Text;
using Telemetry.BL.RemoteIssueCreator.IssueManager;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.BL.RemoteIssueCreator.Properties;
using Xunit;

namespace Telemetry.BL.RemoteIssueCreator.Tests
{
    public class RemoteIssueManagerTests : IClassFixture<HelpDeskServerFixture>
    {
        private readonly HelpDeskServerFixture _server;

        public RemoteIssueManagerTests(HelpDeskServerFixture server)
        {
            _server = server;
        }

        private RemoteIssueManager SignedIn(string login)
        {
            var manager = new RemoteIssueManager();
            manager.Initialize(new DebugLog(), _server.Uri);
            Assert.True(manager.TryCheckAuthentication(new Authentication { Login = login, Password = HelpDeskServerFixture.Password }, out var result) && result);
            return manager;
        }

        private static string Page(string uri)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(uri);
            }
        }

        [Fact]
        public void SignInAcceptsTheRightPasswordOnly()
        {
            var manager = new RemoteIssueManager();
            Assert.ThrowsAny<Exception>(() => manager.TryCheckAuthentication(new Authentication(), out _));
            Assert.ThrowsAny<Exception>(() => manager.GetActiveIssues());
            Assert.ThrowsAny<Exception>(() => manager.TryWriteNewIssue(new IssueMessage()));

            manager.Initialize(new DebugLog(), _server.Uri);
            Assert.True(manager.TryCheckAuthentication(new Authentication { Login = "alice", Password = "wrong" }, out var result));
            Assert.False(result);
            Assert.False(manager.Logged);
            Assert.Null(manager.GetActiveIssues());

            Assert.True(manager.TryCheckAuthentication(new Authentication { Login = "alice", Password = HelpDeskServerFixture.Password }, out result));
            Assert.True(result);
            Assert.True(manager.Logged);
            Assert.Equal("alice", manager.LoginName);
        }

        [Fact]
        public void SignInWithNothingListeningFailsAndIsLogged()
        {
            var debug_log = new DebugLog();
            var manager = new RemoteIssueManager();
            manager.Initialize(debug_log, "http://127.0.0.1:" + HelpDeskServerFixture.FreePort());

            Assert.False(manager.TryCheckAuthentication(new Authentication { Login = "alice", Password = HelpDeskServerFixture.Password }, out var result));
            Assert.False(result);
            Assert.NotEmpty(debug_log.Lines);
        }

        [Fact]
        public void NewIssueIsFiledWithItsArchivesAndFiles()
        {
            using (var folder = new WorkstationFolder())
            {
                var provider = folder.Provider;
                var settings = new AttachmentInfo(Resources.ApplicationSettings, Resources.SettingsZip, provider.GetSettings());
                var logs = new AttachmentInfo("logs", string.Format(Resources.LogsOnDateZip, "2024-03-05"), provider.GetDebugLogs(WorkstationFolder.Day));
                foreach (var archive in new[] { settings, logs })
                {
                    archive.FilePath = DjinDataProvider.DjinDataProvider.GetArchive(archive.FileName, archive.ArchiveContent);
                    archive.Size = new System.IO.FileInfo(archive.FilePath).Length;
                }

                var dump = folder.PathOf("Dumps/crash_2024-03-05.dmp");
                var message = new IssueMessage { Title = "Printer stopped", Body = "It stopped at noon." };
                message.AttachedFiles.AddRange(new[] { settings, logs, new AttachmentInfo("crash_2024-03-05.dmp", "crash_2024-03-05.dmp", dump, 15) });

                var manager = new RemoteIssueManager();
                manager.Initialize(new DebugLog(), _server.Uri);
                Assert.False(manager.TryWriteNewIssue(message));

                manager = SignedIn("alice");
                Assert.True(manager.TryWriteNewIssue(message));

                var issue = Assert.Single(manager.GetActiveIssues());
                Assert.Equal("Printer stopped", issue.Title);
                Assert.Equal(Resources.IssueStatusNew, issue.StatusText);

                var page = Page(issue.UriToIssue);
                Assert.Contains("It stopped at noon.", page);
                Assert.Contains($"Attachment: {Resources.SettingsZip} ({settings.Size} bytes)", page);
                Assert.Contains($"Attachment: {logs.FileName} ({logs.Size} bytes)", page);
                Assert.Contains("Attachment: crash_2024-03-05.dmp (15 bytes)", page);
            }
        }

        [Fact]
        public void CommentLandsOnTheSameIssue()
        {
            var manager = SignedIn("bob");
            Assert.True(manager.TryWriteNewIssue(new IssueMessage { Title = "Screen flickers", Body = "Since Monday." }));
            var issue = Assert.Single(manager.GetActiveIssues());

            Assert.True(manager.TryWriteNewIssue(new IssueMessage { Id = issue.Id, Title = "#1 - Screen flickers", Body = "Also on Tuesday." }));

            Assert.Equal(issue.Id, Assert.Single(manager.GetActiveIssues()).Id);
            Assert.Contains("Also on Tuesday.", Page(issue.UriToIssue));
        }
    }
}
