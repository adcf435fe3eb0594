/*
 * A number-keyed view model for one digital-output subpart: a number of 1 selects log channel 1,
 * and any other number selects channel 2. The non-generic base holds the display name, the
 * enabled, change and check-level flags and the alert and danger block addresses, and writes
 * danger and alert log events into an AtgContainer. The generic subclass takes a measurement
 * feeder of type TScr and the first settings object of type TCfg. Only when the feeder has the
 * right type does it register for availability changes and build a value-list view model, whose
 * CheckLevel it mirrors. FunctionAvailable needs the feeder and the config present and both
 * accepted by the subclass checks.
 */
using DravaRia.AtgCommunication;
using DixonProfileModule.Common;
using Prism.Mvvm;
using System.Linq;
using CommonDeviceInterface.LogEvent;
using WendyProfileModule.Interfaces;
using System.Windows.Input;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using CommonUIInterface.Extensions;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public abstract class AbstractDigitalOutputSubpartViewModel : BindableBase, ILogEventSource
    {
        /// <summary>
        /// Set once in the constructor and passed to every log event this subpart adds.
        /// </summary>
        private LogChannelType logChannelType;
        private string _displayName;
        private bool _functionEnabled;
        private bool _hasChanges;
        private CheckLevel _checkLevel;
        private IConfigurableDevice _editorDeviceContext;

        #region Properties

        public abstract string[] DisplayNameLblParts { get; }

        public IValueListViewModel ValueListViewModel { get; protected set; }

        public abstract bool LimitSuppressionEnabled { get; set; }

        public abstract ushort EventIdLimitSupressionActive { get; }

        public abstract ushort EventIdLimitSupressionInactive { get; }

        /// <summary>
        /// One command instance per subpart; ActionCmd exposes it, and InitDavViewModel hands it to
        /// the value list.
        /// </summary>
        protected InnerActionCmd InnerActionCmd { get; } = new InnerActionCmd();

        #endregion Properties

        #region Constructors

        public AbstractDigitalOutputSubpartViewModel(int number)
        {
            Number = number;
            // Only number 1 maps to Channel1; 2, 0 or any other value maps to Channel2.
            logChannelType = (number == 1) ? LogChannelType.Channel1 : LogChannelType.Channel2;
        }

        #endregion Constructors

        #region Abstract members

        public abstract bool FunctionAvailable { get; }

        public abstract void WriteToContainer(AtgContainer container);

        public abstract void ReadFromContainer(AtgContainer container);

        public abstract string Group { get; }

        public abstract void SetDefaultLimits();

        public abstract ChannelEnum UsedMeasureChannel { get; }

        #endregion

        #region public member

        public int Number { get; }

        public string DisplayName {
            get
            {
                return _displayName;
            }
            protected set
            {
                _displayName = value;
                RaisePropertyChanged();
            }
        }

        public BlockAddress AlertSource { get; protected set; }

        public BlockAddress DangerSource { get; protected set; }

        public virtual bool FunctionEnabled
        {
            get
            {
                return _functionEnabled;
            }
            set
            {
                _functionEnabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// When FunctionEnabled is true, adds one log block for DangerSource and one for
        /// AlertSource, each carrying an entered and a left event on this subpart's channel. When
        /// it is false, the container is left untouched. Overrides that skip the base call lose
        /// these four events.
        /// </summary>
        public virtual void AddLogEvents(AtgContainer container)
        {
            if (FunctionEnabled)
            {
                // Alarm
                var block = LogEvtHelper.AddLogEvt(container, DangerSource);
                LogEvtHelper.AddLogEvt(container, block, 3, logChannelType, LogEventDefs.UM_ENTERED_DANGER_ALARM.Id, 1, 0);
                LogEvtHelper.AddLogEvt(container, block, 3, logChannelType, LogEventDefs.UM_LEFT_DANGER_ALARM.Id, 2, 0);
                var block2 = LogEvtHelper.AddLogEvt(container, AlertSource);
                LogEvtHelper.AddLogEvt(container, block2, 3, logChannelType, LogEventDefs.UM_ENTERED_ALERT_ALARM.Id, 1, 0);
                LogEvtHelper.AddLogEvt(container, block2, 3, logChannelType, LogEventDefs.UM_LEFT_ALERT_ALARM.Id, 2, 0);
            }
        }

        public ICommand ActionCmd {
            get { return InnerActionCmd; }
        }

        public virtual bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            protected set
            {
                _hasChanges = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the level actually differs, unlike HasChanges and
        /// FunctionEnabled, which raise on every set.
        /// </summary>
        public virtual CheckLevel CheckLevel
        {
            get { return _checkLevel; }
            protected set
            {
                if (_checkLevel != value)
                {
                    _checkLevel = value;
                    RaisePropertyChanged();
                }
            }
        }

        public virtual IConfigurableDevice EditorDeviceContext
        {
            get { return _editorDeviceContext; }
            set
            {
                _editorDeviceContext = value;
                RaisePropertyChanged();
            }
        }

        #endregion public member
    }

    public abstract class AbstractDigitalOutputSubpartViewModel<TScr, TCfg> : AbstractDigitalOutputSubpartViewModel
        where TScr : class, IMeasurement
        where TCfg : IOutputSettings
    {
        private TCfg _config;

        protected TScr feeder;

        protected TCfg Config { get { return _config; } }

        #region Constructors

        /// <summary>
        /// If the feeder is not a TScr, the base state is still built, but feeder and
        /// ValueListViewModel stay null.
        /// </summary>
        public AbstractDigitalOutputSubpartViewModel(IMeasurement feeder, IOutputSettings[] configs, int number)
            : base(number)
        {
            // Takes the first matching settings object and ignores any later ones; with no match,
            // Config is default(TCfg).
            _config = configs.OfType<TCfg>().FirstOrDefault();

            if (feeder is TScr measurement) { this.feeder = measurement; }

            if (this.feeder != null)
            {
                // These calls run inside the base constructor, so overrides execute before the
                // derived constructor body has assigned its own fields.
                RegisterFunctionAvailableChanged(this.feeder);
                InitDavViewModel();
            }
        }

        protected virtual void InitDavViewModel()
        {
            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            // Listens only for changes to the value list's CheckLevel, through the weak-event
            // manager.
            System.ComponentModel.PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, "CheckLevel");
            ValueListViewModel.Groupfilter = Group;
            ValueListViewModel.InnerActionCommand = ActionCmd;
            ValueListViewModel.Model = this;
            // The handler fires only on later changes, so it is called once here to copy the
            // current CheckLevel right away.
            ValueListViewModel_PropertyChanged(null, null);
        }

        private void ValueListViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CheckLevel = ValueListViewModel.CheckLevel;
        }

        /// <summary>
        /// Subclasses call this from their feeder notifications so that bindings re-read
        /// FunctionAvailable.
        /// </summary>
        protected void RaiseIsFunctionAvailableChanged()
        {
            RaisePropertyChanged(nameof(FunctionAvailable));
        }

        #endregion Constructors

        #region Abstract members

        protected abstract void RegisterFunctionAvailableChanged(TScr feeder);

        protected abstract bool IsFunctionAvailable(TScr feeder);

        protected abstract bool IsFunctionEnabled(TCfg config);

        #endregion

        #region public members

        public override bool FunctionAvailable
        {
            get
            {
                // Short-circuiting ensures IsFunctionAvailable and IsFunctionEnabled are never
                // called with a null feeder or null config.
                return feeder != null && IsFunctionAvailable(feeder) && Config != null && IsFunctionEnabled(Config);
            }
        }

        public bool FunctionAvailableForRemoting
        {
            get
            {
                // Same feeder test as FunctionAvailable but without the config checks, so it can
                // be true while FunctionAvailable is false.
                return feeder != null && IsFunctionAvailable(feeder);
            }
        }

        #endregion public members
    }
}
