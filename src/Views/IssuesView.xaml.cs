/*
 * Code-behind for the issues window that only loads its markup.
 */
namespace Telemetry.BL.RemoteIssueCreator.Views
{
	public partial class IssuesView
	{
		public IssuesView()
		{
			InitializeComponent();
		}
	}
}
