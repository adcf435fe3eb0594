/*
 * Edits the system use notification, a block read from the admin container that carries an enabled
 * flag, a message text and a revision counter. The constructor loads the block, substituting a
 * localized default when the stored message is empty. It then copies the values into Enabled and
 * Message and records them as originals, so HasChanges turns true only once the user edits one of
 * them. The value list view model validates the properties, and its check level drives ResultReady
 * and OnResultReadyChanged. On OK the edited values are written back into the block and the whole
 * container is sent; with no changes the dialog just closes.
 */
using PelraVia.GeneratedCode;
using RalveZo;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;

namespace SyvaTec.Services.UserConfiguration.Dialog
{
    [I18N("SyvaTec")]
    public class ChangeSystemUseNotificationViewModel : BindableBase
    {
        protected readonly UserConfigurationImpl _userConfigurationImpl;

        private ChangeDetector<ChangeSystemUseNotificationViewModel> _changeDetector;

        protected readonly ResourceDictionary _resDic;
        /// <summary>
        /// Source of the notification block on load and the container written back on OK; both
        /// steps use this same instance.
        /// </summary>
        private readonly DravaRia.AtgCommunication.AtgContainer _adminWriteReadContainer;

        private bool _resultReady;
        private bool _hasChanges;
        private bool _enabled = true;
        private string _message = "";

        public ChangeSystemUseNotificationViewModel(
          UserConfigurationImpl userConfigurationImpl,
          DravaRia.AtgCommunication.AtgContainer adminWriteReadContainer)
        {
            var i18NManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            _resDic = i18NManager.GetResourceDictionary("SyvaTec");

            _userConfigurationImpl = userConfigurationImpl;
            _adminWriteReadContainer = adminWriteReadContainer;

            var systemUseNotification = _adminWriteReadContainer.GetBlock<SystemUseNotification>(TelterenComCardAddress.SystemUseNotification);

            // The default text is written into the block before the originals are recorded. An
            // untouched default therefore doesn't count as a change and isn't saved unless the
            // user edits something.
            if (string.IsNullOrEmpty(systemUseNotification.Message))
                systemUseNotification.Message = _resDic["lblSystemUseNotificationDefault"] as string;

            // The detector is built before the properties are assigned, so its own SetOriginals
            // captures the field defaults. The second call below re-captures the loaded values, so
            // HasChanges starts false.
            InitChangeDetector();

            Enabled = systemUseNotification.Enabled;
            Message = systemUseNotification.Message;

            _changeDetector.SetOriginals();

            OkCmd = new DelegateCommand(ExecuteOk);
            CancelCmd = new DelegateCommand(ExecuteCancel);


            ValueListViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = this;
            ValueListViewModel.Groupfilter = "UserConfigSettings";
            // Weak subscription limited to CheckLevel changes. The direct call afterwards sets
            // ResultReady for the initial values, since no change event has fired yet.
            PropertyChangedEventManager.AddHandler(ValueListViewModel, UpdateResultReady, nameof(ValueListViewModel.CheckLevel));
            UpdateResultReady();
        }

        protected void ExecuteOk()
        {
            // Nothing was edited, so the dialog closes with Ok without sending anything.
            if (!HasChanges)
            {
                CloseCallback(ResultEnum.Ok);
                return;
            }

            var systemUseNotification = _adminWriteReadContainer.GetBlock<SystemUseNotification>(TelterenComCardAddress.SystemUseNotification);
            systemUseNotification.Enabled = Enabled;
            systemUseNotification.Message = Message;
            // Revision goes up by one on each save that has changes, after Enabled and Message are
            // set on the block.
            systemUseNotification.Revision++;

            try
            {
                // The whole container, including the edited block, is written; CloseCallback runs
                // only if this call doesn't throw.
                _userConfigurationImpl.EnhancedDataExechange.SetContainer(_adminWriteReadContainer);
                CloseCallback(ResultEnum.Ok);
            }
            catch (Exception ex)
            {
                // On failure the error and the attempted message are logged and a modal error is
                // shown. The dialog stays open with the edited values.
                log.Error("Failed to change login message to this value:\n" + systemUseNotification.Message, ex);
                _userConfigurationImpl.MsgProvider.ShowModalMsg(_resDic["lblError"] as string,
                    _resDic["lblSaveSystemUseNotificationFailed"], ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
            }
        }

        private void ExecuteCancel()
        {
            // Forced to true regardless of the check level, which also raises
            // OnResultReadyChanged, before closing with Cancel.
            ResultReady = true;
            CloseCallback(ResultEnum.Cancel);
        }

        public Action<ResultEnum> CloseCallback { get; set; }

        public DelegateCommand OkCmd { get; set; }
        public DelegateCommand CancelCmd { get; set; }

        [DisplayName("lblEnabled")]
        [Description("lblEnabled")]
        [Group("UserConfigSettings")]
        [Order(10)]
        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblMessage")]
        [Description("lblMessage")]
        [Group("UserConfigSettings")]
        [Order(20)]
        [Cardinality(10000, "utf-8")]
        [MultiLineText(true)]
        [Active("!Enabled")]
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// An empty message is an error only while the notification is enabled; a disabled
        /// notification may carry empty text. Returns null when there is nothing to report.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckMessage()
        {
            if (Enabled && Message == string.Empty)
            {
                var localization = PropertyHelper.GetDisplayName<string>(() => Message, "SyvaTec");
                return new CheckResult { Message = string.Format(_resDic["msgPropX_CantBeEmpty"] as string, localization), PropertyInfos = { PropertyHelper.GetProperty<string>(() => Message) } };
            }
            return null;
        }


        public IValueListViewModel ValueListViewModel { get; }

        public event EventHandler<bool> OnResultReadyChanged;

        public bool ResultReady
        {
            get => _resultReady;
            set
            {
                _resultReady = value;
                RaisePropertyChanged();
                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }
        /// <summary>
        /// The optional parameters let this method serve both as the CheckLevel change handler and
        /// as a plain call from the constructor. ResultReady is true only at CheckLevel.Ok.
        /// </summary>
        public void UpdateResultReady(object sender = null, PropertyChangedEventArgs e = null)
        {
            ResultReady = ValueListViewModel.CheckLevel == CheckLevel.Ok;
        }

        public bool HasChanges
        {
            get => _hasChanges;
            set
            {
                _hasChanges = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Registers Enabled and Message with the detector, which reports through SetHasChanges
        /// whether they differ from the recorded originals.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<ChangeSystemUseNotificationViewModel>(this);
            _changeDetector.SetHasChanges = (x) => HasChanges = x;
            _changeDetector.Add(x => x.Enabled);
            _changeDetector.Add(x => x.Message);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// One logger for the class, named after the declaring type found by reflection.
        /// </summary>
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
