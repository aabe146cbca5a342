// Stand-in for the maker's window view model base.
using System;
using System.ComponentModel;

namespace Telemetry.Utils.PresentationUtils.Notifiers
{
    public class BaseWindowNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised once the window showing this model has closed.
        /// </summary>
        public event EventHandler OnClosedWindow;

        /// <summary>
        /// Asks the window showing this model to close.
        /// </summary>
        internal event EventHandler NeedToCloseWindow;

        public bool? DialogResult { get; set; }

        public void OnPropertyChanged(string property_name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));

        public void OnNeedToCloseWindow() => NeedToCloseWindow?.Invoke(this, EventArgs.Empty);

        internal void RaiseClosedWindow() => OnClosedWindow?.Invoke(this, EventArgs.Empty);
    }
}
