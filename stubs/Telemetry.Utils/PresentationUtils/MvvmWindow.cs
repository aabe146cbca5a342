// Stand-in for the maker's MVVM window: shows a view with its view model as DataContext.
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using Telemetry.Utils.PresentationUtils.Notifiers;

namespace Telemetry.Utils.PresentationUtils
{
    public class MvvmWindow : Window
    {
        private readonly BaseWindowNotifier _viewModel;

        public MvvmWindow(object view, BaseWindowNotifier view_model)
        {
            _viewModel = view_model;
            DataContext = view_model;
            Content = view;

            // Each view model declares these itself, so they are bound by name.
            SetBinding(TitleProperty, new Binding("WindowTitle"));
            SetBinding(WidthProperty, new Binding("WindowWidth"));
            SetBinding(HeightProperty, new Binding("WindowHeight"));

            _viewModel.NeedToCloseWindow += ViewModel_NeedToCloseWindow;
            Closed += MvvmWindow_Closed;
        }

        private void ViewModel_NeedToCloseWindow(object sender, EventArgs e)
        {
            // DialogResult can be set only on a window shown by ShowDialog; setting it closes it.
            if (_viewModel.DialogResult.HasValue && ComponentDispatcher.IsThreadModal)
            {
                DialogResult = _viewModel.DialogResult;
                return;
            }

            Close();
        }

        private void MvvmWindow_Closed(object sender, EventArgs e)
        {
            _viewModel.NeedToCloseWindow -= ViewModel_NeedToCloseWindow;
            _viewModel.RaiseClosedWindow();
        }
    }
}
