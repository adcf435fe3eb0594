using System;
using System.Collections.Generic;
using System.Windows;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Helper;
using DixonProfileModule.ProfileDixon.Speed.Functions;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Speed
{
    /// <summary>
    /// A fixed channel-OK row: it reports itself as not a digital out, and it neither reads from
    /// nor writes to the configuration container.
    /// </summary>
    public class SpeedDigitalOutDataObjectCok : SpeedDigitalOutDataObject
    {
        private byte newOutpin;

        public SpeedDigitalOutDataObjectCok(byte transferID, byte number, IScalarMeasurement[] feeder, bool isRedundantProfile)
            : base(transferID, number, feeder, isRedundantProfile)
        {
            // The output number is kept because it selects which channel-OK label the row shows.
            this.newOutpin = number;
            Header = string.Format(((ResourceDictionary)this.Resources)["lblDout_X"] as string, number);
            // Starts with the off function and records it as the original value, so the row never
            // counts as changed.
            this.SelectedFunction = new FunctionOff();
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Nothing is written, because this row has no configurable settings.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer, bool limitSuppression)
        {
        }

        public override Tuple<int, string, List<string>> GetDoName()
        {
            // Output 3 is the channel 1 OK signal; 6 and any other number map to channel 2 OK.
            switch (newOutpin)
            {
                case 3:
                    return new Tuple<int, string, List<string>>(3, "lblChannel1Ok", null);
                case 6:
                default:
                    return new Tuple<int, string, List<string>>(6, "lblChannel2Ok", null);
            }
        }

        /// <summary>
        /// Reads the relevant information from the passed AtgContainer.
        /// </summary>
        /// <param name="configContainer">
        /// The configuration container of the device. May not be null.
        /// </param>
        /// <param name="limitSuppression">
        /// Indicates whether the limit suppression is active or not.
        /// </param>
        public override void ReadFromContainer(AtgContainer configContainer, bool limitSuppression)
        {
        }

        /// <summary>
        ///  Gets a value indicating whether this row is a digital out.
        /// </summary>
        public override bool IsDigitalOut => false;

        public override bool IsChannelOkRow => true;

        /// <summary>
        /// Only records the current values as originals again; no values are reset.
        /// </summary>
        public override void ResetChangeDetector()
        {
            _changeDetector.SetOriginals();
        }
    }
}
