/*
 * Configures the digital input functions of a speed profile, adding two per-channel external
 * blocking entries to the inherited set. The static constructor numbers the function block
 * addresses once. The instance constructor sets the redundancy flag and then rebuilds the function
 * list. AddExternalBlockingFunctions creates the two channel entries, subscribes to their changes
 * and publishes their addresses to ProfileFunctions. IsExternalBlockingSelected reads those
 * entries, so they must have been added first.
 */
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.Speed.Functions;

namespace DixonProfileModule.ProfileDixon.Speed
{
    using System.Collections.ObjectModel;

    using DravaRia.AtgCommunication;

    using PelraVia.GeneratedCode;

    using CommonDAVFramework.Attributes;


    /// <summary>
    /// The dixon speed digital in view model.
    /// </summary>
    [I18N("DixonProfileModule")]
    
    public class DixonSpeedDigitalInViewModel : SpeedDigitalInViewModel
    {
        /// <summary>
        /// Block addresses of the channel 1 and channel 2 external blocking functions. They are
        /// readonly, so only the static constructor sets them, as numbers 17 and 18 of its counter.
        /// </summary>
        public static readonly BlockAddress _ba_ExternBlockingCh1Fct;
        public static readonly BlockAddress _ba_ExternBlockingCh2Fct;

        /// <summary>
        /// Initializes a new instance of the <see cref="DixonSpeedDigitalInViewModel"/> class.
        /// </summary>
        /// <param name="isRedundant">
        ///     Determines if a profile is redundant. 
        /// </param>
        public DixonSpeedDigitalInViewModel(bool isRedundant) : base(false)
        {
            // The base is always constructed with false. The real redundancy flag is stored here,
            // and the function list is rebuilt only after that, so the rebuild sees the actual
            // value.
            this.IsRedundant = isRedundant;

            this.UpdateAvailableFunctions();
        }

        /// <summary>
        ///     Initializes static members of the <see cref="DixonSpeedDigitalInViewModel"/> class.
        /// </summary>
        static DixonSpeedDigitalInViewModel()
        {
            // Each post-increment hands out the current value: the first address gets 1, the
            // bypass 2, and so on up to 18 for channel 2 external blocking. Inserting or
            // reordering a line shifts every later number.
            byte ctr = 1;

            _ba_FunctionAuthend = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionBypass = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionResetMaxSpeed1 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionResetMaxSpeed2 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionResetRotationalDirection = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionTestValue1Active = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionTestValue2Active = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionTestValue1Deactive = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionTestValue2Deactive = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionResetLatch1 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionResetLatch2 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionResetLatch4 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionResetLatch5 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_FunctionResetLatchAll = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_SnapShot = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_EvtTrigger = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_ExternBlockingCh1Fct = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);
            _ba_ExternBlockingCh2Fct = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, ctr++, 1);

            // Built from fixed arguments rather than from the counter, so it stays outside the
            // numbered sequence.
            _ba_FunctionOff = new BlockAddress(0, 0, 0);


        }

        /// <summary>
        ///     Gets or sets the extern blocking fct ch 1.
        /// </summary>
        public DixonMonitorFunctionProperty ExternBlockingFctCh1 { get; private set; }


        /// <summary>
        ///     Gets or sets the extern blocking fct ch 2.
        /// </summary>
        public DixonMonitorFunctionProperty ExternBlockingFctCh2 { get; private set; }

        /// <summary>
        /// The add extern blocking functions.
        /// </summary>
        /// <param name="allFunctions">
        /// The all functions. 
        /// </param>
        protected override void AddExternalBlockingFunctions(ObservableCollection<DixonMonitorFunctionProperty> allFunctions)
        {
            // Each channel entry is created, subscribed through the weak-event
            // PropertyChangedEventManager so the entry holds no strong handler reference to this
            // view model, and added to the caller's collection.
            ExternBlockingFctCh1 = new DixonMonitorFunctionProperty(FunctionId.BYPASS_CH1, _ba_ExternBlockingCh1Fct, nameof(DixonProfileModule), "lblBypassCh1", 21, true);
            System.ComponentModel.PropertyChangedEventManager.AddHandler(ExternBlockingFctCh1, _bypass_PropertyChanged, System.String.Empty);
            allFunctions.Add(ExternBlockingFctCh1);

            // The address is also stored on ProfileFunctions, which makes it reachable outside
            // this view model.
            ProfileFunctions.Ba_ExternBlockingFctCh1 = _ba_ExternBlockingCh1Fct;

            ExternBlockingFctCh2 = new DixonMonitorFunctionProperty(FunctionId.BYPASS_CH2, _ba_ExternBlockingCh2Fct, nameof(DixonProfileModule), "lblBypassCh2", 22, true);
            System.ComponentModel.PropertyChangedEventManager.AddHandler(ExternBlockingFctCh2, _bypass_PropertyChanged, System.String.Empty);
            allFunctions.Add(ExternBlockingFctCh2);

            ProfileFunctions.Ba_ExternBlockingFctCh2 = _ba_ExternBlockingCh2Fct;
        }


        /// <summary>
        /// The is external blocking selected.
        /// </summary>
        /// <param name="channelNo">
        /// The channel no. 
        /// </param>
        public override bool IsExternalBlockingSelected(int channelNo)
        {
            // A channel counts as externally blocked when its entry uses any of the five digital
            // inputs. For example, only UseDin3 set on channel 2 returns true. The base
            // implementation answers for every other channel number.
            if (channelNo == 1)
            {
                return ExternBlockingFctCh1.UseDin1 || ExternBlockingFctCh1.UseDin2 || ExternBlockingFctCh1.UseDin3 || ExternBlockingFctCh1.UseDin4 || ExternBlockingFctCh1.UseDin5;
            }

            if (channelNo == 2)
            {
                return ExternBlockingFctCh2.UseDin1 || ExternBlockingFctCh2.UseDin2 || ExternBlockingFctCh2.UseDin3 || ExternBlockingFctCh2.UseDin4 || ExternBlockingFctCh2.UseDin5;
            }

            return base.IsExternalBlockingSelected(channelNo);
        }
    }
}
