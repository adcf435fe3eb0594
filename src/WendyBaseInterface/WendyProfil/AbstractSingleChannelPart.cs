using System;
using System.Collections.Generic;
using System.Linq;
using CommonDeviceInterface.Profile;
using DravaRia.AtgCommunication;
using Prism.Mvvm;
using CommonUIInterface.Wizard;
using System.Diagnostics.CodeAnalysis;
using CommonDeviceInterfaces.Device;
using log4net;
using CommonUIInterfaces.I18n;
using System.Runtime.CompilerServices;

namespace WendyBaseInterface.WendyProfil
{
    /// <summary>
    /// Base for a profile part that configures one channel. Config groups and the setup page are
    /// created lazily on first read and cached.
    /// </summary>
    public abstract class AbstractSingleChannelPart : BindableBase, IProfilePart
    {
        private IWizardSubPage _setupSubPage;
        #region IProfilePart Members

        private byte _channelNo;

        public byte ChannelNo
        {
            get { return _channelNo; }
            protected set { _channelNo = value; }
        }

        private IEnumerable<ProfileConfigGroup> _configGroups;

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // CreateConfigGroups runs once per instance; later changes in what it would return
                // are not seen. The check is not thread-safe.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }
        /// <summary>
        /// Subclasses write and read the channel's own settings in the shared device configuration
        /// container.
        /// </summary>
        public abstract void WriteToContainer(DravaRia.AtgCommunication.AtgContainer configContainer);
        public abstract void ReadFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer);
        #endregion

        #region IMeasurement and IProfilePart

        public abstract string MeasurementKey
        {
            get;
        }

        #endregion

        #region programmer overrideable ConfigContainer..

        /// <summary>
        /// Fills part specifics in the <paramref name="configContainer"/>
        /// Programmer overrides this in succesors to add Meta-Data specific to the profilepart (like Channelno, Profile-Part-NAme and Version)
        /// to the standard configContainer.
        /// </summary>
        /// <param name="configContainer"></param>
        protected virtual void WritePartMetaDataToContainer(AtgContainer configContainer)
        {
        }

        /// <summary>
        /// Reads part specifics from the <paramref name="configContainer"/>
        /// Programmer overrides this in succesors to read Meta-Data specific to the profilepart (like Channelno, Profile-Part-NAme and Version)
        /// from the standard <paramref name="configContainer"/>.
        /// </summary>
        /// <param name="configContainer"></param>
        protected virtual void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
        }
        #endregion
        #region Creation of Profilpart's OptionConfig

        /// <summary>
        /// Creates <see cref="ProfileConfigGroup">gruoup</see> pages for user interface.
        /// In this method the entries of the taskbar are applied.
        /// </summary>
        /// <returns></returns>
        protected abstract IEnumerable<ProfileConfigGroup> CreateConfigGroups();
        #endregion

        public abstract AbstractConfigProfile Profile
        {
            get;
            set;
        }

        protected abstract string ProfilePartName
        {
            get;
        }

        protected abstract string ProfilePartVersion
        {
            get;
        }

        #region setup-wizard

        /// <summary>
        /// Programmer overrides this setup-wizard creator.
        /// </summary>
        /// <returns></returns>
        protected virtual IWizardSubPage CreateSetupSubPage()
        {
            // Null means the part has no page in the setup wizard.
            return null;
        }

        public IWizardSubPage SetupSubPage
        {
            get
            {
                // A null result is not cached, so CreateSetupSubPage runs again on each read until
                // it returns a page.
                if (_setupSubPage == null)
                {
                    _setupSubPage = CreateSetupSubPage();
                }
                return _setupSubPage;
            }
        }
        #endregion
        /// <summary>
        /// The channel number is fixed at construction; subclasses may change it through the
        /// protected setter.
        /// </summary>
        public AbstractSingleChannelPart(byte channelNo)
        {
            this.ChannelNo = channelNo;
        }

        private bool _hasChanges;

        public bool HasChanges
        {
            get { return _hasChanges; }
            protected set
            {
                _hasChanges = value;
                // Raised on every assignment, even when the value does not change.
                RaisePropertyChanged();
            }
        }

        private IConfigurableDevice _editorDeviceContext;

        public virtual IConfigurableDevice EditorDeviceContext
        {
            get { return _editorDeviceContext; }
            set
            {
                _editorDeviceContext = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to true; parts without a limit level multiplier override this.
        /// </summary>
        public virtual bool ShowLimitLevelMultiplier
        {
            get { return true; }
        }
    }
}
