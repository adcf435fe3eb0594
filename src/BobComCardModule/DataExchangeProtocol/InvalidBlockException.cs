/*
 * Carries the component ID and index of a block the card rejected, formatted into the message; for
 * component 5, index 2 it reads "Block (c:5 i:2) is invalid".
 */
using System;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace BobComCardModule.DataExchangeProtocol
{
    public class InvalidBlockException : EnhancedDataExchangeException
    {
        private const String ErrorFormat = "Block (c:{0} i:{1}) is invalid";
        public InvalidBlockException(byte componentId, byte index, Exception innerException = null) : base(string.Format(ErrorFormat, componentId, index), innerException)
        {
            _componentId = componentId;
            _index = index;
        }

        private byte _componentId;
        public byte ComponentId { get { return _componentId; } }

        private byte _index;
        public byte Index { get { return _index; } }
    }
}
