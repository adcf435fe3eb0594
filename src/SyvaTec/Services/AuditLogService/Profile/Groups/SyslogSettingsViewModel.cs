/*
 * Holds the syslog client settings (enabled flag, server address and port) and moves them to and
 * from the SyslogCfg block at component 11, index 45 of an AtgContainer. A ChangeDetector watches
 * the three properties and sets HasChanges; its baseline is taken at construction and again after
 * each ReadFromContainer. The annotated properties form one SyslogSettings group. CheckIpAddrs
 * adds a cross-field IP check while the service is enabled.
 */
using CommonDAVFramework.Helper;
using DeviceUtilityConfigureModule.Helper;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using DravaRia.AtgCommunication;
using DravaRia.Profile;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;

namespace SyvaTec.Services.AuditLogService.Profile.Groups
{
    [I18N("SyvaTec")]
    public class SyslogSettingsViewModel : BindableBase, IResetCustomSetting, IConfigViewModel
    {
        private readonly I18NResourceDictionary _globalRes = new I18NResourceDictionary
        {
            ModuleId = "SharedDictionaries_Gobal"
        };

        private ChangeDetector<SyslogSettingsViewModel> _changeDetector;
        private bool _hasChanges;

        private IEnumerable<ProfileConfigGroup> _configGroups;
        private bool _serviceEnabled;
        /// <summary>
        /// Defaults that apply until ReadFromContainer replaces them; 514 is the standard syslog
        /// port.
        /// </summary>
        private string _serverAddress = "127.0.0.2";
        private ushort _serverPort = 514;

        public SyslogSettingsViewModel()
        {
            InitChangeDetector();
        }

        private void InitChangeDetector()
        {
            // The detector reports its result into HasChanges through this callback.
            _changeDetector = new ChangeDetector<SyslogSettingsViewModel>(this)
            {
                SetHasChanges = x => HasChanges = x
            };

            _changeDetector.Add(x => x.ServiceEnabled);
            _changeDetector.Add(x => x.ServerAddress);
            _changeDetector.Add(x => x.ServerPort);

            // Takes the default values as the baseline, so a new view model starts without
            // changes.
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get => _hasChanges;
            set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        public void ReadFromContainer(AtgContainer container)
        {
            // The stored IP is a uint that IPHelper turns into text, and Enabled is cast to bool.
            var sysCfg = container.GetBlock<SyslogCfg>(11, 45);
            ServiceEnabled = (bool)sysCfg.Enabled;
            ServerAddress = IPHelper.ParseIpToString(sysCfg.Ipaddress);
            ServerPort = sysCfg.Port;

            // Re-baselining after loading keeps the loaded values from counting as changes.
            _changeDetector.SetOriginals();
        }

        public void WriteToContainer(AtgContainer container)
        {
            // Fetches the same block and overwrites its fields in place; the change baseline is
            // not reset here.
            var sysCfg = container.GetBlock<SyslogCfg>(11, 45);
            sysCfg.Enabled = ServiceEnabled;
            sysCfg.Ipaddress = IPHelper.ParseIpToUint(ServerAddress);
            sysCfg.Port = ServerPort;
        }

        /// <summary>
        /// Built once on first access and then cached; the group binds this instance under the
        /// SyslogSettings name used by the property attributes.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups =>
            _configGroups ?? (_configGroups = CreateConfigGroups());

        private IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new List<ProfileConfigGroup>
            {
                new WendyDavConfigGroup(this, "SyslogSettings","SyslogSettings_O", "SyvaTec",
                    "lblLan1")
            };
        }

        [DisplayName("lblConfigServiceEnabled"), Description("ttConfigServiceEnabled")]
        [Group("SyslogSettings")]
        [Order(10)]
        public bool ServiceEnabled
        {
            get => _serviceEnabled;
            set
            {
                _serviceEnabled = value;
                RaisePropertyChanged(nameof(ServiceEnabled));
            }
        }

        [DisplayName("lblServerAdress"), Description("lblServerAdress")]
        [Group("SyslogSettings")]
        [Active("!ServiceEnabled")]
        [Order(20)]
        public string ServerAddress
        {
            get => _serverAddress;
            set
            {
                _serverAddress = value;
                RaisePropertyChanged(nameof(ServerAddress));
            }
        }

        [DisplayName("lblConfigPort"), Description("lblConfigPort")]
        [Group("SyslogSettings")]
        [RangeValidator(Min = "1", Max = "65535")]
        [Active("!ServiceEnabled")]
        [Order(30)]
        public ushort ServerPort
        {
            get => _serverPort;
            set
            {
                _serverPort = value;
                RaisePropertyChanged(nameof(ServerPort));
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckIpAddrs()
        {
            // Only an enabled service is checked, and null means no error. A result is returned
            // only when CheckPropIP recorded at least one offending property.
            if (ServiceEnabled)
            {
                var result = new CheckResult
                {
                    Message = _globalRes["msgInvalidIPFormat"] as string
                };

                //ServerAdress
                IPHelper.CheckPropIP(this, () => ServerAddress, result);

                if (result.PropertyInfos.Count > 0)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// There are no custom settings, so the reset and set members do nothing and the query
        /// members return false.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            //No implementation need
        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            //No implementation need
        }
    }
}
