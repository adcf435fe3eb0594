/*
 * Maps two boolean LED flags of a speed output object onto two display blocks of an AtgContainer
 * and back. The constructor sets the header, the block addresses and a default function, then
 * records that state as the change-detector baseline. WriteToContainer fetches the display blocks
 * and, for each set flag, programs its three slots so only slot 2 carries the on pattern, fed by
 * the channel's not-OK source. ReadFromContainer derives the flags from those blocks, validates
 * the fixed slot values through CheckLed and then resets the baseline.
 */
using System;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface;
using CommonProfileModule.Profile.Speed;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed
{
    public class SpeedDigitalOutDataObjectDefault : SpeedDigitalOutDataObject
    {
        /// <summary>
        /// Block address for channel 1 (Led1); _ba_Led4 below serves channel 2 (Led2).
        /// </summary>
        private BlockAddress _ba_Led3;
        private BlockAddress _ba_Led4;

        public SpeedDigitalOutDataObjectDefault(byte number, IScalarMeasurement[] feeder) : base(number, feeder)
        {
            Header = i18nManager.GetResourceDictionary("CommonProfileModule")["lblChNotOK"] as string;

            InitBlockAddress();

            SelectedFunction = new global::CommonProfileModule.Profile.Speed.Functions.FunctionNotOff();

            // Runs last so the header and function set above count as unchanged values.
            _changeDetector.SetOriginals();
        }

        private void InitBlockAddress()
        {
            _ba_Led3 = new BlockAddress(9, 3, 0);
            _ba_Led4 = new BlockAddress(9, 4, 0);
        }

        public override void WriteToContainer(AtgContainer configContainer, bool limitSuppression)
        {
            LEDStateConst ledstate = new LEDStateConst();

            Display led1 = configContainer.GetBlock<Display>(_ba_Led3);
            Display led2 = configContainer.GetBlock<Display>(_ba_Led4);
            // Led1 is bound to channel 1 and Led2 to channel 2.
            SetLed(Led1, led1, 1);
            SetLed(Led2, led2, 2);
        }

        private void SetLed(bool ledProp, Display led, byte channelNo)
        {
            LEDStateConst ledstate = new LEDStateConst();
            // A missing block or a cleared flag leaves the block exactly as it was in the
            // container.
            if (led != null && ledProp)
            {
                led.Defaultledpattern = ledstate._LED_CHAN_OFF;
                led.Ledout[0].Ledpattern = 0;
                led.Ledout[0].Datasource = new BlockAddress(0, 0, 0);
                led.Ledout[1].Ledpattern = 0;
                led.Ledout[1].Datasource = new BlockAddress(0, 0, 0);

                led.Ledout[2].Ledpattern = 0;
                led.Ledout[2].Datasource = new BlockAddress(0, 0, 0);
                // Slots 0 and 1 get pattern zero and address (0,0,0); slot 2 gets the on pattern,
                // and its source stays (0,0,0) unless one is assigned below.
                led.Ledout[2].Ledpattern = ledstate._LED_CHAN_ON;

                // With speed view models, slot 2 is wired only when the matching channel has
                // ChannelNotOff set; First throws if no measurement has that channel number.
                if (feederMeasurements.Any(m => m is AbstractSpeedMeasurementViewModel))
                {
                    var s = feederMeasurements.Select(m => (AbstractSpeedMeasurementViewModel)m).First(i => i.ChannelNo == channelNo);

                    if (s.ChannelNotOff)
                        led.Ledout[2].Datasource = feederMeasurements.Select(m => (AbstractSpeedMeasurementViewModel)m).First(i => i.ChannelNo == channelNo).MeasurementNotOkSource;
                }
                else
                    led.Ledout[2].Datasource = feederMeasurements.First().MeasurementNotOkSource;
            }
        }

        public override void ReadFromContainer(AtgContainer configContainer, bool limitSuppression)
        {
            LEDStateConst ledstate = new LEDStateConst();

            Display led3 = configContainer.GetBlock<Display>(_ba_Led3);

            if (feederMeasurements.Any(m => m is AbstractSpeedMeasurementViewModel))
            {
                AbstractSpeedMeasurementViewModel spmeas = feederMeasurements.Select(m => (AbstractSpeedMeasurementViewModel)m).First(i => i.ChannelNo == 1);
                // The flag counts as set when the channel is off or slot 2 points at its not-OK
                // source; for example, channel 1 on with slot 2 at (0,0,0) gives Led1 false.
                Led1 = spmeas.ChannelOff || led3.Ledout[2].Datasource.Equals(spmeas.MeasurementNotOkSource);
            }
            else
                Led1 = led3.Ledout[2].Datasource.Equals(feederMeasurements.First().MeasurementNotOkSource);

            // Only blocks whose flag came out set are checked against the values SetLed writes.
            if (Led1)
                CheckLed(led3, 1);

            Display led4 = configContainer.GetBlock<Display>(_ba_Led4);

            if (feederMeasurements.Any(m => m is AbstractSpeedMeasurementViewModel))
            {
                AbstractSpeedMeasurementViewModel spmeas2 = feederMeasurements.Select(m => (AbstractSpeedMeasurementViewModel)m).First(i => i.ChannelNo == 2);
                Led2 = spmeas2.ChannelOff || led4.Ledout[2].Datasource.Equals(spmeas2.MeasurementNotOkSource);
            }
            else
                Led2 = led4.Ledout[2].Datasource.Equals(feederMeasurements.First().MeasurementNotOkSource);

            if (Led2)
                CheckLed(led4, 2);

            // Values just read become the new baseline, so reading alone counts as no change.
            _changeDetector.SetOriginals();
        }

        private void CheckLed(Display led, byte channelNo)
        {
            // When checkInactive returns true, no validation is done at all.
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            LEDStateConst ledstate = new LEDStateConst();
            if (led != null)
            {
                bool isOff = false;
                
                if (feederMeasurements.Any(m => m is AbstractSpeedMeasurementViewModel))
                    isOff = feederMeasurements.Select(m => (AbstractSpeedMeasurementViewModel)m).First(i => i.ChannelNo == channelNo).ChannelOff;

                // The default pattern is checked for every channel; the slot checks below apply
                // only when the channel is not off, and each mismatch throws
                // ProfileConstandException naming the field.
                if (led.Defaultledpattern != ledstate._LED_CHAN_OFF)
                    throw new ProfileConstandException("Led.Defaultledpattern");
                if (!isOff)
                {
                    if (led.Ledout[0].Ledpattern != ledstate._LED_CHAN_OFF)
                        throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_LOW].Ledpattern");
                    if (led.Ledout[0].Datasource != new BlockAddress(0, 0, 0))
                        throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_LOW].Datasource");
                    if (led.Ledout[1].Ledpattern != ledstate._LED_CHAN_OFF)
                        throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_MID].Ledpattern");
                    if (led.Ledout[1].Datasource != new BlockAddress(0, 0, 0))
                        throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_MID].Datasource");
                    if (led.Ledout[2].Ledpattern != ledstate._LED_CHAN_ON)
                        throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_HIGH].Ledpattern");
                }
            }
        }
        
        public override bool IsDigitalOut
        {
            // Always false for this object.
            get { return false; }
        }

        /// <summary>
        /// Adds nothing to the available functions.
        /// </summary>
        protected override void UpdateAvailableFunctions()
        {
        }

        public override void ResetChangeDetector()
        {
            // Makes the current values the baseline for later change detection.
            _changeDetector.SetOriginals();
        }
    }
}
