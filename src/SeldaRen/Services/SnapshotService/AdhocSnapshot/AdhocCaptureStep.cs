using log4net;
using System;
using System.Reflection;
using System.ComponentModel;
using CommonUIInterface.Wizard;

namespace SeldaRen.Services.SnapshotService.AdhocSnapshot
{
    public class AdhocCaptureStep : AbstractWizardPage, IWizardPageWithResult<object>
    {
        private SnapshotServiceImpl parent;
        private BackgroundWorker bw;
        public AdhocCaptureStep(SnapshotServiceImpl parent) : base("SeldaRen", "lblGrabbing")
        {
            this.parent = parent;
            HasNext = false;
            BackIsActive = false;
            CancelIsActive = true;

            bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;

            bw.DoWork += Bw_DoWork;
            bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
            bw.ProgressChanged += Bw_ProgressChanged;
        }

        private void Bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
        }

        private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if(e.Result as bool? == true)
            {
                FinishIsActice = true;
                CancelIsActive = false;
                IsDone = true;
            }
            else if(e.Result as bool? == false) 
            {
                FinishIsActice = true;
                IsFailed = true;
            }
            else
            {
                FinishIsActice = true;
                IsFailed = true;
            }
        }
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void Canceled()
        {
            // Send cancel command here.
            try
            {
                parent.CommandExecution.ExcuteCmd(new Commands.CancelGroupCmd(0));
            }
            catch (Exception ex)
            { 
                Log.Error(ex, ex);
            }

            base.Canceled();
        }

        private bool _isInProgress = true;
        private int _progress;
        private bool _isDone;
        private bool _isFailed;
        private bool _finishIsActice;

        public bool IsInProgress
        {
            get { return _isInProgress; }
            set {
                _isInProgress = value; 
                RaisePropertyChanged("IsInProgress");
                if (value) 
                {
                    IsDone = false;
                    IsFailed = false;
                }
            }
        }
        public int Progress 
        { 
            get { return _progress; }
            set { 
                _progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        public bool IsDone 
        {
            get
            {
                return _isDone;
            }
            set
            {
                _isDone = value;
                RaisePropertyChanged("IsDone");
                if (value)
                {
                    IsInProgress = false;
                    IsFailed = false;
                }
                    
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
                RaisePropertyChanged("IsFailed");
                if (value)
                {
                    IsDone = false;
                    IsInProgress = false;
                }
                    
            }
        }

        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Trigger the group capture.
            try
            {
                parent.CommandExecution.ExcuteCmd(new Commands.TriggerGroupCmd() { GroupId = 0 });
            }
            catch (Exception ex) 
            { 
                Log.Error(ex, ex);
                e.Result = false;
                return;
            }

            var timeout = new TimeSpan(0, 5, 0); // 5 minute
            var lastProcessChangedTime = DateTime.Now;
            var reportFailCount = 0;
            var lastProgress =-1;


            do {

                PelraVia.GeneratedCode.SnapshotInfo block = null;
                try {
                    block = parent.EnhancedDataExechange.GetBlock(DravaRia.AtgCommunication.BlockAddress.COMPONENT_STATUSMANAGER, (byte)10) as PelraVia.GeneratedCode.SnapshotInfo;
                    reportFailCount = 0;
                }
                catch 
                {
                    reportFailCount ++;
                    if(reportFailCount >= 3)
                    {
                        e.Result = false;
                        return;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                if (block != null)
                {
                    var progress = (block.Capturedone + block.Transferdone) / 2;
                    bw.ReportProgress(progress);

                    if(progress > lastProgress)
                    {
                        lastProcessChangedTime = DateTime.Now;
                    }

                    if (block.State == PelraVia.GeneratedCode.SnapshotState.IDLE)
                    {
                        // Read result
                        if(block.Lastrunresult == PelraVia.GeneratedCode.SnapshotResult.SUCCESS)
                        {
                            e.Result = true;
                        }
                        else
                        {
                            e.Result = false;
                        }

                        // done.
                        return;
                    }
                    else
                    {
                        lastProgress = progress;
                    }
                }

                System.Threading.Thread.Sleep(1000);
            } while (DateTime.Now - lastProcessChangedTime <= timeout);

            // Failed.

            e.Result = false;

            return;
        }

        public bool FinishIsActice 
        {
            get
            {
                return _finishIsActice;
            }
            private set
            {
                _finishIsActice = value;
                RaisePropertyChanged("FinishIsActice");
            }
        }

        public object Finish()
        {
            
            return "Done";
        }

        public override IWizardPage NextPage()
        {
            return null;
        }

        protected override object CreateContent()
        {
            bw.RunWorkerAsync();
            return new AdhocCaptureStepView() { DataContext = this };
        }
    }
}
