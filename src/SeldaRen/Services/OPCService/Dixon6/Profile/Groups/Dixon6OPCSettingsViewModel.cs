/*
 * View model for the OPC settings group of the Dixon6 profile, showing one read-only
 * anonymous-login setting whose value is true. On first access, ConfigGroups builds a single
 * config group whose view is bound to this instance and whose report comes from GetReportItems.
 * ValueListViewModel is created lazily through the service locator and filtered to the OpcSettings
 * group. It copies each CheckLevel change onto that config group, so ConfigGroups should be read
 * before the value list changes level.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DravaRia.AtgCommunication;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using WendyProfilModule.Groups;

namespace SeldaRen.Services.OPCService.Dixon6.Profile.Groups
{

    [I18N("SeldaRen")]
    public class Dixon6OPCSettingsViewModel : BindableBase
    {
        /// <summary>
        /// This is used as an anchored regex in the value list filter, so only a group named
        /// exactly OpcSettings, as on AnonymousLogin, is matched.
        /// </summary>
        public static readonly string OpcSettingsGroup = "OpcSettings";

        //Needed I18n for region names.
        private readonly Ii18nManager I18nMgr;

        private bool _hasChanges;
        private IValueListViewModel _valueListViewModel;

        //Profilengroup.
        private ProfileConfigGroup _configGroup;

        //List of ProfileConfigGroups.
        private IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// This read-only backing value is exposed by AnonymousLogin and reported by
        /// GetReportItems.
        /// </summary>
        private readonly bool _anonymousLogin = true;
        public Dixon6OPCSettingsViewModel()
        {
            //I18nManager for Region Names.
            I18nMgr = ServiceLocator.Current.GetInstance<Ii18nManager>();
        }

        /**
         * Informs main view model about changes.
         */
        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /**
         * Writes ViewModel to memory.
         */
        public void WriteToContainer(AtgContainer config)
        {
        }

        /**
         * Writes Config to ViewModel.
         */
        public void ReadFromContainer(AtgContainer config)
        {
        }

        public IValueListViewModel ValueListViewModel
        {
            get
            {
                if (null == _valueListViewModel)
                {
                    _valueListViewModel =
                        ServiceLocator.Current.GetInstance<IValueListViewModel>();
                    // Because of the anchors, a group such as "OpcSettings2" would not match.
                    _valueListViewModel.Groupfilter = "^" + OpcSettingsGroup + "$";
                    _valueListViewModel.Model = this;
                    // PropertyChangedEventManager holds the handler weakly and forwards only
                    // CheckLevel changes. Reading ValueListViewModel here does not recurse,
                    // because the field is already assigned.
                    PropertyChangedEventManager.AddHandler(ValueListViewModel,
                        ValueListViewModel_PropertyChanged, nameof(ValueListViewModel.CheckLevel));
                }
                return _valueListViewModel;
            }
        }

        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This keeps the group's check level in step with the value list.
            _configGroup.CheckLevel = ValueListViewModel.CheckLevel;
        }

        /// <summary>
        /// Creates a list of all OPC Settings
        /// </summary>
        /// <returns>List of ProfileConfigGroups</returns>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // The view factory ignores its argument and binds each new view to this instance.
            _configGroup = new I18nProfileConfigGroup("SeldaRen", "lblOpcSetting",
                (x) => new Dixon6OPCSettingsView() { DataContext = this },
                this,
                new WendyGroupSummary(null),
               GetReportItems);

            _configGroups = new List<ProfileConfigGroup> { _configGroup };
            return _configGroups;
        }

        private List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> retVal = new List<ReportItem>();
            // All labels, including the group name, are looked up in the shared dictionary.
            ResourceDictionary commonDict = I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal");

            int count = 0;
            string group = commonDict["lblOpcSetting"] as string;

            // Since AnonymousLogin is true, the reported value is the text for lblYes.
            string opcAnonymousLogin = AnonymousLogin ? commonDict["lblYes"] as string : commonDict["lblNo"] as string;
            // count starts at 0, so this single item gets PropsOrder 0 within GroupOrder 10.
            retVal.Add(new ReportItem() { Description = commonDict["lblAnonymousLogin"] as string, StringValue = opcAnonymousLogin, Group = group, GroupKey = "lblOpcSetting", GroupOrder = 10, PropsOrder = count++ });

            return retVal;
        }
        
        /**
         * Property for ConfigGroups.
         * @return: List of all ConfigGroups of the Profile.
         */
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            // The list is built once on first access and cached, so later reads return the same
            // groups.
            get { return _configGroups ?? (_configGroups = CreateConfigGroups()); }
        }

        /// <summary>
        /// These attributes give the value list its label and tooltip keys, the group matched by
        /// the filter, display order 1 and Active set to false.
        /// </summary>
        [DisplayName("lblAnonymousLogin")]
        [Description("ttAnonymousLogin")]
        [Group("OpcSettings")]
        [Order(1)]
        [Active("false")]
        public bool AnonymousLogin => _anonymousLogin;
    }
}
