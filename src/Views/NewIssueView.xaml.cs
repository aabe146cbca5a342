/*
 * Code-behind for the new issue and comment form. It sets up a Windows Forms date-time picker
 * showing year to minute and starting at the current time. Changes to the picker are forwarded to
 * the view model's TimeChanged. When the DataContext becomes a NewIssueViewModel, the form focuses
 * the description box in comment mode and the subject box otherwise, then hands the view model a
 * delegate that reads the picker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telemetry.BL.RemoteIssueCreator.ViewModels;
using DateTimePickerFormat = System.Windows.Forms.DateTimePickerFormat;

namespace Telemetry.BL.RemoteIssueCreator.Views
{
	public partial class NewIssueView
	{
		public NewIssueView()
		{
			InitializeComponent();

			IncidentDateTimePicker.Format = DateTimePickerFormat.Custom;
			IncidentDateTimePicker.CustomFormat = "yyyy.MM.dd HH:mm";
			IncidentDateTimePicker.Value = DateTime.Now;
			// Hooked after the initial value is set, so that assignment does not call TimeChanged.
			IncidentDateTimePicker.ValueChanged += IncidentDateTimePicker_ValueChanged;
			DataContextChanged += OnDataContextChanged;
		}

		private void IncidentDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			if( !( DataContext is NewIssueViewModel view_model ) )
				return;

			view_model.TimeChanged();
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
			if( !( DataContext is NewIssueViewModel view_model ) )
				return;

			if( view_model.CommentMode )
			{
				DescriptionTextBox.Focus();
			}
			else
			{
				SubjectTextBox.Focus();
			}

			view_model.GetIncidentDateTimeAction = GetIncidentDateTime;
		}

		private DateTime GetIncidentDateTime()
		{
			return IncidentDateTimePicker.Value;
		}

		private void AttachedFilesListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if( !( sender is DataGrid list_view ) )
				return;

			// Keeps a row selected: whenever the selection empties while the list has rows, the
			// first row is selected.
			if( ( list_view.SelectedItem == null ) && ( list_view.Items.Count > 0 ) )
			{
				list_view.SelectedIndex = 0;
			}
		}
	}
}
