/*
 * Code-behind for the login form. Pressing Enter runs the login button's command when its
 * CanExecute allows it. When the DataContext becomes a LoginViewModel, the view hands it a
 * delegate that reads the password box directly. It then focuses the login box if no login is
 * filled in, and otherwise the password box.
 */
using System.Windows;
using System.Windows.Input;
using Telemetry.BL.RemoteIssueCreator.ViewModels;

namespace Telemetry.BL.RemoteIssueCreator.Views
{
	public partial class LoginView
	{
		public LoginView()
		{
			InitializeComponent();

			DataContextChanged += OnDataContextChanged;
			KeyDown += OnKeyDown;
		}

		private void OnKeyDown(object sender, KeyEventArgs key_event_args)
		{
			if( key_event_args.Key == Key.Return )
			{
				// CanExecute and Execute both get a null parameter, as a click on a button with no
				// CommandParameter would.
				if( LoginButton.Command?.CanExecute(null) ?? false )
				{
					LoginButton.Command?.Execute(null);
				}
			}
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
			if( !( DataContext is LoginViewModel view_model ) )
				return;

			view_model.GetPasswordUnsecure = GetPasswordUnsecure;

			if( string.IsNullOrEmpty(view_model.LoginText) )
			{
				LoginTextBox.Focus();
				return;
			}

			FormPasswordBox.Focus();
		}

		private string GetPasswordUnsecure()
		{
			return FormPasswordBox.Password;
		}

		/// <summary>
		/// Exposes Owner, the window IssuesViewModel assigns before showing the dialog.
		/// </summary>
		public Window GetOwner()
		{
			return Owner;
		}
	}
}
