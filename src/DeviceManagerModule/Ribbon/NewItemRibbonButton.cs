/*
 * Exports a ribbon menu that lists the device type groups as nested submenus, with the top-level
 * groups ordered by Order. Each group shows its subgroups first, then its devices. The menu is
 * rebuilt only when the culture changes. Active-view changes just update the stored container,
 * which the device entries read from their parent when clicked. A clicked entry creates the device
 * and adds it to that container if the container can hold it, or otherwise to the project
 * workspace, opening its view.
 */
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.I18n;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.Regions;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using WendyBaseInterface.WendyRack;

namespace DeviceManagerModule.Ribbon
{
	[RibbonExport(typeof(RibbonItem), "RibbonNewGroup", 30)]
	public class NewItemRibbonButton : I18nRibbonMultiItem
	{
		private readonly IMainRegionWrapper _mainRegionWrapper;
		private readonly IProjectManager _projectMgr;
		private readonly IDeviceManager deviceManager;
		/// <summary>
		/// Every DeviceRibbonItem reads this through its parent reference; it is null when the
		/// active view's DataContext is not a device container.
		/// </summary>
		private IDeviceContainer devCon;
		private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();


		[ImportingConstructor]
		public NewItemRibbonButton(IDeviceManager deviceManager, IMainRegionWrapper mainRegionWrapper, IProjectManager projectMgr, IEventAggregator eventAggregator)
			: base(DeviceManagerModule.ModuleKey, "lblItem")
		{
			_projectMgr = projectMgr;
			_mainRegionWrapper = mainRegionWrapper;
			_mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
			this.deviceManager = deviceManager;
			LargeImage = grd["ico_AddItems"] as ImageSource;
			eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
			UpdateSelection();
		}


		private void OnCurrentCultureChanged(string culture)
		{
			UpdateSelection();
		}


		private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Unlike the card button, this menu is not rebuilt here, because its entries look up
			// the container at click time.
			var activeView = _mainRegionWrapper.ActiveViews?.FirstOrDefault();

			if(activeView is FrameworkElement view)
			{
				devCon = view.DataContext as IDeviceContainer;
			}
		}


		private void UpdateSelection()
		{
			RibbonItems.Clear();

			foreach(IDeviceTypeGroup x in deviceManager.DevicesGroups.OrderBy(x => x.Order))
			{
				RibbonItems.Add(new ItemGroup(x, this));
			}
		}


		private sealed class ItemGroup : RibbonMultiItem
		{
			public ItemGroup(IDeviceTypeGroup group, NewItemRibbonButton parent)
			{
				Name = group.DisplayName;
				SmallImage = group.Icon;
				LargeImage = group.Icon;

				// Recursion builds one submenu level for each subgroup level, with no depth limit.
				RibbonItems.Clear();

				foreach(IDeviceTypeGroup item in group.Subgroups)
				{
					RibbonItems.Add(new ItemGroup(item, parent));
				}

				foreach(DeviceSuportDescription description in group.DeviceSuportDescriptions)
				{
					RibbonItems.Add(new DeviceRibbonItem(description, parent));
				}
			}
		}


		private sealed class DeviceRibbonItem : RibbonSingleItem
		{
			private readonly DeviceSuportDescription _dev;
			private readonly NewItemRibbonButton _parent;

			public DeviceRibbonItem(DeviceSuportDescription dev, NewItemRibbonButton parent)
			{
				_parent = parent;
				this._dev = dev;
				Command = new DelegateCommand(AddDevice);
				Name = dev.DeviceType.LongDisplayName;
				LargeImage = dev.Icon;
				SmallImage = dev.Icon;
			}


			private void AddDevice()
			{
				IDevice device = _parent.deviceManager.CreateDevice(_dev);

				// There is no virtual-key test here, so any container that accepts the device
				// takes it.
				if(_parent.devCon != null && _parent.devCon.CanHold(device))
				{
					// A rack-mounted device gets the rack's RackId as its RackNo before it is
					// added, so it carries that number when the container receives it; other
					// containers leave RackNo untouched.
					if(device is IRackMounted rackMounted)
					{
						if(_parent.devCon is IWendyRack rack)
						{
							rackMounted.RackNo = rack.RackId;
						}
					}

					_parent.devCon.AddDevice(device);
				}
				else
				{
					_parent._projectMgr.CurrentProject.WorkspaceDevices.AddDevice(device);
					_parent._mainRegionWrapper.Region.ShowView(device.View);
				}
			}
		}
	}
}
