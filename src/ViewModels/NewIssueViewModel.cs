/*
 * Backs a dialog that either creates a new issue or, when an IssueInfo is passed, adds a comment
 * to that issue (CommentMode). In new-issue mode it starts with a settings attachment and a
 * debug-log attachment for the incident date. TimeChanged swaps that log attachment whenever the
 * view reports another date through GetIncidentDateTimeAction. Files come from an open-file dialog
 * or a standard-files dialog, and their total size is capped by MAX_ATTACHMENT_SIZE_MB. Create
 * turns pending content into archive files, checks the size again and sends an IssueMessage.
 * Closing the window deletes those archive files.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telemetry.BL.RemoteIssueCreator.DjinDataProvider;
using Telemetry.BL.RemoteIssueCreator.IssueManager;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.BL.RemoteIssueCreator.Properties;
using Telemetry.BL.RemoteIssueCreator.Views;
using Telemetry.Utils.PresentationUtils;
using Telemetry.Utils.PresentationUtils.Converters;
using Telemetry.Utils.PresentationUtils.Support;
using System.IO;
using System.Collections.Generic;

namespace Telemetry.BL.RemoteIssueCreator.ViewModels
{
    public class NewIssueViewModel : BaseViewModel
    {
        /// <summary>
        /// The limit is checked in bytes as 1024L * 1024L * 1000 = 1,048,576,000; the long literals
        /// keep the product from overflowing int.
        /// </summary>
        private const int MAX_ATTACHMENT_SIZE_MB = 1000;

        private readonly IRemoteIssueManager _issueManager;
        private readonly IDjinDataProvider _djinDataProvider;

        public string WindowTitle { get; }
        public ICommand CreateCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand AddAttachmentCommand { get; }
        public ICommand AddStandardAttachmentsViewCommand { get; }
        public ICommand RemoveSelectedAttachmentCommand { get; }
        public ICommand RemoveAllAttachmentsCommand { get; }
        public bool CommentMode { get; }
        public int WindowWidth { get; set; } = 600;
        public int WindowHeight { get; set; } = 450;

        public ObservableCollection<AttachmentInfo> AttachedFiles { get; } = new ObservableCollection<AttachmentInfo>();

        public NewIssueViewModel(IRemoteIssueManager issue_manager, IDjinDataProvider djin_data_provider, IssueInfo issue_info = null)
        {
            _issueManager = issue_manager ?? throw new ArgumentNullException(nameof(issue_manager));
            _djinDataProvider = djin_data_provider ?? throw new ArgumentNullException(nameof(djin_data_provider));
            // In comment mode _issueId holds the issue's id, so the sent message carries an id
            // only when commenting.
            CommentMode = issue_info != null;

            //Команды
            CreateCommand = new RelayCommand(x => Create(), x => CanCreate);
            CancelCommand = new RelayCommand(x => OnNeedToCloseWindow());
            AddAttachmentCommand = new RelayCommand(x => AddAttachment());
            AddStandardAttachmentsViewCommand = new RelayCommand(x => AddStandardAttachmentsView());
            // The parameter is the selected list item; anything that is not an AttachmentInfo
            // already in the list disables the command.
            RemoveSelectedAttachmentCommand = new RelayCommand(x => RemoveAttachment(x as AttachmentInfo), x => CanRemoveAttachment(x as AttachmentInfo));
            RemoveAllAttachmentsCommand = new RelayCommand(x => AttachedFiles.Clear(), x => AttachedFiles.Any());

            //Работаем в зависимости от того, нужен комментарий (true) или новое обращение (false).
            if (CommentMode)
            {
                WindowTitle = Telemetry.BL.RemoteIssueCreator.Properties.Resources.NewIssueView_CommentWindowTitle;
                TitleText = $"#{issue_info.Id} - {issue_info.Title}";
                _issueId = issue_info.Id;
            }
            else
            {
                WindowTitle = Telemetry.BL.RemoteIssueCreator.Properties.Resources.NewIssueView_NewWindowTitle;
                // This entry passes content from GetSettings instead of a path; ArchiveAttachments
                // writes such entries to files when they are sent, if they are marked for
                // archiving.
                AttachedFiles.Add(new AttachmentInfo(Telemetry.BL.RemoteIssueCreator.Properties.Resources.ApplicationSettings, Telemetry.BL.RemoteIssueCreator.Properties.Resources.SettingsZip, _djinDataProvider.GetSettings()));

                // GetIncidentDateTimeAction cannot be set before the constructor returns, so the
                // first log attachment uses the current date.
                TimeChanged();
            }

            OnClosedWindow += NewIssueViewModel_OnClosedWindow;
        }

        private void NewIssueViewModel_OnClosedWindow(object sender, EventArgs e)
        {
            // The list is copied first, and each delete failure is ignored so the remaining files
            // are still removed.
            foreach (var file in AttachedFiles.Where(x => x.MustBeArchived && !string.IsNullOrEmpty(x.FilePath)).Select(x => x.FilePath).ToList())
                try
                {
                    File.Delete(file);
                }
                catch { }
        }

        private void AddStandardAttachmentsView()
        {
            var view = new Telemetry.BL.RemoteIssueCreator.Views.AttachStandardFilesView();
            var viewmodel = new AttachStandardFilesViewModel(_djinDataProvider);

            var wind = new MvvmWindow(view, viewmodel)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            
            // Attachments are taken over only when the dialog returns true; cancelling or closing
            // it adds nothing.
            if (wind.ShowDialog() != true)
                return;

            foreach (var vm_attached_file in viewmodel.AttachedFiles)
            {
                // Entries are matched by ViewName, so an attachment already in the list is kept
                // and the new duplicate is dropped.
                if (!AttachedFiles.Any(x => x.ViewName == vm_attached_file.ViewName))
                    AttachedFiles.Add(vm_attached_file);
            }
        }

        private void AddAttachment()
        {
            try
            {
                var dlg = new Microsoft.Win32.OpenFileDialog() { Multiselect = true };

                if (dlg.ShowDialog() != true)
                    return;

                // The running total starts from every current attachment. Example: with 900 MB
                // attached, picking files of 60 MB and 50 MB adds the first (960 MB). The second
                // would reach 1010 MB, so the message is shown and the rest of the picked files
                // are skipped.
                long summary_file_length = AttachedFiles.Sum(x => x.Size);

                foreach (string fn in dlg.FileNames)
                {
                    // A file picked again is skipped and not counted twice.
                    if (AttachedFiles.Any(x => x.FilePath == fn))
                        continue;

                    // If reading a file fails, the catch below ends the method silently; files
                    // added before that stay, and the info text is not updated.
                    var fi = new FileInfo(fn);

                    if (summary_file_length + fi.Length > 1024L * 1024L * MAX_ATTACHMENT_SIZE_MB)
                    {
                        ShowMessageBoxAction?.Invoke(string.Format(Telemetry.BL.RemoteIssueCreator.Properties.Resources.NewIssueView_MB_MaxSize, MAX_ATTACHMENT_SIZE_MB), Telemetry.BL.RemoteIssueCreator.Properties.Resources.MB_Title_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                        break;
                    }

                    summary_file_length += fi.Length;
                    AttachedFiles.Add(new AttachmentInfo(Path.GetFileName(fn), Path.GetFileName(fn), Path.GetFullPath(fn), fi.Length));
                }

                // The info text shows the count and the total size; it is empty when no
                // attachments remain.
                string size = FileSizeToStringConverter.ConvertSize(summary_file_length);
                AdditionalFilesTextInfo = AttachedFiles.Any() ? string.Format(Telemetry.BL.RemoteIssueCreator.Properties.Resources.NewIssueView_FilesTextInfo, AttachedFiles.Count, size): string.Empty;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reused by RemoveAttachment, so a call with a stale or null item does nothing.
        /// </summary>
        private bool CanRemoveAttachment(AttachmentInfo attachment_info) => attachment_info != null && AttachedFiles.Contains(attachment_info);
        private void RemoveAttachment(AttachmentInfo attachment_info)
        {
            if (CanRemoveAttachment(attachment_info))
                AttachedFiles.Remove(attachment_info);
        }

        public void TimeChanged()
        {
            // On the first call the field is null and nothing is removed; after that the previous
            // date's log entry is replaced rather than added again.
            AttachedFiles.Remove(_logOnIncidentDate);

            var incident_date = GetIncidentDateTimeAction?.Invoke() ?? DateTime.Now;
            // Only the date part is used, so any time on the same day gives the same display and
            // archive names.
            string file_name_suffix = incident_date.Date.ToString("yyyy-MM-dd");

            _logOnIncidentDate = new AttachmentInfo(
                string.Format(Telemetry.BL.RemoteIssueCreator.Properties.Resources.LogsOnDate, file_name_suffix),
                string.Format(Telemetry.BL.RemoteIssueCreator.Properties.Resources.LogsOnDateZip, file_name_suffix),
                _djinDataProvider.GetDebugLogs(incident_date));

            AttachedFiles.Add(_logOnIncidentDate);
        }

        public bool CanCreate => !string.IsNullOrEmpty(TitleText);

        /// <summary>
        /// Производит отправку запроса на создание.
        /// </summary>
        private void Create()
        {
            // Sending is refused before anything is archived when the manager reports no login.
            if (!_issueManager.Logged)
            {
                ShowMessageBoxAction?.Invoke(Telemetry.BL.RemoteIssueCreator.Properties.Resources.NewIssueView_MB_NeedToLogin, Telemetry.BL.RemoteIssueCreator.Properties.Resources.MB_Title_Information, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Only a new request gets the application header prepended to the sent body; comments
            // are sent as typed, and BodyText keeps what was typed for another try.
            var body_text = BodyText;
            if(!CommentMode)
            {
                var app_info = _djinDataProvider.GetAppInfo();

                body_text = string.Format(Telemetry.BL.RemoteIssueCreator.Properties.Resources.IssueHeaderText,
                    app_info.AppName,
                    app_info.AppVersion,
                    app_info.LicenceInfo,
                    app_info.RootPath,
                    app_info.WorkStation) + BodyText;
            }

            var message = new IssueMessage()
            {
                Id = _issueId,
                Title = TitleText,
                Body = body_text
            };

            try
            {
                // Archiving must run before the size check, because a content entry gets its file
                // size only when it is written.
                ArchiveAttachments();

                message.AttachedFiles = AttachedFiles.ToList();

                // Returning here leaves the window open; the archives stay in the list and are
                // deleted when the window closes.
                if (AttachedFiles.Sum(x => x.Size) > 1024L * 1024L * MAX_ATTACHMENT_SIZE_MB)
                {
                    ShowMessageBoxAction?.Invoke(string.Format(Telemetry.BL.RemoteIssueCreator.Properties.Resources.NewIssueView_MB_MaxSize, MAX_ATTACHMENT_SIZE_MB), Telemetry.BL.RemoteIssueCreator.Properties.Resources.MB_Title_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // A false return is reported as a connection failure; exceptions from archiving or
                // sending go to the generic creation error below.
                if (!_issueManager.TryWriteNewIssue(message))
                {
                    ShowMessageBoxAction?.Invoke(Telemetry.BL.RemoteIssueCreator.Properties.Resources.MB_FailedToConnectToServer, Telemetry.BL.RemoteIssueCreator.Properties.Resources.MB_Title_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            catch (Exception)
            {
                ShowMessageBoxAction?.Invoke(Telemetry.BL.RemoteIssueCreator.Properties.Resources.ErrorWhileIssueCreation, Telemetry.BL.RemoteIssueCreator.Properties.Resources.MB_Title_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The window closes with DialogResult true only after the request was sent; after an
            // error it stays open with the typed text.
            DialogResult = true;
            OnNeedToCloseWindow();
        }

        private void ArchiveAttachments()
        {
            foreach (var file in AttachedFiles)
            {
                // Entries that already have a path are skipped, so a retry after a failed send
                // reuses the archive instead of writing a new one.
                if (file.MustBeArchived && string.IsNullOrEmpty(file.FilePath))
                {
                    file.FilePath = DjinDataProvider.DjinDataProvider.GetArchive(file.FileName, file.ArchiveContent);
                    file.Size = new FileInfo(file.FilePath).Length;
                }
            }
        }

        #region Props
        private string _titleText;
        private string _bodyText;
        private readonly int? _issueId;
        private string _additionalFilesTextInfo;
        private bool _includeDebugLogs;
        private bool _includeDumps;
        private bool _includeScheduleLogs;
        private bool _includeSchedules;

        /// <summary>
        /// Holds the current incident-date log entry so that TimeChanged can find it and replace
        /// it.
        /// </summary>
        private AttachmentInfo _logOnIncidentDate;

        public string TitleText
        {
            get { return _titleText; }
            set { _titleText = value; OnPropertyChanged(nameof(TitleText)); }
        }

        public string BodyText
        {
            get { return _bodyText; }
            set { _bodyText = value; OnPropertyChanged(nameof(BodyText)); }
        }

        /// <summary>
        /// Set by the view; TimeChanged falls back to the current time while it is unset.
        /// </summary>
        public Func<DateTime> GetIncidentDateTimeAction { get; set; }

        public string AdditionalFilesTextInfo
        {
            get { return _additionalFilesTextInfo; }
            set { _additionalFilesTextInfo = value; OnPropertyChanged(nameof(AdditionalFilesTextInfo)); }
        }

        /// <summary>
        /// The incident date only affects new issues, so its input is hidden in comment mode.
        /// </summary>
        public Visibility DateVisibility => CommentMode ? Visibility.Collapsed : Visibility.Visible;
        #endregion
    }
}
