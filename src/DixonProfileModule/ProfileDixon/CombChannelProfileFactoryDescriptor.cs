/*
 * Lets the user pick one combined profile factory from those that support the current device, then
 * builds a new profile from it. The factories come in through MEF composition. RefreshFilter
 * narrows them to the ones that accept an IWendyDevice, sorted by display name, and keeps or
 * replaces the current selection. Each selection change recomputes CanCreate, and Create hands off
 * to the selected factory. The view binds to this instance through its DataContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;

namespace DixonProfileModule.ProfileDixon
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(AbstractConfigProfileFactoryDescriptor))]
    public class CombChannelProfileFactoryDescriptor : AbstractConfigProfileFactoryDescriptor
    {
        /// <summary>
        /// Filled by MEF composition; holds every combined factory, before any filtering by device.
        /// </summary>
        [Import(typeof(AbstractCombinedConfigProfileFactory))]
        private IEnumerable<AbstractCombinedConfigProfileFactory> _allFactories;
        private IEnumerable<AbstractCombinedConfigProfileFactory> _availableFactories;
        private AbstractCombinedConfigProfileFactory _selectedFactory;

        public CombChannelProfileFactoryDescriptor():
         base("DixonProfileModule", "lblCalculationBasedOnTwoChannels")
        {
        }

        protected override Brush CreateBrush()
        {
            return ((ResourceDictionary)GlobalRes)["brush_combined"] as Brush;
        }

        public IEnumerable<AbstractCombinedConfigProfileFactory> AvailableFactories
        {
            get { return _availableFactories; }
            private set
            {
                _availableFactories = value;
                RaisePropertyChanged("AvailableFactories");
            }
        }

        public AbstractCombinedConfigProfileFactory SelectedFactory
        {
            get { return _selectedFactory; }
            set
            {
                _selectedFactory = value;
                RaisePropertyChanged("SelectedFactory");
                UpdateCanCreate();
            }
        }

        private void UpdateCanCreate()
        {
            // CanCreate is true only while a factory is selected, so an empty filter result
            // disables creation.
            CanCreate = SelectedFactory != null;
        }

        protected override FrameworkElement CreateView()
        {
            return new CombChannelProfileFactoryDescriptorView { DataContext = this };
        }

        public override bool SupportsDevice(IDevice device)
        {
            var bobDevice = device as IWendyDevice;
            // A device that is not an IWendyDevice is refused, whatever factories exist.
            return bobDevice != null && _allFactories.Any(x => x.SupportsDevice(bobDevice));
        }

        public override AbstractConfigProfile Create()
        {
            if (SelectedFactory!=null)
            {
                return SelectedFactory.CreateNew();
            }
            else
                return null;
        }

        public override void RefreshFilter(IDevice device)
        {
            var bobDevice = device as IWendyDevice;
            if (bobDevice != null)
            {
                // ToList takes a fixed snapshot, so the Contains check below and the view
                // enumerate the same items.
                AvailableFactories = _allFactories.Where(x => x.SupportsDevice(bobDevice)).OrderBy(x => x.DisplayName).ToList();
            }
            else
            {
                AvailableFactories = new List<AbstractCombinedConfigProfileFactory>();
            }

            // This keeps a selection that is still valid. Otherwise it falls back to the first
            // entry, or to null when the list is empty; for example, with [A, B] and C selected, A
            // becomes selected.
            if (!AvailableFactories.Contains(SelectedFactory))
            {
                SelectedFactory = AvailableFactories.FirstOrDefault();
            }
        }
    }
}
