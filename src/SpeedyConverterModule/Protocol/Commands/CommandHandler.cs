/*
 * Sends request commands to a Speedy device over an IComControl link and matches each response to
 * its command by a 16-bit sequence id. ExecSync and ExecAsync give a command a fresh id from
 * Sequence, store it in pendingCommands and send its request. Incoming telegrams are routed to the
 * command with that id, and a timer fails commands that stay pending too long. The pendingCommands
 * dictionary is the lock shared by the send, receive, timeout and dispose paths. Each command
 * object is the monitor ExecSync waits on until Done. ComControl must be set before anything is
 * sent.
 */
using CommonServiceLocator;
using Prism.Events;
using SpeedyConverterModule.Protocol.Telegrams;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SpeedyConverterModule.Profile;
using CommonUIInterface.AppHandling;

namespace SpeedyConverterModule.Protocol.Commands
{
    public class CommandHandler : ITelegramHandler
    {
        #region private member variables

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Cleared by Dispose; after that both Exec methods return at once and every wait loop
        /// ends.
        /// </summary>
        private bool ShouldRun;
        /// <summary>
        /// Age in ms after which CheckTimeout fails a command; also the timer's first delay.
        /// </summary>
        private static int CMD_TIMEOUT = 1500; // milliseconds

        private System.Threading.Timer CmdTimedOut;

        /// <summary>
        /// Keyed by SeqId and also used as the lock and pulse target for ExecSync's queue wait.
        /// </summary>
        private readonly Dictionary<ushort, AbstractCommand> pendingCommands = new Dictionary<ushort, AbstractCommand>();

        /// <summary>
        /// Only checked for BlockCommunication; may be null.
        /// </summary>
        private SpeedyDevice speedyDevice;

        private IComControl _comControl;
        private IEventAggregator _eventAggregator;

        #endregion private member variables

        #region controller

        public CommandHandler(SpeedyDevice _speedyDevice)
        {
            speedyDevice = _speedyDevice;
           
            ShouldRun = true;
            // CheckTimeout first runs 1500 ms after construction, then every 500 ms on a
            // thread-pool thread.
            CmdTimedOut = new System.Threading.Timer(this.CheckTimeout, null,
               CMD_TIMEOUT, 500);

            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            _eventAggregator.GetEvent<MainWindowsClosedEvent>().Subscribe(OnMainWindowsClosed);
        }

        void OnMainWindowsClosed(Object obj)
        {
           Dispose();
       }

        /// <summary>
        /// Fails every pending command with ErrorId 121 and raises its done event. It pulses each
        /// command and the dictionary so blocked ExecSync callers wake and see ShouldRun false. The
        /// entries are left in the dictionary.
        /// </summary>
        public void Dispose()
        {

            ShouldRun = false;

            // stop timeout polling timer
            CmdTimedOut.Dispose();

            lock (pendingCommands)
            {
                foreach (var pendingCommand in pendingCommands)
                {
                    lock (pendingCommand.Value)
                    {
                        pendingCommand.Value.ErrorId = 121; // std error id
                        pendingCommand.Value.Done = true;
                        pendingCommand.Value.RaiseOnDoneEvent();
                        Monitor.PulseAll(pendingCommand.Value);
                    }
                }
                Monitor.PulseAll(pendingCommands);
            }
        }

        /// <summary>
        /// Only protocol 1 telegrams are handled. The SeqId is read from bytes 2–3, where
        /// GetRequest writes it after the 2-byte TelegramId, and BitConverter on both sides keeps
        /// the byte order the same. Responses with an unknown id are ignored.
        /// </summary>
        private void _comControl_OnTelegramReceived(object sender, ProtocolFrameTelegram e)
        {
            if (e.ProtocolID != 1) return;
            if (e.ProtocolData == null)
            {
                var ex = new Exception(string.Format("Received a response with no data attached: {0}", e));
                Log.Error(ex, ex);
                return;
            }
            ushort calculatedSeqID = BitConverter.ToUInt16(e.ProtocolData, 2); // ProtocolData[2]/[3] : TELEGRAM_DATA_HEADER.TelegrammID
            if (Log.IsDebugEnabled) Log.DebugFormat("Response received, SeqId: {0}", calculatedSeqID);

            lock (pendingCommands)
            {
                if (pendingCommands.ContainsKey(calculatedSeqID))
                {
                    var command = pendingCommands[calculatedSeqID];
                    // CheckTimeout sets ErrorId 1, so a late response for a timed-out command that
                    // is still listed is dropped.
                    if(command.ErrorId != 1)
                    {
                        command.HandleResponse(e);

                        if (command.Done)
                        {
                            // Releases the dictionary lock for up to 50 ms, or less if pulsed,
                            // before removing the entry, so other threads can take the lock
                            // meanwhile.
                            Monitor.Wait(pendingCommands, 50);
                            pendingCommands.Remove(calculatedSeqID);
                            if (Log.IsDebugEnabled) Log.DebugFormat("removed from pendingCommands: SeqId: {0}, TelegramId: 0x{1:X4}, Done: {2}, ErrorId: 0x{3:X4}",
                                command.SeqId, command.TelegramId, command.Done, command.ErrorId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Example: a command created at t=0 is failed at the first check where its age exceeds
        /// 1500 ms; with 500 ms polling this lands between 1500 and about 2000 ms. Already-done
        /// commands past that age are removed silently.
        /// </summary>
        void CheckTimeout(object state)
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            List<AbstractCommand> timedOutCmds = new List<AbstractCommand>();
            lock (pendingCommands)
            {
                foreach (var pcmd in pendingCommands.Where(c => (DateTime.Now - c.Value.CmdCreated).TotalMilliseconds >  CMD_TIMEOUT))
                {
                    Log.ErrorFormat("Command timed out: SeqId: {0}, TelegramId: 0x{1:X4}, Done: {2}, CmdCreated; {3}, TimeDiff: {4}", pcmd.Key, pcmd.Value.TelegramId, pcmd.Value.Done, pcmd.Value.CmdCreated, (DateTime.Now - pcmd.Value.CmdCreated).TotalMilliseconds);
                    lock (pcmd.Value)
                    {
                        if (!pcmd.Value.Done)
                        {
                            pcmd.Value.ErrorId = 1;
                            pcmd.Value.Done = true;
                            pcmd.Value.RaiseOnDoneEvent();
                            RaiseOnTimeoutEvent(pcmd.Value);
                        }
                        Monitor.PulseAll(pcmd.Value);
                    }
                    timedOutCmds.Add(pcmd.Value);
                }

                // Removal happens after the loop because changing a Dictionary while enumerating
                // it throws.
                foreach(var cmd in timedOutCmds)
                {
                    pendingCommands.Remove(cmd.SeqId);
                    if (Log.IsDebugEnabled) Log.DebugFormat("removed from pendingCommands due to timeout: SeqId: {0}, TelegramId: 0x{1:X4}, Done: {2}", cmd.SeqId, cmd.TelegramId, cmd.Done);
                }
            }
            if (Log.IsDebugEnabled) Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        #endregion controller

        #region events

        public event EventHandler<AbstractCommand> TimeoutEvent;

        /// <summary>
        /// Runs on the timer thread while the dictionary and command locks are held.
        /// </summary>
        private void RaiseOnTimeoutEvent(AbstractCommand cmd)
        {
            if (null != TimeoutEvent)
                TimeoutEvent(this, cmd);
        }

        #endregion events

        #region public member variables

        public IComControl ComControl
        {
            get { return _comControl; }
            // Detaches from the old link before attaching to the new one, so responses come only
            // from the current link; null stops receiving.
            set
            {
                if (_comControl != null)
                    _comControl.OnTelegramReceived -= new EventHandler<ProtocolFrameTelegram>(_comControl_OnTelegramReceived);
                _comControl = value;
                if (_comControl != null)
                    _comControl.OnTelegramReceived += new EventHandler<ProtocolFrameTelegram>(_comControl_OnTelegramReceived);
            }
        }

        #endregion public member variables

        #region public functions

        /// <summary>
        /// Returns right after sending. It does not wait for other pending commands and leaves
        /// CmdCreated as it is; the caller learns the outcome through Done or the done event.
        /// </summary>
        public void ExecAsync(AbstractCommand cmd)
        {
            if (!ShouldRun) return;

            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(cmd: 0x{1:X4})", System.Reflection.MethodBase.GetCurrentMethod().Name, cmd.TelegramId);

            cmd.Done = false;
            cmd.SeqId = Sequence.Next;
            lock (pendingCommands)
            {
                pendingCommands[cmd.SeqId] = cmd;
            }
            ComControl.SendTelegram(cmd.GetRequest());

            if (Log.IsDebugEnabled) Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Blocks the calling thread until the command is Done.
        /// </summary>
        public void ExecSync(AbstractCommand cmd)
        {
            if (!ShouldRun) return;

            if(speedyDevice != null)
            {
                // A blocked device fails the command with ErrorId 4 and sends nothing.
                if (speedyDevice.BlockCommunication)
                {
                    cmd.Done = true;
                    cmd.ErrorId = 4;
                    return;
                }
            }

            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(cmd: 0x{1:X4})", System.Reflection.MethodBase.GetCurrentMethod().Name, cmd.TelegramId);

            cmd.Done = false;
            cmd.SeqId = Sequence.Next;
            
            lock (pendingCommands)
            {
                // distribute bus traffic to make certain that every command can finish with an answer before the timeout-time while up to 4 commands could be sent
                // this slows down different commands, not a single one!
                while(ShouldRun && pendingCommands.Count > 0)
                {
                    if (Monitor.Wait(pendingCommands, 100) && Log.IsDebugEnabled) Log.DebugFormat("After Wait; now can add the next command, pendingCommands.Count: {4}; SeqId: {0}, TelegramId: 0x{1:X4}, Done: {2}, ErrorId: 0x{3:X4}", cmd.SeqId, cmd.TelegramId, cmd.Done, cmd.ErrorId, pendingCommands.Count);
                }
                if (!ShouldRun)
                {
                    cmd.ErrorId = 121; // std error id
                    cmd.Done = true;
                    return;
                }

                if (Log.IsDebugEnabled) Log.DebugFormat("add cmd.SeqId {0} to pendingCommands...", cmd.SeqId);
                // The timeout clock starts at insertion, so time spent in the queue wait above
                // does not count.
                cmd.CmdCreated = DateTime.Now;
                pendingCommands[cmd.SeqId] = cmd;
            }
            if (Log.IsDebugEnabled) Log.DebugFormat("SendCmd; SeqId: {0}, TelegramId: 0x{1:X4}, Done: {2}", cmd.SeqId, cmd.TelegramId, cmd.Done);
            // Sent outside the dictionary lock so the receive path can take it for the response.
            ComControl.SendTelegram(cmd.GetRequest());

            lock (cmd)
            {
                // Ends once the response path, CheckTimeout (ErrorId 1) or Dispose (ErrorId 121)
                // sets Done. The 100 ms wait rechecks even if a pulse came before this wait began.
                while (!cmd.Done)
                {
                    if(Monitor.Wait(cmd, 100) && Log.IsDebugEnabled) Log.DebugFormat("After Wait: SeqId: {0}, TelegramId: 0x{1:X4}, Done: {2}, ErrorId: 0x{3:X4}", cmd.SeqId, cmd.TelegramId, cmd.Done, cmd.ErrorId);
                }
            }

            if (Log.IsDebugEnabled) Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        #endregion public functions
    }

    /// <summary>
    /// Static, so every handler instance draws from one counter.
    /// </summary>
    internal static class Sequence
    {
        #region member variables

        private static UInt16 _value = 0;
        private static readonly object m_lock = new object();

        #endregion member variables

        #region properties

        /// <summary>
        /// Yields 1, 2, …, 65535, then wraps back to 1; 0 is never returned. The lock gives
        /// concurrent callers distinct values.
        /// </summary>
        public static UInt16 Next
        {
            get
            {
                lock (m_lock)
                {
                    if (_value == UInt16.MaxValue)
                    {
                        _value = 0;
                    }
                    return ++_value;
                }
            }
        }

        #endregion properties
    }
}
