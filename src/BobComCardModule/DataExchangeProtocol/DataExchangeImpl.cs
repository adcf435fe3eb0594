/*
 * Sends data-exchange commands over an IAtgSocket and pairs each reply with its command by command
 * ID and sequence number. Send queues a command in pendingCmd, writes a 4-byte header plus payload
 * as packet type 2, and SendAndWait blocks on the command object until the receive handler pulses
 * it or about 5000 ms pass. Replies, lost connections and the 500 ms timeout timer all reach a
 * command through HandleResponse or TimedOut. GetBlock builds on this to return one block or
 * throw. Callers set Socket before use and call CleanUp afterwards, which detaches the socket and
 * disposes the timer.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using log4net;
using System;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;

namespace BobComCardModule.DataExchangeProtocol
{
    /// <summary>
    /// This is the implementation of the DataExchangeImpl.
    /// </summary>
    public class DataExchangeImpl
    {
        /// <summary>
        /// Guards every read and write of socket, so swapping handlers from one socket to the next
        /// happens as one step.
        /// </summary>
        private readonly object socketMutex = new object();
        /// <summary>
        /// Milliseconds a command may stay pending after SendTime before the timer removes it and
        /// calls TimedOut.
        /// </summary>
        private const int DATA_EXCHANGE_TIMEOUT = 5000;
        private static readonly ILog Log = LogManager.GetLogger(typeof(DataExchangeImpl));
        private IAtgSocket socket;
        /// <summary>
        /// Shared by Send, the receive and connection-lost handlers and the timer; the list itself
        /// is the lock object.
        /// </summary>
        private List<AbstractDataExchangeCmd> pendingCmd = new List<AbstractDataExchangeCmd>();
        /// <summary>
        /// Incremented on each GetBlock; as a ushort it wraps from 65535 back to 0 in the default
        /// unchecked context.
        /// </summary>
        private ushort seqNoCounter;
        private System.Timers.Timer timeouttimer;

        /// <summary>
        /// Creates a new instance of data exchange and initialise the internal timer.
        /// </summary>
        public DataExchangeImpl()
        {
            // Fires every 500 ms, so a command is declared timed out between 5000 and about 5500
            // ms after it was sent.
            timeouttimer = new System.Timers.Timer(500);
            timeouttimer.Elapsed += Timeouttimer_Elapsed;
            timeouttimer.Start();
        }

        /// <summary>
        /// Cleans up. All data still left in the queue will be deleted.
        /// </summary>
        public void CleanUp()
        {
            // Going through the property unhooks the packet and connection-lost handlers from the
            // current socket.
            this.Socket = null;
            if (timeouttimer != null)
            {
                lock (timeouttimer)
                {
                    // Clearing the field after disposal makes a running Elapsed handler skip its
                    // final restart.
                    timeouttimer.Elapsed -= Timeouttimer_Elapsed;
                    timeouttimer.Dispose();
                    timeouttimer = null;
                }
            }
        }

        /// <summary>
        /// Releases the timer and socket handlers even when CleanUp was never called explicitly.
        /// </summary>
        ~DataExchangeImpl()
        {
            CleanUp();
        }

        /// <summary>
        /// Gets or sets the socket used for communication.
        /// </summary>
        public IAtgSocket Socket
        {
            get
            {
                lock (socketMutex)
                    return socket;
            }
            set
            {
                lock (socketMutex)
                {
                    // The old socket's handlers are removed first, so it no longer delivers
                    // packets or connection loss into this instance.
                    if (socket != null)
                    {
                        socket.RemovePacketHandler(Socket_PacketReceived);
                        socket.ConnectionLost -= Socket_ConnectionLost;
                    }

                    socket = value;

                    if (socket != null)
                    {
                        // Packet type 2 is the same type Send passes to SendPacket.
                        socket.AddPacketHandler(2, Socket_PacketReceived);
                        socket.ConnectionLost += Socket_ConnectionLost;
                    }
                }
            }
        }

        private void Timeouttimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped while the handler runs so ticks cannot overlap; it is restarted at the end.
            timeouttimer.Stop();
            List<AbstractDataExchangeCmd> timedOutRequests = new List<AbstractDataExchangeCmd>();
            // Do not wait more than 400 ms for the sync
            if (Monitor.TryEnter(pendingCmd, 400))
            {
                try
                {
                    // A copy is iterated because matching commands are removed from pendingCmd
                    // inside the loop.
                    foreach (var cmd in pendingCmd.ToList()) 
                    {
                        // For example, a command sent 5200 ms before this tick gives 5200 ≥ 5000
                        // and is removed; one sent 4900 ms before waits for a later tick.
                        if (DateTime.Now.Subtract(cmd.SendTime).TotalMilliseconds >= DATA_EXCHANGE_TIMEOUT)
                        {
                            pendingCmd.Remove(cmd);
                            timedOutRequests.Add(cmd);
                            if (Log.IsWarnEnabled)
                                Log.WarnFormat("Cmd TimeOut (CmdId: 0x{0:X4} SeqNo: 0x{1:X4}) To ScrAddr: 0x{2:X4}", cmd.CmdId, cmd.SeqNo, socket == null ? 0xFFFF : socket.ConnectedAddr);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                        Log.Error("This should not happen", ex);
                }
                finally
                {
                    Monitor.Exit(pendingCmd);
                }
            }


            // TimedOut callbacks run after pendingCmd is released, so they never run while the
            // list is held.
            try
            {
                foreach (var timedOutRequest in timedOutRequests)
                {
                    timedOutRequest.TimedOut();
                }
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                    Log.Error("Error during cmd timeout callback", ex);
            }

            // Restart timer unless we have been stopped
            if (timeouttimer != null)
                timeouttimer.Start();
        }

        private void Socket_ConnectionLost(object sender, Exception e)
        {
            if (Log.IsDebugEnabled)
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            // Detaching first stops further packets from this socket reaching the handler.
            Socket = null;

            lock (pendingCmd)
            {
                foreach (var cmd in pendingCmd.ToList()) // a copy is needed as the command can delete themselves form the list in the callback.
                {
                    // 0xFFFF with a null payload marks a lost connection; the commands stay in
                    // pendingCmd until the timer removes them.
                    cmd.HandleResponse(0xFFFF, null);
                }
            }

            if (Log.IsDebugEnabled)
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        private void Socket_PacketReceived(byte[] packet)
        {
            if (packet == null)
                return;

            // Reply layout: bytes 0–1 command ID, 2–3 sequence number, 4–5 error code, the rest is
            // payload, read in BitConverter's machine byte order.
            var cmdId = BitConverter.ToUInt16(packet, 0);
            var seqNo = BitConverter.ToUInt16(packet, 2);
            var errCode = BitConverter.ToUInt16(packet, 4);

            lock (pendingCmd)
            {
                bool handled = false;
                foreach (var cmd in pendingCmd.ToList()) // note a copy is needed as the command can delete themselves form the list in the callback.
                {
                    if (cmd.CmdId == cmdId && cmd.SeqNo == seqNo)
                    {
                        // For a 10-byte packet the payload is bytes 6–9, 4 bytes.
                        var payLoad = new byte[packet.Length - 6];
                        Array.Copy(packet, 6, payLoad, 0, payLoad.Length);

                        if (Log.IsDebugEnabled)
                            Log.DebugFormat("Receiving Response for Cmd (CmdId: 0x{0:X4} SeqNo: 0x{1:X4} ErrCode: 0x{2:X4}) from ScrAddr: 0x{3:X4}", cmd.CmdId, cmd.SeqNo, errCode, socket == null ? 0xFFFF : socket.ConnectedAddr);

                        cmd.HandleResponse(errCode, payLoad);
                        handled = true;
                        // Wakes SendAndWait, which waits on the same command object.
                        lock (cmd)
                        {
                            Monitor.PulseAll(cmd);
                        }

                        pendingCmd.Remove(cmd);
                    }
                }
                // A reply with no matching pending command is only logged and dropped.
                if (!handled && Log.IsWarnEnabled)
                    Log.WarnFormat("Receiving Unexpected response for Cmd (CmdId: 0x{0:X4} SeqNo: 0x{1:X4} ErrCode: 0x{2:X4})  from ScrAddr: 0x{3:X4}", cmdId, seqNo, errCode, socket == null ? 0xFFFF : socket.ConnectedAddr);

            }
        }

        private void Send(AbstractDataExchangeCmd cmd)
        {
            // With no socket the command is neither queued nor sent.
            if (Socket == null)
                return;

            lock (pendingCmd)
            {
                // Queued before sending, so a reply that arrives quickly already finds its
                // command.
                pendingCmd.Add(cmd);
            }

            try
            {
                cmd.SendTime = DateTime.Now;
                // For GetBlock(20, 1) with sequence number 0 on a little-endian machine the packet
                // is 01 00 00 00 14 01.
                var header = cmd.getCmdHeader();
                var payLoad = cmd.GetCommandPayload();
                var combinedPacket = new byte[header.Length + payLoad.Length];
                Array.Copy(header, 0, combinedPacket, 0, header.Length);
                Array.Copy(payLoad, 0, combinedPacket, header.Length, payLoad.Length);
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("Send Cmd (CmdId: 0x{0:X4} SeqNo: 0x{1:X4}) to DstAddr: 0x{2:X4}", cmd.CmdId, cmd.SeqNo, socket == null ? 0xFFFF : socket.ConnectedAddr);
                Socket.SendPacket(2, combinedPacket);
            }
            catch
            {
                // A send failure is reported to the command like a lost connection, while the
                // command stays queued until the timer removes it.
                cmd.HandleResponse(0xFFFF, null);
                return;
            }
        }

        private bool SendAndWait(AbstractDataExchangeCmd cmd)
        {
            if (Socket == null)
                return false;

            Send(cmd);
            // Only waits that end without a pulse count down, so at most 20 × 250 ms pass without
            // a reply.
            var timeout = 20; //250 x 20 = 5000ms
            while (!cmd.Done && timeout > 0)
            {
                lock (cmd)
                {
                    // Wakes early when the receive handler pulses this command.
                    if (Monitor.Wait(cmd, 250) == false)
                        timeout--;
                }
            }

            // True only when HandleResponse set Done; TimedOut leaves Done false.
            return cmd.Done;
        }

        public AbstractBlock GetBlock(byte componentID, byte index)
        {
            // Returns the parsed block, throws EnhancedDataExchangeException for a non-OK code,
            // and throws TimeoutException when SendAndWait gives up or no socket is set.
            var cmd = new GetBlockCmd(componentID, index, seqNoCounter++);
            if (SendAndWait(cmd))
            {
                if (cmd.ErrorCode != DataExchangeErrorCodes.OK)
                    throw new EnhancedDataExchangeException(cmd.ErrorCode, "", cmd.ErrorException);

                return cmd.Result;
            }
            else
                throw new TimeoutException();
        }
    }
}
