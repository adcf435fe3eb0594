/*
 * Drives a Speedy device's FTDI link with two background threads. One thread drains a locked
 * telegram queue and writes each frame; the other reads frames and raises OnTelegramReceived.
 * ConnectSocket opens or reuses the socket and then starts the threads. DisconnectSocket stops the
 * threads before it closes and drops the socket. shouldRun records that a connection is wanted and
 * gates SendTelegram; run is the loop flag both threads poll. Errors in either thread call
 * DisconnectSocket from that thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using log4net;
using System.Reflection;
using CommonAdministrativeInterface.Settings;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net.Repository.Hierarchy;
using System.Windows;
using SpeedyConverterModule.Settings;
using CommonServiceLocator;
using SpeedyConverterModule.Protocol.Telegrams;
using Prism.Events;
using CommonUIInterface.AppHandling;

namespace SpeedyConverterModule
{
    public class SpeedyComControl : IComControl
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Thread SendTelegramThread;
        private Thread ReceiveTelegramThread;
        private bool run, shouldRun;
        /// <summary>
        /// Written here and in SendTelegram; in this class it is read only by the debug log.
        /// </summary>
        private DateTime lastAddedTaskTime;

        /// <summary>
        /// Queue for telegrams to send
        /// </summary>
        private readonly Queue<ProtocolFrameTelegram> txQueue = new Queue<ProtocolFrameTelegram>();
        /// <summary>
        /// The same object is the monitor the sender waits on and SendTelegram pulses, so
        /// enqueueing and waking happen under one lock.
        /// </summary>
        private readonly object LockTx = new object();
        private SpeedyFTDISocket FTDISocket;
        private readonly object LockSocket = new object();

        public const int DEFAULT_BAUDRATE = 1200000;

        private readonly IMsgProvider _msgProvider;
        private readonly ISettingsManager _settingsManager;

        private bool _isIdle;
        public bool IsIdle
        {
            get { return _isIdle; }
            set
            {
                // changed holds the previous value, so OnIdleChanged fires only on a real
                // transition; setting true twice raises it once.
                bool changed = _isIdle;
                _isIdle = value;
                if (_isIdle != changed)
                {
                    RaiseOnIdleChanged();
                }
            }   
        }

        public bool TxQueueEmpty
        {
            // The lock gives a consistent count, but the answer can be stale as soon as it is
            // returned.
            get { lock (LockTx) { return txQueue.Count == 0; } }
        }

        public SpeedyComControl()
        {
            // Services are resolved through ServiceLocator, so the container must be ready before
            // this class is constructed.
            _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            _settingsManager = ServiceLocator.Current.GetInstance<ISettingsManager>();

            //Subscribe on closing event to shotdown EZ
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            // Closing the main window runs DisconnectSocket, which stops the worker threads and
            // closes the socket.
            eventAggregator.GetEvent<MainWindowsClosedEvent>().Subscribe(OnMainWindowsClosed);
        }

        private void OnMainWindowsClosed(object obj)
        {
            Log.Info("Main window closed. Disconnect from EZ 1000, close FTDI and kill threads");
            DisconnectSocket();        
        }

        private FTDIConnectionSettings _conSettings;
        public FTDIConnectionSettings ConSettings
        {
            get
            {
                if (_conSettings == null)
                {
                    // Built once on first access and cached; a stored baud rate of 0 or missing
                    // settings keep the 1200000 default.
                    _conSettings = new FTDIConnectionSettings();
                    SpeedySettings settings = _settingsManager.GetSettings<SpeedySettings>(SpeedyConverterModule.ModuleKey);
                    if (settings != null && settings.BaudRate > 0)
                    {
                        _conSettings.BaudRate = settings.BaudRate;
                    }
                }
                return _conSettings;
            }
            set
            {
                _conSettings = value;
            }
        }


        /// <summary>
        /// Baue Verbindung auf
        /// </summary>
        public void ConnectSocket(SpeedyDevice speedyDevice)
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            bool success;
            lock (LockSocket)
            {
                success = false;
                shouldRun = true;
                if (Log.IsDebugEnabled) Log.DebugFormat("FTDISocket null? {0}", FTDISocket == null);
                // An existing socket is reused even if it is not connected; the speedyDevice
                // argument is then ignored.
                if (FTDISocket != null)
                {
                    if (Log.IsDebugEnabled) Log.DebugFormat("FTDISocket connected: {0}", FTDISocket.Connected);
                    // When already connected, the method returns without starting threads or
                    // raising OnConnectionStateChanged.
                    if (FTDISocket.Connected)
                    {
                        if (Log.IsDebugEnabled) Log.Debug("Socket is already connected, do nothing, just return...");
                        if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
                        return;
                    }
                }
                else
                {
                    if (Log.IsDebugEnabled) Log.Debug("create new FTDISocket!");
                    FTDISocket = new SpeedyFTDISocket(speedyDevice);
                }
                // Connect runs inside LockSocket so a concurrent DisconnectSocket cannot null the
                // socket during the attempt.
                success = FTDISocket.Connect(ConSettings);
            }

            if (!success)
            {
                // On failure the socket is torn down and set to null before the throw, so the next
                // call creates a new one.
                DisconnectSocket();

                throw new Exception("Connection failed!");
            }

            // Threads start only after a successful connect, and listeners are told of the new
            // state after the threads are running.
            InitThreads();
            RaiseOnConnectionStateChanged();

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Baut eine vorhandene Verbindung ab
        /// </summary>
        public void DisconnectSocket()
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            // Clearing shouldRun first makes SendTelegram drop new telegrams and keeps InitThreads
            // from restarting the threads.
            shouldRun = false;
            // The loops read FTDISocket without LockSocket. Stopping them first means they have
            // ended or been aborted before the field becomes null.
            DisposeThreads();
            lock (LockSocket)
            {
                if (FTDISocket != null)
                {
                    FTDISocket.Disconnect();
                    FTDISocket = null;
                }
            }
            // This is raised even when no socket existed, so every call notifies listeners.
            RaiseOnConnectionStateChanged();

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Gibt an ob die Verbindung offen ist
        /// </summary>
        public bool SocketConnected
        {
            // Read without LockSocket; a missing socket counts as not connected.
            get { return FTDISocket != null ? FTDISocket.Connected : false; }
        }

        /// <summary>
        /// Initiiert die Kommunmikationsthreads
        /// </summary>
        private void InitThreads()
        {
            // Starts threads only when a connection is wanted and the loops are not already
            // running, so repeated calls from SendTelegram are cheap.
            if (shouldRun && !run)
            {
                if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

                DisposeThreads();

                // Telegrams queued before a restart are discarded.
                lock (LockTx) { txQueue.Clear(); }

                run = true;
                lastAddedTaskTime =  DateTime.Now;

                // The receiver starts before the sender so replies to the first sent telegram can
                // be read.
                ReceiveTelegramThread = new Thread(ReceiveTelegrams);
                ReceiveTelegramThread.Name = "Speedy_ReceiveTelegrams";
                ReceiveTelegramThread.Start();
             
                SendTelegramThread = new Thread(SendTelegrams);
                SendTelegramThread.Name = "Speedy_SendTelegrams";
                SendTelegramThread.Start();

                if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Beendet die laufenden Kommunikationsthreads
        /// </summary>
        private void DisposeThreads()
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            // Clearing run makes both loops exit after their current step. Each thread gets its
            // own try block, so a failure on one still lets the other be stopped.
            run = false;
            try
            {
                // Threads are joined for up to 2000 ms each and aborted after that; every live
                // thread is handled except the calling thread, which ends its own loop.
                if (SendTelegramThread != null && SendTelegramThread.IsAlive && SendTelegramThread != Thread.CurrentThread)
                {
                    if (!SendTelegramThread.Join(2000))
                    {
                        SendTelegramThread.Abort();
                    }
                }
            }
            catch(Exception e)
            {
                Log.Warn(e.Message);
            }
            try
            {
                if (ReceiveTelegramThread != null && ReceiveTelegramThread.IsAlive && ReceiveTelegramThread != Thread.CurrentThread)
                {
                    if (!ReceiveTelegramThread.Join(2000))
                    {
                        ReceiveTelegramThread.Abort();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Warn(e.Message);
            }
            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        public static int SPEEDY_ALIGNMENT = 4;

        /// <summary>
        /// Calibration procedures as the device reports the last one run (CalState), in the
        /// numbers of CalibrationStates.
        /// </summary>
        public enum SpeedyCalibrationCommand : byte
        {
            PROCEDURE_NONE = 0,
            PROCEDURE_COARSE_CALIBRATION = 1,
            PROCEDURE_FINE_CALIBRATION = 2,
            PROCEDURE_PRODUCTION_CALIBRATION = 4,
            PROCEDURE_MANUAL_CALIBRATION = 6,
            PROCEDURE_MULTIPOINT_CALIBRATION = 7
        }

        /// <summary>
        /// Diese Methode wird im Thread SendTelegrams ausgeführt
        /// und ist wie folg aufgebaut:
        /// 1: Telegramm aus Queue holen (falls die Queue leer ist, warten)
        /// 2: Telegramm versenden
        /// </summary>
        private void SendTelegrams()
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            while (run)
            {
                ProtocolFrameTelegram tx = null;
                // Reset for each telegram. Every 100 ms Wait that times out counts down, so after
                // 10 timeouts, about 1 s of empty queue, IsIdle becomes true.
                int idleSecs = 10;
                lock (LockTx)
                {
                    while (txQueue.Count == 0 && run)
                    {
                        // Wait returns false on timeout and true when SendTelegram calls PulseAll;
                        // the loop then rechecks the queue.
                        if (!Monitor.Wait(LockTx, 100))
                        {
                            idleSecs--;
                            if (idleSecs <= 0)
                            {
                                IsIdle = true;
                            }
                        }
                    }
                    // run is checked again so a stop request leaves queued telegrams unsent.
                    if (txQueue.Count > 0 && run)
                        tx = txQueue.Dequeue();
                }
                if (tx != null)
                {
                    try
                    {
                        IsIdle = false;
                        if (Log.IsDebugEnabled) Log.DebugFormat("TXQueue.count: {0}, dequeued Telegram ProtocolId: 0x{1:X4}, Length: {2}, Send...", txQueue.Count, tx.ProtocolID, tx.Length);
                        // The write happens outside LockTx, so SendTelegram can enqueue while a
                        // frame is being written; 3000 is passed as the write timeout.
                        FTDISocket.Write(tx.GetBytes(), 3000);
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, e);
                        // Any write failure drops the whole connection. DisconnectSocket runs here
                        // on this thread, which is not joined and leaves its loop once run is false.
                        DisconnectSocket();
                    }
                }
            }

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Diese Methode wird im Thread ReceiveTelegrameThread ausgeführt
        /// und ist wie folgt aufgebaut:
        /// 1: Daten lesen
        /// 2: Empfangenes Telegramm per Event melden
        /// </summary>
        private void ReceiveTelegrams()
        {

            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            while (run)
            {
                try
                {
                    // A null result means no complete telegram was read and nothing is raised.
                    ProtocolFrameTelegram response = ProtocolFrameTelegram.ReadFromSocket(FTDISocket);
                    if (response != null)
                    {
                        RaiseOnTelegramReceived(response);
                    }
                }
                catch (ReadException re)
                {
                    // The message is shown synchronously on the GUI thread, so reading pauses
                    // until that call returns.
                    CommonUIInterface.UiTaskHandler.UiTaskHandler.DoInGUISync(() =>
                    {
                        _msgProvider.ShowMsg(re.Message, ErrorLevelEnum.Error, 5);
                    });
                    if (re.Disconnect)
                    {
                        // DisconnectSocket clears run, so this loop ends after the call; it joins
                        // only the sender, not this thread.
                        DisconnectSocket();
                    }
                    
                }
                catch (Exception e)
                {
                    // Any other error is logged and the loop keeps reading.
                    Log.Error(e, e);
                }
            }
            
            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        public event EventHandler OnConnectionStateChanged;
        private void RaiseOnConnectionStateChanged()
        {
            if (OnConnectionStateChanged != null)
            {
                // Raised on whichever thread connected or disconnected, possibly a worker thread,
                // with null event args.
                OnConnectionStateChanged(this, null);
            }
        }

        public event EventHandler OnIdleChanged;
        private void RaiseOnIdleChanged()
        {
            if (OnIdleChanged != null)
            {
                OnIdleChanged(this, null);
            }
        }

        public event EventHandler<ProtocolFrameTelegram> OnTelegramReceived;
        /// <summary>
        /// Wird aufgerufen wenn ein Telegramm empfangen wurde
        /// </summary>
        /// <param name="telegram"></param>
        private void RaiseOnTelegramReceived(ProtocolFrameTelegram telegram)
        {
            if (OnTelegramReceived != null)
            {
                // Runs on the receive thread, so each handler delays the next read until it
                // returns.
                OnTelegramReceived(this, telegram);
            }
        }

        /// <summary>
        /// Sendet ein Telegramm
        /// </summary>
        /// <param name="telegram"></param>
        public void SendTelegram(ProtocolFrameTelegram telegram)
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name + "(shouldRun: " + shouldRun.ToString() + ", run: " + run.ToString() + ")");

            // Before ConnectSocket or after DisconnectSocket, the telegram is silently dropped.
            if (!shouldRun) 
            {
                if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
                return; 
            }

            // Restarts the worker threads if a connection is wanted but the loops are not running.
            InitThreads();
            lock (LockTx)
            {
                txQueue.Enqueue(telegram);
                lastAddedTaskTime = DateTime.Now;
                // Set under LockTx before the pulse so the sender's idle countdown begins from a
                // busy state.
                IsIdle = false;
                if (Log.IsDebugEnabled) Log.DebugFormat("added telegram, ProtocolId: 0x{0:X4}, Length: {1} at {2}", telegram.ProtocolID, telegram.Length, lastAddedTaskTime);
                // Wakes the sender from Monitor.Wait so it dequeues without waiting out the 100 ms
                // timeout.
                Monitor.PulseAll(LockTx);
            }
            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }
    }
}
