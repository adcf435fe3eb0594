/*
 * Keeps a list of overview gauge widgets for one device and copies the device's reported system
 * name onto its parent system. The constructor subscribes to StatusRoot changes, registers the
 * observer for "Helper.SystemName", and then calls the change handler once so the list matches the
 * current root. Each rebuild runs synchronously on the GUI thread. It clears the list, points the
 * observer at the new root, and adds an item for each matching widget under GUI.Channels. The
 * finalizer removes the change handler.
 */
using System.Collections.ObjectModel;
using System.Linq;
using WendyBaseInterface;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using GenericUIModule.ViewModels;
using CommonUIInterface.UiTaskHandler;
using System.ComponentModel;
using CommonUIInterfaces.UiMessages;
using SeldaRen.Services;

namespace SeldaRen
{
    public class WendyDeviceStatusWatcher
    {

        private readonly IWendySystem _parent;

        public WendyDeviceStatusWatcher(WendyBaseDevice watchedDevice, IWendySystem parent)
        {
            _parent = parent;
            this.WatchedDevice = watchedDevice;


            // PropertyChangedEventManager keeps only a weak reference to the handler, and it fires
            // only for StatusRoot changes.
            PropertyChangedEventManager.AddHandler(this.WatchedDevice, WatchedDevice_PropertyChanged, nameof(this.WatchedDevice.StatusRoot));
            this.StatusRootObserver.RegisterForStatusRootUpdates<TextStatusValueElement, string>("Helper.SystemName", x =>
            {
                // Null names are ignored, so the parent keeps its last display name.
                if (x != null)
                    _parent.UserDisplayName = x;
            });
            // Builds the list and sets the observer's root for whatever StatusRoot the device
            // already has, since the event fires only on later changes.
            WatchedDevice_PropertyChanged(this.WatchedDevice, new PropertyChangedEventArgs(nameof(this.WatchedDevice.StatusRoot)));
        }

        ~WendyDeviceStatusWatcher()
        {
            PropertyChangedEventManager.RemoveHandler(this.WatchedDevice, WatchedDevice_PropertyChanged, nameof(this.WatchedDevice.StatusRoot));
        }

        private readonly StatusRootObserver _statusRootObserver = new StatusRootObserver();


        protected StatusRootObserver StatusRootObserver => _statusRootObserver;


        public WendyBaseDevice WatchedDevice { get; set; }




        private readonly ObservableCollection<OverviewItem> _overviewItems = new ObservableCollection<OverviewItem>();

        public ObservableCollection<OverviewItem> OverviewItems => _overviewItems;

        void WatchedDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UiTaskHandler.DoInGUISync(() =>
            {
                // Clearing first means that a root which becomes null, or has no GUI.Channels
                // node, leaves the list empty.
                this.OverviewItems.Clear();

                var statusRoot = this.WatchedDevice?.StatusRoot as GenericUIModule.ViewModels.StatusNodeElement;
                this.StatusRootObserver.StatusRoot = statusRoot;

                if (statusRoot != null)
                {
                    var gui = statusRoot["GUI.Channels"] as GenericUIModule.ViewModels.StatusNodeElement;
                    if (gui != null)
                    {
                        var targetNodes = gui.Childern.OfType<GenericUIModule.ViewModels.StatusNodeElement>();


                        foreach (var node in targetNodes)
                        {
                            // Channel nodes without a Widgets node contribute nothing; Name and
                            // PointId may be null and are passed through as they are.
                            var widgets = node["Widgets"] as GenericUIModule.ViewModels.StatusNodeElement;
                            if (widgets != null)
                            {
                                var name = node["Name"] as GenericUIModule.ViewModels.TextStatusValueElement;
                                var pointid = node["PointId"] as GenericUIModule.ViewModels.TextStatusValueElement;
                                foreach (var widget in widgets.Childern.OfType<GenericUIModule.ViewModels.StatusNodeElement>())
                                {
                                    var uiType = widget["UIType.Name"] as GenericUIModule.ViewModels.TextStatusValueElement;
                                    var priority = widget["UIPriority"] as GenericUIModule.ViewModels.NumericStatusValueElement;

                                    // A widget is listed only if its UI type is one of the two
                                    // linear gauge type names and its UIPriority exists and equals
                                    // 1.
                                    if (((uiType?.Value == GenericUIModule.WidgetDescription.UIMetaDataLinGaugeWidgetPaths.UI_TYPE_NAME_FIELDS) || (uiType?.Value == GenericUIModule.WidgetDescription.UIMetaDataLinGaugeStaticWidgetPaths.UI_TYPE_NAME_FIELDS)) && priority != null && priority.Value == 1)
                                    {
                                        var overviewItem = new GenericUIModule.ViewModels.OverviewItem(widget, pointid, name);
                                        this.OverviewItems.Add(overviewItem);
                                    }

                                }
                            }
                        }
                    }
                }

            });


        }
    }
}
