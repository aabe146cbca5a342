/*
 * Drives the main issues window. The constructor creates and initializes a RemoteIssueManager with
 * the debug log and service URI. If the manager is already logged in, it loads the active issues
 * at once. Otherwise it queues a sign-in window on the dispatcher. SignoutCommand and
 * CreateIssueCommand can run only while IsSigned is true. Creating an issue and adding a comment
 * both open NewIssueView as a modal dialog owned by MainWindow, and each refreshes
 * ActiveIssueInfos when that dialog closes.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using Telemetry.BL.RemoteIssueCreator.DjinDataProvider;
using Telemetry.BL.RemoteIssueCreator.IssueManager;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.BL.RemoteIssueCreator.Properties;
using Telemetry.BL.RemoteIssueCreator.Views;
using Telemetry.Utils.CommonUtils.DebugLog;
using Telemetry.Utils.PresentationUtils;
using Telemetry.Utils.PresentationUtils.Support;

namespace Telemetry.BL.RemoteIssueCreator.ViewModels
{
	public class IssuesViewModel : BaseViewModel
	{
		private readonly IDjinDataProvider _djinDataProvider;
		private readonly IRemoteIssueManager _issueManager;
		/// <summary>
		/// Owner of every dialog opened here; it must be set before a command or the deferred
		/// sign-in runs for the dialogs to centre on it.
		/// </summary>
		public Window MainWindow { get; set; }

		public ICommand SigninCommand { get; }
		public ICommand SignoutCommand { get; }
		public ICommand CreateIssueCommand { get; }
		public ICommand AddCommentCommand { get; }
		public ICommand OpenUriInBrowserCommand { get; }
		public string WindowTitle { get; set; } = Resources.IssuesView_WindowTitle;
		public int WindowWidth { get; set; } = 800;
		public int WindowHeight { get; set; } = 450;
		public ObservableCollection<IssueInfo> ActiveIssueInfos { get; } = new ObservableCollection<IssueInfo>();

		public IssuesViewModel( ISimpleDebugLogManager debug_log, IDjinDataProvider djin_data_provider, string service_uri)
		{
			_djinDataProvider = djin_data_provider ?? throw new ArgumentNullException( nameof( djin_data_provider ) );

			SigninCommand = new RelayCommand( x =>
			                                  {
				                                  OpenSigninWindow(false);
			                                  } );

			SignoutCommand = new RelayCommand( x =>
			                                   {
				                                   Signout();
			                                   },
			                                   x => IsSigned);

			CreateIssueCommand = new RelayCommand( x =>
			                                       {
				                                       CreateIssue();
			                                       },
			                                       x => IsSigned);

			AddCommentCommand = new RelayCommand( x =>
			                                      {
				                                      // CanExecute admits only an IssueInfo parameter, so
				                                      // the cast here is never null when the command is
				                                      // enabled.
				                                      AddComment( x as IssueInfo );
			                                      },
			                                      x => x is IssueInfo);

			OpenUriInBrowserCommand = new RelayCommand( x =>
			                                            {
				                                            OpenUriInBrowser( x as string );
			                                            } );

			// The manager is created here rather than passed in; IsSigned is taken from its Logged
			// state right after Initialize.
			_issueManager = new RemoteIssueManager();
			_issueManager.Initialize( debug_log, service_uri );

			IsSigned = _issueManager.Logged;
			if( IsSigned )
			{
				UpdateActiveIssues();
				return;
			}

			// BeginInvoke defers the sign-in window until after the constructor returns, with
			// auto_login set to true.
			Dispatcher.CurrentDispatcher.BeginInvoke( new Action( () => OpenSigninWindow(true)) );
		}

		private void Signout()
		{
			IsSigned = false;
			// With IsSigned false this only clears the list.
			UpdateActiveIssues();//actually disable for sign-out manually
			var data = _djinDataProvider.GetUserInfo();
			// Keeps Item1 of the stored user info and saves null as the second value.
			_djinDataProvider.SaveUserInfo( data.Item1, null );
		}

		public void OpenSigninWindow(bool auto_login)
		{
			var login_view = new LoginView();
			LoginViewModel login_view_model = new LoginViewModel(_djinDataProvider, _issueManager, auto_login);
			// A DialogResult already settled by the LoginViewModel constructor skips the window;
			// only a null result shows it.
			if( login_view_model.DialogResult == null )
			{
				var login_window = new MvvmWindow( login_view, login_view_model )
				                   {
					                   Owner = MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner
				                   };
				login_view.Owner = login_window;

				// If the window is closed without a true result, nothing changes and the list is
				// not refreshed.
				if( login_window.ShowDialog() != true )
					return;
			}

			// Only a true result marks the user signed in; a false one leaves IsSigned unchanged
			// but still refreshes below.
			if( login_view_model.DialogResult == true )
			{
				IsSigned = true;
			}

			UpdateActiveIssues();
		}

		private void UpdateActiveIssues()
		{
			ActiveIssueInfos.Clear();
			// When signed out, or when the manager returns null, the list stays empty after the
			// Clear.
			var active_issues = IsSigned ? _issueManager.GetActiveIssues() : null;

			if( active_issues == null )
				return;

			active_issues.ForEach( ActiveIssueInfos.Add );
		}

		public void CreateIssue()
		{
			// Creating an issue is AddComment with no target issue.
			AddComment( null );
		}

		private void AddComment( IssueInfo issue_info )
		{
			var new_issue_view = new NewIssueView();
			var new_issue_view_model = new NewIssueViewModel(_issueManager,
			                                                 _djinDataProvider,
			                                                 issue_info);

			var new_issue_window = new MvvmWindow(new_issue_view, new_issue_view_model)
			                       {
				                       Owner = MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner
			                       };
			new_issue_window.ShowDialog();
			// Refreshes after the dialog closes, whatever its result.
			UpdateActiveIssues();
		}

		private void OpenUriInBrowser( string uri )
		{
			if( string.IsNullOrEmpty( uri ) )
				return;

			// Any exception from reading the registry or starting the process is ignored, so a
			// failed launch shows nothing.
			try
			{
				OpenWebsite( uri );
			}
			catch( Exception )
			{
			}
		}

		public static void OpenWebsite( string url )
		{
			Process.Start(GetDefaultBrowserPath(), url);
		}

		static string GetDefaultBrowserPath()
		{
			string urlAssociation = @"http\shell\open\command";
			using( RegistryKey browserPathKey = Registry.ClassesRoot.OpenSubKey(urlAssociation, false) )
				return ((string)browserPathKey?.GetValue(null, null))?.Split('"')[1];
		}

		public bool IsSigned { get; set; }
	}
}
