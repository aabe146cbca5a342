/*
 * Base for the view models here, adding a delegate a view can assign to show message boxes.
 */
using System;
using System.Windows;
using Telemetry.Utils.PresentationUtils.Notifiers;

namespace Telemetry.BL.RemoteIssueCreator.ViewModels
{
	// ReSharper disable once RedundantExtendsListEntry
	public class BaseViewModel : BaseWindowNotifier
	{
		public Action< String, string, MessageBoxButton, MessageBoxImage > ShowMessageBoxAction { get; set; }
	}
}
