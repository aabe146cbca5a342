/*
 * Code-behind for the attach dialog: both date pickers start at the current time. When the
 * DataContext becomes the view model, the view hands it delegates that read the pickers, so the
 * dates are pulled only when attachments are built. Schedule checkboxes copy their state into the
 * bound ScheduleInfo and turn on IncludeDebugLogs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.BL.RemoteIssueCreator.ViewModels;

namespace Telemetry.BL.RemoteIssueCreator.Views
{
	public partial class AttachStandardFilesView
	{
		public AttachStandardFilesView()
		{
			InitializeComponent();

			IncidentStartDateTimePicker.Value = DateTime.Now;
			IncidentEndDateTimePicker.Value = DateTime.Now;
			DataContextChanged += OnDataContextChanged;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
			if( !( DataContext is AttachStandardFilesViewModel view_model ) )
				return;

			view_model.GetIncidentStartDateTimeAction = GetIncidentStartDateTime;
			view_model.GetIncidentEndDateTimeAction = GetIncidentEndDateTime;
		}

		private DateTime GetIncidentStartDateTime()
		{
			return IncidentStartDateTimePicker.Value;
		}

		private DateTime GetIncidentEndDateTime()
		{
			return IncidentEndDateTimePicker.Value;
		}

		private void SchedulesListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if( !( sender is DataGrid list_view ) )
				return;

			// Clears the row selection at once so rows never stay highlighted; the resulting
			// second SelectionChanged just sets -1 again.
			list_view.SelectedIndex = -1;
		}

		private void ScheduleCheckBoxChanged(object sender, RoutedEventArgs e)
		{
			if( !( DataContext is AttachStandardFilesViewModel view_model ) )
				return;

			if( !( sender is CheckBox check_box ) )
				return;

			if( !( check_box.DataContext is ScheduleInfo schedule_info ) )
				return;

			// An indeterminate (null) check state counts as unticked.
			schedule_info.IsSelected = check_box.IsChecked ?? false;

			// Unticking leaves IncludeDebugLogs as it is; the setter's notification makes the view
			// re-read a getter that also checks the ticked schedules.
			if( schedule_info.IsSelected )
				view_model.IncludeDebugLogs = true;
		}
	}
}
