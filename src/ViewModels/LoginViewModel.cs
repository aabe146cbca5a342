/*
 * Drives a login dialog. The constructor fills in the stored login and, when auto_login is set and
 * a stored password exists, tries to log in at once. LoginCommand gets the password through
 * GetPasswordUnsecure, which the view assigns, and checks it with the issue manager. On success it
 * saves the login, and the password too only when Remember is set, then sets DialogResult and asks
 * the window to close. Any failure shows a message box and leaves the window open.
 */
using System;
using System.Windows.Input;
using Telemetry.BL.RemoteIssueCreator.DjinDataProvider;
using Telemetry.BL.RemoteIssueCreator.IssueManager;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.Utils.PresentationUtils.Support;
using Telemetry.BL.RemoteIssueCreator.Properties;
using System.Windows;

namespace Telemetry.BL.RemoteIssueCreator.ViewModels
{
    public class LoginViewModel: BaseViewModel
    {
        private readonly IDjinDataProvider _djinDataProvider;
        private readonly IIssueManager _manager;

        public ICommand LoginCommand { get; }

        public string WindowTitle { get; set; } = Telemetry.BL.RemoteIssueCreator.Properties.Resources.LoginView_WindowTitle;
        public int WindowWidth { get; set; } = 300;
        public int WindowHeight { get; set; } = 150;

        public LoginViewModel(IDjinDataProvider djin_data_provider, IIssueManager manager, bool auto_login = false): base()
        {
            _djinDataProvider = djin_data_provider;
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
            
            // The password is read only when the command runs; if GetPasswordUnsecure is unset,
            // Login receives null.
            LoginCommand = new RelayCommand(x => Login(GetPasswordUnsecure?.Invoke()), x => CanLogin);

            var user = djin_data_provider?.GetUserInfo();

            if(!string.IsNullOrEmpty(user?.Item1))
            {
                LoginText = user?.Item1;
            }

            // Remember is forced on so that the stored password is saved again after an automatic
            // login.
            if(auto_login && user?.Item2 != null)
            {
                Remember = true;
                Login(user.Item2);
            }
        }

        private void Login(string password)
        {
            // A false return means the server gave no answer, so the connection message is shown;
            // success false means the credentials were rejected.
            if (_manager.TryCheckAuthentication(new Authentication { Login = LoginText, Password = password }, out bool success))
            {
                if (!success)
                {
                    ShowMessageBoxAction?.Invoke(Telemetry.BL.RemoteIssueCreator.Properties.Resources.LoginView_MB_InvalidAuth, Telemetry.BL.RemoteIssueCreator.Properties.Resources.MB_Title_Error, MessageBoxButton.OK, MessageBoxImage.Error); return;
                }

                // With Remember off, the password is saved as null and only the login is kept.
                _djinDataProvider.SaveUserInfo(LoginText, Remember? password: null);
                DialogResult = true;
                OnNeedToCloseWindow();
            }
            else
            {
                ShowMessageBoxAction?.Invoke(Telemetry.BL.RemoteIssueCreator.Properties.Resources.MB_FailedToConnectToServer, Telemetry.BL.RemoteIssueCreator.Properties.Resources.MB_Title_Error, MessageBoxButton.OK, MessageBoxImage.Error); return;
            }
        }

        private bool CanLogin => !string.IsNullOrEmpty(LoginText);

        public bool Remember { get; set; }
        public string LoginText { get; set; }
        public Func<string> GetPasswordUnsecure { get; set; }
    }
}
