/*
 * Lets the user pick one single-channel part factory for each of two channels and turns that pair
 * into a dual profile. MEF fills the two imported factory lists. RefreshFilter narrows the part
 * factories to those supporting the given Wendy device, sorts them and repairs both selections.
 * Every selection change recomputes CanCreate, and Create offers the pair to each imported profile
 * factory that is an AbstractMonitorDualProfileFactory until one returns a profile. SupportsDevice
 * accepts a device when at least one part factory supports it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.Dual;
using WendyBaseInterface;

namespace DixonProfileModule.ProfileDixon
{
    // Factory description
    // This is the description of the factory
    // it is presented to the user
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(AbstractConfigProfileFactoryDescriptor))]
    public class DualChannelProfileFactoryDescriptor : AbstractConfigProfileFactoryDescriptor
    {
        #region definitions
        /// <summary>
        /// Gets the collection of all profile factories.
        /// </summary>
        /// <value>The factories.</value>
        [Import]
        private IEnumerable<AbstractConfigProfileFactory> factories;

        /// <summary>
        /// Gets the collection of all part factories.
        /// </summary>
        /// <value>The factories.</value>
        [Import]
        private IEnumerable<AbstractCommonSingleChannelPartFactory> _allPartFactories;

        /// <summary>
        /// Backing field for the <see cref="AvailablePartFactories"/> property.
        /// </summary>
        private IEnumerable<AbstractCommonSingleChannelPartFactory> _availablePartFactories;

        /// <summary>
        /// Current choices for channel 1 and channel 2; Create and CanCreate both require that
        /// neither is null.
        /// </summary>
        private AbstractCommonSingleChannelPartFactory _selectedFactoryCh1;
        private AbstractCommonSingleChannelPartFactory _selectedFactoryCh2;
        #endregion


        /// <summary>
        /// MEF fills the imported fields only after construction, so no part factories are
        /// available yet.
        /// </summary>
        public DualChannelProfileFactoryDescriptor()
            : base("TorvoZo", "lblTwoSeparateChannels")
        {
            // Both selections are still null here, so CanCreate starts as false.
            UpdateCanCreate();
        }

        /// <summary>
        /// Creates the representing brush.
        /// </summary>
        protected override Brush CreateBrush()
        {
            // Because of the "as" cast, an entry under "brush_separated" that is not a Brush
            // yields null.
            return ((ResourceDictionary)GlobalRes)["brush_separated"] as Brush;
        }

        /// <summary>
        /// Gets or sets the available part factories.
        /// </summary>
        /// <value>The available part factories.</value>
        public IEnumerable<AbstractCommonSingleChannelPartFactory> AvailablePartFactories
        {
            get { return _availablePartFactories; }
            private set
            {
                _availablePartFactories = value;
                // Notifies the bound view so its factory lists reload after RefreshFilter.
                RaisePropertyChanged("AvailablePartFactories");
            }
        }

        public AbstractCommonSingleChannelPartFactory SelectedFactoryCh1
        {
            get
            {
                return _selectedFactoryCh1;
            }
            set
            {
                _selectedFactoryCh1 = value;
                RaisePropertyChanged("SelectedFactoryCh1");
                // Runs on every assignment, including the fallback assignments in RefreshFilter,
                // so CanCreate always follows the current pair.
                UpdateCanCreate();
            }
        }

        public AbstractCommonSingleChannelPartFactory SelectedFactoryCh2
        {
            get
            {
                return _selectedFactoryCh2;
            }
            set
            {
                _selectedFactoryCh2 = value;
                RaisePropertyChanged("SelectedFactoryCh2");
                UpdateCanCreate();
            }
        }

        private void UpdateCanCreate()
        {
            // The same part factory may be chosen for both channels; RefreshFilter's fallback can
            // set both to the first entry.
            CanCreate = ((SelectedFactoryCh2 != null) && (SelectedFactoryCh1 != null));
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        protected override FrameworkElement CreateView()
        {
            var control = new DualChannelProfileFactoryDescriptorView();
            // The view binds to this descriptor's selection properties and AvailablePartFactories.
            control.DataContext = this;
            return control;
        }


        public override bool SupportsDevice(IDevice device)
        {
            // Any device that is not an IWendyDevice, including null, is rejected before the part
            // factories are consulted.
            var bobDevice = device as IWendyDevice;
            if (bobDevice == null)
            {
                return false;
            }

            //has at least one of the supported parts
            bool ret = _allPartFactories.Any(x => x.SupportsDevice(bobDevice));
            // False when no imported part factory supports the device, including when the import
            // is empty.
            return ret;
        }

        /// <summary>
        /// Creates the configured conigProfil
        /// </summary>
        public override AbstractConfigProfile Create()
        {
            // Repeats the CanCreate condition, so a call with an incomplete selection returns null
            // instead of reaching the factories.
            if (SelectedFactoryCh1 != null && SelectedFactoryCh2 != null)
            {
                AbstractConfigProfile prof = null;
                // Factories are tried in import order and the first non-null profile wins. If no
                // dual factory exists, or all return null, the result is null.
                foreach (var fac in factories)
                {
                    var dualFac = fac as AbstractMonitorDualProfileFactory;
                    if (dualFac == null)
                    {
                        continue;
                    }

                    prof = dualFac.CreateNew(SelectedFactoryCh1, SelectedFactoryCh2);
                    if (prof != null)
                    {
                        break;
                    }
                }
                return prof;
            }
            return null;
        }

        /// <summary>
        /// Refreshes the filter for available part factories.
        /// </summary>
        /// <param name="device">The device.</param>
        public override void RefreshFilter(IDevice device)
        {
            var wendyDevice = device as IWendyDevice;
            if (wendyDevice != null)
            {
                // OrderBy on a bool puts false first, so factories whose SupportedEvaluations is
                // "---" sort last and the rest sort by DisplayName. ToList builds the list once,
                // so the Contains checks below do not rerun the filter.
                AvailablePartFactories = _allPartFactories.Where(x => x.SupportsDevice(wendyDevice)).OrderBy(x => x.SupportedEvaluations == "---").ThenBy(x => x.DisplayName).ToList();
            }
            else
            {
                // A non-Wendy device gets an empty list, which forces both selections to null
                // below.
                AvailablePartFactories = new List<AbstractCommonSingleChannelPartFactory>();
            }

            // A selection that is missing from the new list, or still null, is replaced by the
            // first entry, or by null when the list is empty. For example, with entries [A, B] and
            // channel 1 holding C, channel 1 becomes A.
            if (!AvailablePartFactories.Contains(SelectedFactoryCh1))
            {
                SelectedFactoryCh1 = AvailablePartFactories.FirstOrDefault();
            }

            if (!AvailablePartFactories.Contains(SelectedFactoryCh2))
            {
                SelectedFactoryCh2 = AvailablePartFactories.FirstOrDefault();
            }
        }

    }
}
