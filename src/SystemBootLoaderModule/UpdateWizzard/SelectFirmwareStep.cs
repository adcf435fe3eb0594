/*
 * Drives the wizard page where the user picks a firmware package file and sees, per device,
 * whether it can be updated. The constructor builds a boot loader for the device and runs a first
 * compatibility check; choosing a file or writing ForceUpdate re-runs UpdateCompatibilityInfo
 * under the busy indicator, which rebuilds the CompatibilityInfo rows and the overall error
 * message. Row PropertyChanged events feed CompatibilityInfo_PropertyChanged, which recomputes
 * NextIsActive and keeps com card selections together. NextPage hands the packages and rows to
 * ConfirmPackageStep when the user may change firmware.
 */
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.UiMessages;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.UiMessages;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using SystemBootLoaderModule.Logging;
using SystemBootLoaderModule.UpdateTasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using WendyBaseInterface;
using CommonUIInterfaces.I18n;

namespace SystemBootLoaderModule.UpdateWizzard
{
	public class SelectFirmwareStep : AbstractWizardPage
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static readonly ILog UpdateLogger = SystemUpdateLogger.UpdateLogger;

        private readonly IDevice device;
        /// <summary>
        /// Devices to select initially, matched to rows by DisplayName; null means every updatable
        /// row is selected. Set to null on the first UpdateDevice change of any row.
        /// </summary>
        private IEnumerable<IDevice> preSelectedDevices;
        private readonly IBootLoaderManager _bootLoaderManager;
        private readonly ISystemBootLoader bootLoader;
        private readonly IBusyIndicator _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();
        private readonly Lazy<IDeveloperModeManager> _developerModeManager = new Lazy<IDeveloperModeManager>(() =>
        {
            return ServiceLocator.Current.GetInstance<IDeveloperModeManager>();
        });


        private readonly I18NResourceDictionary i18nString = new I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" };

        private DelegateCommand _selectFirmwareCmd;
        private string _filePath = null;
        private string _fileNote = null;
        private bool _forceUpdate = false;
        private bool _forceUpdateEnabled = false;
        private string _msgForceUpdate = null;
		private DelegateCommand _openLogCmd;
        private CheckResultEnum _compatibilityError;
        private string _compatibilityErrorInfo;
        private IEnumerable<IFirmwarePackage> _firmwarePackages;
		private ObservableCollection<CompatibilitySet> _compatibilityInfo;

        public SelectFirmwareStep(IDevice _dev, IEnumerable<IDevice> preSelect = null) : base("SystemBootLoaderModule", "lblSelectFirmwarePackage")
        {
            this.HasNext = true;
            this.device = _dev;
			this.preSelectedDevices = preSelect;

            this.SelectFirmwareCmd = new DelegateCommand(this.SelectFirmwarePackage, () =>
            {
                return true;
            });
            this.OpenLogCmd = new DelegateCommand(this.OpenLog, () =>
            {
                return true;
            });

            this._bootLoaderManager = ServiceLocator.Current.GetInstance<IBootLoaderManager>();
            // The cast yields null if the created loader is not an ISystemBootLoader;
            // SelectFirmwarePackage then rejects every package file.
            this.bootLoader = this._bootLoaderManager.CreateBootLoader(this.device) as ISystemBootLoader;
            // The first check runs before any package is loaded; a missing system updater throws,
            // and the exception is only logged, leaving Next off.
            try
            {
                this._busyIndicator.DoBusyAction(() =>
                {
                    this.UpdateCompatibilityInfo();
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
            }

            this.BackIsActive = false;
        }

        public override IWizardPage NextPage()
        {
            // Checked on every Next, so a locked device keeps the wizard on this page after the
            // message.
            if (!this.device.IsUserAllowedToChangeFirmware())
            {
                Log.Debug("Could not go to next page, system program state is locked.");
                CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();
                return this;
            }

            // The same CompatibilityInfo collection, with the user's UpdateDevice choices, is
            // passed on by reference.
            return new ConfirmPackageStep("SystemBootLoaderModule", this.i18nString["lblUpdateOverview"] as string, this.device, this.FirmwarePackages, this.CompatibilityInfo);
        }

        protected override object CreateContent()
        {
            return new SelectFirmwarePackageView()
            {
                DataContext = this
            };
        } 

        public DelegateCommand SelectFirmwareCmd
        {
            get { return this._selectFirmwareCmd; }
            set
            {
                this._selectFirmwareCmd = value;
                this.RaisePropertyChanged("SelectFirmwareCmd");
            }
        }

		public string FilePath
        {
            get
            {
                return this._filePath;
            }

            set
            {
                this._filePath = value;
                this.RaisePropertyChanged("FilePath");
            }
        }

        public string FileNote
        {
            get
            {
                return this._fileNote; 
            }

            set
            {
                this._fileNote = value;
                this.RaisePropertyChanged("FileNote");
            }
        }

		public bool ForceUpdate
        {
            get
            {
                return this._forceUpdate;
            }

            // Every write, including the reset to false after a new file, re-runs the full
            // compatibility check so OK_Extended rows pick up the choice; failures are logged, not
            // rethrown.
            set
            {
                this._forceUpdate = value;
                this.RaisePropertyChanged("ForceUpdate");

                try
                {
                    this._busyIndicator.DoBusyAction(() =>
                    {
                        this.UpdateCompatibilityInfo();
                    });
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex);
                }
            }
        }

        public bool ForceUpdateEnabled
        {
            get
            {
                return this._forceUpdateEnabled;
            }

            set
            {
                this._forceUpdateEnabled = value;
                this.RaisePropertyChanged("ForceUpdateEnabled");
            }
        }

		public string MsgForceUpdate
        {
            get
            {
                return this._msgForceUpdate;
            }

            set
            {
                this._msgForceUpdate = value;
                this.RaisePropertyChanged("MsgForceUpdate");
            }
        }

		public DelegateCommand OpenLogCmd
        {
            get { return this._openLogCmd; }
            set
            {
                this._openLogCmd = value;
                this.RaisePropertyChanged("OpenLogCmd");
            }
        }

		public CheckResultEnum CompatibilityError
        {
            get
            {
                return this._compatibilityError;
            }

            set
            {
                this._compatibilityError = value;
                this.RaisePropertyChanged("CompatibilityError");
            }
        }

		public string CompatibilityErrorInfo
        {
            get
            {
                return this._compatibilityErrorInfo;
            }

            set
            {
                this._compatibilityErrorInfo = value;
                this.RaisePropertyChanged("CompatibilityErrorInfo");

                // Only non-empty messages reach the update log, so the reset at the start of each
                // check writes nothing.
                if (!String.IsNullOrEmpty(this._compatibilityErrorInfo))
                {
                    UpdateLogger.Debug(this._compatibilityErrorInfo);
                }
            }
        }

        public IEnumerable<IFirmwarePackage> FirmwarePackages
        {
            get
            {
                return this._firmwarePackages;
            }

            set
            {
                this._firmwarePackages = value;
                this.RaisePropertyChanged("FirmwarePackages");
                this.RaisePropertyChanged("CompatibilityInfo");
            }
        }

		public ObservableCollection<CompatibilitySet> CompatibilityInfo
        {
            get
            {
                // Created on first access and hooked to CompatibilityInfo_CollectionChanged so
                // each added row's PropertyChanged is watched.
                if (this._compatibilityInfo == null)
                {
                    this._compatibilityInfo = new ObservableCollection<CompatibilitySet>();
                    this._compatibilityInfo.CollectionChanged += CompatibilityInfo_CollectionChanged;
                }
                return this._compatibilityInfo; 
            }

            private set
            {
                this._compatibilityInfo = value;
                this.RaisePropertyChanged("CompatibilityInfo");
            }
        }

        private void SelectFirmwarePackage()
        {
            var fileD = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = "Image|*.fwp",
                Multiselect = false
            };

            // ShowDialog returns a nullable bool, so cancel or null leaves the current file and
            // packages untouched.
            if (fileD.ShowDialog() == true)
            {
                var fps = this._bootLoaderManager.LoadFirmwarePackages(fileD.FileName);
                // An unreadable or empty package, or a device without a system boot loader, shows
                // an error and keeps the previous file and packages.
                if (this.bootLoader == null || fps == null || !fps.Any())
                {
                    ServiceLocator.Current.GetInstance<IMsgProvider>().ShowModalMsg(this.i18nString["lblError"] as string, this.i18nString["lblReadingError"] as string,
                    ButtonSetEnum.Ok, ErrorLevelEnum.Error, null);
                    return;
                }

                this.FilePath = fileD.FileName;
                // Order matters: packages are set first and ForceUpdateEnabled cleared, then
                // writing ForceUpdate triggers the recheck against the new packages, which
                // re-enables the force option only if OK_Extended rows appear.
                this.FirmwarePackages = fps;
                this.ForceUpdateEnabled = false;
                this.ForceUpdate = false;
            }
        }

        private void OpenLog()
        {
            Process.Start("notepad.exe", SystemUpdateLogger.LOG_FILENAME);
        }

        private void SetFileNote(AbstractSystemUpdater sysUpdater)
        {
            // Cleared on each check so a stale downgrade note disappears; only a
            // SystemUpdaterWendySystem whose flag is set after CheckCompatibility shows the note.
            this.FileNote = "";
            var myWendySystem = sysUpdater as SystemUpdaterWendySystem;
            if ((myWendySystem != null) && myWendySystem.IsSystemUpOrDowngrade)
            {
                this.FileNote = this.i18nString["msgDowngrade"] as string;
            }
        }

        /// <summary>
        /// Rebuilds the rows from scratch: resets the overall result to OK, asks the device's
        /// system updater for per-device results, decides for each row whether it is selectable and
        /// selected, then derives the overall error and recomputes NextIsActive. Throws when no
        /// updater exists for the device; both callers catch and log.
        /// </summary>
        private void UpdateCompatibilityInfo()
        {
			this.CompatibilityError = CheckResultEnum.OK;
			this.CompatibilityErrorInfo = null;

            this.NextIsActive = false;
			
            var sysUpdaterFactory = new AbstractSystemUpdaterFactory();
            var sysUpdater = sysUpdaterFactory.GetSystemUpdater(this.device) as AbstractSystemUpdater;
            if (sysUpdater == null)
            {
                this.CompatibilityError = CheckResultEnum.Failed;
                this.CompatibilityErrorInfo = string.Format("No system updater found for '{0}'!", device.DisplayName);
                this.NextIsActive = false;
                throw new Exception(this.CompatibilityErrorInfo);
            }

            this.CompatibilityInfo.Clear();
            // Cleared before the check so SetFileNote reflects only the current packages.
            sysUpdater.IsSystemUpOrDowngrade = false;
            // ToList lets the several queries below iterate one list of result rows.
            var result = sysUpdater.CheckCompatibility<IDevice>(this.device, this.FirmwarePackages).ToList();
            this.SetFileNote(sysUpdater);

            // update extended check results
            var extendedCheckResults = from c in result
                                       where c.CheckResult == CheckResultEnum.OK_Extended
                                       select c;

            // Only turns the force option on; clearing it is left to SelectFirmwarePackage. The
            // message shown is the first extended result's info.
            if (extendedCheckResults.Any())
            {
                this.ForceUpdateEnabled = true;
                this.MsgForceUpdate = extendedCheckResults.FirstOrDefault().CheckResultInfo;
            }

			bool isComCardPresent = false;
            var updateComCards = new List<CompatibilitySet>();

            // a preselected comcard selects all comcards
            if (result.Any(x => IsComCardItem(x) && (this.preSelectedDevices?.Any(psd => psd.DisplayName == x.DeviceName) ?? false)))
            {
                updateComCards.AddRange(result.Where(x => IsComCardItem(x)));
            }

            foreach (var item in result)
            {
                var currIsComCardItem = IsComCardItem(item);

                // Selectable results are OK, OK_Extended, Warning and UnknownIgnorable; any other
                // result is shown locked and unselected.
                if (item.CheckResult == CheckResultEnum.OK || item.CheckResult == CheckResultEnum.OK_Extended || item.CheckResult == CheckResultEnum.Warning || item.CheckResult == CheckResultEnum.UnknownIgnorable)
                {
                    // Outside developer mode only the first com card row in result order is
                    // enabled, because isComCardPresent is set after every com card row, locked
                    // ones included; other rows are always enabled here.
                    item.UpdateDeviceEnabled = this._developerModeManager.Value.DeveloperModeActive || !currIsComCardItem || !isComCardPresent; // always allow developers to choose

                    // option to update device is only enabled when we use extended check
                    if ((this.preSelectedDevices == null) ||
                        this.preSelectedDevices.Any(psd => psd.DisplayName == item.DeviceName) || updateComCards.Contains(item))
                    {
                        // Reached with no preselection, a device preselected by name, or a com
                        // card pulled in by a preselected com card. An OK_Extended row is selected
                        // only when the force option is on, and then relabelled OK with its
                        // localized message plus the update-anyway note, so it no longer counts as
                        // non-OK below.
                        if (item.CheckResult == CheckResultEnum.OK_Extended)
                        {
                            item.UpdateDevice = this.ForceUpdateEnabled && this.ForceUpdate;
                            if (this.ForceUpdate)
                            {
                                item.CheckResult = CheckResultEnum.OK;
                                item.CheckResultInfo = string.Format("{0} {1}", this.i18nString[item.CheckResultObject.MsgKey] as string, this.i18nString["msgUpdateAnyway"] as string);
                            }
                        }
                        else
                        {
                            item.UpdateDevice = true;
                        }
                    }
                    else
                    {
                        // Updatable but not preselected: shown unselected, and the user may still
                        // tick it if the row is enabled.
                        item.UpdateDevice = false;
                    }
                }
                else
                {
                    item.UpdateDeviceEnabled = false;
                    item.UpdateDevice = false;
                }

                this.CompatibilityInfo.Add(item);

                if (currIsComCardItem)
                {
                    isComCardPresent = true; // mulitple comcards in daughtercard rack are possible
                }
            }

            // OK and UnknownIgnorable rows drop out; Warning, unforced OK_Extended, Unknown,
            // Failed and Fatal rows remain.
            var nonOkCheckResults = from c in result
                                    where c.CheckResult != CheckResultEnum.OK &&
                                    c.CheckResult != CheckResultEnum.UnknownIgnorable // ignore non comparables for NextIsActive evaluation
                                    select c;
            if (nonOkCheckResults.Any())
            {
                // Failed or Fatal takes precedence over Warning or Unknown; if only OK_Extended
                // rows remain, the overall result stays OK with no message.
                var failedCheckSet = nonOkCheckResults.FirstOrDefault(c => c.CheckResult == CheckResultEnum.Failed || c.CheckResult == CheckResultEnum.Fatal);
                var warningSet = nonOkCheckResults.FirstOrDefault(c => c.CheckResult == CheckResultEnum.Warning || c.CheckResult == CheckResultEnum.Unknown);

                // update global message
                if (failedCheckSet != null)
                {
                    this.CompatibilityError = failedCheckSet.CheckResult;
                    this.CompatibilityErrorInfo = this.i18nString["msgUpdateIncompatible"] as string;
                }
                else if (warningSet != null)
                {
                    this.CompatibilityError = warningSet.CheckResult;
                    // A warning shows the row's own text, while failures use one generic localized
                    // message.
                    this.CompatibilityErrorInfo = warningSet.CheckResultInfo;
                }
            }

            // Row properties were all set before Add, so no row event fired; the null arguments
            // skip the preselection and com card branches and only NextIsActive is recomputed.
            this.CompatibilityInfo_PropertyChanged(null, null);
        }

        private void CompatibilityInfo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var itm in e.OldItems)
                {
                    (itm as INotifyPropertyChanged).PropertyChanged -= this.CompatibilityInfo_PropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (var itm in e.NewItems)
                {
                    (itm as INotifyPropertyChanged).PropertyChanged += this.CompatibilityInfo_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Runs after each row property change and once per check with null arguments. Example: row
        /// A selected and OK plus row B unselected and Failed turn Next on; selecting B turns it
        /// off; any Fatal row turns it off even when unselected.
        /// </summary>
        private void CompatibilityInfo_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!this.CompatibilityInfo.Any(c => c.UpdateDevice))
            {
				this.NextIsActive = false;
            }
            else
            {
                this.NextIsActive = !this.CompatibilityInfo.Any(c => c.CheckResult == CheckResultEnum.Fatal)
					&& !this.CompatibilityInfo.Any(c => c.UpdateDevice && (c.CheckResult == CheckResultEnum.Failed || c.CheckResult == CheckResultEnum.Unknown));
            }

            // The first user change of any UpdateDevice drops the preselection, so later rechecks,
            // such as toggling ForceUpdate, select every updatable row.
            if (preSelectedDevices != null)
            {
				if(args?.PropertyName == "UpdateDevice")
                {
                    preSelectedDevices = null;
                }
            }

            if (args?.PropertyName == "UpdateDevice")
            {
                // A change on the enabled com card is copied to the disabled com card rows so the
                // com cards are updated together; the nested writes re-enter this handler, but
                // those rows are disabled, so the copying stops there.
                if (sender is CompatibilitySet compSet &&
                    compSet.UpdateDeviceEnabled &&
                    IsComCardItem(compSet) && !this._developerModeManager.Value.DeveloperModeActive) // developers can update each available comcard
                {
                    foreach (var item in this.CompatibilityInfo.Where(x => !x.UpdateDeviceEnabled && IsComCardItem(x)))
                    {
                        item.UpdateDevice = compSet.UpdateDevice;
                    }
                }

            }
        }

        /// <summary>
        /// False when the row has no device, the device has been collected, or it is not an
        /// IComCardDeviceType.
        /// </summary>
        private static bool IsComCardItem(CompatibilitySet compSet)
        {
            WendyBaseDevice targetDevice = null;
            return compSet.Device?.TryGetTarget(out targetDevice) == true &&
                targetDevice is DravaRia.Device.IComCardDeviceType;
        }
    }
}
