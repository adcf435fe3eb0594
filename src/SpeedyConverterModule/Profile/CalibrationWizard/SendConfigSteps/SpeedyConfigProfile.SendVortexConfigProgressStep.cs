using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Properties;
using CommonUIInterface.Wizard;
using log4net;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace SpeedyConverterModule.Profile.CalibrationWizard.SendConfigSteps
{
    /// <summary>
    /// Wizard page that writes a new default configuration to the device, reads it back, and only
    /// enables Next when both steps succeeded; otherwise only Back is enabled.
    /// </summary>
    public class SendConfigProgressStep : AbstractWizardPage, IWizardPageWithSubsequentPage
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private bool _shouldReadFromContainer = true;

        private readonly BackgroundWorker bw = new BackgroundWorker();
        private readonly AbstractConfigProfile _profile;
        private bool SentSuccessfull;
        private readonly ResourceDictionary strings;

        public SendConfigProgressStep(AbstractConfigProfile profile) : base("SpeedyConverterModule", "lblSendConfigFirst")
        {
            strings = _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
            ErrorMsg = "";
            Progress = 0;

            this._profile = profile;
            this.HasNext = true;
            this.NextIsActive = false;
            this.BackIsActive = false;
            this.CancelIsActive = false;

            bw.DoWork += new DoWorkEventHandler(Bw_DoWork);
            bw.WorkerReportsProgress = true;
            bw.ProgressChanged += new ProgressChangedEventHandler(Bw_ProgressChanged);
            bw.WorkerSupportsCancellation = false;

            // The transfer is queued on the dispatcher so that SubsequentPage and
            // OverwriteConfigPart set in an object initializer are assigned before
            // StartSendConfig reads them.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => bw.RunWorkerAsync()));
        }

        private void Bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
        }

        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            SendAndReceiveConfig();
        }

        /// <summary>
        /// Runs on the worker thread; progress goes 10, 20, 30, 35, 40, 50, then 50 to 75 while
        /// reading, then 100.
        /// </summary>
        private void SendAndReceiveConfig()
        {
            Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            NextIsActive = false;
            SentSuccessfull = false;
            Progress = 10;

            try
            {
                bool sendOK = this.StartSendConfig();
                Progress = 40;

                // Wait until new Config is written and sending complete
                Thread.Sleep(1000);
                Progress = 50;

                bool readOK = this.ReceiveConfig();
                Progress = 75;

                // Next stays disabled unless both the send and the read-back reported success.
                this.SentSuccessfull = sendOK && readOK;
            }
            finally
            {
                this.Progress = 100;
                // Keeps the finished state visible briefly before Next or Back becomes active.
                Thread.Sleep(1000);
                this.NextIsActive = this.SentSuccessfull;
                this.BackIsActive = !this.SentSuccessfull;
            }

            Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        private bool StartSendConfig()
        {
            try
            {
                var _device = _profile as AbstractSpeedyConfigProfile;
                // A profile that is not a Speedy profile has nothing to send and counts as
                // success.
                if (_device == null) return true;

                var config = this._profile.CreateNewDefaultConfig();
                this.Progress = 20;

                var context = new ReadWriteContextImpl();
                // The device state is taken into account when the profile writes its values into
                // the new config.
                context.IgnoreCurrentDeviceState = false;
                _device.WriteToContainer(config, context);
                Progress = 30;

                // The callback may patch the config before sending; its return value decides
                // whether the read-back config is loaded back into the profile.
                if (this.OverwriteConfigPart != null)
                {
                    this.ShouldReadFromContainer = this.OverwriteConfigPart(config);
                }

                var device = _profile.EditorDeviceContext as SpeedyDevice;
                if (device != null)
                {
                    this.Progress = 35;
                    device.SendConfigFromWizzard(config);
                }

                return true;
            }
            catch (Exception e)
            {
                this.ErrorMsg = e.Message;
                Log.Error(e, e);
                // A failed send is reported through ErrorMsg and a false result rather than by
                // throwing.
                return false;
            }
        }

        private bool ReceiveConfig()
        {
            Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            IDeviceConfig config = null;
            try
            {
                if (this._profile != null)
                {
                    var device = _profile.EditorDeviceContext as SpeedyDevice;
                    if (device != null)
                    {
                        // Maps the read progress 0..100 onto the 50..75 range, e.g. 40 percent
                        // read gives 50 + 25*40/100 = 60.
                        config = device.RecvConfig((x) =>
                        {
                            this.bw.ReportProgress(50 + ((25 * x) / 100));
                        });

                        if (this.ShouldReadFromContainer)
                        {
                            _profile.ReadFromContainer(config);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.ErrorMsg = e.Message;
                Log.Error(e, e);
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
                return false;
            }

            Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            // Without a SpeedyDevice nothing is read, so config stays null and the read counts as
            // failed.
            return config != null;
        }

        public AbstractWizardPage SubsequentPage { get; set; }

        public override IWizardPage NextPage()
        {
            // Falls back to the finished page when no follow-up page was assigned.
            return this.SubsequentPage ?? new CalibrationFinishedStep(_profile, null);
        }

        public Func<IDeviceConfig, bool> OverwriteConfigPart { get; set; }

        protected override object CreateContent()
        {
            return new SendConfigProgressStepView() { DataContext = this };
        }

        public bool ShouldReadFromContainer { get => _shouldReadFromContainer; set => _shouldReadFromContainer = value; }

        private int _progress;
        public int Progress
        {
            get => _progress;
            // Warnings and the action text depend on Progress, so their change notifications are
            // raised together with it.
            private set
            {
                _progress = value;
                RaisePropertyChanged("Progress");
                RaisePropertyChanged("WarningsVisible");
                RaisePropertyChanged("ConfigAction");
            }
        }

        public Visibility WarningsVisible
        {
            get
            {
                // Warnings are shown only while the transfer is still running, below 100.
                if (this.Progress >= 100) { return Visibility.Hidden; }
                else return Visibility.Visible;
            }
        }

        public string ConfigAction
        {
            get
            {
                return (this.Progress < 100 ? strings["msgSendingConfig"] : strings["msgSendConfigFinished"]) as string;
            }
        }

        private string _errorMsg;
        public string ErrorMsg
        {
            get => _errorMsg;
            set
            {
                _errorMsg = value;
                RaisePropertyChanged("ErrorMsg");
            }
        }
    }

    public class SendConfigStep : AbstractWizardPage, IWizardPageWithSubsequentPage
    {
        private readonly AbstractConfigProfile _profile;

        public SendConfigStep(AbstractConfigProfile profile) : base("SpeedyConverterModule", "lblSendConfigFirst")
        {
            this._profile = profile;
            this.HasNext = true;
            this.NextIsActive = true;
        }

        public AbstractWizardPage SubsequentPage { get; set; }

        public Func<IDeviceConfig, bool> OverwriteConfigPart { get; set; }

        /// <summary>
        /// The progress page is created only when the user moves on, which also starts the
        /// transfer.
        /// </summary>
        public override IWizardPage NextPage()
        {
            return new SendConfigProgressStep(_profile)
            {
                SubsequentPage = this.SubsequentPage,
                OverwriteConfigPart = this.OverwriteConfigPart
            };
        }

        protected override object CreateContent()
        {
            return new SendConfigStepView() { DataContext = this };
        }
    }
}
