/*
 * Pairs a digital output channel number and output type with the subpart view model that affects
 * that output; the values are fixed once built.
 */
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;

namespace DixonProfileModule.ProfileDixon.DigitalOutputMapping
{
    public struct DigitalOutputImpactingSubpart
    {
        /// <summary>
        /// Stores the three values with no checks, so the subpart may be null.
        /// </summary>
        public DigitalOutputImpactingSubpart(byte channelNumber, AbstractDigitalOutputSubpartViewModel digitalOutputSubpartViewModel, DigitalOutputType digitalOutputType)
        {
            ChannelNumber = channelNumber;
            Subpart = digitalOutputSubpartViewModel;
            DigitalOutputType = digitalOutputType;
        }

        public byte ChannelNumber { get; private set; }

        public DigitalOutputType DigitalOutputType { get; private set; }

        public AbstractDigitalOutputSubpartViewModel Subpart{ get; private set; }
    }
}
