/*
 * Builds a ribbon menu with one entry for each device type that can be mounted in a rack, ordered
 * by UIOrder. The list is rebuilt whenever the main region's active views change or the culture
 * changes. That keeps display names in the current language and lets each entry know the rack
 * shown in the first active view, if any. Clicking an entry creates the device and puts it in that
 * rack when allowed, or otherwise into the project's workspace with its view shown.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.I18n;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.Regions;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;

namespace DeviceManagerModule.Ribbon
{
	public class NewCardRibbonButton : I18nRibbonMultiItem
	{
		private readonly IMainRegionWrapper mainRegionWrapper;
		private readonly IProjectManager _projectMgr;
		private readonly IDeviceManager deviceManager;
		private GlobalResourceDictionary grd = new GlobalResourceDictionary();


		[ImportingConstructor]
		public NewCardRibbonButton(IDeviceManager deviceManager, IMainRegionWrapper mainRegionWrapper, IProjectManager projectMgr, IEventAggregator eventAggregator)
			: base(DeviceManagerModule.ModuleKey, "lblAddCard")
		{
			_projectMgr = projectMgr;
			this.mainRegionWrapper = mainRegionWrapper;
			this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
			this.deviceManager = deviceManager;
			LargeImage = grd["ico_new_card"] as ImageSource;

			eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
			UpdateSelection();
		}


		private void OnCurrentCultureChanged(string culture)
		{
			UpdateSelection();
		}


		private void ActiveViews_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			UpdateSelection();
		}


		private void UpdateSelection()
		{
			// Entries are discarded and recreated rather than updated, because each entry captures
			// the rack and its display name when it is constructed.
			RibbonItems.Clear();

			#region seht, ob rack schon offen auf dem Hauptbildschirm offen ist
			IRackDevice devCon = null;
			FrameworkElement activeView = mainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement;

			if(activeView != null)
			{
				// This stays null when the view's DataContext is not a rack, which sends new cards
				// to the workspace.
				devCon = activeView.DataContext as IRackDevice;
			}
			#endregion

			#region alle projektierbaren Devices auflisten

			//hole alle projektierbaren Geräte
			foreach(DeviceSuportDescription dev in deviceManager.SuportDevices.OrderBy(x => x.DeviceType.UIOrder))
			{
				// IsAssignableFrom returns false for a null type, so descriptions that no factory
				// resolves are left out.
				if(typeof(IRackMountedDevice).IsAssignableFrom(deviceManager.GetDeviceType(dev)))
				{
					var cardItem = new CardRibbonItem(dev, deviceManager, devCon, _projectMgr, mainRegionWrapper.Region);
					RibbonItems.Add(cardItem);
				}
			}
			#endregion
		}


		/// <summary>
		/// Holds the rack found at the last rebuild, not the one shown at click time.
		/// </summary>
		private class CardRibbonItem : RibbonSingleItem
		{
			private DeviceSuportDescription dev;
			private IDeviceManager deviceManager;
			private IProjectManager _projectMgr;
			private IRegion mainRegion;
			private IRackDevice devCon;
			private GlobalResourceDictionary grd = new GlobalResourceDictionary();

			public CardRibbonItem(DeviceSuportDescription dev, IDeviceManager deviceManager, IRackDevice devCon, IProjectManager projectMgr, IRegion mainRegion)
			{
				this.dev = dev;
				this.devCon = devCon;
				this.mainRegion = mainRegion;
				this.deviceManager = deviceManager;
				this._projectMgr = projectMgr;

				Command = new DelegateCommand(AddDevice);
				Name = dev.DeviceType.LongDisplayName;
				LargeImage = grd["ico_card"] as ImageSource;
			}


			private void AddDevice()
			{
				IDevice device = deviceManager.CreateDevice(dev);

				// The card joins the rack only if a rack was open, it accepts the device, and its
				// key is virtual; if any of these tests fails, the card goes to the workspace.
				if(devCon != null && devCon.CanHold(device) && devCon.Key.IsVirtual)
				{
					devCon.AddDevice(device);
				}
				else
				{
					_projectMgr.CurrentProject.WorkspaceDevices.AddDevice(device);
					mainRegion.ShowView(device.View);
				}
			}
		}
	}
}
