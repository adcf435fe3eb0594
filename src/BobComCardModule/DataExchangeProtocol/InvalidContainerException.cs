/*
 * Carries the ID of a rejected container, formatted into the message; container 3 gives "Container
 * 3 is invalid".
 */
using System;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace BobComCardModule.DataExchangeProtocol
{
    public class InvalidContainerException : EnhancedDataExchangeException
    {
        private const String ErrorFormat = "Container {0} is invalid";
        public InvalidContainerException(int containerId, Exception innerException = null) : base(string.Format(ErrorFormat, containerId), innerException)
        {
            _containerId = containerId;
        }


        private int _containerId;
        public int ContainerId { get { return _containerId; } }
    }
}
