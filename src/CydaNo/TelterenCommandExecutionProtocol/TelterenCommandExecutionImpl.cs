using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using GarnoTor.TelterenProtocol.EnhancedCommandExecutionProtocol;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using System.IO;
using System.Threading;
using System.Reflection;
using CommonDeviceInterface.DeviceFunctions;
using WendyProtocolModule.EnhancedCommandExecutionProtocol;
using CommonUIInterfaces.UiMessages;
using log4net;

namespace CydaNo.TelterenCommandExecutionProtocol
{
    /// <summary>
    /// NonShared means MEF creates a separate instance for each import.
    /// </summary>
    [Export(typeof(ITelterenCommandExecution))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TelterenCommandExecutionImpl : CommandExecutionImpl, ITelterenCommandExecution
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Implementation of ICommandExecutionProtocol

        /// <summary>
        /// Performs a 'cyclical' wait until we have received
        /// an EnhancedCommandExecution-/EnhancedCommandStatus-Response (Done / Error) for the specified command (<paramref name="cmd"/>) or
        /// until we ran into the specified <paramref name="timeout"/> [ms] (-> <see cref="TimeoutException"/>).
        /// 
        /// If the background service did not respond in time, a <see cref="TimeoutException"/> is thrown.
        /// 
        /// Instead 'sleeping' for the whole (exactly specified) <paramref name="timeout"/> [ms],
        /// we will get aware of the respective wake-up one-way-latency-time [ms], shortly after it has
        /// been transmitted...
        /// </summary>
        /// <param name="cmd">a command object</param>
        /// <param name="credentials">Optional login credentials</param>
        /// <param name="timeout">Timeout in [ms]. Cmd is cancelled if not acknowledged within this period. Set to 0 for default (5s).</param>
        public override void ExcuteCmd(IWendyCommand cmd, ICredentials credentials = null, uint timeout = 0)
        {
            // The IsDebugEnabled guard keeps the reflection call in GetCurrentMethod off the path
            // when debug logging is off.
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(cmd: {1}, credentials: {2}, timeout: {3})", MethodBase.GetCurrentMethod().Name, cmd, credentials, timeout);

            #region sanity-checks

            if (Socket == null)
            {
                if (Log.IsDebugEnabled) Log.DebugFormat("<{0}((Socket==null): {1})", MethodBase.GetCurrentMethod().Name, Socket == null);
                throw new IOException("Socket is null!");
            }

            #endregion

            if (Log.IsDebugEnabled) Log.DebugFormat("Send(cmd), cmd.ComdId: {0}", cmd.GetCmdId());
            var cmdHandle = Send(cmd);
            if (cmdHandle == null) throw new IOException("Socket is null!");
            if (Log.IsDebugEnabled) Log.DebugFormat("...after Send(cmd), cmdHandle.ComdId: {0}", cmdHandle.CmdId);

            // The timeout is split into 250 ms slices and rounded down, so 0 gives the 5000 ms
            // default (20 slices), 1100 gives 4 slices, and anything under 250 gives none, which
            // throws TimeoutException unless the command is already done.
            var timecnt = (int)(timeout == 0 ? 5000u : timeout) / 250;
            if (Log.IsDebugEnabled) Log.DebugFormat("timecnt: {0}", timecnt);
            while (!cmdHandle.Done && timecnt > 0)
            {
                // A slice is used up only when a full 250 ms passes without a pulse on the handle.
                // A pulse only makes the loop check Done again and costs no slice.
                lock (cmdHandle) { if (!Monitor.Wait(cmdHandle, 250)) timecnt--; }
            }
            if (Log.IsDebugEnabled) Log.DebugFormat("cmdId: {0}, Done: {1}, ErrCode: {2}, timecnt: {3}", cmdHandle.CmdId, cmdHandle.Done, cmdHandle.ErrCode, timecnt);
            // The handle is removed from pendingCmd on every outcome (success, device error or
            // timeout) before any exception is thrown.
            lock (pendingCmd)
            {
                if (Log.IsDebugEnabled) Log.DebugFormat("remove cmdHandle from pendingCmd: cmdId: {0}", cmdHandle.CmdId);
                pendingCmd.Remove(cmdHandle);
            }
            // A command with error code 0 returns normally. Reaching the else branch means the
            // slices ran out before Done was set.
            if (cmdHandle.Done)
            {
                if (cmdHandle.ErrCode != 0)
                {
                    // Error code 4 is the only code that also shows the lblUnauthorized notice on
                    // the GUI thread. The exception is still thrown afterwards.
                    if (cmdHandle.ErrCode == 4)
                    {
                        UiTaskHandler.DoInGUISync(() => _msgProvider.Value.ShowMsg(globalResourceDictionary.Value["lblUnauthorized"], ErrorLevelEnum.Info));
                    }

                    if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(EnhancedCommandErrorException: cmdHandle.ErrCode: {1})", MethodBase.GetCurrentMethod().Name, cmdHandle.ErrCode);
                    throw new EnhancedCommandErrorException(cmdHandle.ErrCode);
                }
            }
            else
            {
                if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(TimeoutException)", MethodBase.GetCurrentMethod().Name);
                throw new TimeoutException();
            }

            if (Log.IsDebugEnabled) Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Performs a timed wait until we have received
        /// an EnhancedCommandExecution-/EnhancedCommandStatus-Response (Done / Error) for the specified command (<paramref name="cmd"/>).
        /// If the response does not contain any data, null is returned. In addition our <paramref name="cmd"/> is updated via
        /// <see cref="IWendyCommandWithResponseData{T}.HandleResponsePayload"/>.
        /// <exception cref="EnhancedCommandErrorException">Exception arise if the command is not executed successfully.</exception>
        /// </summary>
        /// <typeparam name="T">The type of data to be expected as response of the command.</typeparam>
        /// <param name="cmd">a command object</param>
        /// <param name="credentials">Optional login credentials</param>
        /// <param name="timeout">Timeout in [ms]. Cmd is cancelled if not acknowledged within this period. Set to 0 for default (5s).</param>
        /// <returns>Response data that was received with the command execution. Can be null if cmd.HandleResponsePayload returned null.</returns>
        public override T ExcuteCmd<T>(IWendyCommandWithResponseData<T> cmd, ICredentials credentials = null, uint timeout = 0)
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(cmd: {1}, credentials: {2}, timeout: {3})", MethodBase.GetCurrentMethod().Name, cmd, credentials, timeout);

            #region sanity-checks

            // As in the method without response data, a missing socket throws IOException here
            // and the command is never sent.
            if (Socket == null)
            {
                if (Log.IsDebugEnabled) Log.DebugFormat("<{0}((Socket==null): {1})", MethodBase.GetCurrentMethod().Name, Socket == null);
                throw new IOException("Socket is null!");
            }

            #endregion

            if (Log.IsDebugEnabled) Log.DebugFormat("Send(cmd), cmd.ComdId: {0}", cmd.GetCmdId());
            var cmdHandle = Send(cmd);
            if (cmdHandle == null) throw new IOException("Socket is null!");
            if (Log.IsDebugEnabled) Log.DebugFormat("...after Send(cmd), cmdHandle.ComdId: {0}", cmdHandle.CmdId);

            // This uses the same 250 ms slicing and 5000 ms default as the method without response
            // data.
            var timecnt = (int)(timeout != 0 ? timeout : 5000u) / 250;
            if (Log.IsDebugEnabled) Log.DebugFormat("timecnt: {0}", timecnt);
            while (!cmdHandle.Done && timecnt > 0)
            {
                // As in the method without response data, only a 250 ms wait with no pulse uses up
                // a slice.
                lock (cmdHandle) { if (!Monitor.Wait(cmdHandle, 250)) timecnt--; }
            }
            if (Log.IsDebugEnabled) Log.DebugFormat("cmdId: {0}, Done: {1}, ErrCode: {2}, timecnt: {3}", cmdHandle.CmdId, cmdHandle.Done, cmdHandle.ErrCode, timecnt);
            lock (pendingCmd)
            {
                if (Log.IsDebugEnabled) Log.DebugFormat("remove cmdHandle from pendingCmd: cmdId: {0}", cmdHandle.CmdId);
                pendingCmd.Remove(cmdHandle);
            }
            if (cmdHandle.Done)
            {
                if (cmdHandle.ErrCode != 0)
                {
                    if (cmdHandle.ErrCode == 4)
                    {
                        UiTaskHandler.DoInGUISync(() => _msgProvider.Value.ShowMsg(globalResourceDictionary.Value["lblUnauthorized"], ErrorLevelEnum.Info));
                    }

                    if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(EnhancedCommandErrorException: cmdHandle.ErrCode: {1})", MethodBase.GetCurrentMethod().Name, cmdHandle.ErrCode);
                    throw new EnhancedCommandErrorException(cmdHandle.ErrCode);
                }
                if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(cmd.HandleResponsePayload(PayloadBytes: {1}))", MethodBase.GetCurrentMethod().Name, cmdHandle.PayloadBytes.Count());
                // The result is whatever HandleResponsePayload makes of the payload, so it may be
                // null.
                return cmd.HandleResponsePayload(cmdHandle.PayloadBytes);
            }
            // Control only gets here when the command never completed.
            if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(TimeoutException)", MethodBase.GetCurrentMethod().Name);
            throw new TimeoutException();
        }

        #endregion
    }
}
