/*
 * First page of the firmware update wizard: when a wizard context is attached it runs the
 * precondition check on a BackgroundWorker and publishes the resulting list. If every condition is
 * Ok, the SkipChecks flag is set or developer mode is on, it enables Next and moves on by itself
 * to SelectFirmwareStep.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.Parameter;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;
using log4net;
using System.Linq;
using CommonDeviceInterface.BootLoader;
using CommonUIInterfaces.UiMessages;

namespace SystemBootLoaderModule.UpdateWizzard
{
    public class CheckPreconditionStep : AbstractWizardPage
    {
        private readonly IDevice device;
        private readonly IEnumerable<IDevice> preSelect;
        private IEnumerable<PreCondition> _result;
        private readonly IDeveloperModeManager _developerModeManager;
        /// <summary>
        /// Flag name read through ParameterParser; when set, the worker does no checking and the
        /// completion handler enables Next anyway.
        /// </summary>
        private const string SKIP_CHECKS = "SkipChecks";
        private IWizzard _context;
        private BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Starts true, so the view shows the check as running before the worker has started.
        /// </summary>
        private bool _checkIsActive = true;

        public CheckPreconditionStep(IDevice device, IEnumerable<IDevice> preSelect = null) : base(
            "SystemBootLoaderModule", "lblCheckPreConditions")

        {
            _developerModeManager = ServiceLocator.Current.GetInstance<IDeveloperModeManager>();
            bw.DoWork += Bw_DoWork;
            bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
            bw.WorkerReportsProgress = false;
            bw.WorkerSupportsCancellation = false;
            this.device = device;
            this.preSelect = preSelect;
            HasNext = true;
            CancelIsActive = true;
            // Next stays disabled until the background check has completed.
            NextIsActive = false;
            
        }

        /// <summary>
        /// Runs after Bw_DoWork has finished; Result is null when checks were skipped, no checker
        /// fits the device or the checker threw, and a null Result alone never enables Next. An
        /// empty list passes, since All on an empty sequence is true.
        /// </summary>
        private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CheckIsActive = false;
            Result = e.Result as IEnumerable<PreCondition>;
            NextIsActive = ParameterParser.FlagEnabled(SKIP_CHECKS)
                            || _developerModeManager.DeveloperModeActive
                            || (Result?.All(x => x.State == ConditionState.Ok) ?? false);
            if(NextIsActive)
            {
                // Advances the wizard by itself, so with passing checks the user never has to
                // press Next on this page.
                this.Context.Next();
            }
        }

        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            if(ParameterParser.FlagEnabled(SKIP_CHECKS))
            {
                return;
            }
            // Only the first checker whose FitsTarget accepts the device is used; the loop breaks
            // after it whether or not it threw.
            var preCons = ServiceLocator.Current.GetAllInstances<IPreconditionChecker>();
            foreach(var preCon in preCons)
            {
                if(preCon.FitsTarget(device))
                {
                    try
                    {
                        e.Result = preCon.CheckPreconditions(device);
                    }
                    catch
                    {
                        // fail silently
                    }
                    break;
                }
            }
        }

        public IEnumerable<PreCondition> Result
        {
            get => _result;
            set
            {
                _result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        public override IWizardPage NextPage()
        {
            // preSelect is handed on unchanged to the firmware selection page.
            return new SelectFirmwareStep(device, preSelect);
        }

        protected override object CreateContent()
        {
            return new CheckPreconditionView { DataContext = this };
        }

        /// <summary>
        /// Setting a non-null context starts the check through OnGainsFocus; setting null only
        /// clears it.
        /// </summary>
        public override IWizzard Context
        {
            get => _context;
            set
            {
                _context = value;
                if(value != null)
                {
                    OnGainsFocus();
                }
            }
        }

        public bool CheckIsActive
        {
            get => _checkIsActive;
            set
            {
                _checkIsActive = value;
                RaisePropertyChanged(nameof(CheckIsActive));
            }
        }

        private void OnGainsFocus()
        {
            // The IsBusy guard keeps a second context assignment during a running check from
            // starting the worker again.
            if(!bw.IsBusy)
            {
                CheckIsActive = true;
                bw.RunWorkerAsync();
            }
           
        }
    }
}
