/*
 * Runs one device connection over an IPhysicalLayer and spreads its traffic to per-address
 * AtgSocket objects. Connect starts a connection thread (DoConnection) and blocks until that
 * thread reports success or failure through a WaitforResultHandle. The connection thread connects
 * the physical layer, starts a TX, an RX and a dispatch thread, pings the socket at address
 * 0x0001, and then watches traffic timestamps, reconnecting after failures until a disconnect is
 * requested. Outgoing packages pass from Enqueue through txQueue to DoTx; incoming ones pass from
 * DoRx through rxQueue to DoRxDispatch, which hands them to sockets by source address. Every
 * worker loop runs only while ConnectionState is CONNECTING_PHYSICAL, CONNECTING_BASIC or
 * UP_AND_RUNNING, so changing the state is how the threads are told to stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.DeviceFunctions;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using Prism.Events;

namespace AtgCommonModule.AtgComInterface
{
    public class AtgComInterface : IAtgComInterface
    {
        public const int GENERAL_TIMEOUT = 5000;
        /// <summary>
        /// Resolved only on first use of MsgProvider, which in the shown code happens only when the
        /// certificate dialog is shown.
        /// </summary>
        private readonly Lazy<IMsgProvider> _msgProvider = new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());

        /// <summary>
        /// Dictionary the certificate dialog texts are looked up in, created on first use with the
        /// module id shown.
        /// </summary>
        private readonly Lazy<I18NResourceDictionary> _resources = new Lazy<I18NResourceDictionary>(() => new I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" });

        protected IMsgProvider MsgProvider { get => _msgProvider.Value; }
        protected I18NResourceDictionary Resources { get => _resources.Value; }


        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so one main-window-closed event ends the connection loops of every instance; the
        /// shown code never sets it back to false.
        /// </summary>
        private static bool _mainWindowClosed = false;

        /// <summary>
        /// Runs in the static initializer, so ServiceLocator.Current must already be set when this
        /// class is first touched. OnMainWindowClosed disposes this token, so the handler runs at
        /// most once per process.
        /// </summary>
        private static readonly SubscriptionToken mainWindowClosedSub = ServiceLocator.Current.GetInstance<IEventAggregator>()
            .GetEvent<MainWindowsClosedEvent>()
            .Subscribe(OnMainWindowClosed);

        // Physical Layer things//
        private readonly IPhysicalLayer _physicalLayer;
        // End: Physical Layer things//

        // TX queue things //
        private readonly object txMutex = new object();
        /// <summary>
        /// Filled by Enqueue and drained by DoTx, both under txMutex. The shown code never clears
        /// it, so packages queued while disconnected stay here and go out once a later TX thread
        /// starts.
        /// </summary>
        private readonly Queue<TransportLayerPackage> txQueue = new Queue<TransportLayerPackage>();
        // End: TX queue things //

        // RX queue things //
        private readonly object rxMutex = new object();
        /// <summary>
        /// Filled by DoRx and drained by DoRxDispatch, both under rxMutex.
        /// </summary>
        private readonly Queue<TransportLayerPackage> rxQueue = new Queue<TransportLayerPackage>();
        // End: RX queue things //

        // Socket //
        private readonly List<WeakReference<AtgSocket>> sockets = new List<WeakReference<AtgSocket>>();
        // End: Socket //

        // Connection State//
        private readonly object connectionStateMutex = new object();
        /// <summary>
        /// Guarded by connectionStateMutex; KillConnection and Connect lock it and then use the
        /// property, which locks it again, which works because Monitor locks are reentrant.
        /// </summary>
        private ConnectionStateEnum connectionState = ConnectionStateEnum.DISCONNECTED;
        // End: Connection State//

        // Connection things//
        private Thread txThread;
        /// <summary>
        /// Created anew on each connection attempt in DoConnection, since a finished Thread cannot
        /// be started again.
        /// </summary>
        private Thread rxThread;
        private Thread rxDispatcherThread;
        private Thread connectionThread;
        // End: Connection things//

        // ConnectionEstablishedEvent
        public event EventHandler OnConnectionEstablished;

        //DisconnectedEvent
        public event EventHandler OnDisconnected;
        //##############################

        public AtgComInterface(IPhysicalLayer physicalLayer)
        {
            // Kept for the whole life of the instance; every connect and reconnect attempt reuses
            // this same layer.
            _physicalLayer = physicalLayer;
            // the default strategy signs in to nothing, until a connector sets the one the card needs
            AuthenticateStrategy = new DefaultAuthentificationStrategy();
        }

        /// <summary>
        /// Init is called on it in UpdateAuthenticateStrategy and again after each successful
        /// connect; CleanUp is called from OnConnectionLost.
        /// </summary>
        public IAuthenticateStrategy AuthenticateStrategy { get; private set; }

        /// <summary>
        /// The new strategy is initialised at once, even while disconnected, and is initialised
        /// again after every later successful connect.
        /// </summary>
        public void UpdateAuthenticateStrategy(IAuthenticateStrategy authenticateStrategy)
        {
            AuthenticateStrategy = authenticateStrategy;
            AuthenticateStrategy.Init(this);
        }

        /// <summary>
        /// Asks both factories whether they recognise the layer; the first call resolves each
        /// factory from the ServiceLocator.
        /// </summary>
        public bool IsConnectedViaFtdi() =>
            ComCardFTDIPhysicalLayerFactory.Value.IsFtdiPhysicalLayer(_physicalLayer) || ComCardProFTDIPhysicalLayerFactory.Value.IsFtdiPhysicalLayer(_physicalLayer);

        private void RaiseConnectionEstablished() => OnConnectionEstablished?.Invoke(this, EventArgs.Empty);

        public ConnectionStateEnum ConnectionState
        {
            // Every read and write takes connectionStateMutex, since the state is read and changed
            // by the connection, TX, RX and dispatch threads and by callers.
            get { lock (connectionStateMutex) { return connectionState; } }
            set { lock (connectionStateMutex) { connectionState = value; } }
        }

        /// <summary>
        /// Static handler for the main-window-closed event: it only raises the flag, which the
        /// connection loops poll every 200 or 500 ms, and then unsubscribes.
        /// </summary>
        private static void OnMainWindowClosed(object obj)
        {
            log.Info("Main window closed. Close all connections...");
            _mainWindowClosed = true;
            mainWindowClosedSub?.Dispose();
        }

        /// <summary>
        /// One-shot result signal from the connection thread to the thread blocked in Connect.
        /// ready becomes true once; ex is null on success. The object itself is the monitor lock.
        /// </summary>
        class WaitforResultHandle
        {
            public bool ready = false;
            public Exception ex = null;

            /// <summary>
            /// Sets ready and the reason under the lock, then wakes the waiter; a later Fail or
            /// Success overwrites ex but ready stays true.
            /// </summary>
            public void Fail(Exception reason)
            {
                lock (this)
                {
                    ready = true;
                    ex = reason;
                    Monitor.PulseAll(this);
                }
            }

            /// <summary>
            /// Marks the attempt as done with no error; Connect then returns without throwing.
            /// </summary>
            public void Success()
            {
                lock (this)
                {
                    ready = true;
                    ex = null;
                    Monitor.PulseAll(this);
                }
            }
        }

        /// <summary>
        /// Ends the connection for good. DISCONNECT_REQUESTED is outside the three running states,
        /// so the worker loops and the DoConnection outer loop stop; a DISCONNECTED state is left
        /// as it is. The physical layer is then disconnected and every socket is told, with a plain
        /// Exception when reason is null.
        /// </summary>
        private void KillConnection(Exception reason)
        {
            lock (connectionStateMutex)
            {
                if (ConnectionState != ConnectionStateEnum.DISCONNECTED)
                {
                    ConnectionState = ConnectionStateEnum.DISCONNECT_REQUESTED;
                }
            }
            PhysicalLayer.Disconnect();
            OnConnectionLost(reason ?? new Exception());
        }

        /// <summary>
        /// Asks for a reconnect: the RECONNECTING state makes the worker and monitor loops end, and
        /// the DoConnection outer loop then tries again after its 5 s pause. A pending disconnect
        /// is left alone, and before the first physical connect has finished the request becomes a
        /// kill, which ends the connection instead of retrying.
        /// </summary>
        private void RebootConnection(Exception reason)
        {
            if (ConnectionState != ConnectionStateEnum.DISCONNECT_REQUESTED)    // if in disconnect progress --> don't reboot
            {
                if (ConnectionState == ConnectionStateEnum.CONNECTING_PHYSICAL) // we were not connected yet --> send out kill rather than reboot
                {
                    KillConnection(reason);
                    return;
                }
                ConnectionState = ConnectionStateEnum.RECONNECTING;
                OnConnectionLost(reason);
            }
        }
        /// <summary>
        /// Body of the connection thread; obj is the handle Connect waits on. Each pass of the
        /// outer loop is one physical connect: start the workers, run the ping check, monitor until
        /// the state leaves UP_AND_RUNNING, then join the workers and disconnect. The loop ends
        /// once the state is DISCONNECT_REQUESTED, and the finally block always leaves the state
        /// DISCONNECTED.
        /// </summary>
        private void DoConnection(object obj)
        {
            var handle = obj as WaitforResultHandle;
            try
            {
                // Starting 5 s in the past lets the first attempt skip the wait loop below.
                var lastPhysicalConnectionTry = DateTime.UtcNow.Subtract(new TimeSpan(0, 0, 5));

                while (ConnectionState != ConnectionStateEnum.DISCONNECT_REQUESTED)
                {
                    // Polls every 500 ms, so a main-window close is seen within about half a
                    // second even during the pause between tries.
                    while (DateTime.UtcNow.Subtract(lastPhysicalConnectionTry) < new TimeSpan(0, 0, 5)) // wait 5 sec after last connection try (regardless if connect worked or not)
                    {
                        if (_mainWindowClosed)
                        {
                            log.InfoFormat("Main window closed, but we still try to connect. Disconnect \"{0}\" now", PhysicalLayer?.ConnectionName);
                            ConnectionState = ConnectionStateEnum.DISCONNECT_REQUESTED;
                            return;
                        }
                        Thread.Sleep(500);
                    }
                    lastPhysicalConnectionTry = DateTime.UtcNow;
                    try
                    {
                        bool connected = false;
                        // A layer that still reports Connected, for example after a reconnect
                        // request, is reconnected rather than connected again.
                        if (!PhysicalLayer.Connected)
                        {
                            connected = PhysicalLayer.Connect();
                        }
                        else
                        {
                            connected = PhysicalLayer.Reconnect();
                        }

                        // A false result fails only the first attempt (state still
                        // CONNECTING_PHYSICAL); during reconnection the code goes on to start the
                        // worker threads.
                        if (!connected && ConnectionState == ConnectionStateEnum.CONNECTING_PHYSICAL)
                        {
                            throw new AtgPhysicalLayerConnectionException();
                        }
                    }
                    catch (System.Security.Authentication.AuthenticationException ex)
                    {
                        // KillConnection has set DISCONNECT_REQUESTED, so this continue ends the
                        // outer loop as well.
                        KillConnection(ex);
                        handle?.Fail(ex);
                        continue;
                    }
                    catch (AtgPhysicalLayerConnectionException ex)
                    {
                        KillConnection(ex);
                        handle?.Fail(ex);
                        continue;
                    }
                    catch (AtgTooManyConnectionsException ex)
                    {
                        // Unlike the two cases above, this leaves the loop with break; both paths
                        // reach the finally block.
                        KillConnection(ex);
                        handle?.Fail(ex);
                        break;
                    }

                    #region Threadsetup
                    txThread = new Thread(DoTx) { Name = "AtgComIf-TX@" + PhysicalLayer.ConnectionName };
                    rxDispatcherThread = new Thread(DoRxDispatch) { Name = "AtgComIf-Dispatch@" + PhysicalLayer.ConnectionName };
                    rxThread = new Thread(DoRx) { Name = "AtgComIf-RX@" + PhysicalLayer.ConnectionName };
                    // A reconnect must move back into one of the three running states before the
                    // workers start, or their loops would exit at once; on the first attempt the
                    // state is still CONNECTING_PHYSICAL.
                    if (ConnectionState == ConnectionStateEnum.RECONNECTING)
                    {
                        ConnectionState = ConnectionStateEnum.CONNECTING_BASIC;
                    }
                    // The dispatcher and RX threads start before TX, so replies to anything sent
                    // have a reader in place.
                    rxDispatcherThread.Start();
                    rxThread.Start();
                    txThread.Start();

                    // Rack 0, slot 1 gives address 0x0001. The result is null if a worker has
                    // already moved the state out of the running states, for example after a
                    // failed first read.
                    AtgSocket initialSocket = GetCardConnection(0, 1) as AtgSocket;
                    if (initialSocket == null)
                    {
                        RebootConnection(new AtgConnectionOtherException("No initial socket found"));
                    }
                    else
                    {
                        // Is Verify Method Set
                        var verify = VerifyCommunicationPartner;
                        // The callback runs on this thread after the workers are up, so it can
                        // talk to the device. A false result ends the connection; an exception
                        // asks for a reconnect instead. The handle is cleared so later outcomes
                        // cannot report to Connect again.
                        if (verify != null)
                        {
                            try
                            {
                                if (verify(this) != true)
                                {
                                    KillConnection(new AtgWrongDeviceException());
                                    handle?.Fail(new AtgWrongDeviceException());
                                    handle = null;
                                }
                            }
                            catch
                            {
                                RebootConnection(new AtgWrongDeviceException());
                                handle?.Fail(new AtgWrongDeviceException());
                                handle = null;
                            }
                        }

                        // Set by the handler below when the first ping answer arrives; only used
                        // for the 1000 ms check.
                        ManualResetEvent pingResponse = new ManualResetEvent(false);
                        pingResponse.Reset();
                        // Do this before we set up connection to ensure there are no handlers registered at this point.
                        initialSocket.PingResponse += HandlePingResponse;
                        initialSocket.PingResponse += (s, e) =>
                        {
                            pingResponse.Set();
                        };
                        initialSocket.Ping();
                        // The device must answer within one second, or Connect fails and a
                        // reconnect is requested.
                        if (!pingResponse.WaitOne(1000))
                        {
                            RebootConnection(new AtgConnectionOtherException("Initial Ping Time out"));
                            handle?.Fail(new AtgConnectionOtherException("Initial Ping Time out"));
                            handle = null;
                        }
                        else
                        {
                            handle?.Success();
                            handle = null;

                            // The state is set only after the handle is released, so Connect
                            // returns just before the strategy is initialised and
                            // OnConnectionEstablished is raised on this thread.
                            ConnectionState = ConnectionStateEnum.UP_AND_RUNNING;
                            AuthenticateStrategy.Init(this);
                            RaiseConnectionEstablished();
                        }
                        // Fresh timestamps keep the monitor loop from timing out at once.
                        // lastTxActivity is not reset: it keeps the last send time, or
                        // default(DateTime) before any send, so the first pass of the loop pings.
                        lastRxActivity = DateTime.UtcNow;
                        lastPingResponse = DateTime.UtcNow;

                        while (ConnectionState == ConnectionStateEnum.UP_AND_RUNNING)
                        {
                            if (_mainWindowClosed)
                            {
                                log.InfoFormat("Main window closed. Closing connection \"{0}\" now", PhysicalLayer?.ConnectionName);
                                ConnectionState = ConnectionStateEnum.DISCONNECT_REQUESTED;
                                break;
                            }
                            // Despite the names, all three values are in seconds.
                            double mspingResp = (DateTime.UtcNow.Subtract(lastPingResponse)).TotalSeconds;
                            double mslastRx = (DateTime.UtcNow.Subtract(lastRxActivity)).TotalSeconds;
                            double mslastTx = (DateTime.UtcNow.Subtract(lastTxActivity)).TotalSeconds;
                            // Example: after 2.2 s with nothing received, a ping is sent; with the
                            // 200 ms sleep, an idle link is pinged about five times a second until
                            // traffic resumes.
                            if (mslastRx > 2.0 || mslastTx > 4.0) // This is enough for a working connection
                            {
                                initialSocket.Ping();
                            }

                            // Both must be stale for more than 5 s, so steady incoming traffic
                            // keeps the link alive even without ping answers.
                            if (mspingResp > 5.0 && mslastRx > 5.0)
                            {
                                RebootConnection(new AtgConnectionOtherException("Ping Time out"));
                            }

                            Thread.Sleep(200);
                        }

                        initialSocket.PingResponse -= HandlePingResponse;
                    }
                    #endregion Threadsetup
                    // Quit Connection
                    DateTime start = DateTime.UtcNow;
                    // The three joins share one 1000 ms budget, each getting at least 10 ms.
                    // Example: if the dispatcher join takes 700 ms, the RX join gets 300 ms and
                    // the TX join gets 10 ms.
                    int threadsTimeoutMs = 1000;
                    int remainingMs = (int)(threadsTimeoutMs - DateTime.UtcNow.Subtract(start).TotalMilliseconds);
                    rxDispatcherThread.Join(remainingMs > 0 ? remainingMs : 10);
                    remainingMs = (int)(threadsTimeoutMs - DateTime.UtcNow.Subtract(start).TotalMilliseconds);
                    rxThread.Join(remainingMs > 0 ? remainingMs : 10);
                    remainingMs = (int)(threadsTimeoutMs - DateTime.UtcNow.Subtract(start).TotalMilliseconds);
                    txThread.Join(remainingMs > 0 ? remainingMs : 10);

                    // The layer is disconnected even when a reconnect follows; the next pass then
                    // picks Connect or Reconnect by PhysicalLayer.Connected.
                    PhysicalLayer.Disconnect();

                    // Threads still alive after their join get an extra second before the next
                    // try.
                    if (rxThread.IsAlive) // all ended good OR Timeout!
                    {
                        Thread.Sleep(1000);
                    }
                    if (txThread.IsAlive) // all ended good OR Timeout!
                    {
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reports an unexpected failure to a Connect caller who is still waiting; after
                // the first result the handle is null and nothing is reported.
                handle?.Fail(ex);
            }
            finally
            {
                // Runs on every exit path, so a later Connect call finds DISCONNECTED and can
                // start a new connection thread.
                ConnectionState = ConnectionStateEnum.DISCONNECTED;
                OnDisconnected?.Invoke(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Only updates the timestamp the monitor loop in DoConnection compares against its 5 s
        /// limit.
        /// </summary>
        private void HandlePingResponse(object sender, EventArgs e)
        {
            lastPingResponse = DateTime.UtcNow;
        }

        /// <summary>
        /// Body of the TX thread: takes one package at a time from txQueue and writes it to the
        /// physical layer outside the lock, so Enqueue is not blocked while a send is in progress.
        /// A failed send asks for a reconnect; the loop then sees RECONNECTING and the thread ends.
        /// </summary>
        private void DoTx()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("TX Thread started");
            }

            while (ConnectionState == ConnectionStateEnum.CONNECTING_PHYSICAL ||
                   ConnectionState == ConnectionStateEnum.CONNECTING_BASIC ||
                   ConnectionState == ConnectionStateEnum.UP_AND_RUNNING)
            {
                TransportLayerPackage pkt = null;
                lock (txMutex)
                {
                    while (txQueue.Count == 0)
                    {
                        // The 500 ms timeout makes the thread notice a state change within half a
                        // second even when no package arrives to pulse it.
                        Monitor.Wait(txMutex, 500);
                        if (!(ConnectionState == ConnectionStateEnum.CONNECTING_PHYSICAL ||
                              ConnectionState == ConnectionStateEnum.CONNECTING_BASIC ||
                              ConnectionState == ConnectionStateEnum.UP_AND_RUNNING
                              ))
                        {
                            // the connection sequence has been skipped (unlikely event)
                            return;
                        }
                    }
                    pkt = txQueue.Dequeue();
                }

                // if connection lost, we lose the tx packages
                if (pkt != null)
                {
                    try
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Send Packet (ProtoID: 0x{1:X4} DstAddr: 0x{0:X4}) ", pkt.DestinationAddress, pkt.ProtocolId);
                        }
                        // The send time is read by the monitor loop to decide when to ping.
                        pkt.Send(PhysicalLayer);
                        lastTxActivity = DateTime.UtcNow;
                    }
                    catch (Exception ex)
                    {
                        if (log.IsWarnEnabled)
                        {
                            log.Warn(string.Format("Send Packet Failed (ProtoID: 0x{1:X4} DstAddr: 0x{0:X4}) ", pkt.DestinationAddress, pkt.ProtocolId), ex);
                        }
                        RebootConnection(ex);
                    }
                }
            }
            if (log.IsDebugEnabled)
            {
                log.Debug("TX Thread ended");
            }
        }

        /// <summary>
        /// Can be called in any state. Only the change from empty to one item pulses, since the TX
        /// thread waits only while the queue is empty.
        /// </summary>
        public void Enqueue(TransportLayerPackage package)
        {
            lock (txMutex)
            {
                txQueue.Enqueue(package);
                if (txQueue.Count == 1)
                {
                    Monitor.PulseAll(txMutex);
                }
            }
        }

        /// <summary>
        /// Body of the RX thread: reads packages from the physical layer until a read throws, then
        /// asks for a reconnect. An IOException is logged as a warning without the exception; any
        /// other exception is logged as an error with it.
        /// </summary>
        private void DoRx()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("RX Thread started");
            }
            try
            {
                while (ConnectionState == ConnectionStateEnum.CONNECTING_PHYSICAL ||
                    ConnectionState == ConnectionStateEnum.CONNECTING_BASIC ||
                    ConnectionState == ConnectionStateEnum.UP_AND_RUNNING)
                {
                    var pkt = TransportLayerPackage.Recv(PhysicalLayer);
                    // Any received package counts as activity for the 2 s ping and 5 s timeout
                    // checks in DoConnection.
                    lastRxActivity = DateTime.UtcNow;
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Packet Recv (ProtoID: 0x{1:X4} ScrAddr: 0x{0:X4}) ", pkt.SourceAddress, pkt.ProtocolId);
                    }
                    // Pulsing only on the change from empty to one item matches DoRxDispatch,
                    // which waits only while the queue is empty.
                    lock (rxMutex)
                    {
                        rxQueue.Enqueue(pkt);
                        if (rxQueue.Count == 1)
                        {
                            Monitor.PulseAll(rxMutex);
                        }
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                if (log.IsWarnEnabled)
                {
                    log.Warn("RX Thread: Connection Lost");
                }
                RebootConnection(ex);
            }
            catch (Exception ex)
            {
                log.Error("RX Thread: Connection Lost", ex);
                RebootConnection(ex);
            }

            if (log.IsDebugEnabled)
            {
                log.Debug("RX Thread ended");
            }
        }

        /// <summary>
        /// Body of the dispatch thread: moves each received package to every live socket whose
        /// DestinationAddr equals the package's SourceAddress; a package no socket matches is
        /// dropped. toRemove keeps the last dead reference seen, so at most one dead entry is
        /// removed per package.
        /// </summary>
        private void DoRxDispatch()
        {
            WeakReference<AtgSocket> toRemove = null;

            while (ConnectionState == ConnectionStateEnum.CONNECTING_PHYSICAL ||
                ConnectionState == ConnectionStateEnum.CONNECTING_BASIC ||
                ConnectionState == ConnectionStateEnum.UP_AND_RUNNING)
            {
                TransportLayerPackage pkt = null;
                // acquire package
                lock (rxMutex)
                {
                    while (rxQueue.Count == 0)
                    {
                        Monitor.Wait(rxMutex, 500);
                        if (!(ConnectionState == ConnectionStateEnum.CONNECTING_PHYSICAL ||
                              ConnectionState == ConnectionStateEnum.CONNECTING_BASIC ||
                              ConnectionState == ConnectionStateEnum.UP_AND_RUNNING
                              ))
                        {
                            // the connection sequence has been skipped (unlikely event)
                            return;
                        }
                    }
                    pkt = rxQueue.Dequeue();
                }

                // push package to network stack
                lock (sockets)
                {
                    // Dispatch holds the sockets lock, so GetCardConnection and OnConnectionLost
                    // wait while a package is handed out.
                    foreach (WeakReference<AtgSocket> w in sockets.ToList())
                    {
                        AtgSocket socket;
                        if (w.TryGetTarget(out socket))
                        {
                            try
                            {
                                if (pkt.SourceAddress == socket.DestinationAddr)
                                {
                                    if (log.IsDebugEnabled)
                                    {
                                        log.DebugFormat("Push Packet (ProtoID: 0x{1:X4} ScrAddr: 0x{0:X4}) to suitable Handler", pkt.SourceAddress, pkt.ProtocolId);
                                    }
                                    // A socket that throws is logged and skipped; the other
                                    // sockets still get the package.
                                    socket.EnqueueRxPacket(pkt.ProtocolId, pkt.Payload);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (log.IsWarnEnabled)
                                {
                                    log.Warn(string.Format("Packet handling Failed (ProtoID: 0x{1:X4} ScrAddr: 0x{0:X4})", pkt.SourceAddress, pkt.ProtocolId), ex);
                                }
                            }
                        }
                        else
                        {
                            toRemove = w;
                        }
                    }
                    if (toRemove != null)
                    {
                        sockets.Remove(toRemove);
                    }
                }
            }
        }


        /// <summary>
        /// Tells every live socket the connection is gone, then empties the list so later
        /// GetCardConnection calls create fresh sockets. The strategy is cleaned up and CurrentUser
        /// cleared, which raises CurrentUserChanged. The connection state is not changed here.
        /// </summary>
        private void OnConnectionLost(Exception ex)
        {
            lock (sockets)
            {
                foreach (WeakReference<AtgSocket> w in sockets.ToList())
                {
                    try
                    {

                        AtgSocket socket;
                        if (w.TryGetTarget(out socket))
                        {
                            socket.RaiseConnectionLost(ex);
                        }
                    }
                    catch (Exception e)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error("Error during event distribution!", e);
                        }
                    }
                }
                sockets.Clear();
                AuthenticateStrategy.CleanUp(); // this function is called bevore the new connection (if there is one) is setup.
                CurrentUser = null;
            }
        }

        /// <summary>
        /// Returns the socket for addr, creating and registering one when none exists; returns null
        /// outside the three running states. The list holds only weak references, so the caller
        /// must keep the returned socket alive or it can be collected and lose its traffic. If
        /// several sockets match, the last one found is returned.
        /// </summary>
        public IAtgSocket GetCardConnection(ushort addr)
        {
            if (ConnectionState == ConnectionStateEnum.CONNECTING_PHYSICAL ||
                   ConnectionState == ConnectionStateEnum.CONNECTING_BASIC ||
                   ConnectionState == ConnectionStateEnum.UP_AND_RUNNING)
            {
                lock (sockets)
                {
                    AtgSocket socket = null;
                    foreach (WeakReference<AtgSocket> w in sockets.ToList())
                    {
                        if (w.TryGetTarget(out AtgSocket candidate))
                        {
                            if (candidate.DestinationAddr == addr)
                            {
                                socket = candidate;
                            }
                        }
                    }
                    if (socket == null)
                    {
                        socket = new AtgSocket(this, addr);
                        // A too-many-connections report from any socket drops all sockets, not
                        // just this one.
                        socket.TooManyConnectionsEvent += Socket_TooManyConnectionsEvent;
                        sockets.Add(new WeakReference<AtgSocket>(socket));
                    }
                    return socket;
                }
            }
            else
            {
                return null;
            }
        }

        private void Socket_TooManyConnectionsEvent(object sender, EventArgs e)
        {
            OnConnectionLost(new Exception("TooManyConnections"));
        }

        /// <summary>
        /// The rack goes in the high byte and the slot in the low byte: rack 2, slot 5 gives
        /// 0x0205.
        /// </summary>
        public IAtgSocket GetCardConnection(byte rackNo, byte slotNo)
        {
            return GetCardConnection((ushort)((rackNo << 8) | slotNo));
        }

        /// <summary>
        /// Matches on ConnectedAddr, not DestinationAddr as dispatch does. Each matching socket is
        /// told it lost its connection and is removed; errors from a socket are ignored.
        /// </summary>
        public void CardDisconnection(ushort addr)
        {
            lock (sockets)
            {
                foreach (WeakReference<AtgSocket> w in sockets.ToList())
                {
                    try
                    {
                        if (w.TryGetTarget(out AtgSocket socket))
                        {
                            if (socket.ConnectedAddr == addr)
                            {
                                // Splits ConnectedAddr back into rack (high byte) and slot (low
                                // byte) for the message.
                                socket.RaiseConnectionLost(new Exception($"Card Disconnected; ConnectedAddr: Rack {(socket.ConnectedAddr >> 8) & 0xFF}, Slot {socket.ConnectedAddr & 0xFF}"));
                                sockets.Remove(w);
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }

        public void CardDisconnection(byte rackNo, byte slotNo)
        {
            CardDisconnection((ushort)((rackNo << 8) | slotNo));
        }

        /// <summary>
        /// Like CardDisconnection but only raises the wait-disconnect notice; matching sockets stay
        /// in the list.
        /// </summary>
        public void CardWaitDisconnection(ushort addr)
        {
            lock (sockets)
            {
                foreach (WeakReference<AtgSocket> w in sockets.ToList())
                {
                    try
                    {
                        if (w.TryGetTarget(out AtgSocket socket))
                        {
                            if (socket.ConnectedAddr == addr)
                            {
                                socket.RaiseWaitDisconnect();
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }

        public void CardWaitDisconnection(byte rackNo, byte slotNo)
        {
            CardWaitDisconnection((ushort)((rackNo << 8) | slotNo));
        }

        /// <summary>
        /// Starts a connection thread only from DISCONNECTED; in any other state it returns at once
        /// without waiting. Otherwise it blocks until the first result and rethrows a failure,
        /// except a TLS authentication failure on a TcpPhysicalLayer, where the user is asked
        /// whether to ignore the certificate and, on Ok, Connect runs again on the GUI thread.
        /// </summary>
        public void Connect()
        {
            WaitforResultHandle handle = null;
            lock (connectionStateMutex)
            {
                if (ConnectionState == ConnectionStateEnum.DISCONNECTED)
                {
                    ConnectionState = ConnectionStateEnum.CONNECTING_PHYSICAL;
                    connectionThread = new Thread(DoConnection) { Name = $"AtgComIf-Connection@{PhysicalLayer.ConnectionName}" };
                    handle = new WaitforResultHandle();
                    connectionThread.Start(handle);
                }
            }
            if (handle != null)
            {
                lock (handle)
                {
                    while (!handle.ready)
                    {
                        // The 100 ms timeout re-checks ready, so a pulse sent before this thread
                        // began waiting only delays the return.
                        Monitor.Wait(handle, 100);
                    }
                }
                if (handle.ex != null)
                {
                    var physical = PhysicalLayer as TcpPhysicalLayer;

                    // check if we should ask the user if this connection should be ignored
                    if (physical != null && handle.ex is System.Security.Authentication.AuthenticationException)
                    {
                        UiTaskHandler.DoInGUISync(() =>
                        {
                            var ResultButton = ShowCertificateValidationErrorModal(physical);
                            physical.IgnoreServerCertificate = ResultButton == ResultEnum.Ok;

                            if (physical.IgnoreServerCertificate)
                            {
                                // connect again
                                Connect();
                            }
                        }, true, null);


                    }
                    else
                    {
                        throw handle.ex;
                    }
                }
            }
        }
        /// <summary>
        /// Picks the dialog text by the first failed check: an invalid chain before an invalid time
        /// range. With both valid, no dialog is shown and Cancel makes Connect give up without
        /// retrying.
        /// </summary>
        private ResultEnum ShowCertificateValidationErrorModal(TcpPhysicalLayer tcpPhysicalLayer)
        {
            if (!tcpPhysicalLayer.TLSCertificateChainValid)
            {

                return MsgProvider.ShowModalMsg(
                            Resources[    "lblCertificateValidation"  ]   as string
                            , Resources["lblIgnoreInvalidCertificate"]   as string
                            , ButtonSetEnum.OkCancel
                            , ErrorLevelEnum.Error
                            , new ButtonStrings(null, null, "lblConnect", "lblCancel", null, null)
                        );
            }
            else if (!tcpPhysicalLayer.TLSCertificateTimeRangeValid)
            {
                return MsgProvider.ShowModalMsg(
                           Resources["lblCertificateValidation"]    as string
                            , Resources["lblIgnoreInvalidTimestamp"] as string
                            , ButtonSetEnum.OkCancel
                            , ErrorLevelEnum.Error
                            , new ButtonStrings(null, null, "lblConnect", "lblCancel", null, null)
                    );
            }
            else
            {
                return ResultEnum.Cancel;
            }

        }

        /// <summary>
        /// Ends the connection, waits up to one second for the connection thread plus one more
        /// second if it is still alive, then raises OnDisconnected even when nothing was connected.
        /// </summary>
        public void Disconnect()
        {
            KillConnection(new Exception("Abort by User"));
            connectionThread?.Join(1000);
            if (connectionThread?.IsAlive ?? false)
            {
                Thread.Sleep(1000);
            }
            OnDisconnected?.Invoke(this, EventArgs.Empty);

        }

        /// <summary>
        /// Delegates to the current strategy. Success stores the returned user; Aborted lets the
        /// strategy handle the cancelled login; any other result leaves CurrentUser unchanged. Only
        /// the result code is returned.
        /// </summary>
        public AuthenticationAttemptResult ForceAuthentication(ICredentials credentials = null)
        {
            var result = AuthenticateStrategy.ForceAuthentication(credentials);
            switch (result.AuthenticationAttemptResult)
            {
                case AuthenticationAttemptResult.Success:
                    CurrentUser = result.User;
                    break;

                case AuthenticationAttemptResult.Aborted:
                    AuthenticateStrategy.HandleCanceledLogin(this);
                    break;

                default:
                    break;
            }

            return result.AuthenticationAttemptResult;
        }

        public event EventHandler CurrentUserChanged;

        private IUserInfo _currentUser = null;

        /// <summary>
        /// The event is raised on every assignment, including a null or unchanged value.
        /// </summary>
        public IUserInfo CurrentUser { get => _currentUser; set { _currentUser = value; CurrentUserChanged?.Invoke(this, EventArgs.Empty); } }

        public string ConnectionName
        {
            get
            {
                return PhysicalLayer.ConnectionName;
            }
        }
        public IPhysicalLayer PhysicalLayer => _physicalLayer;
        private readonly Lazy<IComCardFtdiPhysicalLayerFactory> ComCardFTDIPhysicalLayerFactory = new Lazy<IComCardFtdiPhysicalLayerFactory>(() => ServiceLocator.Current.GetInstance<IComCardFtdiPhysicalLayerFactory>());
        private readonly Lazy<IComCardProFtdiPhysicalLayerFactory> ComCardProFTDIPhysicalLayerFactory = new Lazy<IComCardProFtdiPhysicalLayerFactory>(() => ServiceLocator.Current.GetInstance<IComCardProFtdiPhysicalLayerFactory>());

        private readonly object _verifyCommunicationPartnerCntMutex = new object();
        private Func<IAtgComInterface, bool> verifyCommunicationPartner;
        /// <summary>
        /// Read once by DoConnection per attempt, so a callback set during an attempt applies from
        /// the next one.
        /// </summary>
        public Func<IAtgComInterface, bool> VerifyCommunicationPartner {
            get
            {
                lock (_verifyCommunicationPartnerCntMutex)
                {
                    return verifyCommunicationPartner;
                }
            }
            set
            {
                lock (_verifyCommunicationPartnerCntMutex)
                {
                    verifyCommunicationPartner = value;
                }
            }
        }

        /// <summary>
        /// Written by the RX thread, and lastPingResponse by the ping handler, then read by the
        /// connection thread's monitor loop without a lock.
        /// </summary>
        private DateTime lastRxActivity;
        /// <summary>
        /// Written by the TX thread after each successful send.
        /// </summary>
        private DateTime lastTxActivity;
        private DateTime lastPingResponse;
    }
}
