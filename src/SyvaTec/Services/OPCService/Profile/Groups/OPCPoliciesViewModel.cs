/*
 * Holds the OPC security-policy choices for one settings tab as seven check boxes and converts
 * them to and from the single bitmask stored in a configuration block. ReadFromContainer unpacks
 * the block's Policies value into the boxes, and WriteToContainer packs them back through
 * OpcPolicies. A change detector watches the seven boxes and reports through HasChanges, and its
 * baseline is reset after construction and after every read. ServiceEnabled is copied from the
 * parent settings view model through a weak event handler. A cross check then rejects an empty
 * policy mask while that copy is true.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WendyBaseInterface.WendyProfile;

namespace SyvaTec.Services.OPCService.Profile.Groups
{
    /// <summary>
    /// Viewmodel to handle OPC Policies
    /// </summary>
    [I18N("SyvaTec")]
    public class OPCPoliciesViewModel : BindableBase, IResetCustomSetting
    {
        /// <summary>
        /// Created in InitChangeDetector rather than in the constructor's field list, so it is not
        /// readonly.
        /// </summary>
        private ChangeDetector<OPCPoliciesViewModel> _changeDetector;
        /// <summary>
        /// Parent settings view model; it supplies ServiceEnabled and is told to refresh its check
        /// level when the value list's CheckLevel changes.
        /// </summary>
        private readonly OPCServiceSettingsViewModel _opcServiceSettingsViewModel;
        /// <summary>
        /// Locates the configuration block whose Policies field both ReadFromContainer and
        /// WriteToContainer use.
        /// </summary>
        private readonly BlockAddress<ComCardProOpcConfiguration> _opcSecurityConfigAddress;
        /// <summary>
        /// Resource key looked up in GetReportItems to build the report prefix.
        /// </summary>
        private readonly string _tabDisplayNameKey;
        private bool _serviceEnabled = false;
        private bool _hasChanges = false;
        private IValueListViewModel _valueListViewModel;

        /// <summary>
        /// Created only on first access, from GetReportItems or CheckAnyPolicySelected.
        /// </summary>
        protected Lazy<I18NResourceDictionary> i18nResources = new Lazy<I18NResourceDictionary>(() => new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" });

        #region OPC security policies

        /// <summary>
        /// Initializes a new instance of the <see cref="OPCPoliciesViewModel"/> class.
        /// </summary>
        /// <param name="opcServiceSettingsViewModel">OPC service settings ViewModel</param>
        /// <param name="opcSecurityConfigAddress">Address of OPC security configuration for PRO HW</param>
        /// <param name="tabDisplayNameKey">Resource key for tab display name</param>
        public OPCPoliciesViewModel(
           OPCServiceSettingsViewModel opcServiceSettingsViewModel,
           BlockAddress<ComCardProOpcConfiguration> opcSecurityConfigAddress,
           string tabDisplayNameKey)
        {
            _opcServiceSettingsViewModel = opcServiceSettingsViewModel;
            _opcSecurityConfigAddress = opcSecurityConfigAddress;
            _tabDisplayNameKey = tabDisplayNameKey;

            // get informed about changes in OPC service activation and register handler
            PropertyChangedEventManager.AddHandler(_opcServiceSettingsViewModel, OnServiceEnabled_PropertyChanged, nameof(OPCServiceSettingsViewModel.ServiceEnabled));
            // Called once with no arguments so ServiceEnabled starts from the parent's current
            // value instead of waiting for the first change event.
            OnServiceEnabled_PropertyChanged();

            // Runs after all fields are set, so the detector's first baseline is the default
            // policy selection: the three sign-and-encrypt boxes on and the rest off.
            this.InitChangeDetector();
        }

        #region Service Enabled

        /// <summary>
        /// Both parameters default to null so the constructor can call this directly for the
        /// initial sync.
        /// </summary>
        private void OnServiceEnabled_PropertyChanged(object? sender = null, PropertyChangedEventArgs? e = null)
        {
            this.ServiceEnabled = _opcServiceSettingsViewModel.ServiceEnabled;
        }

        /// <summary>
        /// Gets or sets a value indicating whether OPC is enabled
        /// </summary>
        [Ignore]
        private bool ServiceEnabled
        {
            get => _serviceEnabled;
            set
            {
                _serviceEnabled = value;
                // Raises a notification on every assignment, even when the value does not change;
                // the Active attributes on the policy properties name this property.
                RaisePropertyChanged();
            }
        }

        #endregion Service Enabled

        #region ChangeDetector

        private void InitChangeDetector()
        {
            this._changeDetector = new ChangeDetector<OPCPoliciesViewModel>(this);

            // The detector reports its result through this callback, which routes it into
            // HasChanges and its change notification.
            this._changeDetector.SetHasChanges = (x) =>
            {
                this.HasChanges = x;
            };

            #region Get infos about potential modifications
            // Only these seven properties are tracked, so changes to ServiceEnabled never set
            // HasChanges.
            _changeDetector.Add(x => x.SignEncryptAes256Sha256RsaPss);
            _changeDetector.Add(x => x.SignEncryptAes128Sha256RsaOaep);
            _changeDetector.Add(x => x.SignEncryptBasic256Sha256);
            _changeDetector.Add(x => x.SignAes256Sha256RsaPss);
            _changeDetector.Add(x => x.SignAes128Sha256RsaOaep);
            _changeDetector.Add(x => x.SignBasic256Sha256);
            _changeDetector.Add(x => x.None);

            #endregion Get infos about potential modifications

            // Takes the current values as the unchanged state.
            this._changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get
            {
                return this._hasChanges;
            }
            private set
            {
                // Notifies only on a real change, so repeated reports of the same state raise no
                // event.
                if (this._hasChanges != value)
                {
                    this._hasChanges = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        #endregion ChangeDetector

        #region Container

        /// <summary>
        /// Writes the opc service page configuration to the container.
        /// </summary>
        /// <param name="container"></param>
        public void WriteToContainer(AtgContainer container)
        {
            // Replaces the whole Policies value with the packed mask; any bits outside the seven
            // known flags become zero.
            container.GetBlock(_opcSecurityConfigAddress).Policies = OpcPolicies;
        }

        /// <summary>
        /// Reads the configuration of the opcservice page from the container.
        /// </summary>
        /// <param name="container"></param>
        public void ReadFromContainer(AtgContainer container)
        {
            var opcSecurityConfig = container.GetBlock(_opcSecurityConfigAddress);

            // Assigning through OpcPolicies sets each of the seven properties, and each one raises
            // its own notification if its value changes.
            this.OpcPolicies = opcSecurityConfig.Policies;

            // Placed after the assignment so the detector records the values just loaded and not
            // the earlier ones.
            this._changeDetector.SetOriginals();
        }

        #endregion Container

        /// <summary>
        /// Gets the value list view model.
        /// </summary>
        /// <value>
        /// The value list view model.
        /// </value>
        public IValueListViewModel ValueListViewModel
        {
            get
            {
                // Created lazily on first read and kept for later reads.
                if (_valueListViewModel == null)
                {
                    _valueListViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<IValueListViewModel>();
                    // The anchored pattern matches only the group name PolicySettings, which every
                    // policy property carries.
                    _valueListViewModel.Groupfilter = @"^PolicySettings$";
                    _valueListViewModel.Model = this;

                    // The field is already assigned at this point, so reading ValueListViewModel
                    // here returns it without creating a second instance.
                    PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, nameof(ValueListViewModel.CheckLevel));
                }

                return _valueListViewModel;
            }
        }

        /// <summary>
        /// Runs only for CheckLevel changes, because the handler is registered for that property
        /// name.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            this._opcServiceSettingsViewModel.UpdateCheckLevel();
        }

        #region IReport

        /// <summary>
        /// Gets the list of report items.
        /// </summary>
        /// <param name="hierarchie">The hierarchie.</param>
        /// <returns></returns>
        public List<ReportItem> GetReportItems(int hierarchie)
        {
            // If a resource lookup returns null, the null-conditional ToString yields null, and
            // concatenation treats it as empty, so the prefix still contains the " - " separator.
            string prefix = i18nResources.Value[_tabDisplayNameKey]?.ToString() + " - " + this.i18nResources.Value["lblOpcSecurityPolicies"]?.ToString();
            // Uses the same group pattern as the value list, so the report covers exactly the
            // seven policy properties.
            return ReportItemCreator.GetReportItemList(this, prefix, @"^PolicySettings$", prefix, 1, 100);
        }

        #endregion IReport

        /// <summary>
        /// Resets the custom settings.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        public void ResetCustomSetting(string groupName)
        {
        }

        /// <summary>
        /// Determines whether [has custom settings] [the specified group name].
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public bool HasCustomSettings(string groupName)
        {
            // Always false: nothing in this group counts as a custom setting.
            return false;
        }

        /// <summary>
        /// Gets the custom settings.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public bool GetCustomSettings(string groupName)
        {
            // Always false for every group name.
            return false;
        }

        /// <summary>
        /// Sets the custom settings.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetCustomSettings(string groupName, bool value)
        {
        }

        /// <summary>
        /// Derived from Bool preselect; state for OPC security configuration
        /// </summary>
        /// <param name="flag">Enum parameter for OPC security configuration</param>
        /// <param name="active">bool</param>
        /// <returns></returns>
        public uint BoolToFlag(OpcSecurityPolicy flag, bool active)
        {
            if (!active)
            {
                return 0;
            }

            return (uint)flag;
        }

        /// <summary>
        /// state for OPC security configuration derived from Bool preselect
        /// </summary>
        /// <param name="flag">Enum parameter for OPC security configuration</param>
        /// <param name="flags">uint</param>
        /// <returns></returns>
        public bool FlagToBool(OpcSecurityPolicy flag, uint flags)
        {
            // True when the flag shares any bit with the mask; a flag whose value is 0 would
            // always give false.
            return ((uint)flag & flags) != 0;
        }

        /// <summary>
        /// Private packing point between the seven check boxes and the block's uint field.
        /// </summary>
        private uint OpcPolicies
        {
            get
            {
                // Each inactive box adds 0 to the OR, so unticking every box gives 0, the case
                // CheckAnyPolicySelected rejects.
                return this.BoolToFlag(OpcSecurityPolicy.SIGNENCRYPTAES256SHA256RSAPSS, this._signEncryptAes256Sha256RsaPss) |
                       this.BoolToFlag(OpcSecurityPolicy.SIGNENCRYPTAES128SHA256RSAOAEP, this._signEncryptAes128Sha256RsaOaep) |
                       this.BoolToFlag(OpcSecurityPolicy.SIGNENCRYPTBASIC256SHA256, this._signEncryptBasic256Sha256) |
                       this.BoolToFlag(OpcSecurityPolicy.SIGNAES256SHA256RSAPSS, this._signAes256Sha256RsaPss) |
                       this.BoolToFlag(OpcSecurityPolicy.SIGNAES128SHA256RSAOAEP, this._signAes128Sha256RsaOaep) |
                       this.BoolToFlag(OpcSecurityPolicy.SIGNBASIC256SHA256, this._signBasic256Sha256) |
                       this.BoolToFlag(OpcSecurityPolicy.NONE, this._none);
            }

            set
            {
                // Goes through the public setters rather than the fields, so bound views and the
                // change detector see each change.
                this.SignEncryptAes256Sha256RsaPss = this.FlagToBool(OpcSecurityPolicy.SIGNENCRYPTAES256SHA256RSAPSS, value);
                this.SignEncryptAes128Sha256RsaOaep = this.FlagToBool(OpcSecurityPolicy.SIGNENCRYPTAES128SHA256RSAOAEP, value);
                this.SignEncryptBasic256Sha256 = this.FlagToBool(OpcSecurityPolicy.SIGNENCRYPTBASIC256SHA256, value);
                this.SignAes256Sha256RsaPss = this.FlagToBool(OpcSecurityPolicy.SIGNAES256SHA256RSAPSS, value);
                this.SignAes128Sha256RsaOaep = this.FlagToBool(OpcSecurityPolicy.SIGNAES128SHA256RSAOAEP, value);
                this.SignBasic256Sha256 = this.FlagToBool(OpcSecurityPolicy.SIGNBASIC256SHA256, value);
                this.None = this.FlagToBool(OpcSecurityPolicy.NONE, value);
            }
        }

        /// <summary>
        /// Default true; with the next two fields it forms the initial selection.
        /// </summary>
        private bool _signEncryptAes256Sha256RsaPss = true;
        /// <summary>
        /// The Group value is what the value list and report patterns select on, and Order sets the
        /// position within the group, 10 through 70.
        /// </summary>
        [DisplayName("lblSignampencryptaes256sha256rsapss")]
        [Description("lblSignampencryptaes256sha256rsapss")]
        [Group("PolicySettings")]
        [Active("!ServiceEnabled")]
        [Order(10)]
        public bool SignEncryptAes256Sha256RsaPss
        {
            get => _signEncryptAes256Sha256RsaPss;
            set
            {
                if (_signEncryptAes256Sha256RsaPss != value)
                {
                    _signEncryptAes256Sha256RsaPss = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _signEncryptAes128Sha256RsaOaep = true;
        [DisplayName("lblSignampencryptaes128sha256rsaoaep")]
        [Description("lblSignampencryptaes128sha256rsaoaep")]
        [Group("PolicySettings")]
        [Active("!ServiceEnabled")]
        [Order(20)]
        public bool SignEncryptAes128Sha256RsaOaep
        {
            get => _signEncryptAes128Sha256RsaOaep;
            set
            {
                if (_signEncryptAes128Sha256RsaOaep != value)
                {
                    _signEncryptAes128Sha256RsaOaep = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _signEncryptBasic256Sha256 = true;
        [DisplayName("lblSignampencryptbasic256sha256")]
        [Description("lblSignampencryptbasic256sha256")]
        [Group("PolicySettings")]
        [Active("!ServiceEnabled")]
        [Order(30)]
        public bool SignEncryptBasic256Sha256
        {
            get => _signEncryptBasic256Sha256;
            set
            {
                if (_signEncryptBasic256Sha256 != value)
                {
                    _signEncryptBasic256Sha256 = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Default false, like the remaining sign-only and None fields.
        /// </summary>
        private bool _signAes256Sha256RsaPss = false;
        [DisplayName("lblSignaes256sha256rsapss")]
        [Description("lblSignaes256sha256rsapss")]
        [Group("PolicySettings")]
        [Active("!ServiceEnabled")]
        [Order(40)]
        public bool SignAes256Sha256RsaPss
        {
            get => _signAes256Sha256RsaPss;
            set
            {
                if (_signAes256Sha256RsaPss != value)
                {
                    _signAes256Sha256RsaPss = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _signAes128Sha256RsaOaep = false;
        [DisplayName("lblSignaes128sha256rsaoaep")]
        [Description("lblSignaes128sha256rsaoaep")]
        [Group("PolicySettings")]
        [Active("!ServiceEnabled")]
        [Order(50)]
        public bool SignAes128Sha256RsaOaep
        {
            get => _signAes128Sha256RsaOaep;
            set
            {
                if (_signAes128Sha256RsaOaep != value)
                {
                    _signAes128Sha256RsaOaep = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _signBasic256Sha256 = false;
        [DisplayName("lblSignbasic256sha256")]
        [Description("lblSignbasic256sha256")]
        [Group("PolicySettings")]
        [Active("!ServiceEnabled")]
        [Order(60)]
        public bool SignBasic256Sha256
        {
            get => _signBasic256Sha256;
            set
            {
                if (_signBasic256Sha256 != value)
                {
                    _signBasic256Sha256 = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Backs the None box; the cross check attaches its error to this property.
        /// </summary>
        private bool _none = false;
        [DisplayName("lblNone")]
        [Description("lblNone")]
        [Group("PolicySettings")]
        [Active("!ServiceEnabled")]
        [Order(70)]
        public bool None
        {
            get => _none;
            set
            {
                if (_none != value)
                {
                    _none = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion OPC security policies
        #region Cross check

        /// <summary>
        /// Returns null when the check passes, or a result naming the None property when it fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult? CheckAnyPolicySelected()
        {
            // Both conditions are needed: with the service disabled an empty mask passes. For
            // example, with ServiceEnabled true and all seven boxes off, OpcPolicies is 0 and a
            // result is returned.
            if (this.ServiceEnabled && this.OpcPolicies == 0)
            {
                // The "as string" cast leaves Message null if the resource value is missing or not
                // a string.
                return new()
                {
                    Message = i18nResources.Value["lblNoPolicyEnabled"] as string,
                    PropertyInfos =
                    {
                        PropertyHelper.GetProperty(() => this.None)
                    }
                };
            }

            return null;
        }

        #endregion Cross check

    }
}
