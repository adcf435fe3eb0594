/*
 * A developer-mode toggle that mirrors and controls a device's time data notification
 * registration. Whenever the main region's active views change, the first active view's
 * DataContext becomes the current device, and only a SpeedyDevice enables the toggle. The device's
 * RegisteredForTimeData flag drives IsChecked, and each IsChecked change in turn asks the device
 * to register or unregister TIMEDATA notifications.
 */
using CommonDeviceInterfaces.Device;
using CommonUIInterface;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using Prism.Regions;
using SpeedyConverterModule.Protocol.Telegrams;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace SpeedyConverterModule.Ribbon
{
	/// <summary>
	/// Order 110 puts it after the status updates toggle, which is exported with 100 in the same
	/// group.
	/// </summary>
	[RibbonExport(typeof(I18nRibbonToggleItem), "RibbonDeveloperGROUP", 110)]
	public class TimedataUpdateRibbonItem : I18nRibbonToggleItem
	{
		private readonly IMainRegionWrapper mainRegionWrapper;

		[System.ComponentModel.Composition.ImportingConstructor]
		public TimedataUpdateRibbonItem(IMainRegionWrapper mainRegionWrapper)
			: base(AppInfo.ModuleId, "lblTimedataUpdates")
		{
			LargeImage = grd["ico_speedy_timedata"] as ImageSource;
			this.mainRegionWrapper = mainRegionWrapper;
			this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
			// Every IsChecked change is sent to the device, including the one made when syncing
			// from the device in the CurrentDevice setter.
			PropertyChanged += StatusUpdateRibbonBtn_PropertyChanged;
		}

		private void StatusUpdateRibbonBtn_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property changes, such as IsEnabled, are ignored.
			if (e.PropertyName == "IsChecked")
			{
				if (IsChecked)
					((SpeedyDevice)_currentDevice).RegisterForNotifications(Protocol.NotificationDataTypes.TIMEDATA);
				else
					((SpeedyDevice)_currentDevice).UnregisterFromNotifications(Protocol.NotificationDataTypes.TIMEDATA);
			}
		}

		private IDevice _currentDevice;

		private CommonUIInterface.GlobalResources.GlobalResourceDictionary grd = new CommonUIInterface.GlobalResources.GlobalResourceDictionary();

		public IDevice CurrentDevice
		{
			get => _currentDevice;
			set
			{
				if (_currentDevice != null)
				{
					// An empty property name subscribes to all property changes; the handler
					// filters RegisteredForTimeData itself.
					System.ComponentModel.PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
				}

				_currentDevice = value;


				if (_currentDevice != null && _currentDevice is SpeedyDevice)
				{
					IsChecked = ((SpeedyDevice)_currentDevice).RegisteredForTimeData;
					IsEnabled = true;
					System.ComponentModel.PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
				}
				else
				{
					// IsChecked keeps its last value; the toggle is only greyed out.
					IsEnabled = false;
				}
			}
		}

		private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The empty-name subscription delivers every device property change, so only the time
			// data flag is acted on here.
			if (e.PropertyName == "RegisteredForTimeData")
			{
				IsChecked = ((SpeedyDevice)sender).RegisteredForTimeData;
			}
		}

		private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// A view whose DataContext is not an IDevice gives null through the as cast, which
			// disables the toggle just like having no view.
			if (mainRegionWrapper.ActiveViews?.FirstOrDefault() is FrameworkElement vm)
			{
				CurrentDevice = vm.DataContext as IDevice;
			}
			else
			{
				CurrentDevice = null;
			}
		}
	}
}
