using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using log4net;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.SMax;
using CommonProfileModule.ProfileZalmevan2.SpeedHW8;
using System.Reflection;
using System.Windows;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonProfileModule.ProfileZalmevan2.SMax
{
    public abstract class AbstractZalmevan2SMaxProfile : AbstractSMaxProfile
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AbstractZalmevan2SMaxProfile() : base()
        {
        }

        /// <summary>
        /// Digital outputs for Zalmevan2 profiles always use the Zalmevan2-specific view model and
        /// receive the optional digital input feeder and the available measurements unchanged.
        /// </summary>
        protected override DigitalOutputViewModel CreateMeasurementDigitalOutput(int ChannelNo, IChannelOk measurement, AbstractDigitalInViewModel _feederDI = null, params IMeasurement[] availableFeeder)
        {
            return new Zalmevan2DigitalOutputViewModel(ChannelNo, measurement, _feederDI, availableFeeder);
        }

        protected override void InitDigitalInViewModel()
        {
            // The Profile back-reference is set in the object initializer, so it is already
            // assigned when DigitalInPins is set.
            DigitalInPins = new Zalmevan2DigitalInViewModel(true, false, false, true) { Profile = this };
        }
    }
}
