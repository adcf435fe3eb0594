/*
 * Exported through MEF as a profile factory descriptor, with a new instance for each import. It
 * wraps the one SpeedyConfigProfileFactory taken from the service locator and passes profile
 * creation and device support checks to it. It also supplies the brush and the view for the
 * selection UI.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;

namespace SpeedyConverterModule.Profile
{
    [Export(typeof(AbstractConfigProfileFactoryDescriptor))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SpeedyProfileFactoryDescriptor : AbstractConfigProfileFactoryDescriptor
    {

        #region public member variables

        /// <summary>
        /// Always returns the single factory; values assigned here are ignored.
        /// </summary>
        public AbstractSimpleConfigProfileFactory SelectedFactory
        {
            get
            {
                return factory;
            }
            set
            {
            }
        }

        /// <summary>
        /// Built on first access as a one-element list holding that factory.
        /// </summary>
        public IEnumerable<AbstractSimpleConfigProfileFactory> AvailableFactories
        {
            get
            {
                if (_availableFactories == null)
                {
                    _availableFactories = new List<AbstractSimpleConfigProfileFactory>() { factory };
                }
                return _availableFactories;
            }
        }

        #endregion public member variables

        #region private member variables

        private readonly SpeedyConfigProfileFactory factory;

        private IEnumerable<AbstractSimpleConfigProfileFactory> _availableFactories;

        #endregion private member variables

        #region controller

        /// <summary>
        /// Passes the module resource name and label key to the base, and marks the descriptor as
        /// able to create profiles.
        /// </summary>
        public SpeedyProfileFactoryDescriptor() : base("SpeedyConverterModule", "lblSpeedy")
        {
            CanCreate = true;
            factory = ServiceLocator.Current.GetInstance<SpeedyConfigProfileFactory>();
        }

        #endregion controller

        #region public functions

        public override AbstractConfigProfile Create()
        {
            return factory.CreateNew();
        }

        /// <summary>
        /// Does nothing for any device.
        /// </summary>
        public override void RefreshFilter(IDevice device)
        {
        }
        public override bool SupportsDevice(IDevice device)
        {
            return factory.SupportsDevice(device);
        }

        #endregion public functions

        #region protected functions

        protected override Brush CreateBrush()
        {
            // Null if the "brush_speedy" resource is missing or not a Brush.
            return GlobalRes["brush_speedy"] as Brush;
        }

        protected override FrameworkElement CreateView()
        {
            return new SimpleProfileFactoryDescriptorView() { DataContext = this };
        }

        #endregion protected functions
    }
}
