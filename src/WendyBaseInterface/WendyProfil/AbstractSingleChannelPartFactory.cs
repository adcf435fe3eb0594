/*
 * Base for factories that describe one kind of single-channel profile part. Subclasses decide
 * through FitsToConfig and SupportsDevice whether the part applies to a device configuration or to
 * a device. This class holds the localized display name, the part id and the evaluations text. Its
 * static path helpers build the per-channel keys under which a part's name and version are stored.
 */
using System;
using System.Linq;
using Prism.Mvvm;
using DravaRia.AtgCommunication;
using System.Windows;
using CommonUIInterface.Wizard;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using BsonParser;
using CommonUIInterfaces.I18n;

namespace WendyBaseInterface.WendyProfil
{
    public abstract class AbstractSingleChannelPartFactory : BindableBase
    {
        #region Fields
        private string _displayName;

        private string _profilePartName;

        /// <summary>
        /// Shown as "---" until a subclass sets it through the protected setter.
        /// </summary>
        private string _supportedEvaluations = "---";
        #endregion
        public AbstractSingleChannelPartFactory(string moduleId, string displayNameId, string partId)
        {
            // DisplayName is never assigned here; the i18n manager receives this instance, the
            // module and resource ids, and a selector for DisplayName.
            CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<AbstractSingleChannelPartFactory>(this, moduleId,displayNameId, x => x.DisplayName);
            this._profilePartName = partId;
        }

        public string DisplayName
        {
            get { return _displayName;}
            protected set
            {
                _displayName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Probing, if this part matches to the given configuration.
        /// </summary>
        /// <param name="channelNo">index to channel</param>
        /// <param name="configContainer">configuration from the device</param>
        /// <returns></returns>
        public abstract bool FitsToConfig(byte channelNo, AtgContainer configContainer);

        /// <summary>
        /// Probing, if this part matches to the given device.
        /// </summary>
        /// <param name="device">IWendyDevice to probe new part against</param>
        /// <returns></returns>
        public abstract bool SupportsDevice(IWendyDevice device);

        public string ProfilePartName
        {
            get
            {
                return _profilePartName;
            }
        }

        /// <summary>
        /// Returns the part id unchanged unless a subclass overrides it.
        /// </summary>
        public virtual string ProfilePartName4Remoting
        { get { return _profilePartName; } }

        /// <summary>
        /// The channel number is inserted as decimal text, so channel 2 gives "ProfilePart2Name",
        /// and GetProfilePartVersionPath(2) likewise gives "ProfilePart2Version".
        /// </summary>
        public static string GetProfilePartNamePath(byte channelNo)
        {
            return "ProfilePart" + channelNo + "Name";
        }

        public static string GetProfilePartVersionPath(byte channelNo)
        {
            return "ProfilePart" + channelNo + "Version";
        }

        public string SupportedEvaluations
        {
            get
            {
                return _supportedEvaluations;
            }
            protected set
            { 
                _supportedEvaluations = value;
                RaisePropertyChanged();
            }
        }
    }
}
