namespace CommonProfileModule.Profile {
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    using global::CommonProfileModule.Common;
    using global::CommonProfileModule.Profile.Dual;

    using CommonDeviceInterface.Profile;

    using CommonDeviceInterfaces.Device;

    using WendyBaseInterface;

    /// <summary>
    /// Profile factory descriptor for two separate channels, creates <see cref="DualChannelProfileFactoryDescriptorView"/>.
    /// </summary>
    [Export(typeof(AbstractConfigProfileFactoryDescriptor))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DualChannelProfileFactoryDescriptor : AbstractConfigProfileFactoryDescriptor {

        /// <summary>
        /// Initializes a new instance of the <see cref="DualChannelProfileFactoryDescriptor"/> class.
        /// </summary>
        public DualChannelProfileFactoryDescriptor()
            : base("CommonProfileModule", "lblTwoSeparateChannels") {
            // Runs before MEF fills the imports, so both channel selections are still null and
            // CanCreate starts false.
            this.UpdateCanCreate();
        }

        /// <summary>
        /// Create the Brush that will be shown at the Button.
        /// NOTE: NEVER Assign an _AV_ProfileSelectDefaultBrush or MenuButtonBrush here!!!
        /// </summary>
        /// <returns>The used Brush</returns>
        protected override Brush CreateBrush() {
            // Looks the brush up by key in the global resources; the "as" cast gives null instead
            // of throwing when the entry is not a Brush.
            return ((ResourceDictionary)this.GlobalRes)["brush_separated"] as Brush;
        }

        /// <summary>
        /// Gets the available part factories, filtered by the device.
        /// </summary>
        /// <value>The available part factories.</value>
        public IEnumerable<AbstractCommonSingleChannelPartFactory> AvailablePartFactories {
            get { return this._availablePartFactories; }

            // Only RefreshFilter sets this, and until it runs the list is null.
            private set {
                this._availablePartFactories = value;

                this.RaisePropertyChanged("AvailablePartFactories");
            }
        }

        /// <summary>
        /// Gets or sets the selected factory for channel 1.
        /// </summary>
        /// <value>The selected factory for channel 1.</value>
        public AbstractCommonSingleChannelPartFactory SelectedFactoryCh1 {
            get { return this._selectedFactoryCh1; }

            set {
                this._selectedFactoryCh1 = value;
                this.RaisePropertyChanged("SelectedFactoryCh1");
                // Every change of a channel selection re-evaluates CanCreate, so the create button
                // follows both selections.
                this.UpdateCanCreate();
            }
        }

        /// <summary>
        /// Gets or sets the selected factory for channel 2.
        /// </summary>
        /// <value>The selected factory for channel 2.</value>
        public AbstractCommonSingleChannelPartFactory SelectedFactoryCh2 {
            get { return this._selectedFactoryCh2; }

            set {
                this._selectedFactoryCh2 = value;
                this.RaisePropertyChanged("SelectedFactoryCh2");
                this.UpdateCanCreate();
            }
        }

        /// <summary>
        /// Updates the the <c>CanCreate</c>
        /// </summary>
        private void UpdateCanCreate() {
            // Creating needs a factory on each channel; one missing selection is enough to block
            // it.
            this.CanCreate = this.SelectedFactoryCh2 != null && this.SelectedFactoryCh1 != null;
        }

        #region AbstractConfigProfileFactoryDescriptor Members

        /// <summary>
        /// Creates the view to an instance of the AbstractConfigProfileFactoryDescriptor.
        /// </summary>
        /// <returns>Associated view</returns>
        protected override FrameworkElement CreateView() {
            // The view binds to this descriptor, so the channel selections in the view are the
            // properties above.
            DualChannelProfileFactoryDescriptorView view = new DualChannelProfileFactoryDescriptorView();
            // Set the Datacontext to this instance
            view.DataContext = this;
            return view;
        }

        /// <summary>
        /// Determines whether this instance can create a profile from the specified device; otherwise false.
        /// </summary>
        /// <param name="device">The device to verify.</param>
        /// <returns>Flag indicating whether this instance can create a profile from the specified device</returns>
        public override bool SupportsDevice(IDevice device) {
            // Only IWendyDevice devices are supported; any other device, or null, gives false.
            IWendyDevice bobDevice = device as IWendyDevice;

            if (bobDevice != null) {
                // The check runs over all imported part factories, not the filtered list, so it
                // does not depend on RefreshFilter having run.
                return this._allPartFactories.Any(x => x.SupportsDevice(bobDevice));
            }

            return false;
        }

        /// <summary>
        /// Creates a new "stand" profile to edit.
        /// Use from the stand profile factories
        /// </summary>
        /// <returns>New "stand" profile to edit, null returned, if the needed profile factories are not available</returns>
        public override AbstractConfigProfile Create() {
            // Repeats the CanCreate condition because Create can be called without checking
            // CanCreate first.
            if (this.SelectedFactoryCh1 != null && this.SelectedFactoryCh2 != null) {
                AbstractConfigProfile profile = null;
                // The first dual factory that returns a non-null profile wins, so the import order
                // decides which one is used when several accept the pair.
                foreach (AbstractConfigProfileFactory item in this.factories) {
                    AbstractMonitorDualProfileFactory dual = item as AbstractMonitorDualProfileFactory;
                    if (dual != null) {
                        // The same part factory may be passed for both channels, because
                        // RefreshFilter can give both channels the same first entry.
                        profile = dual.CreateNew(this.SelectedFactoryCh1, this.SelectedFactoryCh2);
                        if (profile != null) {
                            break;
                        }
                    }
                }

                // Null when no imported dual factory accepts the chosen pair.
                return profile;
            }

            return null;
        }

        /// <summary>
        /// Refreshes the filter.
        /// </summary>
        /// <param name="device">The device.</param>
        public override void RefreshFilter(IDevice device) {
            IWendyDevice bobDevice = device as IWendyDevice;

            if (bobDevice != null) {
                // ToList takes a snapshot, so the Contains checks below and the bound view see one
                // fixed list.
                this.AvailablePartFactories =
                    this._allPartFactories.Where(x => x.SupportsDevice(bobDevice)).ToList();
            } else {
                // With an unsupported device the list is empty, so both selections become null and
                // CanCreate turns false.
                this.AvailablePartFactories = new List<AbstractCommonSingleChannelPartFactory>();
            }

            // If not the selected one available, set the first from the available
            if (!this.AvailablePartFactories.Contains(this.SelectedFactoryCh1)) {
                // Assigning through the property raises change notification and updates CanCreate.
                this.SelectedFactoryCh1 = this.AvailablePartFactories.FirstOrDefault();
            }

            if (!this.AvailablePartFactories.Contains(this.SelectedFactoryCh2)) {
                this.SelectedFactoryCh2 = this.AvailablePartFactories.FirstOrDefault();
            }
        }
        #endregion
        #pragma warning disable 0649
        /// <summary>
        /// Imported profile factories
        /// </summary>
        [Import]
        private IEnumerable<AbstractConfigProfileFactory> factories;

        /// <summary>
        /// All available factories
        /// </summary>
        [Import]
        private IEnumerable<AbstractCommonSingleChannelPartFactory> _allPartFactories;
        #pragma warning restore 0649
        /// <summary>
        /// Filterte factories
        /// </summary>
        private IEnumerable<AbstractCommonSingleChannelPartFactory> _availablePartFactories;

        /// <summary>
        /// The selected factory for the first channel.
        /// </summary>
        private AbstractCommonSingleChannelPartFactory _selectedFactoryCh1;

        /// <summary>
        /// The selected factory for the second channel.
        /// </summary>
        private AbstractCommonSingleChannelPartFactory _selectedFactoryCh2;
    }
}
