/*
 * Defines the connection failures as exception types. Each one carries a fixed message text, or a
 * caller-supplied one for AtgConnectionOtherException. The shared base class resolves a
 * translation service when an exception is created, and on every Message access it uses the raw
 * text as a key into a shared resource dictionary, falling back to the raw text.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System;

namespace DravaRia.AtgCommunication
{
    public abstract class AtgConnectionException : Exception
    {
        protected Ii18nManager i18nManager;
        public AtgConnectionException(string msg) : base(msg)
        {
            // The service locator must already be configured when any of these exceptions is
            // constructed, otherwise the constructor itself fails.
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        }

        public override string Message
        {
            get
            {
                // The lookup happens on each access, so the current language at read time decides
                // the text. A missing entry, or one that is not a string, gives the untranslated
                // base message.
                var sharedDic = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
                var resMsg = sharedDic[base.Message] as string;
                return (!string.IsNullOrEmpty(resMsg) ? resMsg : base.Message);
            }
        }
    }

    public class AtgTooManyConnectionsException : AtgConnectionException
    {
        public AtgTooManyConnectionsException() : base("Too Many Connections") { }
    }

    public class AtgPhysicalLayerConnectionException : AtgConnectionException
    {
        public AtgPhysicalLayerConnectionException() : base("Cant connect PhysicalLayer") { }
    }

    public class AtgWrongDeviceException : AtgConnectionException
    {
        public AtgWrongDeviceException() : base("Verify Communication Partner failed") { }
    }

    public class AtgConnectionOtherException : AtgConnectionException
    {
        public AtgConnectionOtherException(string msg) : base(msg) { }
        public AtgConnectionOtherException() : base("Error during Connection ") { }
    }

    public class AtgDeviceisNewerException : AtgConnectionException
    {
        /// <summary>
        /// This text is a resource key rather than readable prose. It reads well only when the
        /// dictionary holds a translation for it.
        /// </summary>
        public AtgDeviceisNewerException() : base("msgDeviceIsNewer") { }
    }

    public class AtgDeviceisDeprecatedException : AtgConnectionException
    {
        public AtgDeviceisDeprecatedException() : base("msgDeviceIsDeprecated") { }
    }
}
