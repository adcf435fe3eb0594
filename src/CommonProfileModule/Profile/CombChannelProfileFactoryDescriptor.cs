using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterface;
using WendyBaseInterface;

namespace CommonProfileModule.Profile {
    using System.Linq;

    /// <summary>
    /// The description for profile of combined channels 
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(AbstractConfigProfileFactoryDescriptor))]
    public class CombChannelProfileFactoryDescriptor
        : AbstractConfigProfileFactoryDescriptor {

        /// <summary>
        /// All possible profile factories
        /// </summary>
        [Import]
        IEnumerable<AbstractCombinedConfigProfileFactory> _allFactories;

        /// <summary>
        /// Filled only by RefreshFilter; null until the first refresh.
        /// </summary>
        IEnumerable<AbstractCombinedConfigProfileFactory> _availableFactories;

        /// <summary>
        /// Kept across refreshes as long as the new filtered list still contains it.
        /// </summary>
        AbstractCombinedConfigProfileFactory _selectedFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="CombChannelProfileFactoryDescriptor"/> class.
        /// </summary>
        public CombChannelProfileFactoryDescriptor() : base("CommonProfileModule", "lblCalculationBasedOnTwoChannels") {
        }
        
        /// <summary>
        /// This method needs to be overriden by subclasses to create their specific brush,
        /// used as backgound for tree items
        /// if <value>NULL</value> no special brush is shown 
        /// </summary>
        protected override Brush CreateBrush() {
            // Returns null when the resource is missing or not a Brush, which means no special
            // background.
            return GlobalRes["brush_combined"] as Brush;
        }

        /// <summary>
        /// All Profile Factories supported by this descriptor for the current device
        /// </summary>
        public IEnumerable<AbstractCombinedConfigProfileFactory> AvailableFactories {
            // May be null before RefreshFilter has run.
            get { return _availableFactories; }
            private set {
                _availableFactories = value;
                RaisePropertyChanged(nameof(AvailableFactories));
            }
        }

        /// <summary>
        /// Gets or sets the selected factory describing what to create
        /// </summary>
        public AbstractCombinedConfigProfileFactory SelectedFactory {
            get { return _selectedFactory; }
            set {
                _selectedFactory = value;
                RaisePropertyChanged(nameof(SelectedFactory));
                // CanCreate follows the selection, so clearing the selection disables creation.
                UpdateCanCreate();
            }
        }

        private void UpdateCanCreate() {
            CanCreate = SelectedFactory != null;
        }

        /// <summary>
        /// This method needs to be overriden by subclasses to create their specific sub view
        /// which will then be embedded in this view. 
        /// If this method returns <value>NULL</value> no configuration for that profile is possible
        /// Otherwise the Configure method will return the configured profile.
        /// </summary>
        protected override FrameworkElement CreateView() {
            // The view binds to this descriptor, so AvailableFactories and SelectedFactory drive
            // the list and selection it shows.
            return new CombChannelProfileFactoryDescriptorView {DataContext = this};
        }

        /// <summary>
        /// Checks if the given device is supported by any of the combined profile factories.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns><value>True</value> if the device is supported, otherwise <value>False</value></returns>
        public override bool SupportsDevice(IDevice device) {
            // Only Wendy devices are considered; any other device type is never supported.
            if (device is IWendyDevice bobDevice) {
                return _allFactories.Any(x => x.SupportsDevice(bobDevice));
            }

            // Also reached for a null device.
            return false;
        }

        /// <summary>
        /// This method creates the actual profile instance and returns it.
        /// This method can be used configure the profile.
        /// If Configure returns NULL no profile was created
        /// </summary>
        public override AbstractConfigProfile Create() {
            // Returns null when no factory is selected.
            return SelectedFactory?.CreateNew();
        }

        /// <summary>
        /// Rebuilds the list of factories for the given device and keeps the selection valid for
        /// it.
        /// </summary>
        public override void RefreshFilter(IDevice device) {
            var bobDevice = device as IWendyDevice;
            if (bobDevice != null) {
                // Materialized with ToList so later reads don't re-run SupportsDevice on every
                // factory.
                AvailableFactories =
                    _allFactories.Where(x => x.SupportsDevice(bobDevice)).ToList();
            } else {
                // An empty list rather than null lets the Contains check below run safely.
                AvailableFactories = new List<AbstractCombinedConfigProfileFactory>();
            }

            // A selection that is no longer offered is replaced by the first available factory, or
            // by null when the list is empty, which turns CanCreate off.
            if (!AvailableFactories.Contains(SelectedFactory)) {
                SelectedFactory = AvailableFactories.FirstOrDefault();
            }
        }
    }
}
