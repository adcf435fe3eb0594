/*
 * Base view model for one Speedy profile section. The constructor resolves the i18n manager,
 * component database and component selection service from the service locator. The section appears
 * as a single configuration group that is built lazily and whose view and report items come back
 * from this object. Setting Profile attaches a weak listener for the profile's EditorDeviceContext
 * changes. When that context is a SpeedyDevice, the listener refreshes the calibration view
 * model's state and follows the device's CalStateChanged event. Derived classes supply how values
 * move to and from an AbstractSpeedyConfig.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using CommonServiceLocator;

namespace SpeedyConverterModule.Profile
{
    public abstract class AbstractSpeedyDAVViewModel : BindableBase, ISpeedyViewModel, IProfilePart
    { 
        protected IValueListViewModel _valueListViewModel;
        protected Ii18nManager i18nManager;
        protected IDatabase _componentDatabase;
        protected IComponentSelectionService _componentSelectionService;
        /// <summary>
        /// Stays null until GetConfigGroups first runs InitProfileConfigGroups.
        /// </summary>
        protected List<ProfileConfigGroup> ConfigGroups;

        private AbstractConfigProfile _profile;
        
        /// <summary>
        /// Null when no profile is set or when its editor device context is not a SpeedyDevice.
        /// </summary>
        protected SpeedyDevice SpeedyDevice 
        { 
            get => this.Profile?.EditorDeviceContext as SpeedyDevice; 
        }

        protected abstract void RemoveAllHandler();

        public abstract void ReadFromContainer(AbstractSpeedyConfig config);

        public abstract void WriteToContainer(AbstractSpeedyConfig config);

        #region controller

        /// <summary>
        /// RemoveAllHandler is called here, so a derived override runs before the derived
        /// constructor body and sees only field initializers.
        /// </summary>
        protected AbstractSpeedyDAVViewModel()
        {
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            _componentSelectionService = ServiceLocator.Current.GetInstance<IComponentSelectionService>();
            
            RemoveAllHandler();
        }

        #endregion controller

        #region public member variables

        public IValueListViewModel ValueListViewModel
        {
            get
            {
                return _valueListViewModel;
            }
            protected set
            {
                _valueListViewModel = value;
            }
        }

        #endregion public member variables

        #region public functions

        /// <summary>
        /// Builds the groups on first call and returns the same list afterwards.
        /// </summary>
        public virtual IEnumerable<ProfileConfigGroup> GetConfigGroups()
        {
            if (ConfigGroups == null)
                InitProfileConfigGroups();
            return ConfigGroups;
        }

        /// <summary>
        /// Creates one group under the "SpeedyConverterModule" resources. It passes GetView and
        /// GetReportItems as callbacks and an empty summary with the ".*" pattern.
        /// </summary>
        public virtual void InitProfileConfigGroups()
        {   
            var groupSpeedy = new I18nProfileConfigGroup(
                "SpeedyConverterModule",
                GroupNameId,
                GetView,
                this,
                new DavGroupSummary(new List<SimpleSummaryProp>(), ".*"),
                GetReportItems);

            ConfigGroups = new List<ProfileConfigGroup>() { groupSpeedy};
        }

        /// <summary>
        /// Returns a new view on every call, bound to the given parameter.
        /// </summary>
        public virtual FrameworkElement GetView(object param)
        {
            return new GeneralConfigGroupView() { DataContext = param };
        }

        /// <summary>
        /// Default returns no report items for any hierarchy level.
        /// </summary>
        public virtual List<ReportItem> GetReportItems(int hierarchie)
        {
            return new List<ReportItem>();
        }


        public virtual string GroupNameId { get { return ""; } }
        public virtual string DisplayName
        {
            // Looks GroupNameId up in the module's resource dictionary; yields null if the entry
            // is not a string.
            get { return i18nManager.GetResourceDictionary("SpeedyConverterModule")[GroupNameId] as string; }
        }

        #endregion public functions

        public virtual AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            // Moves the weak EditorDeviceContext handler from the old profile to the new one.
            // Assigning a profile does not run the handler itself; only a later change of that
            // property does.
            set
            {
                if (_profile != null)
                {
                    PropertyChangedEventManager.RemoveHandler(this.Profile, ProfileEditorDeviceContext_PropertyChanged, "EditorDeviceContext");
                }

                _profile = value;
                
                if (_profile != null)
                {
                    PropertyChangedEventManager.AddHandler(this.Profile, ProfileEditorDeviceContext_PropertyChanged, "EditorDeviceContext");
                }

                RaisePropertyChanged(nameof(Profile));

            }
        }

        /// <summary>
        /// Default arguments let this run without an event. It expects Profile to be an
        /// AbstractSpeedyConfigProfile whenever a SpeedyDevice is present.
        /// </summary>
        protected virtual void ProfileEditorDeviceContext_PropertyChanged(object sender = null, PropertyChangedEventArgs e = null)
        {
            if (SpeedyDevice != null)
            {
                #region [Speedy] - Event initialisation | Cal Status

                SpeedyProfile.CalibrationViewModel.ForceUpdateOfCalStateProperties();
                SpeedyDevice.CalStateChanged += SpeedyDevice_CalStateChanged;

                #endregion // [Speedy] - Event initialisation | Cal Status
            }
        }


        #region event functions | Cal Status

        private void SpeedyDevice_CalStateChanged(object sender, EventArgs e)
        {
            SpeedyProfile.CalibrationViewModel.ForceUpdateOfCalStateProperties();
        }

        #endregion // event functions | Cal Status

        #region protectied member variables | Cal Satus

        /// <summary>
        /// The logger is named after this base class and shared by all derived view models.
        /// </summary>
        protected static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion // protectied member variables | Cal Satus

        public AbstractSpeedyConfigProfile SpeedyProfile
        {
            get
            {
                // Null when Profile is not an AbstractSpeedyConfigProfile.
                return this.Profile as AbstractSpeedyConfigProfile;
            }
        }

    }
}
