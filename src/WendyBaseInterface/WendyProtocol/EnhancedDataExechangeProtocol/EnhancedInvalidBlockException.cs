/*
 * Data exchange error for one block that keeps its component id and index for callers.
 */
using System;

namespace WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol
{
    public class EnhancedInvalidBlockException : EnhancedDataExchangeException
    {
        #region fields

        /// <summary>
        /// For example, component 3 and index 7 give "Block (c:3 i:7) is invalid".
        /// </summary>
        private const string ErrorFormat = "Block (c:{0} i:{1}) is invalid";
        private byte _coponentId;
        private byte _index;

        /// <summary>
        /// innerException defaults to null, so the wrapped cause is optional.
        /// </summary>
        public EnhancedInvalidBlockException(byte coponentId, byte index, Exception innerException = null)
            : base(string.Format(ErrorFormat, coponentId, index), innerException)
        {
            _coponentId = coponentId;
            _index = index;

        }

        public byte CoponentId
        {
            get { return _coponentId; }
        }

        public byte Index
        {
            get { return _index; }
        }

        #endregion
    }
}
