/*
 * Edits the OPC login settings of a device profile: an anonymous-login switch and five user name
 * and password pairs, each password with a confirmation field. ReadFromContainer copies the values
 * out of one configuration block of an AtgContainer, and WriteToContainer copies them back into
 * the same block. A ChangeDetector compares the tracked properties with a stored baseline and
 * drives HasChanges. The attributes on each property describe it to a generic value list reached
 * through ValueListViewModel, and the two CrossCheckMethod methods add checks that span several
 * properties. ConfigGroups lazily builds the single profile group, whose view binds to this
 * instance and whose report comes from GetReportItems.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using WendyBaseInterface.WendyProfile;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyProfilModule.Groups;
using System.Timers;
using System;
using System.Windows;
using System.Runtime.CompilerServices;

namespace SeldaRen.Services.OPCService.Default.Profile.Groups
{
	/// <summary>
	/// View model for the OPC settings group. It is both the model of the generated value list and
	/// the DataContext of the group's view, and it implements IResetCustomSetting without keeping
	/// any custom settings of its own.
	/// </summary>
	[I18N("SeldaRen")]
	public class OpcSettingsViewModel : BindableBase, IResetCustomSetting
	{
        #region PasswordRegularExpression
        //At least one letter [a-zA-Z]
        //At least one numeric character [0-9]
        //At least one special character [_.,;:#~+*&%$!"\-]
        //No other characters, no space
        //String, at least 8 characters and at most 20 characters
        //{8, 20}$
        const string passwordRegEx = @"^(?=.*[a-zA-Z])(?=.*\d)(?=.*[_.,;:#~+*&%$!""\-])[a-zA-Z\d_.,;:#~+*&%$!""\-]{8,20}$";
        #endregion

		/// <summary>
		/// Tracks AnonymousLogin and the five user and password properties against a baseline; the
		/// confirmation properties are not registered with it.
		/// </summary>
		private ChangeDetector<OpcSettingsViewModel> _changeDetector;

        private readonly CommonUIInterfaces.I18n.Ii18nManager I18nMgr;

		/// <summary>
		/// Backing field for HasChanges; only the change detector's callback writes it, through the
		/// private setter.
		/// </summary>
		private bool _hasChanges;
        /// <summary>
        /// The one block address used by both ReadFromContainer and WriteToContainer, so loading
        /// and saving always address the same block of the container.
        /// </summary>
        private readonly BlockAddress _ba_OpcConfig = new BlockAddress(11, 2, 0);

        /// <summary>
        /// The change detector is set up first, so its first baseline holds the field initializers:
        /// anonymous login on and every string empty. The localization manager comes from the
        /// service locator, so one must be registered before an instance is created.
        /// </summary>
        public OpcSettingsViewModel()
		{
            InitChangeDetector();
            I18nMgr = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
		}

		private void InitChangeDetector()
		{
			_changeDetector = new ChangeDetector<OpcSettingsViewModel>(this);
			// Routes the detector's verdict into HasChanges so bound views receive the
			// property-changed notification.
			_changeDetector.SetHasChanges = x => HasChanges = x;
			_changeDetector.Add(x => x.AnonymousLogin);
			_changeDetector.Add(x => x.User_1);
			_changeDetector.Add(x => x.Password_1);
			_changeDetector.Add(x => x.User_2);
			_changeDetector.Add(x => x.Password_2);
			_changeDetector.Add(x => x.User_3);
			_changeDetector.Add(x => x.Password_3);
			_changeDetector.Add(x => x.User_4);
			_changeDetector.Add(x => x.Password_4);
			_changeDetector.Add(x => x.User_5);
			_changeDetector.Add(x => x.Password_5);
			// Records the current values as the baseline; ReadFromContainer calls this again after
			// loading.
			_changeDetector.SetOriginals();
		}

		/// <summary>
		/// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
		/// </summary>
		public bool HasChanges { 
			get { return _hasChanges; }
			private set { _hasChanges = value; RaisePropertyChanged(); }
		}

        /// <summary>
        /// Copies the edited values into the OPC block of config. Logintype becomes 0 when
        /// anonymous login is on and 1 otherwise. Pair N goes to slot N-1, so the block's
        /// Usernamepassword array must hold at least five entries. The confirmation fields are not
        /// written, and the user fields are written even while anonymous login is on.
        /// </summary>
        public void WriteToContainer(AtgContainer config)
        {
            var opc = config.GetBlock<ComCardOpcConfiguration>(_ba_OpcConfig);

            opc.Logintype = (byte)(AnonymousLogin ? 0 : 1);

            opc.Usernamepassword[0].Username = User_1;
            opc.Usernamepassword[0].Password = Password_1;

            opc.Usernamepassword[1].Username = User_2;
            opc.Usernamepassword[1].Password = Password_2;

            opc.Usernamepassword[2].Username = User_3;
            opc.Usernamepassword[2].Password = Password_3;

            opc.Usernamepassword[3].Username = User_4;
            opc.Usernamepassword[3].Password = Password_4;

            opc.Usernamepassword[4].Username = User_5;
            opc.Usernamepassword[4].Password = Password_5;
        }

        /// <summary>
        /// Loads the values from the same block that WriteToContainer fills.
        /// </summary>
        public void ReadFromContainer(AtgContainer config)
        {
            var opc = config.GetBlock<ComCardOpcConfiguration>(_ba_OpcConfig);

            // Only a Logintype of exactly 0 turns anonymous login on; any other value, such as 1
            // or 2, turns it off.
            AnonymousLogin = opc.Logintype == 0 ? true : false;

            User_1 = opc.Usernamepassword[0].Username;
            Password_1 = opc.Usernamepassword[0].Password;

            User_2 = opc.Usernamepassword[1].Username;
            Password_2 = opc.Usernamepassword[1].Password;

            User_3 = opc.Usernamepassword[2].Username;
            Password_3 = opc.Usernamepassword[2].Password;

            User_4 = opc.Usernamepassword[3].Username;
            Password_4 = opc.Usernamepassword[3].Password;

            User_5 = opc.Usernamepassword[4].Username;
            Password_5 = opc.Usernamepassword[4].Password;

            // Confirmation fields are seeded with the loaded passwords so the confirm-password
            // checks start out matching; the block has no place for them.
            Password_1Confirm = Password_1;
            Password_2Confirm = Password_2;
            Password_3Confirm = Password_3;
            Password_4Confirm = Password_4;
            Password_5Confirm = Password_5;

            // Must come after every assignment above, so the loaded values become the baseline and
            // the load itself is not counted as an edit.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Created on the first read of ValueListViewModel and reused afterwards.
        /// </summary>
        IValueListViewModel _valueListViewModel;
        /// <summary>
        /// Lazily resolves the value list from the service locator, restricts it to this group's
        /// properties and gives it this instance as its model.
        /// </summary>
        public IValueListViewModel ValueListViewModel
        {
            get
            {
                if (_valueListViewModel == null)
                {
                    _valueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
                    // The anchored pattern selects only the group named exactly OpcSettings, the
                    // value of the Group attribute on every property below.
                    _valueListViewModel.Groupfilter = "^OpcSettings$";
                    _valueListViewModel.Model = this;
                    // Reading ValueListViewModel here re-enters this getter, but the field is
                    // already set, so it returns the same instance. The handler is added only
                    // inside the null branch, so it is registered once.
                    // PropertyChangedEventManager delivers only changes of CheckLevel to it.
                    PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, "CheckLevel");
                }
                return _valueListViewModel;
            }
        }

        /// <summary>
        /// Mirrors the value list's CheckLevel onto the profile group. It dereferences
        /// _configGroup, so ConfigGroups must have been built before CheckLevel changes.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _configGroup.CheckLevel = ValueListViewModel.CheckLevel;
        }

        /// <summary>
        /// The single group made by CreateConfigGroups, kept so CheckLevel can be copied onto it.
        /// </summary>
        ProfileConfigGroup _configGroup;
        IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// Builds the one localized group keyed lblOpcSetting. Its view factory creates an
        /// OpcSettingsView bound to this instance, and GetReportItems is passed as the report
        /// callback. The list is stored in _configGroups as well as returned.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            this._configGroup = new I18nProfileConfigGroup("SeldaRen", "lblOpcSetting",
                (x) => new OpcSettingsView { DataContext = this },
                this,
                new WendyProfilModule.Groups.WendyGroupSummary(null),
                new Func<int, List<ReportItem>>(GetReportItems),
                null);

            _configGroups = new List<ProfileConfigGroup>{_configGroup};
            return _configGroups;
        }

        /// <summary>
        /// Builds the report rows from the shared resource dictionary. The first row states
        /// anonymous login as Yes or No. If anonymous login is off, each pair with a non-empty user
        /// name adds three rows: the name, the masked password and the masked confirmation.
        /// PropsOrder counts up across all rows, so with only User_1 and User_3 set the rows get
        /// orders 0, then 1 to 3, then 4 to 6, seven rows in all. Every row shares GroupOrder 10
        /// and GroupKey lblOpcSetting.
        /// </summary>
        private List<ReportItem> GetReportItems(int hierarchie)
        {
            var retValue = new List<ReportItem>();

            var dict = this.I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal");
            // The as cast yields null when the entry is not a string, and that null becomes the
            // group title.
            var strGroupname = dict["lblOpcSetting"] as string;
            int propOrder = 0;
            // Holds the localized Yes or No text, whichever matches AnonymousLogin.
            var yes = AnonymousLogin ? dict["lblYes"] as string : dict["lblNo"] as string;
            retValue.Add(new ReportItem()
            {
                Description = dict["lblAnonymousLogin"] as string,
                StringValue = yes,
                Group = strGroupname,
                GroupKey = "lblOpcSetting",
                GroupOrder = 10,
                PropsOrder = propOrder++
            });
            // With anonymous login on, no user rows are reported, whatever the user fields
            // contain.
            if (!AnonymousLogin)
            {
                // Fixed mask shown in place of both the password and its confirmation, so the
                // stored password text never reaches the report.
                string pw = "********";

                // A pair is left out when its user name is null or empty, even if a password is
                // set.
                if (!string.IsNullOrEmpty(User_1))
                {
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblUser1"] as string,
                        StringValue = User_1,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblPassword1"] as string,
                        StringValue = pw,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblConfirmPassword1"] as string,
                        StringValue = pw,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                }

                if (!string.IsNullOrEmpty(User_2))
                {
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblUser2"] as string,
                        StringValue = User_2,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblPassword2"] as string,
                        StringValue = pw,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblConfirmPassword2"] as string,
                        StringValue = pw,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                }

                if (!string.IsNullOrEmpty(User_3))
                {
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblUser3"] as string,
                        StringValue = User_3,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblPassword3"] as string,
                        StringValue = pw,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblConfirmPassword3"] as string,
                        StringValue = pw,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                }

                if (!string.IsNullOrEmpty(User_4))
                {
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblUser4"] as string,
                        StringValue = User_4,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblPassword4"] as string,
                        StringValue = pw,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblConfirmPassword4"] as string,
                        StringValue = pw,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                }

                if (!string.IsNullOrEmpty(User_5))
                {
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblUser5"] as string,
                        StringValue = User_5,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblPassword5"] as string,
                        StringValue = pw,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                    retValue.Add(new ReportItem()
                    {
                        Description = dict["lblConfirmPassword5"] as string,
                        StringValue = pw,
                        Group = strGroupname,
                        GroupKey = "lblOpcSetting",
                        GroupOrder = 10,
                        PropsOrder = propOrder++
                    });
                }
            }

            return retValue;
        }

        /// <summary>
        /// Builds the groups on first access and returns the cached list afterwards; this first
        /// access is also what sets _configGroup.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        /// <summary>
        /// Defaults to true, so a new instance starts with anonymous login on and the user checks
        /// below return early.
        /// </summary>
        bool _anonymousLogin = true;
        /// <summary>
        /// The attributes give the value list its label and tooltip keys, its group and its
        /// position; Order 1 places the switch before every user field.
        /// </summary>
        [DisplayName("lblAnonymousLogin")]
        [Description("ttAnonymousLogin")]
        [Group("OpcSettings")]
        [Order(1)]
        public bool AnonymousLogin
        {
            get { return _anonymousLogin; }
            set
            {
                _anonymousLogin = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Returns the text "false" while AnonymousLogin is true and "true" while it is false. The
        /// Active attributes on the user, password and confirmation properties refer to this method
        /// by name.
        /// </summary>
        public string anonymousLogin()
        {
            if(AnonymousLogin)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }


        string _user_1 = "";
        /// <summary>
        /// User orders step by 100 per pair (10, 110, 210, 310, 410), with the password at +10 and
        /// the confirmation at +20, keeping each pair together in the list. Cardinality limits the
        /// name to 20 characters of the ascii kind.
        /// </summary>
        [DisplayName("lblUser1")]
        [Description("ttUser1")]
        [Group("OpcSettings")]
        [Order(10)]
        [Cardinality(20, "ascii")]
        [Active("!anonymousLogin")]
        public string User_1
        {
            get { return _user_1; }
            set
            {
                _user_1 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// True when User_1 is null or empty; the password attribute refers to it negated, by name,
        /// so the password rules depend on whether the pair has a user.
        /// </summary>
        public bool IgnoreEmptyPassword1 { get { return string.IsNullOrEmpty(User_1); } }

        string _password_1 = "";
        /// <summary>
        /// The password attribute carries the shared regular expression and the length 20, which
        /// equals the upper bound of the pattern's quantifier.
        /// </summary>
        [DisplayName("lblPassword1")]
        [Description("ttPassword1")]
        [Group("OpcSettings")]
        [Order(20)]
        [IsPassword(true, passwordRegEx, "!IgnoreEmptyPassword1", 20)]
        [Active("!anonymousLogin")]
        public string Password_1
        {
            get { return _password_1; }
            set
            {
                _password_1 = value;
                RaisePropertyChanged();
            }
        }

        string _password_1Confirm = "";
        /// <summary>
        /// The ConfirmPassword attribute refers by name to Password_1, the password this field must
        /// repeat.
        /// </summary>
        [DisplayName("lblConfirmPassword1")]
        [Description("lblConfirmPassword1")]
        [Group("OpcSettings")]
        [Order(30)]
        [ConfirmPassword(true, "!Password_1")]
        [Active("!anonymousLogin")]
        public string Password_1Confirm
        {
            get { return _password_1Confirm; }
            set
            {
                _password_1Confirm = value;
                RaisePropertyChanged();
            }
        }

        string _user_2 = "";
        /// <summary>
        /// Pair 2 repeats pair 1 with orders 110 to 130 and its own label keys; pairs 3 to 5 follow
        /// the same pattern.
        /// </summary>
        [DisplayName("lblUser2")]
        [Description("ttUser2")]
        [Group("OpcSettings")]
        [Order(110)]
        [Cardinality(20, "ascii")]
        [Active("!anonymousLogin")]
        public string User_2
        {
            get { return _user_2; }
            set
            {
                _user_2 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Same rule as IgnoreEmptyPassword1, applied to User_2.
        /// </summary>
        public bool IgnoreEmptyPassword2 { get { return string.IsNullOrEmpty(User_2); } }

        string _password_2 = "";
        [DisplayName("lblPassword2")]
        [Description("ttPassword2")]
        [Group("OpcSettings")]
        [Order(120)]
        [IsPassword(true, passwordRegEx, "!IgnoreEmptyPassword2", 20)]
        [Cardinality(20, "ascii")]
        [Active("!anonymousLogin")]
        public string Password_2
        {
            get { return _password_2; }
            set
            {
                _password_2 = value;
                RaisePropertyChanged();
            }
        }

        string _password_2Confirm = "";
        [DisplayName("lblConfirmPassword2")]
        [Description("lblConfirmPassword2")]
        [Group("OpcSettings")]
        [Order(130)]
        [ConfirmPassword(true, "!Password_2")]
        [Active("!anonymousLogin")]
        public string Password_2Confirm
        {
            get { return _password_2Confirm; }
            set
            {
                _password_2Confirm = value;
                RaisePropertyChanged();
            }
        }

        string _user_3 = "";
        [DisplayName("lblUser3")]
        [Description("ttUser3")]
        [Group("OpcSettings")]
        [Order(210)]
        [Cardinality(20, "ascii")]
        [Active("!anonymousLogin")]
        public string User_3
        {
            get { return _user_3; }
            set
            {
                _user_3 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Same rule as IgnoreEmptyPassword1, applied to User_3.
        /// </summary>
        public bool IgnoreEmptyPassword3 { get { return string.IsNullOrEmpty(User_3); } }

        string _password_3 = "";
        [DisplayName("lblPassword3")]
        [Description("ttPassword3")]
        [Group("OpcSettings")]
        [Order(220)]
        [IsPassword(true, passwordRegEx, "!IgnoreEmptyPassword3", 20)]
        [Cardinality(20, "ascii")]
        [Active("!anonymousLogin")]
        public string Password_3
        {
            get { return _password_3; }
            set
            {
                _password_3 = value;
                RaisePropertyChanged();
            }
        }

        string _password_3Confirm = "";
        [DisplayName("lblConfirmPassword3")]
        [Description("lblConfirmPassword3")]
        [Group("OpcSettings")]
        [Order(230)]
        [ConfirmPassword(true, "!Password_3")]
        [Active("!anonymousLogin")]
        public string Password_3Confirm
        {
            get { return _password_3Confirm; }
            set
            {
                _password_3Confirm = value;
                RaisePropertyChanged();
            }
        }

        string _user_4 = "";
        [DisplayName("lblUser4")]
        [Description("ttUser4")]
        [Group("OpcSettings")]
        [Order(310)]
        [Cardinality(20, "ascii")]
        [Active("!anonymousLogin")]
        public string User_4
        {
            get { return _user_4; }
            set
            {
                _user_4 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Same rule as IgnoreEmptyPassword1, applied to User_4.
        /// </summary>
        public bool IgnoreEmptyPassword4 { get { return string.IsNullOrEmpty(User_4); } }

        string _password_4 = "";
        [DisplayName("lblPassword4")]
        [Description("ttPassword4")]
        [Group("OpcSettings")]
        [Order(320)]
        [IsPassword(true, passwordRegEx, "!IgnoreEmptyPassword4", 20)]
        [Cardinality(20, "ascii")]
        [Active("!anonymousLogin")]
        public string Password_4
        {
            get { return _password_4; }
            set
            {
                _password_4 = value;
                RaisePropertyChanged();
            }
        }

        string _password_4Confirm = "";
        [DisplayName("lblConfirmPassword4")]
        [Description("lblConfirmPassword4")]
        [Group("OpcSettings")]
        [Order(330)]
        [ConfirmPassword(true, "!Password_4")]
        [Active("!anonymousLogin")]
        public string Password_4Confirm
        {
            get { return _password_4Confirm; }
            set
            {
                _password_4Confirm = value;
                RaisePropertyChanged();
            }
        }

        string _user_5 = "";
        [DisplayName("lblUser5")]
        [Description("ttUser5")]
        [Group("OpcSettings")]
        [Order(410)]
        [Cardinality(20, "ascii")]
        [Active("!anonymousLogin")]
        public string User_5
        {
            get { return _user_5; }
            set
            {
                _user_5 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Same rule as IgnoreEmptyPassword1, applied to User_5.
        /// </summary>
        public bool IgnoreEmptyPassword5 { get { return string.IsNullOrEmpty(User_5); } }

        string _password_5 = "";
        [DisplayName("lblPassword5")]
        [Description("ttPassword5")]
        [Group("OpcSettings")]
        [Order(420)]
        [IsPassword(true, passwordRegEx, "!IgnoreEmptyPassword5", 20)]
        [Cardinality(20, "ascii")]
        [Active("!anonymousLogin")]
        public string Password_5
        {
            get { return _password_5; }
            set
            {
                _password_5 = value;
                RaisePropertyChanged();
            }
        }

        string _password_5Confirm = "";
        [DisplayName("lblConfirmPassword5")]
        [Description("lblConfirmPassword5")]
        [Group("OpcSettings")]
        [Order(430)]
        [ConfirmPassword(true, "!Password_5")]
        [Active("!anonymousLogin")]
        public string Password_5Confirm
        {
            get { return _password_5Confirm; }
            set
            {
                _password_5Confirm = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This group keeps no custom settings: resetting does nothing, and both HasCustomSettings
        /// and GetCustomSettings return false.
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
        /// <summary>
        /// Ignores both arguments.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
        }

        /// <summary>
        /// Cross-check over all five pairs, skipped entirely while anonymous login is on. Each
        /// helper call examines one user and password pair and may add entries to the shared
        /// results, so the five calls accumulate into a single CheckResult.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult UserName()
        {
            if(_anonymousLogin)
            {
                return null;
            }

            CheckResult results = new CheckResult();
            OpcSettingsUserNameHelper.CheckPropUserName(this, () => User_1, () => Password_1, results);
            OpcSettingsUserNameHelper.CheckPropUserName(this, () => User_2, () => Password_2, results);
            OpcSettingsUserNameHelper.CheckPropUserName(this, () => User_3, () => Password_3, results);
            OpcSettingsUserNameHelper.CheckPropUserName(this, () => User_4, () => Password_4, results);
            OpcSettingsUserNameHelper.CheckPropUserName(this, () => User_5, () => Password_5, results);

            // Only when at least one property was flagged does the result get the localized
            // lblEnterUsername message; otherwise null is returned rather than an empty result.
            if (results.PropertyInfos.Count > 0)
            {
                results.Message = (I18nMgr.GetResourceDictionary("SeldaRen")["lblEnterUsername"] as string);
                return results;
            }

            return null;
        }

        /// <summary>
        /// Flags the AnonymousLogin property when anonymous login is off and every user name equals
        /// the empty string. The comparison is exact, so a null user name is not treated as empty
        /// here, unlike in the report and the IgnoreEmptyPassword properties.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult AtLeastOneUser()
        {
            if (_anonymousLogin == false && 
                User_1 == "" && User_2 == "" && User_3 == "" && User_4 == "" && User_5 == "")
            {
                // The collection initializer adds the property to the PropertyInfos collection
                // that the new CheckResult already holds, and the message comes from the SeldaRen
                // dictionary under msgDefineAtLeastOneUser.
                return new CheckResult { PropertyInfos = { PropertyHelper.GetProperty(() => AnonymousLogin) }, Message = (I18nMgr.GetResourceDictionary("SeldaRen")["msgDefineAtLeastOneUser"] as string) };
            }

            return null;
        }
    }
}
