/*
 * Maps two boolean LED flags, Led1 and Led2, of a speed "not OK" output to and from two Display
 * blocks in an AtgContainer. WriteToContainer sets up each flagged display so its high-priority
 * slot shows the on pattern, fed by the matching feeder measurement's not-OK source.
 * ReadFromContainer reverses this: a flag is true when that slot's data source equals the feeder's
 * source. CheckLed then verifies the other slot values and throws ProfileConstandException on a
 * mismatch. The change detector is re-baselined after construction and after each read, so only
 * later edits count as changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WendyProfileModule.Interfaces;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;
using DixonProfileModule.ProfileDixon.Speed.Functions;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.Speed
{
    public class SpeedDigitalOutDataObjectDefault : SpeedDigitalOutDataObject
    {
        #region BlockAddress
        BlockAddress _ba_BasisInfo;
        BlockAddress _ba_Led3;
        BlockAddress _ba_Led4;
        #endregion

        #region Construction
        /// <summary>
        /// Block addresses are built before anything reads them, and SelectedFunction is set before
        /// the baseline is taken, so these defaults are not reported as changes.
        /// </summary>
        public SpeedDigitalOutDataObjectDefault(byte transferID, byte number, IScalarMeasurement[] feeder, bool isRedundantProfile) : base(transferID, number, feeder, isRedundantProfile)
        {
            Header = ((ResourceDictionary)Resources)["lblChNotOK"] as string;

            InitBlockAddress();

            SelectedFunction = new FunctionNotOff();

            _changeDetector.SetOriginals();
        }

        private void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress((byte)10, (byte)1, (short)0);

            _ba_Led3 = new BlockAddress((byte)9, (byte)3, (short)0);
            _ba_Led4 = new BlockAddress((byte)9, (byte)4, (short)0);
        }
        #endregion

        #region Functions
        public override void WriteToContainer(AtgContainer configContainer, bool limitSuppression)
        {
            // Led1 is bound to the Led3 block with channel 1, and Led2 to the Led4 block with
            // channel 2; ReadFromContainer uses the same pairing.
            Display led3 = configContainer.GetBlock<Display>(_ba_Led3);
            Display led4 = configContainer.GetBlock<Display>(_ba_Led4);

            SetLed(Led1, led3, 1);
            SetLed(Led2, led4, 2);
        }

        public override Tuple<int, string, List<string>> GetDoName()
        {
            return null;
        }

        /// <summary>
        /// Nothing is written when the display is missing or the flag is false, so an unset flag
        /// leaves the block as the container already had it.
        /// </summary>
        private void SetLed(bool ledProp, Display led, byte channelNo)
        {
            if (led != null && ledProp)
            {
                LEDStateConst ledState = new LEDStateConst();

                led.Defaultledpattern = ledState._LED_CHAN_OFF;

                // The low and mid slots are cleared to pattern 0 with an all-zero address, so only
                // the high slot drives the LED.
                led.Ledout[(int)ProfileHelper.LED_PRIORITY_LOW].Ledpattern = 0;
                led.Ledout[(int)ProfileHelper.LED_PRIORITY_LOW].Datasource = new BlockAddress(0, 0, 0);

                led.Ledout[(int)ProfileHelper.LED_PRIORITY_MID].Ledpattern = 0;
                led.Ledout[(int)ProfileHelper.LED_PRIORITY_MID].Datasource = new BlockAddress(0, 0, 0);

                led.Ledout[(int)ProfileHelper.LED_PRIORITY_HIGH].Ledpattern = 0;
                led.Ledout[(int)ProfileHelper.LED_PRIORITY_HIGH].Datasource = new BlockAddress(0, 0, 0);
                // This overwrites the pattern 0 set two lines above; the high slot always ends
                // with the on pattern.
                led.Ledout[(int)ProfileHelper.LED_PRIORITY_HIGH].Ledpattern = ledState._LED_CHAN_ON;
                // When any feeder is a speed view model, every feeder is cast to that type and the
                // one with this channel number is picked. First throws if no feeder has that
                // channel. Otherwise the first feeder serves both channels.
                if (feederMeasurements.Any(m => m is AbstractSpeedMeasurementViewModel))
                {
                    led.Ledout[(int)ProfileHelper.LED_PRIORITY_HIGH].Datasource = feederMeasurements.Select(m => (AbstractSpeedMeasurementViewModel)m).First(s => s.ChannelNo == channelNo).MeasurementNotOkSource;
                }
                else
                {
                    led.Ledout[(int)ProfileHelper.LED_PRIORITY_HIGH].Datasource = feederMeasurements.First().MeasurementNotOkSource;
                }
            }
        }

        public override void ReadFromContainer(AtgContainer configContainer, bool limitSuppression)
        {
            // global parameter
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            Display led3 = configContainer.GetBlock<Display>(_ba_Led3);
            if (feederMeasurements.Any(m => m is AbstractSpeedMeasurementViewModel))
            {
                AbstractSpeedMeasurementViewModel feeder = feederMeasurements.Select(m => (AbstractSpeedMeasurementViewModel)m).First(s => s.ChannelNo == 1);
                // Only the data source is compared here; pattern values are left to CheckLed.
                Led1 = led3.Ledout[(int)ProfileHelper.LED_PRIORITY_HIGH].Datasource.Equals(feeder.MeasurementNotOkSource);
            }
            else
            {
                Led1 = led3.Ledout[(int)ProfileHelper.LED_PRIORITY_HIGH].Datasource.Equals(feederMeasurements.First().MeasurementNotOkSource);
            }
            // Validation runs only for displays recognised as set, so unrelated LED setups are
            // read as false without error.
            if (Led1) CheckLed(led3, 1, basisInfo);

            Display led4 = configContainer.GetBlock<Display>(_ba_Led4);
            if (feederMeasurements.Any(m => m is AbstractSpeedMeasurementViewModel))
            {
                AbstractSpeedMeasurementViewModel feeder = feederMeasurements.Select(m => (AbstractSpeedMeasurementViewModel)m).First(s => s.ChannelNo == 2);
                Led2 = led4.Ledout[(int)ProfileHelper.LED_PRIORITY_HIGH].Datasource.Equals(feeder.MeasurementNotOkSource);
            }
            else
            {
                Led2 = led4.Ledout[(int)ProfileHelper.LED_PRIORITY_HIGH].Datasource.Equals(feederMeasurements.First().MeasurementNotOkSource);
            }
            if (Led2) CheckLed(led4, 2, basisInfo);

            // The values just read become the new unchanged baseline.
            _changeDetector.SetOriginals();
        }

        private void CheckLed(Display led, byte channelNo, BasisInfo basisInfo)
        {
            // When ProfileHelper.checkInactive() returns true, all checks are skipped.
            if (ProfileHelper.checkInactive()) return;

            if (led != null)
            {
                //Is the measurement inactive
                bool channelOff = false;
                // With no speed view models among the feeders, channelOff stays false and the full
                // set of checks runs.
                if (feederMeasurements.Any(m => m is AbstractSpeedMeasurementViewModel))
                {
                    channelOff = feederMeasurements.Select(m => (AbstractSpeedMeasurementViewModel)m).First(s =>
                        s.ChannelNo == channelNo).ChannelOff;
                }

                LEDStateConst ledState = new LEDStateConst();

                // The default pattern is checked even for a channel that is off.
                if (led.Defaultledpattern != ledState._LED_CHAN_OFF)
                    throw new ProfileConstandException("Led.Defaultledpattern");

                if (!channelOff)
                {
                    if (led.Ledout[(int)ProfileHelper.LED_PRIORITY_LOW].Ledpattern != ledState._LED_CHAN_OFF)
                        throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_LOW].Ledpattern");
                    if (led.Ledout[(int)ProfileHelper.LED_PRIORITY_LOW].Datasource != new BlockAddress(0, 0, 0))
                        throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_LOW].Datasource");

                    // The mid-slot and high-pattern checks apply only when the profile's version
                    // string is not "0.0". For version "0.0", only the low slot and the default
                    // pattern are checked.
                    if (basisInfo.GetValue<string>("Profile.Version") != "0.0")
                    {
                        if (led.Ledout[(int)ProfileHelper.LED_PRIORITY_MID].Ledpattern != ledState._LED_CHAN_OFF)
                            throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_MID].Ledpattern");
                        if (led.Ledout[(int)ProfileHelper.LED_PRIORITY_MID].Datasource != new BlockAddress(0, 0, 0))
                            throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_MID].Datasource");

                        if (led.Ledout[(int)ProfileHelper.LED_PRIORITY_HIGH].Ledpattern != ledState._LED_CHAN_ON)
                            throw new ProfileConstandException("Led.Ledout[LED_PRIORITY_HIGH].Ledpattern");
                    }
                }
            }
        }
        #endregion

        #region Properties
        public override bool IsDigitalOut
        {
            // Always false for this type, whatever the LED flags hold.
            get { return false; }
        }
        #endregion

        #region Command
        /// <summary>
        /// Left empty, so this type does not rebuild the available function list.
        /// </summary>
        protected override void UpdateAvailableFunctions()
        {
        }

        /// <summary>
        /// Makes the current values the unchanged baseline, as the constructor and
        /// ReadFromContainer do.
        /// </summary>
        public override void ResetChangeDetector()
        {
            _changeDetector.SetOriginals();
        }
        #endregion
    }
}
