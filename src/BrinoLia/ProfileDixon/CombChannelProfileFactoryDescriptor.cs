/*
 * Offers a choice among the imported combined-profile factories for one device. RefreshFilter
 * narrows them to those supporting the device, sorted by display name, and keeps or resets the
 * selection. Setting SelectedFactory recomputes CanCreate, and Create asks the selected factory
 * for a new profile. The view built by CreateView binds directly to this instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.Breadcrumb;
using CommonUIInterfaces.Profile;
using DixonProfileModule.ProfileDixon;
using WendyBaseInterface;

namespace BrinoLia.ProfileDixon
{
    /// <summary>
    /// NonShared makes MEF build a fresh descriptor for each import, so the filtered list and
    /// selection are not shared between consumers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CombChannelProfileFactoryDescriptor : AbstractConfigProfileFactoryDescriptor
    {
        [Import(typeof(AbstractCombinedConfigProfileFactory))]
        private IEnumerable<AbstractCombinedConfigProfileFactory> _allFactories;

        private IEnumerable<AbstractCombinedConfigProfileFactory> _availableFactories;
        private AbstractCombinedConfigProfileFactory _selectedFactory;

        /// <summary>
        /// Display text comes from the key under the BrinoLia dictionary loaded at start-up.
        /// </summary>
        public CombChannelProfileFactoryDescriptor() : base("BrinoLia", "lblCalculationBasedOnTwoChannels")
        {
        }

        protected override Brush CreateBrush()
        {
            return GlobalRes["brush_combined"] as Brush;
        }

        public IEnumerable<AbstractCombinedConfigProfileFactory> AvailableFactories
        {
            get => _availableFactories;
            private set
            {
                _availableFactories = value;
                RaisePropertyChanged();
            }
        }

        public AbstractCombinedConfigProfileFactory SelectedFactory
        {
            get => _selectedFactory;
            set
            {
                _selectedFactory = value;
                RaisePropertyChanged();
                UpdateCanCreate();
            }
        }

        private void UpdateCanCreate()
        {
            // Create returns null without a selection, so creation is enabled only while a factory
            // is selected.
            CanCreate = SelectedFactory != null;
        }

        protected override FrameworkElement CreateView()
        {
            return new CombChannelProfileFactoryDescriptorView {DataContext = this};
        }

        public override bool SupportsDevice(IDevice device)
        {
            var bobDevice = device as IWendyDevice;
            // A null or non-Wendy device is rejected before any factory is asked; otherwise one
            // supporting factory is enough.
            return bobDevice != null && _allFactories.Any(x => x.SupportsDevice(bobDevice));
        }

        public override AbstractConfigProfile Create()
        {
            return SelectedFactory?.CreateNew();
        }

        public override void RefreshFilter(IDevice device)
        {
            var bobDevice = device as IWendyDevice;
            // Example: if factories B and A support the device and C does not, the list becomes
            // [A, B]. A device that is not a Wendy device yields an empty list.
            if (bobDevice != null)
                AvailableFactories = _allFactories.Where(x => x.SupportsDevice(bobDevice))
                    .OrderBy(x => x.DisplayName).ToList();
            else
                AvailableFactories = new List<AbstractCombinedConfigProfileFactory>();

            // A selection still present in the new list is kept. Otherwise the first entry is
            // chosen, or null when the list is empty, which also clears CanCreate through the
            // setter.
            if (!AvailableFactories.Contains(SelectedFactory))
                SelectedFactory = AvailableFactories.FirstOrDefault();
        }
    }
}
