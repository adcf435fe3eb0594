/*
 * Base view model for a user settings form: it holds first name, last name, a disable flag and a
 * selected role, offers four localized roles, and leaves OK handling and LoginName to subclasses.
 * A located IValueListViewModel gets this object as its Model with group filter
 * UserConfigSettings, and its CheckLevel decides ResultReady. ResultReady is raised both as a
 * property change and through OnResultReadyChanged for views to forward. CheckName supplies the
 * empty and blank-edge rules behind the two CrossCheckMethod checks, and Cancel marks the result
 * ready before calling CloseCallback with CANCEL.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using PelraVia.GeneratedCode;
using Prism.Commands;
using Prism.Mvvm;
using log4net;
using System.Collections.Generic;

namespace SyvaTec.Services.UserConfiguration.Dialog
{
    [I18N("SyvaTec")]
    public abstract class AbstractUserConfigViewModel : BindableBase
    {
        protected readonly UserConfigurationImpl _userConfigurationImpl;
        protected readonly ResourceDictionary _resDic;
        protected static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string _firstName = "";

        private string _lastName = "";

        private bool _disableAccount;

        private IEnumerable<UserRoleItem> _availableRoles;

        private UserRoleType _selectedRole = UserRoleType.ADMINISTRATOR;

        private bool _resultReady;


        /// <summary>
        /// Order matters: ValueListViewModel is created and given its Model before the CheckLevel
        /// handler is attached and UpdateResultReady first reads CheckLevel.
        /// </summary>
        protected AbstractUserConfigViewModel(UserConfigurationImpl userConfigurationImpl)
        {
            _userConfigurationImpl = userConfigurationImpl;
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _resDic = i18nManager.GetResourceDictionary("SyvaTec");

            SelectedRoleChangedCmd = new DevExpress.Mvvm.DelegateCommand<object>(UpdateSelectedRole);
            OkCmd = new DelegateCommand(ExecuteOk);
            CancelCmd = new DelegateCommand(ExecuteCancel);

            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = this;
            ValueListViewModel.Groupfilter = "UserConfigSettings";
            // PropertyChangedEventManager subscribes weakly and only for CheckLevel changes, so
            // each new check level recomputes ResultReady without the value list keeping this view
            // model alive.
            PropertyChangedEventManager.AddHandler(ValueListViewModel, UpdateResultReady, nameof(ValueListViewModel.CheckLevel));
            UpdateResultReady();
        }

        /// <summary>
        /// ResultReady is set true before the callback, so listeners see a ready result when the
        /// form closes on cancel.
        /// </summary>
        private void ExecuteCancel()
        {
           ResultReady = true;
           CloseCallback(ResultEnum.CANCEL);
        }


        protected abstract void ExecuteOk();

        public Action<ResultEnum> CloseCallback
        {
            get;
            set;
        }

        public DelegateCommand OkCmd { get; set; }

        public DelegateCommand CancelCmd { get; set; }

        public DevExpress.Mvvm.DelegateCommand<object> SelectedRoleChangedCmd { get; set; }

        /// <summary>
        /// The Group value matches the Groupfilter set in the constructor; LastName and
        /// DisableAccount use the same group.
        /// </summary>
        [DisplayName("lblFirstName")]
        [Description("lblFirstName")]
        [Group("UserConfigSettings")]
        [Order(20)]
        [Cardinality(30, "utf-8")]      
        public string FirstName
        {
            get { return _firstName; }
            
            set
            {
                _firstName = value;
               
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblLastName")]
        [Description("lblLastName")]
        [Group("UserConfigSettings")]
        [Order(30)]
        [Cardinality(30, "utf-8")]      
        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;

                RaisePropertyChanged();
            }
        }        

        [DisplayName("lblDisableAccount")]
        [Description("lblDisableAccount")]
        [Group("UserConfigSettings")]
        [Order(70)]        
        public bool DisableAccount
        {
            get { return _disableAccount; }
            set
            {
                _disableAccount = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Built on first read and then cached, with four roles whose descriptions come from the
        /// resource dictionary; a missing or non-string entry gives a null description.
        /// </summary>
        public IEnumerable<UserRoleItem> AvailableRoles
        {
            get
            {
                if (_availableRoles == null)
                {                 
                    _availableRoles = new List<UserRoleItem>
                    {
                        new(UserRoleType.ADMINISTRATOR, _resDic["lblAdministratorDesc"] as string),
                        new(UserRoleType.OPERATOR, _resDic["lblOperatorDesc"] as string),
                        new(UserRoleType.OBSERVER, _resDic["lblObserverDesc"] as string), 
                        new UserRoleItem(UserRoleType.OPC_UA, _resDic["lblOpcUaDesc"] as string)
                    };                
                }

                return _availableRoles;
            }           
        }       

        public UserRoleType SelectedRole
        {
            get { return _selectedRole; }
            set
            {
                _selectedRole = value;

                RaisePropertyChanged();
            }
        }
        public IValueListViewModel ValueListViewModel { get; }
        /// <summary>
        /// Expects RoutedEventArgs whose Source is a FrameworkElement with a UserRoleItem as
        /// DataContext, and copies that item's role into SelectedRole.
        /// </summary>
        private void UpdateSelectedRole(object evtArgs)
        {
            var args = evtArgs as RoutedEventArgs;
            var el = args.Source as FrameworkElement;
            var dat = el.DataContext;
            var item = dat as UserRoleItem;
            SelectedRole = item.UserRole;
        }

        /// <summary>
        /// Reads the named property by reflection and returns a CheckResult pointing at it, or null
        /// when the value is valid. Null or empty fails first, then a leading or trailing space
        /// character; e.g. " Ann" fails the blank rule, "Ann" passes. Only the space character
        /// counts, not tabs.
        /// </summary>
        private CheckResult CheckName(Expression<Func<string>> nameExp)
        {
            var nameProp = PropertyHelper.GetProperty(nameExp);
            var displayName = PropertyHelper.GetDisplayName(nameExp, "SyvaTec");
            var val = nameProp.GetValue(this) as string;            

            if (String.IsNullOrEmpty(val))
            {
                return new CheckResult
                {
                    Message = String.Format(_resDic["msgPropX_CantBeEmpty"] as string, displayName),
                    PropertyInfos = { nameProp }
                };
            }

            if (val.StartsWith(" ") || val.EndsWith(" "))
            {
                return new CheckResult
                {
                    Message = String.Format(_resDic["msgPropX_CantStartOrEndWithBlanks"] as string, displayName),
                    PropertyInfos = { nameProp }
                };
            }           

            return null;
        }

        /// <summary>
        /// Each check passes a lambda naming its property, so CheckName can resolve both the
        /// PropertyInfo and its localized display name.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckFirstName()
        {
            return CheckName(() => FirstName);
        }

        [CrossCheckMethod]
        public CheckResult CheckLastName()
        {
            return CheckName(() => LastName);
        }

        public event EventHandler<bool> OnResultReadyChanged;


        /// <summary>
        /// The setter raises PropertyChanged and OnResultReadyChanged on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public bool ResultReady
        {
            get { return _resultReady; }
            set
            {
                _resultReady = value;
                RaisePropertyChanged();

                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }

        /// <summary>
        /// Its signature fits a PropertyChangedEventHandler, while the defaults allow plain calls;
        /// ResultReady is true only when CheckLevel equals Ok.
        /// </summary>
        public void UpdateResultReady(object sender = null, PropertyChangedEventArgs e = null)
        {
            ResultReady = ValueListViewModel.CheckLevel == CheckLevel.Ok;
        }

        public abstract string   LoginName { get; set; }
    }

    /// <summary>
    /// Immutable pair of a role and its display text, used as the entries of AvailableRoles.
    /// </summary>
    public class UserRoleItem
    {
        public UserRoleItem(UserRoleType userRole, string description)
        {
            UserRole    = userRole;
            Description = description;
        }

        public UserRoleType UserRole { get; }

        public string Description { get; }
    }
}
