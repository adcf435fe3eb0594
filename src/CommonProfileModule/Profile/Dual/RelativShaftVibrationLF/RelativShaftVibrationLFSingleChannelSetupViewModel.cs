/*
 * Configures the shared setup page for low-frequency relative shaft vibration: only eddy-current
 * sensors are offered, and a default sensor and converter are preselected.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase;
using Prism.Mvvm;
using System;
using System.Dynamic;
using CommonServiceLocator;
using WendyBaseInterface.WendyProfile;
using CommonDAVFramework.Helper;
using System.Linq.Expressions;
using CommonDAVFramework.ViewModel;
using Prism.Commands;
using CommonUIInterface.Wizard;
using System.Windows;
using CommonProfileModule.Profile.AcquisitionSetting;


namespace CommonProfileModule.Profile.Dual.RelativShaftVibrationLF
{
    public class RelativShaftVibrationLFSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public RelativShaftVibrationLFSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part) : base(part)
        {
        }

        /// <summary>
        /// Called from the base constructor after InitDependencys. These setters write to the
        /// part's sensor input, so the static eddy-current default replaces the dynamic one the
        /// part preset.
        /// </summary>
        protected override void SetPreselection()
        {
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
        }

        protected override Func<SensorComponent, bool> SensorFilter
        {
            get
            {
                // Differs from the part's AbstractEddyCurrentSensor filter: the dialog offers only
                // EddyCurrentSensor instances.
                return x => x is EddyCurrentSensor;
            }
        }
    }
}
