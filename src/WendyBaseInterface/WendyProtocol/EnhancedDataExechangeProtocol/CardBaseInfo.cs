/*
 * Card limits and state read from the device as serialized fields: container, block-per-container
 * and block maxima, a flag word and a notify mask.
 */
using ByteSerializer;


namespace WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol
{
    public class CardBaseInfo : ByteSerializable
    {
        #region Fields
        //Flags for GetCardBaseInfo function
        public const uint FLAG_CARD_IN_APPLICATION = 1;

        /// <summary>
        /// No property or method here assigns these fields; their values reach the object through
        /// the byte serialization.
        /// </summary>
        [IncludeInStream]
        private byte _maxContainer;

        [IncludeInStream]
        private byte _maxBlockPerContainer;

        [IncludeInStream]
        private byte _maxBlock;

        /// <summary>
        /// Serialized with the other fields but not exposed by any property.
        /// </summary>
        [IncludeInStream]
        private byte _reserved;

        [IncludeInStream]
        private uint _flags;

        [IncludeInStream]
        private uint _NotifyMask;
        #endregion
        #region properties

        public byte MaxContainer
        {
            get { return _maxContainer; }
        }

        public byte MaxBlockPerContainer
        {
            get { return _maxBlockPerContainer; }
        }

        public byte MaxBlock
        {
            get { return _maxBlock; }
        }

        public uint Flags
        {
            get { return _flags; }
        }

        public uint NotifyMask
        {
            get { return _NotifyMask; }
        }

        #endregion
    }
}
