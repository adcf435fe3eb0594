/*
 * Sets up digital-input functions for the speed profile, including one external-blocking (bypass)
 * function per channel. The static constructor gives each function a block address in block 14,
 * numbered 1 to 18 in the order assigned. The "off" function gets (0, 0, 0). When the base builds
 * the function list, the two channel bypass functions are added, watched for property changes, and
 * their addresses are published to ProfileFunctions. IsExternalBlockingSelected then reports
 * whether any of the five digital inputs drives a channel's bypass.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Speed;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using WendyProfileModule;
using WendyProfileModule.Output;
using CommonDeviceInterfaces.Device;
using System.ComponentModel;
using PelraVia.DefaultDataDescriptions;
using WendyProfileModule.Interfaces;
using System.Windows;
using ZalmevanBaseInterface;
using WendyProfilModule.Groups;
using WendyBaseInterface.Config;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;

namespace CommonProfileModule.ProfileZalmevan2.Speed
{
    [I18N(@"CommonProfileModule")]
    public class Zalmevan2SpeedDigitalInViewModel : SpeedDigitalInViewModel
    {
        private const short DebounceTimeMs = 20;
        /// <summary>
        /// Public and static because Zalmevan2SpeedDigitalOutDataObject reads these addresses to
        /// pick an output's blocking function.
        /// </summary>
        public static BlockAddress _ba_ExternBlockingCh1Fct;
        public static BlockAddress _ba_ExternBlockingCh2Fct;

        private WendyMonitorFunctionProperty _ExternBlockingFctCh1;
        private WendyMonitorFunctionProperty _ExternBlockingFctCh2;

        private CommonUIInterfaces.I18n.Ii18nManager i18nManager =
            ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

        /// <summary>
        /// The base always receives false. The redundancy flag is set from the parameter before
        /// UpdateAvailableFunctions runs.
        /// </summary>
        public Zalmevan2SpeedDigitalInViewModel(bool isRedundant = false)
            : base(false)
        {
            IsRedundant = isRedundant;
            UpdateAvailableFunctions();
        }

        /// <summary>
        /// Indices follow the order of the lines below: Authend is 1, Bypass is 2, EvtTrigger is
        /// 16, ExternBlockingCh1 is 17 and ExternBlockingCh2 is 18. Inserting or moving a line
        /// shifts every later address. Fields not declared in this class are inherited statics, so
        /// these values are shared wherever they are read.
        /// </summary>
        static Zalmevan2SpeedDigitalInViewModel()
        {
            byte index = 1;
            _ba_FunctionAuthend = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionBypass = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionResetMaxSpeed1 = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionResetMaxSpeed2 = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionResetRotationalDirection = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionTestValue1Active = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionTestValue2Active = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionTestValue1Deactive = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionTestValue2Deactive = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionResetLatch1 = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionResetLatch2 = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionResetLatch4 = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionResetLatch5 = new BlockAddress((byte)14, index++, 1);
            _ba_FunctionResetLatchAll = new BlockAddress((byte)14, index++, 1);
            _ba_SnapShot = new BlockAddress((byte)14, index++, 1);
            _ba_EvtTrigger = new BlockAddress((byte)14, index++, 1);
            _ba_ExternBlockingCh1Fct = new BlockAddress((byte)14, index++, 1);
            _ba_ExternBlockingCh2Fct = new BlockAddress((byte)14, index++, 1);

            _ba_FunctionOff = new BlockAddress((byte) 0, (byte) 0, (short) 0);
        }

        protected override void AddExternalBlockingFunctions(ObservableCollection<WendyMonitorFunctionProperty> allFunctions)
        {
            // Channel 1 bypass uses FunctionId.BYPASS_CH1 at the block-14 address 17.
            _ExternBlockingFctCh1 =
                new WendyMonitorFunctionProperty(FunctionId.BYPASS_CH1, _ba_ExternBlockingCh1Fct, @"CommonProfileModule", @"lblBypassCh1");
            // An empty property name makes the weak-event manager call _bypass_PropertyChanged for
            // every property change of this function.
            PropertyChangedEventManager.AddHandler(_ExternBlockingFctCh1, _bypass_PropertyChanged, string.Empty);
            allFunctions.Add(_ExternBlockingFctCh1);
            // Publishing the address through ProfileFunctions lets code outside this view model
            // find the channel 1 blocking function.
            ProfileFunctions.Ba_ExternBlockingFctCh1 = _ba_ExternBlockingCh1Fct;

            _ExternBlockingFctCh2 =
                new WendyMonitorFunctionProperty(FunctionId.BYPASS_CH2, _ba_ExternBlockingCh2Fct, @"CommonProfileModule", @"lblBypassCh2");
            PropertyChangedEventManager.AddHandler(_ExternBlockingFctCh2, _bypass_PropertyChanged, string.Empty);
            allFunctions.Add(_ExternBlockingFctCh2);
            ProfileFunctions.Ba_ExternBlockingFctCh2 = _ba_ExternBlockingCh2Fct;
        }

        /// <summary>
        /// Requires AddExternalBlockingFunctions to have run, since it reads the two function
        /// fields. For channel 1 or 2, it returns true when any of UseDin1 to UseDin5 is set on
        /// that channel's function. Any other channel number goes to the base.
        /// </summary>
        public override bool IsExternalBlockingSelected(int channelNo)
        {
            if (channelNo == 1)
            {
                return _ExternBlockingFctCh1.UseDin1 || _ExternBlockingFctCh1.UseDin2 ||
                       _ExternBlockingFctCh1.UseDin3 || _ExternBlockingFctCh1.UseDin4 ||
                       _ExternBlockingFctCh1.UseDin5;
            }

            if (channelNo == 2)
            {
                return _ExternBlockingFctCh2.UseDin1 || _ExternBlockingFctCh2.UseDin2 ||
                       _ExternBlockingFctCh2.UseDin3 || _ExternBlockingFctCh2.UseDin4 ||
                       _ExternBlockingFctCh2.UseDin5;
            }

            return base.IsExternalBlockingSelected(channelNo);
        }

        public WendyMonitorFunctionProperty ExternBlockingFctCh1
        {
            get { return _ExternBlockingFctCh1; }
        }

        public WendyMonitorFunctionProperty ExternBlockingFctCh2
        {
            get { return _ExternBlockingFctCh2; }
        }
    }
}
