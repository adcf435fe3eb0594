using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System;

namespace DravaRia.ZallenixCommunication
{
    /// <summary>
    /// Base of connection errors whose message is used as a key into the shared resource dictionary
    /// and falls back to the raw text when no entry exists.
    /// </summary>
    public abstract class ZallenixConnectionException : Exception
    {
        protected Ii18nManager i18nManager;
        public ZallenixConnectionException(string msg) : base(msg)
        {
            // The service locator must be set up before any of these exceptions is constructed.
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        }

        public override string Message
        {
            get
            {
                var sharedDic = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
                // A missing entry or a non-string value yields null, so the raw message is
                // returned instead.
                var resMsg = sharedDic[base.Message] as string;
                return (!string.IsNullOrEmpty(resMsg) ? resMsg : base.Message);
            }
        }
    }

    public class ZallenixTooManyConnectionsException : ZallenixConnectionException
    {
        public ZallenixTooManyConnectionsException() : base("Too Many Connections") { }
    }

    public class ZallenixPhysicalLayerConnectionException : ZallenixConnectionException
    {
        public ZallenixPhysicalLayerConnectionException() : base("Cant connect PhysicalLayer") { }
    }

    public class ZallenixWrongDeviceException : ZallenixConnectionException
    {
        public ZallenixWrongDeviceException() : base("Verify Communication Partner failed") { }
    }

    public class ZallenixConnectionOtherException : ZallenixConnectionException
    {
        public ZallenixConnectionOtherException(string msg) : base(msg) { }
        public ZallenixConnectionOtherException() : base("Error during Connection ") { }
    }

    public class ZallenixDeviceisNewerException : ZallenixConnectionException
    {
        public ZallenixDeviceisNewerException() : base("msgDeviceIsNewer") { }
    }

    public class ZallenixDeviceisDeprecatedException : ZallenixConnectionException
    {
        public ZallenixDeviceisDeprecatedException() : base("msgDeviceIsDeprecated") { }
    }
}
