/*
 * Defines the exceptions thrown by the enhanced data exchange protocol code, all deriving from one
 * base class. The base constructors that take an error code put that code at the front of the
 * message in hexadecimal. The four subclasses skip that prefix by chaining to the protected
 * message-only constructor, so their messages reach Exception unchanged.
 */
using System;

namespace WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol
{

   
    public class EnhancedDataExchangeException : Exception
    {
      
        /// <summary>
        /// Keeps the message as given, with no error-code prefix; only subclasses can call it.
        /// </summary>
        protected EnhancedDataExchangeException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

       
        /// <summary>
        /// For errorCode 26 and msg "Timeout" the message is "Error (0x001A): Timeout"; X04 pads to
        /// at least four digits, so larger codes print in full.
        /// </summary>
        public EnhancedDataExchangeException(uint errorCode, string msg)
            : base(string.Format("Error (0x{0:X04}): {1}", errorCode, msg))
        {
           
        }


        /// <summary>
        /// Same formatting as above, with the inner exception kept as the cause.
        /// </summary>
        public EnhancedDataExchangeException(uint errorCode, string msg, Exception innerException)
            : base(string.Format("Error (0x{0:X04}): {1}", errorCode, msg), innerException)
        {
        }
    }

   
    public class AuthorisationRequiredException : EnhancedDataExchangeException
    {
      
        public AuthorisationRequiredException(string msg)
            : base(msg, null)
        {
        }

      
        public AuthorisationRequiredException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

    }

    
    public class InvalidSysProgStateDataExchangeException : EnhancedDataExchangeException
    {
     
        public InvalidSysProgStateDataExchangeException(string msg)
            : base(msg, null)
        {
        }

      
        public InvalidSysProgStateDataExchangeException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

    }

   
    public class BlockValidationFailedException : EnhancedDataExchangeException
    {
       
        public BlockValidationFailedException(string msg)
            : base(msg, null)
        {
        }

      
        public BlockValidationFailedException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }
    }

    /// <summary>
    /// Raised when the request fails because we are not connected to a target.
    /// </summary>
    public class NotConnectedException : EnhancedDataExchangeException
    {

        /// <summary>
        /// Passes null as the inner exception, so InnerException is null.
        /// </summary>
        public NotConnectedException(string msg)
            : base(msg, null)
        {
        }

        public NotConnectedException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }
    }

}
