/*
 * A developer toggle that switches status-data notifications on and off for the Speedy device
 * shown in the first active main-region view. When the active views change, CurrentDevice takes
 * that view's DataContext. The button is enabled only for a SpeedyDevice and mirrors its
 * RegisteredForStatusData. A user toggle starts a thread that registers or unregisters, and the UI
 * waits up to one second for it. Whenever the code itself sets IsChecked to mirror the device, it
 * detaches its IsChecked handler around the assignment, so mirroring never starts a registration.
 */
using CommonDeviceInterfaces.Device;
using CommonUIInterface;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using log4net;
using Prism.Regions;
using SpeedyConverterModule.Protocol.Telegrams;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace SpeedyConverterModule.Ribbon
{
	[RibbonExport(typeof(I18nRibbonToggleItem), "RibbonDeveloperGROUP", 100)]
	public class StatusUpdateRibbonBtn : I18nRibbonToggleItem
	{
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private readonly IMainRegionWrapper mainRegionWrapper;

		[System.ComponentModel.Composition.ImportingConstructor]
		public StatusUpdateRibbonBtn(IMainRegionWrapper mainRegionWrapper)
			: base(AppInfo.ModuleId, "lblStatusUpdates")
		{
			LargeImage = grd["ico_speedy_statusdata"] as ImageSource;
			this.mainRegionWrapper = mainRegionWrapper;
			this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
			// A weak handler filtered to IsChecked, so only toggle changes reach the registration
			// logic.
			System.ComponentModel.PropertyChangedEventManager.AddHandler(this, this.StatusUpdateRibbonBtn_PropertyChanged, nameof(IsChecked));
		}

		private void StatusUpdateRibbonBtn_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (Log.IsDebugEnabled)
				Log.DebugFormat(">{0}(sender: {1}, e: {2})", System.Reflection.MethodBase.GetCurrentMethod().Name, sender, e);

			// The device call runs on its own thread while the caller blocks for at most 1000 ms.
			// If the call takes longer, joined is false and the thread keeps running on its own.
			var t = new System.Threading.Thread(() =>
			{
				bool registered = false, unregistered = false;

				// The device is called only when the toggle and the device's state differ, so a
				// change that already matches does nothing.
				if (IsChecked) {
					// This relies on the current device being a SpeedyDevice, which is the only
					// case in which the button is enabled.
					if (IsChecked != ((SpeedyDevice)_currentDevice).RegisteredForStatusData)
					{
						registered = ((SpeedyDevice)_currentDevice).RegisterForNotifications(Protocol.NotificationDataTypes.STATUSDATA);
						if (Log.IsDebugEnabled)
							Log.DebugFormat("registered: {0}", registered);
					}
				}
				else if (IsChecked != ((SpeedyDevice)_currentDevice).RegisteredForStatusData) {
					unregistered = ((SpeedyDevice)_currentDevice).UnregisterFromNotifications(Protocol.NotificationDataTypes.STATUSDATA);
					if (Log.IsDebugEnabled)
						Log.DebugFormat("unregistered: {0}", unregistered);
				}
			});
			t.Start();
			bool joined = t.Join(1000);

			if (Log.IsDebugEnabled)
				Log.DebugFormat("<{0} (joined: {1})", MethodBase.GetCurrentMethod().Name, joined);
		}

		private IDevice _currentDevice;

		private CommonUIInterface.GlobalResources.GlobalResourceDictionary grd = new CommonUIInterface.GlobalResources.GlobalResourceDictionary();

		public IDevice CurrentDevice
		{
			get => _currentDevice;
			set
			{
				// Detaching from the old device first stops its status changes from updating this
				// toggle.
				if (_currentDevice != null) {
					System.ComponentModel.PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_PropertyChanged, nameof(SpeedyDevice.RegisteredForStatusData));
				}

				_currentDevice = value;

				if (_currentDevice != null && _currentDevice is SpeedyDevice) {
					if (IsChecked != ((SpeedyDevice)_currentDevice).RegisteredForStatusData)
					{
						// Removing the handler during the assignment keeps the mirrored state from
						// starting a register or unregister thread.
						PropertyChangedEventManager.RemoveHandler(this, StatusUpdateRibbonBtn_PropertyChanged, nameof(IsChecked));
						IsChecked = ((SpeedyDevice)_currentDevice).RegisteredForStatusData;
						PropertyChangedEventManager.AddHandler(this, StatusUpdateRibbonBtn_PropertyChanged, nameof(IsChecked));
					}

					IsEnabled = true;

					System.ComponentModel.PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_PropertyChanged, nameof(SpeedyDevice.RegisteredForStatusData));
				}
				else {
					// For a null or non-Speedy device, the button is disabled and IsChecked keeps
					// its last value.
					IsEnabled = false;
				}
			}
		}

		private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Log.IsDebugEnabled)
				Log.DebugFormat(">{0}(sender: {1}, e: {2})", System.Reflection.MethodBase.GetCurrentMethod().Name, sender, e);

			if (Log.IsDebugEnabled)
				Log.DebugFormat("RegisteredForStatusData: {0}", ((SpeedyDevice)sender).RegisteredForStatusData);

			if (IsChecked != ((SpeedyDevice)sender).RegisteredForStatusData)
			{
				PropertyChangedEventManager.RemoveHandler(this, StatusUpdateRibbonBtn_PropertyChanged, nameof(IsChecked));
				// Reads _currentDevice rather than sender. This handler is detached from a device
				// before it is replaced, so the two normally refer to the same device.
				IsChecked = ((SpeedyDevice)_currentDevice).RegisteredForStatusData;
				PropertyChangedEventManager.AddHandler(this, StatusUpdateRibbonBtn_PropertyChanged, nameof(IsChecked));
			}

			if (Log.IsDebugEnabled)
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
		}

		private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only the first active view counts. No views, or a first view that is not a
			// FrameworkElement, clears the device.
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
