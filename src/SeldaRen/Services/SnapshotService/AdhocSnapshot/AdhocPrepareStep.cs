/*
 * A wizard page that prepares an ad hoc snapshot group, then waits until the device has buffered
 * enough pre-trigger data. CreateContent starts a background worker. The worker runs the setup
 * command, starts a 15-second hold-on timer and polls the status block once a second until the
 * available pretime covers the capture duration. The worker reports state codes as progress
 * values, which set State and enable Cancel. On completion the page sets IsReady, which enables
 * Next, or IsFailed, which enables Cancel. NextPage and Canceled dispose the timer, and Canceled
 * also sends a group cancel command.
 */
using System;
using System.ComponentModel;
using System.Threading;
using CommonDAVFramework.Attributes;
using CommonUIInterface.Wizard;
using log4net;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using SeldaRen.Services.SnapshotService.Commands;
using SeldaRen.Services.SnapshotService.Profile;

namespace SeldaRen.Services.SnapshotService.AdhocSnapshot
{
    [I18N("SeldaRen")]
    public class AdhocPrepareStep : AbstractWizardPage
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private SnapshotServiceImpl parent;
        private SetupAdhocGroupCmd setupAdhocGroupCmd;
        private BackgroundWorker bw;
        /// <summary>
        /// State codes travel as the ProgressPercentage of ReportProgress and are mirrored in
        /// State; INIT is never reported by the worker and is only the initial value.
        /// </summary>
        private const int INIT = 0;
        private const int WAIT = 1;
        private const int PRETIME_WAIT = 2;
        private const int READY = 3;
        private Timer sendHoldOnCmdTimer;
        private bool _isPreparing = true;
        private int _state = 0;
        private int _dataState = 0;
        private bool _isFailed = false;
        private bool _isReady = false;
        /// <summary>
        /// Runs on a timer thread; errors are only logged so the timer keeps firing.
        /// </summary>
        private void SendHoldOnCmd(Object state)
        {
            try
            {
                if (parent != null)
                {
                    parent.CommandExecution.ExcuteCmd(new AdHocHoldOnCmd(0));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
        public AdhocPrepareStep(SnapshotServiceImpl parent, SetupAdhocGroupCmd setupAdhocGroupCmd) : base("SeldaRen", "lblPrepareChannelsForGrabbing")
        {
            // Next, Back and Cancel all start disabled; progress and the result enable Cancel or
            // Next later.
            HasNext = true;
            NextIsActive = false;
            BackIsActive = false;
            CancelIsActive = false;
            this.setupAdhocGroupCmd = setupAdhocGroupCmd;
            this.parent = parent;
            sendHoldOnCmdTimer = null;
            bw = new BackgroundWorker();
            bw.DoWork += Bw_DoWork;
            bw.WorkerReportsProgress = true;
            bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
            bw.ProgressChanged += Bw_ProgressChanged;
        }

        private void Bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            State = e.ProgressPercentage;
            // INIT disables Cancel; each of WAIT, PRETIME_WAIT and READY enables it, and unknown
            // values leave it unchanged.
            switch (e.ProgressPercentage)
            {
                case INIT:
                    CancelIsActive = false;
                    break;
                case WAIT:
                case PRETIME_WAIT:
                case READY:
                    CancelIsActive = true;
                    break;
                default:
                    break;
            }
        }

        public int State
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged("State");
            }

        }
        private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A missing or non-bool result counts as failure.
            bool result = e.Result as bool? ?? false;
            if(result)
            {
                IsReady = true;

            }
            else
            {
                IsFailed = true;
            }
        }

        public override void Canceled()
        {
            try
            {
                // The keep-alive is stopped before the group is cancelled; any error is logged and
                // base.Canceled still runs.
                if (sendHoldOnCmdTimer != null) sendHoldOnCmdTimer.Dispose();
                parent.CommandExecution.ExcuteCmd(new CancelGroupCmd(0));
            }
            catch (Exception e)
            {
                Log.Error(e, e);
            }

            base.Canceled();
        }

        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // If setup fails, no timer is started and the page fails at once.
                parent.CommandExecution.ExcuteCmd(setupAdhocGroupCmd);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
                e.Result = false;
                return;
            }
            // The first hold-on is sent after 15 s and then every 15 s until NextPage or Canceled
            // disposes the timer.
            sendHoldOnCmdTimer = new Timer(SendHoldOnCmd, null, 15000, 15000);
            bw.ReportProgress(WAIT);
            // FromMilliseconds treats CaptureDuration as milliseconds, so a value of 4000 gives a
            // 94000 ms limit.
            var timeout = TimeSpan.FromMilliseconds(setupAdhocGroupCmd.CaptureDuration+90000);
            DateTime start = DateTime.Now;
            // Counts consecutive read failures; a successful read resets it, and the third failure
            // in a row ends the work with false.
            int failCount = 0;
            do
            {
                PelraVia.GeneratedCode.SnapshotInfo block = null;
                try
                {
                    block = parent.EnhancedDataExechange.GetBlock(DravaRia.AtgCommunication.BlockAddress.COMPONENT_STATUSMANAGER, 10) as PelraVia.GeneratedCode.SnapshotInfo;
                    failCount = 0;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex);
                    failCount++;
                    if (failCount >= 3)
                    {
                        e.Result = false;
                        return;
                    }
                    Thread.Sleep(1000);
                }

                // Progress is reported only while the device is in WAITING (buffering for the trigger); other states just
                // wait another second.
                if (block != null && block.State == PelraVia.GeneratedCode.SnapshotState.WAITING)
                {
                    // Enough pre-trigger data is buffered once the available pretime reaches the
                    // capture duration.
                    if (block.Availablepretime >= setupAdhocGroupCmd.CaptureDuration)
                    {
                        bw.ReportProgress(READY);
                        DataState = 100;
                        e.Result = true;
                        return;
                    }

                    bw.ReportProgress(PRETIME_WAIT);
                    // The double cast avoids integer division: a pretime of 1000 and a duration of
                    // 4000 give 1000 / 4000.0 * 100 = 25.
                    DataState = (int) (block.Availablepretime/(double) setupAdhocGroupCmd.CaptureDuration*100.0);
                }
                Thread.Sleep(1000);

            } while (DateTime.Now-start <= timeout);
            // The loop ran past the timeout without reaching READY.
            Log.ErrorFormat("Cancel: {0}, Argument: {1}",e.Cancel,e.Argument);
            e.Result = false;
        }

        public int DataState
        {
            get { return _dataState; }
            set
            {
                _dataState = value;
                RaisePropertyChanged("DataState");
            }
        }


        #region Overrides
        public override IWizardPage NextPage()
        {
            // Stops the keep-alive before moving to the capture step.
            if (sendHoldOnCmdTimer != null) sendHoldOnCmdTimer.Dispose();
            return new AdhocCaptureStep(parent);
        }

        protected override object CreateContent()
        {
            // RunWorkerAsync throws if the worker is already busy, so this must run only while it
            // is idle.
            bw.RunWorkerAsync();
            var v = new AdhocPrepareStepView();
            v.DataContext = this;
            return v;
        }

        /// <summary>
        /// IsPreparing, IsFailed and IsReady are kept mutually exclusive: setting one true clears
        /// the others. IsPreparing writes the fields directly, so no notifications are raised for
        /// them.
        /// </summary>
        public bool IsPreparing
        {
            get
            {
                return _isPreparing;
            }
            set
            {
                _isPreparing = value;
                if(_isPreparing)
                {
                    _isFailed = false;
                    _isReady = false;
                }
                RaisePropertyChanged("IsPreparing");
            }
        }

        public bool IsFailed
        {
            get
            {
                return _isFailed;
            }
            set
            {
                _isFailed = value;
                if (_isFailed)
                {
                    IsPreparing = false;
                    IsReady = false;
                    // Failure enables Cancel so the user can leave the wizard.
                    CancelIsActive = true;
                }
                RaisePropertyChanged("IsFailed");
            }
        }

        public bool IsReady
        {
            get
            {
                return _isReady;
            }
            set
            {
                _isReady = value;
                if (_isReady)
                {
                    IsPreparing = false;
                    IsFailed = false;
                    // Readiness enables Next, which leads to the capture step.
                    NextIsActive = true;
                }
                RaisePropertyChanged("IsReady");
            }
        }
        #endregion Overrides
    }
}
