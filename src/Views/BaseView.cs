/*
 * Base user control that, whenever its DataContext becomes a BaseViewModel, gives it
 * ShowMessageBox so the view model can show message boxes through the view.
 */
using System.Windows;
using System.Windows.Controls;
using Telemetry.BL.RemoteIssueCreator.ViewModels;

namespace Telemetry.BL.RemoteIssueCreator.Views
{
	// ReSharper disable once RedundantExtendsListEntry
	public class BaseView : UserControl
	{
		/// <summary>
		/// Window the message boxes are owned by; IssuesViewModel assigns it for the login view.
		/// </summary>
		public Window Owner { get; set; }

		public BaseView()
		{
			DataContextChanged += OnDataContextChanged;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
			if( !( DataContext is BaseViewModel view_model ) )
				return;

			view_model.ShowMessageBoxAction = ShowMessageBox;
		}

		private void ShowMessageBox(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
		{
			// Without an owner the box is shown unowned.
			if( Owner == null )
			{
				MessageBox.Show(text, caption, button, icon);
				return;
			}

			MessageBox.Show(Owner, text, caption, button, icon);
		}
	}
}
