/*
 * Signals an invalid data-exchange container: the constructor writes the container id into the
 * message and also keeps it for callers to read.
 */
using System;

namespace WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol
{
    public class EnhancedInvalidContainerException : EnhancedDataExchangeException
    {
        #region fields

        private const string ErrorFormat = "Container {0} is invalid";
        private int _containerId;

        /// <summary>
        /// Example: container 5 gives the message "Container 5 is invalid".
        /// </summary>
        public EnhancedInvalidContainerException(int containerId, Exception innerException = null)
            : base(string.Format(ErrorFormat, containerId), innerException)
        {
            _containerId = containerId;
        }
        /// <summary>
        /// Read-only, and always the same id that appears in the message.
        /// </summary>
        public int ContainerId
        {
            get { return _containerId; }
        }

        #endregion
    }
}
