/*
 * Holds the editable SNTP settings for a device profile (enabled flag, server address, port,
 * update interval and daily sync time) and moves them in and out of one SNTPCfg block of an
 * AtgContainer, converting the sync time between local time and UTC. ReadFromContainer loads the
 * block and resets the ChangeDetector baseline, so HasChanges turns true only for later edits. The
 * constructor must create ConfigParaSelectCmd before anything calls its RaiseCanExecuteChanged,
 * and Profile must be set before a connection test runs, because the command executor comes from
 * it. Cross-check methods validate the address and time text, and NextSchedules previews the next
 * three sync times.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using PelraVia.GeneratedCode;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonDeviceInterface.Service;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DeviceUtilityConfigureModule.Helper;
using log4net;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyProfilModule.Groups;
using SeldaRen.Commands;

// ReSharper disable ExplicitCallerInfoArgument
// ReSharper disable ParameterHidesMember
// ReSharper disable InconsistentNaming
namespace SeldaRen.Services.SNTPService.Profile.Groups
{
    [I18NAttribute("SeldaRen")]
    public class SNTPSettingsViewModel : BindableBase, IResetCustomSetting, IProfilePart
    {
        /// <summary>
        /// Created in InitChangeDetector; its baseline is taken again after every
        /// ReadFromContainer.
        /// </summary>
        private ChangeDetector<SNTPSettingsViewModel> _changeDetector;
        protected IValueListViewModel _valueListViewModel;
        private readonly IBusyIndicator BusyIndicator;
        private readonly CommonUIInterfaces.UiMessages.IMsgProvider MsgProvider;
        /// <summary>
        /// Null until the Profile setter assigns it; TestConnectionTask relies on it.
        /// </summary>
        private IEnhancedCommandExecution EnhancedCommandExecution;
        private readonly Ii18nManager i18nManager;
        private bool _hasChanges;
        DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private TimeIntervalValues _updateInterval;
        private string _nextSchedules;

        public SNTPSettingsViewModel()
        {
            // Services come from the global service locator, so it must be configured before this
            // view model is constructed.
            this.BusyIndicator = CommonServiceLocator.ServiceLocator.Current.GetInstance<IBusyIndicator>();
            this.MsgProvider = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.UiMessages.IMsgProvider>();
            i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();

            ValueListViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = this;
            // Matches the GroupAttribute value on the editable properties of this class.
            ValueListViewModel.Groupfilter = "SNTPSettings";

            // Must run before InitChangeDetector, the call at 69 and any property setter, since
            // those call ConfigParaSelectCmd.RaiseCanExecuteChanged.
            InitCommands();
            // The value list routes action hooks such as "btnTest" (declared on IPAddress) through
            // this wrapper to ConfigParaSelectCmd.
            var cmd = new InnerActionCmd();
            cmd.AddCmd(ConfigParaSelectCmd);
            ValueListViewModel.InnerActionCommand = cmd;
            // SetOriginals here records the field defaults as the unchanged state.
            InitChangeDetector();



            // Listens only for CheckLevel changes and holds the view model through a weak event
            // manager; the direct call after it copies the initial level once, since the handler
            // ignores its arguments.
            PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, "CheckLevel");
            ValueListViewModel_PropertyChanged(null, null);

            // DateTime values in NextSchedules are formatted with the current culture, so a
            // culture change triggers a refresh.
            CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<CurrentCultureChangedEvent>().Subscribe(UpdateNextSchedules);
        }

        /// <summary>
        /// The culture name argument is ignored; only a NextSchedules change is raised.
        /// </summary>
        private void UpdateNextSchedules(string obj)
        {
            this.RaisePropertyChanged("NextSchedules");
        }
        public IValueListViewModel ValueListViewModel
        {
            get
            {
                return this._valueListViewModel;
            }
            protected set
            {
                this._valueListViewModel = value;
            }
        }

        /// <summary>
        /// Copies the value list's check level to the first config group (creating ConfigGroups on
        /// first use) and re-queries the test command, whose CanExecute needs CheckLevel.Unknown.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var configGroup = ConfigGroups.FirstOrDefault();
            if (configGroup != null)
            {
                configGroup.CheckLevel = this.ValueListViewModel.CheckLevel;
                ConfigParaSelectCmd.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Only the five public properties listed are tracked; the Inner properties are derived
        /// from them and are not.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SNTPSettingsViewModel>(this);
            _changeDetector.SetHasChanges = x => { HasChanges = x; };
            _changeDetector.Add(x => x.Enabled);
            _changeDetector.Add(x => x.IPAddress);
            _changeDetector.Add(x => x.PortNo);
            _changeDetector.Add(x => x.UpdateInterval);
            _changeDetector.Add(x => x.UpdateTime);
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged();
            }
        }

        public void WriteToContainer(DravaRia.AtgCommunication.AtgContainer container)
        {
            SNTPCfg block = container.GetBlock<SNTPCfg>((byte)11, (byte)17);

            // Enabled is stored as 1 or 0, the address as a uint converted from the dotted string,
            // and the interval as its enum value.
            block._Enabled = this.Enabled ? (byte)1 : (byte)0;
            block._IPAddress = this.InnerIPAddress;
            block._PortNo = PortNo;
            block._UpdateInterval = (uint)UpdateInterval;

            // WriteToContainer does not reset the change baseline, so HasChanges keeps its value
            // after writing.
            block._UpdateTime = TimeToUtc(this.InnerUpdateTime);

        }

        public void ReadFromContainer(DravaRia.AtgCommunication.AtgContainer container)
        {
            SNTPCfg block = container.GetBlock<SNTPCfg>((byte)11, (byte)17);

            // A missing block leaves every property and the change baseline as they were.
            if (block == null)
                return;

            // Any stored value other than 1 reads as disabled.
            this.Enabled = block._Enabled == 1 ? true : false;

            this.InnerIPAddress = block._IPAddress;
            this.PortNo = block._PortNo;
            this.UpdateInterval = (TimeIntervalValues)block._UpdateInterval;

            this.InnerUpdateTime = UtcToLocal(block._UpdateTime);

            // Makes the freshly loaded values the baseline so they are not reported as user
            // changes.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Builds today's UTC calendar date with the given hour, minute and second, with
        /// Unspecified kind, so ToUniversalTime treats it as local; at UTC+2, 08:30 becomes 06:30,
        /// and 01:00 becomes 23:00 with the day change dropped. Seconds are zeroed and the offset
        /// in force on that date is used.
        /// </summary>
        private Time TimeToUtc(Time innerUpdateTime)
        {
            var localDateTime = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, (int)innerUpdateTime.Hour, (int)innerUpdateTime.Min, (int)innerUpdateTime.Sec);
            localDateTime = localDateTime.ToUniversalTime();

            return new Time
            {
                Year = 0,
                Month = 0,
                Day = 0,
                Hour = (byte)(localDateTime.Hour),
                Min = (byte)(localDateTime.Minute),
                Sec = 0,
                Microsec = 0
            };
        }

        /// <summary>
        /// The reverse of TimeToUtc: ToLocalTime treats the Unspecified value as UTC, so at UTC+2,
        /// 06:30 becomes 08:30; only hour and minute are kept.
        /// </summary>
        private Time UtcToLocal(Time innerUpdateTime)
        {
            var localDateTime = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, (int)innerUpdateTime.Hour, (int)innerUpdateTime.Min, (int)innerUpdateTime.Sec);
            localDateTime = localDateTime.ToLocalTime();

            return new Time
            {
                Year = 0,
                Month = 0,
                Day = 0,
                Hour = (byte)(localDateTime.Hour),
                Min = (byte)(localDateTime.Minute),
                Sec = 0,
                Microsec = 0
            };
        }


        /// <summary>
        ///     ConfigParaSelectCmd
        /// </summary>

        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get
            {
                return this._configParaSelectCmd;
            }
            protected set
            {
                this._configParaSelectCmd = value;
                this.RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }
        /// <summary>
        /// Only the "btnTest" key does anything; other keys are ignored.
        /// </summary>
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            if (actionHookEvent.ActionKey == "btnTest")
            {
                this.TestConnection();
            }
        }

        /// <summary>
        /// The test is enabled only when SNTP is enabled, the first group's check level is Unknown
        /// and the device key is known to be non-virtual; a null profile, context or key makes the
        /// comparison with false fail and disables it.
        /// </summary>
        public bool CanExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            if (actionHookEvent.ActionKey == "btnTest")
            {
                var group = this.ConfigGroups.FirstOrDefault();
                return this.Enabled && group?.CheckLevel == CheckLevel.Unknown && this?.Profile?.EditorDeviceContext?.Key?.IsVirtual == false;
            }
            else
            {
                return false;
            }
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private void TestConnection()
        {
            // Runs TestConnectionTask through the busy indicator, with the text key as its label,
            // and then hands any exception or result to TestConnectionTaskCallback.
            this.BusyIndicator.QueueBusyTask(TestConnectionTask, TestConnectionTaskCallback, "lblTestSNTPConnection", true, false);
        }

        private object TestConnectionTask(ITaskInfo t)
        {
            // Sends the current address as a uint together with the port; a failure reaches the
            // callback as an exception, and the result is always null.
            this.EnhancedCommandExecution.ExcuteCmd(
                   new TestSNTPConnection(InnerIPAddress, PortNo));

            return null;
        }

        /// <summary>
        /// Shows a localized error message and logs the exception when the test threw; otherwise
        /// shows a localized success message.
        /// </summary>
        private void TestConnectionTaskCallback(Exception ex, object result)
        {
            if (ex != null)
            {
                this.MsgProvider.ShowMsg(this.ConfigGroups.First().DisplayName, i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["msgTestSNTPConnectionFailed"] as string, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, 5);
                Log.Error(ex, ex);
            }
            else
            {
                this.MsgProvider.ShowMsg(this.ConfigGroups.First().DisplayName, i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["msgTestSNTPConnectionOK"] as string, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Info);
            }
        }

        /// <summary>
        ///     Create the configuration groups
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // One group is created, titled by the "lblSNTPSettings" key, with GetView as its view
            // factory and GetReportItems as its report source.
            var groups = new List<ProfileConfigGroup>();
            var groupGenerals =
             new I18nProfileConfigGroup("SeldaRen", "lblSNTPSettings", this.GetView, this,
                 new DavGroupSummary(new List<SimpleSummaryProp>(), ".*"), this.GetReportItems, null);
            groups.Add(groupGenerals);
            return groups;
        }
        protected void InitCommands()
        {
            this.ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(
                this.ExecuteconfigParaSelect, this.CanExecuteconfigParaSelect);
        }
        /// <summary>
        /// The view receives the passed parameter, not necessarily this instance, as its
        /// DataContext.
        /// </summary>
        public virtual FrameworkElement GetView(object param)
        {
            return new SNTPSettingsView
            {
                DataContext = param
            };
        }

        public virtual List<ReportItem> GetReportItems(int hierarchie)
        {
            // Needs both ConfigGroups and a non-null Profile.
            return ReportItemCreator.GetReportItemList(this, this.ConfigGroups.First().DisplayName, "(SNTPSettings)", this.Profile.DisplayName, 20, 100);
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Created on first access and cached afterwards.
                if (this._configGroups == null)
                {
                    this._configGroups = this.CreateConfigGroups();
                }
                return this._configGroups;
            }
        }

        public string DisplayName
        {
            get
            {
                // Looked up from the shared resource dictionary on each read, so it follows
                // culture changes.
                return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSNTPSettings"] as string;
            }
        }

        /// <summary>
        ///     Enabled
        /// </summary>
        private bool _enabled = true;
        [DisplayNameAttribute("lblEnabled")]
        [DescriptionAttribute("ttEnabled")]
        [GroupAttribute("SNTPSettings")]
        [OrderAttribute(10)]
        public bool Enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {
                this._enabled = value;
                this.RaisePropertyChanged("Enabled");
                // CanExecuteconfigParaSelect depends on Enabled, so the test command is
                // re-queried.
                ConfigParaSelectCmd.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        ///     IPAddress
        /// </summary>
        private string _iPAddress = "127.0.0.1";

        /// <summary>
        /// XmlIgnore keeps this uint form out of XML serialization; the string IPAddress is
        /// serialized instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public uint InnerIPAddress
        {
            get
            {
                return IPHelper.ParseIpToUint(IPAddress);
            }
            set
            {
                // Writes the backing field directly and raises the change under "IPAddress", the
                // name bound by the view.
                this._iPAddress = IPHelper.ParseIpToString(value);
                this.RaisePropertyChanged("IPAddress");
                ConfigParaSelectCmd.RaiseCanExecuteChanged();
            }
        }

        [DisplayNameAttribute("lblSNTPIp")]
        [DescriptionAttribute("ttSNTPIp")]
        [GroupAttribute("SNTPSettings")]
        [OrderAttribute(20)]
        [ActiveAttribute("!Enabled")]
        [ActionHook("btnTest", "TestConnection", "")]
        public string IPAddress
        {
            get
            {
                return this._iPAddress;
            }
            set
            {
                this._iPAddress = value;
                this.RaisePropertyChanged("IPAddress");
            }
        }

        /// <summary>
        ///     PortNo
        /// </summary>
        private ushort _portNo = 123;

        [DisplayNameAttribute("lblPortNo")]
        [DescriptionAttribute("ttPortNo")]
        [GroupAttribute("SNTPSettings")]
        [OrderAttribute(30)]
        [ActiveAttribute("!Enabled")]
        [VisibleAttribute(false)]
        public ushort PortNo
        {
            get
            {
                return this._portNo;
            }
            set
            {
                this._portNo = value;
                this.RaisePropertyChanged("PortNo");
                ConfigParaSelectCmd.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        ///     UpdateInterval
        /// </summary>
        [DisplayNameAttribute("lblUpdateInterval")]
        [DescriptionAttribute("ttUpdateInterval")]
        [GroupAttribute("SNTPSettings")]
        [OrderAttribute(50)]
        [ActiveAttribute("!Enabled")]
        public TimeIntervalValues UpdateInterval
        {
            get
            {
                return this._updateInterval;
            }
            set
            {
                this._updateInterval = value;
                this.RaisePropertyChanged("UpdateInterval");
                // The schedule preview depends on the interval, so it is refreshed as well.
                this.RaisePropertyChanged("NextSchedules");
            }
        }

        /// <summary>
        /// Rebuilt on every read from today's date at the parsed sync hour and minute in local
        /// time, then listed as the next three occurrences and a final "- ..." line.
        /// </summary>
        public string NextSchedules
        {
            get
            {
                var time = DateTime.Now;
                var next3Schedules = GetNextDateTimes(this.UpdateInterval, new DateTime(time.Year, time.Month, time.Day, (int)this.InnerUpdateTime.Hour, (int)this.InnerUpdateTime.Min, 0, DateTimeKind.Local));
                _nextSchedules = $"- {next3Schedules.Item1}\r\n- {next3Schedules.Item2}\r\n- {next3Schedules.Item3}\r\n- ...";
                return _nextSchedules;
            }
        }

        private Tuple<DateTime, DateTime, DateTime> GetNextDateTimes(TimeIntervalValues interval, DateTime nextDateTime)
        {
            var now = DateTime.Now;
            // DAILY gives 86400 / 3600 = 24 hours; any other member is read as a number of
            // seconds, so a value of 7200 gives a 2 hour step.
            uint spanHours = (uint)(interval == TimeIntervalValues.DAILY ? 86400 : (int)interval) / 3600;

            // Moves forward from today's sync time until it is no longer in the past; with sync at
            // 08:00, a 6 hour step and 13:00 now, the result is 14:00, 20:00 and 02:00 the next
            // day.
            while (nextDateTime < now)
            {
                nextDateTime = nextDateTime.AddHours(spanHours);
            }
            return new Tuple<DateTime, DateTime, DateTime>(nextDateTime, nextDateTime.AddHours(spanHours), nextDateTime.AddHours(spanHours * 2));
        }

        /// <summary>
        ///     UpdateTime
        /// </summary>
        private string _updateTime = "00:00";

        [System.Xml.Serialization.XmlIgnore]
        public Time InnerUpdateTime
        {
            get
            {
                // Accepts hours 0 to 23 with an optional leading zero and minutes 00 to 59, so
                // "7:05" is valid; "24:00" is not.
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("^(?<HOUR>([01]?[0-9])|(2[0-3])):(?<MINUTE>[012345][0-9])$");

                // Text that does not match gives 00:00, so it is written as midnight; CheckTime
                // reports the bad text separately.
                if (!r.IsMatch(this.UpdateTime))
                    return new Time
                    {
                        Year = 0,
                        Month = 0,
                        Day = 0,
                        Hour = 0,
                        Min = 0,
                        Sec = 0,
                        Microsec = 0
                    };

                System.Text.RegularExpressions.Match m = r.Match(this.UpdateTime);
                return new Time
                {
                    Year = 0,
                    Month = 0,
                    Day = 0,
                    Hour = byte.Parse(m.Groups["HOUR"].Value),
                    Min = byte.Parse(m.Groups["MINUTE"].Value),
                    Sec = 0,
                    Microsec = 0
                };
            }
            set
            {
                // Formats two-digit hours and minutes, so hour 7 and minute 5 give "07:05".
                this.UpdateTime = string.Format("{0:00}:{1:00}", value.Hour, value.Min);
            }
        }

        [DisplayNameAttribute("lblSyncTime")]
        [DescriptionAttribute("ttSyncTime")]
        [GroupAttribute("SNTPSettings")]
        [OrderAttribute(40)]
        [UnitAttribute("HH:MM", "false")]
        [ActiveAttribute("!Enabled")]
        public string UpdateTime
        {
            get
            {
                return this._updateTime;
            }
            set
            {
                this._updateTime = value;
                this.RaisePropertyChanged("UpdateTime");
                // The schedule preview depends on the sync time, so it is refreshed as well.
                this.RaisePropertyChanged("NextSchedules");
            }
        }

        AbstractConfigProfile _profile;
        public AbstractConfigProfile Profile
        {
            get
            {
                return this._profile;
            }
            set
            {
                // Setting a non-null profile also takes the command executor from its editor
                // device context; setting null keeps the previous executor.
                this._profile = value;
                if (_profile != null)
                {
                    SNTPServiceImpl s = _profile.EditorDeviceContext as SNTPServiceImpl;
                    EnhancedCommandExecution = s.CommandExecution;
                }
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckIpAddrs()
        {
            // A disabled SNTP setting is never validated; null means no error.
            if (!Enabled)
            {
                return null;
            }
            CheckResult result = new CheckResult();
            result.Message = string.Format(PropertyHelper.GetLocalizedString("msgInvalidIPFormat", "SeldaRen"));
            // The result is kept only if the check added a failing property to it.
            IPHelper.CheckPropIP(this, () => IPAddress, result);

            if (result.PropertyInfos.Count == 0)
                result = null;
            return result;
        }

        [CrossCheckMethod]
        public CheckResult CheckTime()
        {
            if (!Enabled)
            {
                return null;
            }

            // Same pattern as InnerUpdateTime, so any text that parser would turn into 00:00 is
            // reported here.
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("^(?<HOUR>([01]?[0-9])|(2[0-3])):(?<MINUTE>[012345][0-9])$");
            CheckResult result = null;
            if (!r.IsMatch(this.UpdateTime))
            {
                result = new CheckResult();
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.UpdateTime));
                result.Message = string.Format(PropertyHelper.GetLocalizedString("msgInvalidTimeFormat", "SeldaRen"));
            }
            return result;
        }

        /// <summary>
        /// The custom-setting members have no effect: nothing is reset or stored, and both queries
        /// return false.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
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
        }
    }
}
