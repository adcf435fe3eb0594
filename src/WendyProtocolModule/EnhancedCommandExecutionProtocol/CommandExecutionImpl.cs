/*
 * Runs request/response commands over an IAtgSocket on packet channel 17. Send frames a command
 * with its id and a process-wide sequence number, records a CommandHandel in pendingCmd and writes
 * the packet. ExcuteCmd then blocks on that handle in 250 ms slices until Socket_PacketReceived
 * fills in the error code and payload and pulses it. Socket_ConnectionLost drops the socket and
 * completes every pending handle with error 0xFFFF, so waiters wake at once. After waiting, the
 * handle is removed from pendingCmd and the outcome becomes a return value, a retry after
 * authentication, or an exception; both event handlers lock pendingCmd before any handle.
 */
using DravaRia.AtgCommunication;
using System.ComponentModel.Composition;
using ByteSerializer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonUIInterface.UiTaskHandler;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using System.Reflection;
using System.Windows;

namespace WendyProtocolModule.EnhancedCommandExecutionProtocol
{
  [Export(typeof(IEnhancedCommandExecution))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class CommandExecutionImpl : IEnhancedCommandExecution
  {

    #region Constants   
    /// <summary>
    /// Default wait used when a caller passes timeout 0; it is counted in 250 ms slices, so 5000
    /// gives 20 slices.
    /// </summary>
    protected const Int32 COMMAND_EXECUTION_TIMEOUT = 5000; // [ms]
    #endregion

    #region Private static fields


    private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private static readonly log4net.ILog SocketLog = log4net.LogManager.GetLogger("SocketLog");

    #endregion

    #region fields
    /// <summary>
    /// Handles that were sent and not yet removed by ExcuteCmd; the caller thread and the socket
    /// event threads share it, so every access locks the list itself.
    /// </summary>
    protected readonly List<CommandHandel> pendingCmd = new List<CommandHandel>();

    private IAtgSocket socket;
    /// <summary>
    /// Guards only the socket field, which the Socket property reads and writes under this lock.
    /// </summary>
    protected readonly object socketMutex = new object();
    
    
    /// <summary>
    /// Resolved from the service locator on first use, which in this class happens only when the
    /// typed ExcuteCmd shows its error code 4 message.
    /// </summary>
    protected readonly Lazy<IMsgProvider> _msgProvider =
        new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());

    protected readonly Lazy<ResourceDictionary> globalResourceDictionary =
        new Lazy<ResourceDictionary>(() => ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SharedDictionaries_Gobal"));

    private static readonly Object _seqNoCounterMutex = new Object();
    /// <summary>
    /// Static, so sequence numbers stay unique across all instances; this matters because responses
    /// are matched on CmdId plus SeqNo.
    /// </summary>
    private static UInt16 _seqNoCounter = 0;

    #endregion
    #region static functions

    /// <summary>
    /// Returns the current value and then increments it under a lock, so concurrent callers never
    /// get the same number; in an unchecked context 65535 is followed by 0.
    /// </summary>
    public static UInt16 GetNextSeqNo()
    {
      lock (_seqNoCounterMutex)
      {
        return _seqNoCounter++;
      }
    }
    #endregion
    #region properties

    public IAtgSocket Socket
    {
        set
        {
            // Detaches this instance's packet and connection-lost handlers from the previous
            // socket before swapping, so a replaced socket no longer completes handles here; it
            // then attaches to the new socket on channel 17, the same channel Send writes to.
            lock (socketMutex)
            {
                if (socket != null)
                {
                    socket.RemovePacketHandler(Socket_PacketReceived);
                    socket.ConnectionLost -= Socket_ConnectionLost;
                }
                socket = value;
                // The stack trace is logged at error level, but only while SocketLog has debug
                // enabled.
                if (value == null && SocketLog.IsDebugEnabled)
                {
                    StackTrace st = new StackTrace();
                    SocketLog.ErrorFormat("Somebody set the socket to null: {0}", st.ToString());
                }

                if (socket != null)
                {
                    socket.AddPacketHandler(17, Socket_PacketReceived);
                    socket.ConnectionLost += Socket_ConnectionLost;
                }
            }
        }
        get
        {
            lock (socketMutex)
            {
                return socket;
            }
        }
    }

    /// <summary>
    /// Runs on the socket's connection-lost event; clearing Socket first unhooks the packet
    /// handler, so no response can arrive while the handles are being failed.
    /// </summary>
    private void Socket_ConnectionLost(object sender, Exception e)
    {
      SocketLog.DebugFormat(">{0}(sender: {1}, Exception: {2})", MethodBase.GetCurrentMethod().Name, sender, e.ToString());

      Socket = null;

      bool dbgLogOnlyIfRequired = true;
      lock (pendingCmd)
      {
        if (pendingCmd.Count > 0 && Log.IsDebugEnabled)
        {
          SocketLog.DebugFormat("pendingCmd.Count: {0}; set them all to Done=true!", pendingCmd.Count);
          dbgLogOnlyIfRequired = true;
        }

        Log.Warn(e);

        foreach (CommandHandel cmdHandle in pendingCmd)
        {
          // 0xFFFF is neither 0 nor 4, so a waiting ExcuteCmd throws
          // EnhancedCommandErrorException(0xFFFF) instead of waiting out its timeout.
          cmdHandle.ErrCode = 0xFFFF;
          cmdHandle.Done = true;
          // the probability, that this different thread is from active, is very high => wake her up
          lock (cmdHandle)
          {
            Monitor.PulseAll(cmdHandle);
          }
        }
      }

      if (dbgLogOnlyIfRequired)
      {
        SocketLog.Debug("<" + MethodBase.GetCurrentMethod().Name);
      }
    }
    #endregion

    #region protected functions
    /// <summary>
    /// Returns null without registering anything when no socket is set; both ExcuteCmd overloads
    /// turn that into an IOException.
    /// </summary>
    protected CommandHandel Send(IWendyCommand cmd)
    {
      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat(">{0}(cmd.GetCmdId: {1})", MethodBase.GetCurrentMethod().Name, cmd.GetCmdId());
      }

      if (Socket != null)
      {
        CommandHandel cmdHandle = new CommandHandel(cmd, GetNextSeqNo());
        lock (pendingCmd)
        {
          // Registered before the packet goes out, so a response that arrives before SendPacket
          // returns still finds its handle.
          pendingCmd.Add(cmdHandle);
        }
        byte[] payload = ByteSerializer.ByteSerializer.ToByte(cmd);
        // Frame layout: bytes 0-1 hold CmdId and bytes 2-3 hold SeqNo, in BitConverter's machine
        // byte order, followed by the serialized command; a 6-byte payload gives a 10-byte packet.
        byte[] packet = new byte[payload.Length + 4];
        Array.Copy(BitConverter.GetBytes(cmdHandle.CmdId), 0, packet, 0, 2);
        Array.Copy(BitConverter.GetBytes(cmdHandle.SeqNo), 0, packet, 2, 2);
        Array.Copy(payload, 0, packet, 4, payload.Length);
        if (Log.IsDebugEnabled)
        {
          Log.DebugFormat("Socket.SendPacket: payload.Count(): {0}, packet.Count(): {1}", payload.Count(), packet.Count());
        }
        Socket.SendPacket(17, packet);
        if (Log.IsDebugEnabled)
        {
          Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }
        return cmdHandle;
      }

      if (Log.IsDebugEnabled)
      {
        Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
      }
      return null;
    }
    #endregion

    #region eventhandler

    void Socket_PacketReceived(Byte[] packet)
    {
      if (packet == null)
      {
        // Disconnected.
        return;
      }

      if (Log.IsDebugEnabled)
      {
        Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
      }

      // Expects a response frame of at least 8 bytes: command id in 0-1, sequence number in 2-3,
      // error code in 4-7 and the payload from byte 8 on.
      UInt16 cmdId = BitConverter.ToUInt16(packet, 0);
      UInt16 seqNo = BitConverter.ToUInt16(packet, 2);
      UInt32 errCode = BitConverter.ToUInt32(packet, 4);
      Byte[] payloadBytes = new Byte[packet.Length - 8];
      Array.Copy(packet, 8, payloadBytes, 0, payloadBytes.Length);

      // A handle matches only when both id and sequence number agree; a response whose handle
      // ExcuteCmd already removed after a timeout matches nothing and is dropped.
      lock (pendingCmd)
      {
        foreach (CommandHandel cmdHandle in pendingCmd)
        {
          if (cmdHandle.CmdId == cmdId && cmdHandle.SeqNo == seqNo)
          {
            cmdHandle.ErrCode = errCode;
            cmdHandle.PayloadBytes = payloadBytes;
            cmdHandle.Done = true;
            if (Log.IsDebugEnabled)
            {
              Log.DebugFormat(">{0}(cmdHandle.ErrCode: {1}, cmdHandle.PayloadBytes: {2}, cmdHandle.Done: {3})", MethodBase.GetCurrentMethod().Name,
                cmdHandle.ErrCode, cmdHandle.PayloadBytes.Count(), cmdHandle.Done);
            }

          // the probability, that this different thread is from active, is very high => wake her up
          lock (cmdHandle)
          {
            Monitor.PulseAll(cmdHandle);
          }
        }
      }
    }

    if (Log.IsDebugEnabled)
    {
      Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
    }
  }
    #endregion

    #region public functions
    /// <summary>
    /// Sends cmd and blocks until its response arrives, the connection is lost or the timeout
    /// expires; it returns normally only on error code 0, or after a successful retry.
    /// </summary>
    public virtual void ExcuteCmd(IWendyCommand cmd, ICredentials credentials = null, UInt32 timeout = 0)
    {

      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat(">{0}(cmd: {1}, credentials: {2}, timeout: {3})", MethodBase.GetCurrentMethod().Name, cmd, credentials, timeout);
      }

      if (Socket == null)
      {
        if (Log.IsDebugEnabled)
        {
          Log.DebugFormat("<{0}((Socket==null): {1})", MethodBase.GetCurrentMethod().Name, Socket == null);
        }

        throw new IOException("Socket is null!");
      }

      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat("Send(cmd), cmd.ComdId: {0}", cmd.GetCmdId());
      }
      CommandHandel cmdHandle = Send(cmd);
      if (cmdHandle == null)
      {
        throw new IOException("Socket is null!");
      }
      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat("...after Send(cmd), cmdHandle.ComdId: {0}", cmdHandle.CmdId);
      }


      // Timeout 0 means 5000 ms. The budget is counted in 250 ms slices, so 1000 gives 4 slices;
      // anything below 250 gives 0, and then the loop never waits and a handle not already Done
      // times out.
      Int32 timecnt = ((Int32)(timeout == 0 ? COMMAND_EXECUTION_TIMEOUT : timeout)) / 250;
      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat("timecnt: {0}", timecnt);
      }


      // Only a slice that elapses without a pulse uses up the budget, while a pulse just rechecks
      // Done. A pulse sent between the Done check and Monitor.Wait is not seen, but the slice then
      // expires and the check runs again.
      while (!cmdHandle.Done && timecnt > 0)
      {
        lock (cmdHandle)
        {
          if (!Monitor.Wait(cmdHandle, 250))
          {
            timecnt--;
          }
        }
      }

      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat("cmdId: {0}, Done: {1}, ErrCode: {2}, timecnt: {3}", cmdHandle.CmdId, cmdHandle.Done, cmdHandle.ErrCode, timecnt);
      }

      lock (pendingCmd)
      {
        if (Log.IsDebugEnabled)
        {
          Log.DebugFormat("remove cmdHandle from pendingCmd: cmdId: {0}", cmdHandle.CmdId);
        }
        // Removed on every outcome, so the list doesn't grow and late responses for this handle
        // are ignored.
        pendingCmd.Remove(cmdHandle);
      }

      if (cmdHandle.Done)
      {
        // Error code 4 with a socket still present triggers ForceAuthentication; without a socket
        // the code falls through to the next branch and throws EnhancedCommandErrorException(4).
        if (cmdHandle.ErrCode == 4 && Socket != null)
        {
          if (Socket.ForceAuthentication(credentials) == AuthenticationAttemptResult.Aborted)
          {
            if (Log.IsDebugEnabled)
            {
              Log.DebugFormat("<{0}(AbortByUserException)", MethodBase.GetCurrentMethod().Name);
            }
            throw new AbortByUserException();
          }
          else
          {
            if (Log.IsDebugEnabled)
            {
              Log.DebugFormat("ForceAuthentication: CmdID: {0}", cmd.GetCmdId());
            }
            // Resends as a new command with a fresh sequence number, no credentials and the
            // default timeout; another code 4 repeats the cycle.
            ExcuteCmd(cmd, null, 0);
          }
        }
        else if (cmdHandle.ErrCode != 0)
        {
          if (Log.IsDebugEnabled)
          {
            Log.DebugFormat("<{0}(EnhancedCommandErrorException: cmdHandle.ErrCode: {1})", MethodBase.GetCurrentMethod().Name, cmdHandle.ErrCode);
          }
          throw new EnhancedCommandErrorException(cmdHandle.ErrCode);
        }
      }
      else
      {
        if (Log.IsDebugEnabled)
        {
          Log.DebugFormat("<{0}(TimeoutException)", MethodBase.GetCurrentMethod().Name);
        }
        throw new TimeoutException();
      }

      if (Log.IsDebugEnabled)
      {
        Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
      }
    }

    /// <summary>
    /// As in the void overload, a missing socket throws IOException and the command is not sent.
    /// </summary>
    public virtual T ExcuteCmd<T>(IWendyCommandWithResponseData<T> cmd, ICredentials credentials = null, UInt32 timeout = 0)
    {

      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat(">{0}(cmd: {1}, credentials: {2}, timeout: {3})", MethodBase.GetCurrentMethod().Name, cmd, credentials, timeout);
      }

      if (Socket == null)
      {
        if (Log.IsDebugEnabled)
        {
          Log.DebugFormat("<{0}((Socket==null): {1})", MethodBase.GetCurrentMethod().Name, Socket == null);
        }

        throw new IOException("Socket is null!");
      }

      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat("Send(cmd), cmd.ComdId: {0}", cmd.GetCmdId());
      }
      CommandHandel cmdHandle = Send(cmd);
      if (cmdHandle == null)
      {
        throw new IOException("Socket is null!");
      }
      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat("...after Send(cmd), cmdHandle.ComdId: {0}", cmdHandle.CmdId);
      }


      // Same slicing as the void overload: 0 selects 5000 ms, which is 20 slices of 250 ms.
      Int32 timecnt = ((Int32)(timeout != 0 ? timeout : COMMAND_EXECUTION_TIMEOUT)) / 250;
      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat("timecnt: {0}", timecnt);
      }


      while (!cmdHandle.Done && timecnt > 0)
      {
        lock (cmdHandle)
        {
          if (!Monitor.Wait(cmdHandle, 250))
          {
            timecnt--;
          }
        }
      }

      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat("cmdId: {0}, Done: {1}, ErrCode: {2}, timecnt: {3}", cmdHandle.CmdId, cmdHandle.Done, cmdHandle.ErrCode, timecnt);
      }

      lock (pendingCmd)
      {
        if (Log.IsDebugEnabled)
        {
          Log.DebugFormat("remove cmdHandle from pendingCmd: cmdId: {0}", cmdHandle.CmdId);
        }
        pendingCmd.Remove(cmdHandle);
      }

      if (cmdHandle.Done)
      {
        if (cmdHandle.ErrCode != 0)
        {
          // Unlike the void overload, there is no authentication retry: error code 4 only shows
          // the lblUnauthorized text synchronously on the GUI thread, then throws.
          if (cmdHandle.ErrCode == 4)
          {
            UiTaskHandler.DoInGUISync(() =>
                                      _msgProvider.Value.ShowMsg(globalResourceDictionary.Value["lblUnauthorized"], ErrorLevelEnum.Info));
          }
          if (Log.IsDebugEnabled)
          {
            Log.DebugFormat("<{0}(EnhancedCommandErrorException: cmdHandle.ErrCode: {1})", MethodBase.GetCurrentMethod().Name, cmdHandle.ErrCode);
          }
          throw new EnhancedCommandErrorException(cmdHandle.ErrCode);
        }
        else
        {
          if (Log.IsDebugEnabled)
          {
            Log.DebugFormat(
              "<{0}(cmd.HandleResponsePayload(PayloadBytes: {1}))", 
              MethodBase.GetCurrentMethod().Name, cmdHandle.PayloadBytes.Count());
          }
          // Reached only on error code 0, where PayloadBytes holds bytes 8 onward of the matching
          // response.
          return cmd.HandleResponsePayload(cmdHandle.PayloadBytes);
        }
      }
      else
      {
        if (Log.IsDebugEnabled)
        {
          Log.DebugFormat("<{0}(TimeoutException)", MethodBase.GetCurrentMethod().Name);
        }
        throw new TimeoutException();
      }
    }


    #endregion

  }
}
