/*
 * Builds the list of standard attachments for an incident: for each day in the picked range it
 * adds debug logs and dumps fetched from the data provider, plus data for every schedule the user
 * ticked. The constructor copies the provider's schedules into Schedules and wires the two
 * commands. The view must set the two date delegates before AddStandardAttachmentsCommand runs, or
 * both range ends fall back to the current time. Adding fills the public AttachedFiles list, sets
 * DialogResult to true and asks the window to close. The IncludeDebugLogs getter reads true
 * whenever dumps or any schedule are chosen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telemetry.BL.RemoteIssueCreator.DjinDataProvider;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.BL.RemoteIssueCreator.Properties;
using Telemetry.Utils.CommonUtils.Common;
using Telemetry.Utils.PresentationUtils.Support;

namespace Telemetry.BL.RemoteIssueCreator.ViewModels
{
	public class AttachStandardFilesViewModel : BaseViewModel
	{
		private readonly IDjinDataProvider _djinDataProvider;
		private bool _includeDebugLogs;
		private bool _includeDumps;

		public AttachStandardFilesViewModel(IDjinDataProvider djin_data_provider)
		{
			if( djin_data_provider == null )
				throw new ArgumentNullException(nameof(djin_data_provider));

			_djinDataProvider = djin_data_provider;

			foreach( var schedule_info in _djinDataProvider.GetSchedules() )
			{
				Schedules.Add(schedule_info);
			}

			CancelCommand = new RelayCommand(x =>
			                                 {
				                                 OnNeedToCloseWindow();
			                                 });

			AddStandardAttachmentsCommand = new RelayCommand(x =>
			                                                 {
				                                                 AddStandardAttachments();
			                                                 });

			WindowTitle = CommentMode ? Resources.NewIssueView_CommentWindowTitle : Resources.NewIssueView_NewWindowTitle;
		}

		public string WindowTitle { get; set; }
		public ICommand CancelCommand{ get; }
		public ICommand AddStandardAttachmentsCommand { get; }
		public bool CommentMode { get; }
		public bool CanGetDebugLogs => _djinDataProvider.CanGetDebugLogs;
		public bool CanGetDumps => _djinDataProvider.CanGetDumps;
		public int WindowWidth { get; set; } = 600;
		public int WindowHeight { get; set; } = 450;
		public ObservableCollection<ScheduleInfo> Schedules { get; set; } = new ObservableCollection<ScheduleInfo>();

		public Func<DateTime> GetIncidentStartDateTimeAction { get; set; }
		public Func<DateTime> GetIncidentEndDateTimeAction { get; set; }
		/// <summary>
		/// Public and readonly, and filled only by AddStandardAttachments; each run appends to it
		/// without clearing earlier entries.
		/// </summary>
		public readonly List<ObjectModel.AttachmentInfo> AttachedFiles = new List<ObjectModel.AttachmentInfo>();

		private void AddStandardAttachments()
		{
			// An unset delegate yields DateTime.Now, so with neither delegate set the range starts
			// and ends at the current time.
			var incident_start_dt = GetIncidentStartDateTimeAction?.Invoke() ?? DateTime.Now;
			var incident_end_dt = GetIncidentEndDateTimeAction?.Invoke() ?? DateTime.Now;

			// Runs one pass per date returned by GetDatesBetween; each pass adds up to two files,
			// plus one per schedule result.
			foreach( var incident_dt in incident_start_dt.GetDatesBetween(incident_end_dt) )
			{
				// Only the calendar day is used: the formatted day fills the date placeholder of
				// both the display-name and zip-name resources.
				var incident_dt_str = incident_dt.Date.ToString("yyyy-MM-dd");

				//debug logs
				if( CanGetDebugLogs && IncludeDebugLogs )
				{
					// Requires both the provider's capability and the user's choice; the
					// attachment takes a display name, a zip file name and the provider's data for
					// that day.
					AttachedFiles.Add(new ObjectModel.AttachmentInfo(
					                  string.Format(Resources.LogsOnDate, incident_dt_str),
					                  string.Format(Resources.LogsOnDateZip, incident_dt_str),
					                  _djinDataProvider.GetDebugLogs(incident_dt)
					                  ));
				}

				//dumps
				if( CanGetDumps && IncludeDumps )
				{
					AttachedFiles.Add(new ObjectModel.AttachmentInfo(
					                  string.Format(Resources.DumpsOnDate, incident_dt_str),
					                  string.Format(Resources.DumpsOnDateZip, incident_dt_str),
					                  _djinDataProvider.GetDumps(incident_dt)
					                  ));
				}

				//schedules
				var selected_schedules = Schedules.Where(x => x.IsSelected).ToList();

				// Item1 of each result fills the first placeholder of both names and Item2 becomes
				// the attachment data.
				foreach( var schedule_data in _djinDataProvider.GetSchedules(incident_dt, selected_schedules) )
				{
					AttachedFiles.Add(new ObjectModel.AttachmentInfo(
					                  string.Format(Resources.AnyScheduleOnDate, schedule_data.Item1, incident_dt_str),
					                  string.Format(Resources.AnyScheduleOnDateZip, schedule_data.Item1, incident_dt_str),
					                  schedule_data.Item2
					                  ));
				}
			}

			// Set before closing so the dialog reports success; CancelCommand closes without
			// setting it.
			DialogResult = true;
			OnNeedToCloseWindow();
		}

		public bool IncludeDebugLogs
		{
			// Returns true while dumps are on or any schedule is ticked, whatever the stored field
			// holds, so clearing the box has no visible effect in those cases.
			get { return _includeDebugLogs || _includeDumps || Schedules.Any(x => x.IsSelected); }
			set
			{
				_includeDebugLogs = value;
				OnPropertyChanged(nameof(IncludeDebugLogs));
			}
		}

		public bool IncludeDumps
		{
			get { return _includeDumps; }
			set
			{
				_includeDumps = value;
				// Switching dumps on also sets IncludeDebugLogs, which raises that property's
				// change notification so its bound control refreshes.
				if( _includeDumps )
					IncludeDebugLogs = true;

				OnPropertyChanged(nameof(IncludeDumps));
			}
		}
	}
}
