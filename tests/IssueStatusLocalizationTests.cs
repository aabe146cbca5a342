using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.BL.RemoteIssueCreator.Properties;
using Xunit;

namespace Telemetry.BL.RemoteIssueCreator.Tests
{
    public class IssueStatusLocalizationTests
    {
        [Fact]
        public void KnownStatusesInAnyCaseGiveTheirResourceTexts()
        {
            Assert.Equal("Новое", "NEW".ToText());
            Assert.Equal(Resources.IssueStatusInProgress, "In Progress".ToText());
            Assert.Equal(Resources.IssueStatusResolved, "resolved".ToText());
            Assert.Equal(Resources.IssueStatusAwaiting, "Awaiting".ToText());
            Assert.Equal("Выполнено", Resources.IssueStatusResolved);
        }

        [Fact]
        public void UnknownStatusComesBackAsSent()
        {
            Assert.Equal("Closed", "Closed".ToText());
        }
    }
}
