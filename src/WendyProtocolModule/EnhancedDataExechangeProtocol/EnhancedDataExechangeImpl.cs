/*
 * Implements a request/response client for the enhanced data exchange packet type over an
 * IAtgSocket. Every command gets a process-wide sequence number, is added to pendingCmd, and is
 * sent as header plus payload. Incoming packets are matched back by command id and sequence
 * number, handed to the command, and any thread waiting on it is woken. A 500 ms timer expires
 * commands pending for 5000 ms or more, and a lost connection fails all of them. Synchronous
 * methods block and turn error codes into exceptions, retrying after re-authentication; the Async
 * variants attach a callback and return once the command is sent.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
	/// <summary>
	/// NonShared makes MEF create a fresh instance for each import, so every consumer gets its own
	/// pending list, timer and socket binding.
	/// </summary>
	[Export(typeof(IEnhancedDataExechange))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class EnhancedDataExechangeImpl : IEnhancedDataExechange
	{
		#region Private Fields

		/// <summary>
		/// Milliseconds a command may stay pending before the timer expires it. It also sets the
		/// wait budget in SendAndWaitForDone: 5000 / 250 = 20 timed-out waits.
		/// </summary>
		private const int DATA_EXCHANGE_TIMEOUT = 5000;
		private static readonly ILog log = LogManager.GetLogger(typeof(EnhancedDataExechangeImpl));
		private static readonly ILog logBson = LogManager.GetLogger("BSonLogger");

		/// <summary>
		/// Static, so sequence numbers are unique across all instances in the process, not just
		/// within one.
		/// </summary>
		private static readonly object _seqNoCounterMutex = new object();
		private static UInt16 _seqNoCounter = 0;
		/// <summary>
		/// Returns the current value and then increments it under the lock, so the first call
		/// yields 0. In an unchecked build the counter wraps from 65535 back to 0.
		/// </summary>
		public static UInt16 GetNextSeqNo()
		{
			lock (_seqNoCounterMutex)
			{
				return _seqNoCounter++;
			}
		}

		/// <summary>
		/// Backing field for Socket. Reads through the property take socketMutex; the log
		/// statements read this field directly.
		/// </summary>
		private IAtgSocket socket;
		/// <summary>
		/// Commands sent and still waiting for a response, locked on the list itself. Whichever of
		/// response, timeout, connection loss or send failure removes a command first decides how
		/// that command is finished.
		/// </summary>
		private readonly List<AbstractDataExchangeCmd> pendingCmd = new List<AbstractDataExchangeCmd>();
		private readonly object socketMutex = new object();
		private System.Timers.Timer timeouttimer;

		#endregion Private Fields

		#region Constructors

		public EnhancedDataExechangeImpl()
		{
			// Checks for expired commands every 500 ms from construction until CleanUp disposes
			// the timer.
			timeouttimer = new System.Timers.Timer(500);
			timeouttimer.Elapsed += Timeouttimer_Elapsed;
			timeouttimer.Start();
		}

		~EnhancedDataExechangeImpl()
		{
			// Setting Socket to null in CleanUp also unhooks the packet and connection-lost
			// handlers.
			CleanUp();
		}

		/// <summary>
		/// Detaches from the socket first so no further packets arrive, then stops the timer. A
		/// second call skips the timer block because the field is already null.
		/// </summary>
		public void CleanUp()
		{
			Socket = null;

			if (timeouttimer != null)
			{
				lock (timeouttimer)
				{
					timeouttimer.Elapsed -= Timeouttimer_Elapsed;
					timeouttimer.Dispose();
					timeouttimer = null;
				}
			}
		}

		private void Timeouttimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// If this event handler is not complete before the timer interval is elapsed then we will loose a event,
			// therefore we disable the timer while we are processing the event.
			timeouttimer.Stop();

			List<AbstractDataExchangeCmd> timedout = new List<AbstractDataExchangeCmd>();
			// Waits at most 400 ms, below the 500 ms interval. If the list stays busy, this tick
			// checks nothing and the expiry is left to a later tick.
			if (Monitor.TryEnter(pendingCmd, 400))
			{
				try
				{
					// Iterates a copy so that expired commands can be removed from pendingCmd
					// inside the loop.
					foreach (AbstractDataExchangeCmd cmd in pendingCmd.ToList())
					{
						// Example: a command sent at time t is expired by the first tick at or
						// after t + 5000 ms. Because ticks are about 500 ms apart and the timer is
						// stopped while the handler runs, real expiry comes somewhat later than
						// 5000 ms.
						if (DateTime.Now.Subtract(cmd.SendTime).TotalMilliseconds >= DATA_EXCHANGE_TIMEOUT)
						{
							pendingCmd.Remove(cmd);
							timedout.Add(cmd);
							if (log.IsWarnEnabled) log.WarnFormat("Cmd TimeOut (CmdId: 0x{0:X4} SeqNo: 0x{1:X4}) To ScrAddr: 0x{2:X4}", cmd.CmdId, cmd.SeqNo, socket == null ? 0xffff : socket.ConnectedAddr);
						}
					}
				}
				catch (Exception ex)
				{
					if (log.IsErrorEnabled) log.Error("This should not happen", ex);
				}
				finally
				{
					Monitor.Exit(pendingCmd);
				}
			}

			// We do the timed out callback outside the lock, to avoid deadlock situations, and give
			// the ui a chance to remove observers before we do the callbacks.
			try
			{
				foreach (AbstractDataExchangeCmd timedoutCmd in timedout)
				{
					timedoutCmd.TimedOut();
				}
			}
			catch (Exception ex)
			{
				if (log.IsErrorEnabled) log.Error("Error during cmd timeout callback", ex);
			}

			// CleanUp may have nulled the field while this handler ran, in which case the timer is
			// not restarted.
			if (timeouttimer != null)
				timeouttimer.Start();
		}

		#endregion Constructors

		#region Socket notification event handlers

		/// <summary>
		/// The setter unhooks the old socket and hooks the new one under socketMutex, so only the
		/// current socket delivers packets of this data type to Socket_PacketReceived. Assigning
		/// null only detaches; pending commands are left alone.
		/// </summary>
		public IAtgSocket Socket
		{
			get { lock (socketMutex) return socket; }
			set
			{
				lock (socketMutex)
				{
					if (socket != null)
					{
						socket.RemovePacketHandler(Socket_PacketReceived);
						socket.ConnectionLost -= Socket_ConnectionLost;
					}

					socket = value;

					if (socket != null)
					{
						socket.AddPacketHandler((UInt16)DataType.EnhancedDataExechange, Socket_PacketReceived);
						socket.ConnectionLost += Socket_ConnectionLost;
					}
				}
			}
		}

		/// <summary>
		/// Detaches, then completes every pending command with error code UInt32.MaxValue and no
		/// payload, while still holding pendingCmd. Nothing is pulsed here, so a SendAndWaitForDone
		/// caller sees Done only when its current 250 ms wait runs out.
		/// </summary>
		private void Socket_ConnectionLost(object sender, Exception e)
		{
			Socket = null;

			lock (pendingCmd)
			{
				foreach (AbstractDataExchangeCmd cmd in pendingCmd.ToList())
				{
					cmd.HandleResponse(UInt32.MaxValue, null);
				}

				pendingCmd.Clear();
			}
		}

		/// <summary>
		/// Packet layout: bytes 0-1 command id, 2-3 sequence number, 4-7 error code, the rest
		/// payload, read in machine byte order by BitConverter. At least 8 bytes are assumed; for
		/// example, a 12-byte packet gives a 4-byte payload.
		/// </summary>
		private void Socket_PacketReceived(byte[] packet)
		{
			if (packet == null)
				return;

			// Decode the basic data structure common to all exchange messages
			UInt16 cmdId = BitConverter.ToUInt16(packet, 0);
			UInt16 seqNo = BitConverter.ToUInt16(packet, 2);
			UInt32 errCode = BitConverter.ToUInt32(packet, 4);

			// Set inside the lock and acted on after it, so the synchronous GUI call never runs
			// while pendingCmd is held.
			bool showValidationMsg = false;
			lock (pendingCmd)
			{
				bool found = false;
				foreach (AbstractDataExchangeCmd cmd in pendingCmd.ToList())
				{
					found = false;

					// Both ids must match. Because sequence numbers are global, two pending
					// commands share both only after the counter wraps.
					if (cmd.CmdId == cmdId && cmd.SeqNo == seqNo)
					{
						byte[] payload = new byte[packet.Length - 8];
						Array.Copy(packet, 8, payload, 0, payload.Length);

						if (log.IsDebugEnabled) log.DebugFormat("Receiving Response for Cmd (CmdId: 0x{0:X4} SeqNo: 0x{1:X4} ErrCode: 0x{2:X4}) from ScrAddr: 0x{3:X4}", cmd.CmdId, cmd.SeqNo, errCode, socket == null ? 0xffff : socket.ConnectedAddr);

						try
						{
							cmd.HandleResponse(errCode, payload);
							found = true;
						}
						catch (BlockValidationFailedException ex)
						{
							log.Error($"Input validation failed (CmdId: 0x{cmd.CmdId:X4} SeqNo: 0x{cmd.SeqNo:X4} ErrCode: 0x{errCode:X4} ScrAddr: 0x{(socket == null ? 0xffff : socket.ConnectedAddr):X4})", ex);
							// The message is shown on the GUI thread after pendingCmd has been
							// released.
							showValidationMsg = true;
						}
						catch (Exception ex)
						{
							log.Error($"Error while handling response (CmdId: 0x{cmd.CmdId:X4} SeqNo: 0x{cmd.SeqNo:X4} ErrCode: 0x{errCode:X4}) from ScrAddr: 0x{(socket == null ? 0xffff : socket.ConnectedAddr):X4}", ex);
						}

						// Runs whether HandleResponse succeeded or threw, so a failing response is
						// still removed rather than left for the timeout. PulseAll wakes a
						// SendAndWaitForDone caller blocked in Monitor.Wait on the same object.
						pendingCmd.Remove(cmd);
						lock (cmd)
						{
							Monitor.PulseAll(cmd);
						}
						// found stays false only when HandleResponse threw, so this line is
						// written for those responses. A packet matching no pending command is not
						// logged at all.
						if (!found)
						{
							if (log.IsInfoEnabled) log.InfoFormat("Receiving Unexpected response for Cmd (CmdId: 0x{0:X4} SeqNo: 0x{1:X4} ErrCode: 0x{2:X4})  from ScrAddr: 0x{3:X4}", cmdId, seqNo, errCode, socket == null ? 0xffff : socket.ConnectedAddr);
						}
					}
				}
			}

			if (showValidationMsg)
			{
				// Runs the message on the GUI thread and blocks this receive thread until it has
				// been shown.
				UiTaskHandler.DoInGUISync(() =>
				{
					_msgProvider.Value.ShowMsg(globalResourceDictionary.Value["lblBlockValidationFailed"] as string, ErrorLevelEnum.Error);
				});
			}
		}
		#endregion

		#region Send routines

		/// <summary>
		/// Adds the command to the list before sending, so even a very fast response can find it.
		/// With no socket, the command is completed at once with UInt32.MaxValue and is never
		/// registered.
		/// </summary>
		protected void Send(AbstractDataExchangeCmd cmd)
		{
			if (Socket != null)
			{
				// Register the command object, so we can wait for a response.
				lock (pendingCmd)
				{
					pendingCmd.Add(cmd);
				}

				try
				{
					cmd.SendTime = DateTime.Now;

					byte[] header = cmd.GetCmdHeader();
					byte[] payload = cmd.GetCommandPayload();

					byte[] msg = new byte[header.Length + payload.Length];
					Array.Copy(header, 0, msg, 0, header.Length);
					Array.Copy(payload, 0, msg, header.Length, payload.Length);

					// Only Fi_SetBlock sends are logged to the BSon logger, with header, payload
					// and total sizes.
					if (cmd.CmdId == (UInt16)ExchangeCmd.Fi_SetBlock)
					{
						logBson.InfoFormat("Send Cmd (CmdId: 0x{0:X4} SeqNo: 0x{1:X4}) to DstAddr: 0x{2:X4}, header: {3} + payload: {4} = packet: {5} bytes", cmd.CmdId, cmd.SeqNo, socket == null ? 0xffff : socket.ConnectedAddr, header.Length, payload.Length, msg.Length);
					}
					Socket.SendPacket((UInt16)DataType.EnhancedDataExechange, msg);
				}
				catch
				{
					bool notifyDone = false;
					lock (pendingCmd)
					{
						// A response, timeout or connection loss may already have removed the
						// command. Only the path that removes it here reports the failure, so
						// HandleResponse is not called a second time from this catch.
						if (pendingCmd.Contains(cmd))
						{
							pendingCmd.Remove(cmd);
							notifyDone = true;
						}
					}

					// When this exception occur, no event happened, we have to call HandleResponse() to move forward as well.
					if (notifyDone)
					{
						cmd.HandleResponse(UInt32.MaxValue, null);
					}
				}
			}
			else
			{
				// When this exception occur, no event happened, we have to call HandleResponse() to move forward as well.
				cmd.HandleResponse(UInt32.MaxValue, null);
			}
		}

		/// <summary>
		/// Returns True if success
		/// Returns False if response not received in 5s
		/// </summary>
		protected bool SendAndWaitForDone(AbstractDataExchangeCmd cmd)
		{
			if (Socket == null)
				throw new NotConnectedException("Socket obj is null");

			Send(cmd);

			// 5000 / 250 = 20 waits. Only waits that time out use up the budget; a pulse that
			// leaves Done false just loops. A false result means no completion was seen within
			// about 5 s.
			int time = DATA_EXCHANGE_TIMEOUT / 250;
			while (!cmd.Done && time > 0)
			{
				lock (cmd)
				{
					if (!Monitor.Wait(cmd, 250))
						time--;
				}
			}
			return cmd.Done;
		}

		/// <summary>
		/// Waits for completion, then maps the outcome. On Unauthorized it forces
		/// re-authentication, clears Done and resends the same command with the same sequence
		/// number, repeating while the device keeps answering Unauthorized and the user does not
		/// abort. Any other non-Ok code becomes an EnhancedDataExchangeException; no completion
		/// becomes a TimeoutException.
		/// </summary>
		protected virtual void SendAndProcessResponse(AbstractDataExchangeCmd cmd)
		{
			if (SendAndWaitForDone(cmd))
			{
				// handle re-authentication
				if (cmd.ErrorCode == (UInt32)ExchangeErrCode.Unauthorized)
				{
					if (Socket.ForceAuthentication() == AuthenticationAttemptResult.Aborted)
						throw new AbortByUserException();
					cmd.ResetDone();
					SendAndProcessResponse(cmd);
					return;
				}
				else if (cmd.ErrorCode != (UInt32)ExchangeErrCode.Ok)
					throw new EnhancedDataExchangeException(cmd.ErrorCode, "", cmd.ErrorException);
			}
			else
			{
				if (log.IsDebugEnabled) log.DebugFormat("<{0}(TimeoutException)", MethodBase.GetCurrentMethod().Name);
				throw new TimeoutException();
			}
		}

		/// <summary>
		/// Same flow as the non-generic overload, but returns cmd.Result when the code is Ok.
		/// </summary>
		protected virtual T SendAndProcessResponse<T>(AbstractDataExchangeCmdWithResult<T> cmd)
		{
			if (SendAndWaitForDone(cmd))
			{
				// handle re-authentication
				if (cmd.ErrorCode == (UInt32)ExchangeErrCode.Unauthorized)
				{
					if (Socket.ForceAuthentication() == AuthenticationAttemptResult.Aborted)
						throw new AbortByUserException();
					cmd.ResetDone();
					return SendAndProcessResponse(cmd);
				}
				else if (cmd.ErrorCode != (UInt32)ExchangeErrCode.Ok)
					throw new EnhancedDataExchangeException(cmd.ErrorCode, "", cmd.ErrorException);
				else
					return cmd.Result;
			}
			else
			{
				if (log.IsDebugEnabled) log.DebugFormat("<{0}(TimeoutException)", MethodBase.GetCurrentMethod().Name);
				throw new TimeoutException();
			}
		}

		public T GetBlock<T>(BlockAddress<T> blockAddress) where T : AbstractBlock
		{
			// Throws InvalidCastException if the device returns a block of a different type than
			// T.
			return (T)GetBlock((BlockAddress)blockAddress);
		}

		public AbstractBlock GetBlock(BlockAddress blockAddress)
		{
			GetBlockCmd getBlockCmd = new GetBlockCmd(blockAddress.Component, blockAddress.Index, GetNextSeqNo());
			return SendAndProcessResponse(getBlockCmd);
		}

		public AbstractBlock GetBlock(byte componentID, byte index)
		{
			GetBlockCmd getBlockCmd = new GetBlockCmd(componentID, index, GetNextSeqNo());
			return SendAndProcessResponse(getBlockCmd);
		}

		public void SetBlock(AbstractBlock block)
		{
			SetBlockCmd setBlockCmd = new SetBlockCmd(block, GetNextSeqNo());
			SendAndProcessResponse(setBlockCmd);
		}

		public AtgContainer GetContainer(UInt16 containerID)
		{
			GetContainerCmd getContainerCmd = new GetContainerCmd(containerID, GetNextSeqNo());
			return SendAndProcessResponse(getContainerCmd);
		}

		public void SetContainer(AtgContainer container)
		{
			SetContainerCmd setContainerCmd = new SetContainerCmd(container, GetNextSeqNo());
			SendAndProcessResponse(setContainerCmd);
		}

		public void RegisterBlockUpdate(byte componentID, byte index)
		{
			if (Socket == null)
				throw new NotConnectedException("Socket obj is null");

			// Records this instance in the socket's shared data before asking the device. The
			// record stays even if the command then fails.
			Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().RegisterBlock(componentID, index, this);

			RegisterBlockUpdateCmd cmd = new RegisterBlockUpdateCmd(componentID, index, GetNextSeqNo());
			SendAndProcessResponse(cmd);
		}

		public void UnRegisterBlockUpdate(byte componentID, byte index)
		{
			if (Socket == null)
				throw new NotConnectedException("Socket obj is null");

			// The device is told only when UnregisterBlock returns true; otherwise the local
			// record is updated and nothing is sent.
			if (Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().UnregisterBlock(componentID, index, this))
			{
				UnRegisterBlockUpdateCmd cmd = new UnRegisterBlockUpdateCmd(componentID, index, GetNextSeqNo());
				SendAndProcessResponse(cmd);
			}
		}

		public void RegisterContainerUpdate(UInt16 containerID)
		{
			if (Socket == null)
				throw new NotConnectedException("Socket obj is null");

			Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().RegisterContainer(containerID, this);

			RegisterContainerUpdateCmd setContainerCmd = new RegisterContainerUpdateCmd(containerID, GetNextSeqNo());
			SendAndProcessResponse(setContainerCmd);
		}

		public void UnRegisterContainerUpdate(UInt16 containerID)
		{
			if (Socket == null)
				throw new NotConnectedException("Socket obj is null");

			if (Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().UnregisterContainer(containerID, this))
			{
				UnRegisterContainerUpdateCmd setContainerCmd = new UnRegisterContainerUpdateCmd(containerID, GetNextSeqNo());
				SendAndProcessResponse(setContainerCmd);
			}
		}

		public void RegisterEvents(EventTypes type)
		{
			if (Socket == null)
				throw new NotConnectedException("Socket obj is null");

			// Built before the shared registration; the command is not sent until after that
			// registration.
			RegisterNotificationCmd cmd = new RegisterNotificationCmd(GetNextSeqNo(), (UInt16)type);
			Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().RegisterEvents(type, this);
			SendAndProcessResponse(cmd);
		}

		public void UnRegisterEvents(EventTypes type)
		{
			if (Socket == null)
				throw new NotConnectedException("Socket obj is null");

			// As with blocks, the device command is sent only when the shared data returns true.
			if (Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().UnregisterEvents(type, this))
			{
				UnRegisterNotificationCmd cmd = new UnRegisterNotificationCmd(GetNextSeqNo(), (UInt16)type);
				SendAndProcessResponse(cmd);
			}
		}

		public ListFilesResult ListFiles(UInt16 pageNo, string path)
		{
			ListFilesCmd listFilesCmd = new ListFilesCmd(pageNo, path, GetNextSeqNo());
			return SendAndProcessResponse(listFilesCmd);
		}

		public FileDataResult GetFileData(string fileName, UInt32 position, UInt32 size)
		{
			GetFileDataCmd getFileDataCmd = new GetFileDataCmd(fileName, position, size, GetNextSeqNo());
			return SendAndProcessResponse(getFileDataCmd);
		}

		public void Delete(string path)
		{
			DeleteCmd deleteCmd = new DeleteCmd(path, GetNextSeqNo());
			SendAndProcessResponse(deleteCmd);
		}

		public CardBaseInfo GetCardInfo()
		{
			GetCardInfoCmd getCardInfoCmd = new GetCardInfoCmd(GetNextSeqNo());
			return SendAndProcessResponse(getCardInfoCmd);
		}
		#endregion Send routines

		#region Async Send routines

		/// <summary>
		/// There is no socket check here: with no socket, Send completes the command with
		/// UInt32.MaxValue instead.
		/// </summary>
		public void GetBlockAsync(byte componentID, byte index, Action<Exception, AbstractBlock> callback)
		{
			GetBlockCmd getBlockCmd = new GetBlockCmd(componentID, index, GetNextSeqNo());
			getBlockCmd.Callback = callback;
			Send(getBlockCmd);
		}

		public void SetBlockAsync(AbstractBlock block, Action<Exception> callback)
		{
			SetBlockCmd setBlockCmd = new SetBlockCmd(block, GetNextSeqNo());
			setBlockCmd.Callback = callback;
			Send(setBlockCmd);
		}

		public void GetContainerAsync(UInt16 containerID, Action<Exception, AtgContainer> callback)
		{
			GetContainerCmd getContainerCmd = new GetContainerCmd(containerID, GetNextSeqNo());
			getContainerCmd.Callback = callback;
			Send(getContainerCmd);
		}

		public void SetContainerAsync(AtgContainer container, Action<Exception> callback)
		{
			SetContainerCmd setContainerCmd = new SetContainerCmd(container, GetNextSeqNo());
			setContainerCmd.Callback = callback;
			Send(setContainerCmd);
		}

		public void RegisterBlockUpdateAsync(byte componentID, byte index, Action<Exception> callback)
		{
			// Without a socket, the callback runs at once on the caller's thread with a
			// NotConnectedException, and nothing is recorded.
			if (Socket == null)
			{
				callback(new NotConnectedException("Socket obj is null"));
				return;
			}

			Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().RegisterBlock(componentID, index, this);

			RegisterBlockUpdateCmd cmd = new RegisterBlockUpdateCmd(componentID, index, GetNextSeqNo());
			cmd.Callback = callback;
			Send(cmd);
		}

		public void UnRegisterBlockUpdateAsync(byte componentID, byte index, Action<Exception> callback)
		{
			if (Socket == null)
			{
				callback(new NotConnectedException("Socket obj is null"));
				return;
			}

			if (Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().UnregisterBlock(componentID, index, this))
			{
				UnRegisterBlockUpdateCmd cmd = new UnRegisterBlockUpdateCmd(componentID, index, GetNextSeqNo());
				cmd.Callback = callback;
				Send(cmd);
			}
			else
			{
				// No device message is needed, so the callback reports success synchronously on
				// the caller's thread.
				callback(null);
			}
		}

		public void RegisterContainerUpdateAsync(UInt16 containerID, Action<Exception> callback)
		{
			if (Socket == null)
			{
				callback(new NotConnectedException("Socket obj is null"));
				return;
			}

			Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().RegisterContainer(containerID, this);

			RegisterContainerUpdateCmd cmd = new RegisterContainerUpdateCmd(containerID, GetNextSeqNo());
			cmd.Callback = callback;
			Send(cmd);
		}

		public void UnRegisterContainerUpdateAsync(UInt16 containerID, Action<Exception> callback)
		{
			if (Socket == null)
			{
				callback(new NotConnectedException("Socket obj is null"));
				return;
			}

			if (Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().UnregisterContainer(containerID, this))
			{
				UnRegisterContainerUpdateCmd cmd = new UnRegisterContainerUpdateCmd(containerID, GetNextSeqNo());
				cmd.Callback = callback;
				Send(cmd);
			}
			else
			{
				callback(null);
			}
		}

		public void RegisterEventsAsync(EventTypes type, Action<EventTypes, Exception> callback)
		{
			if (Socket == null)
			{
				callback(type, new NotConnectedException("Socket obj is null"));
				return;
			}

			Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().RegisterEvents(type, this);

			RegisterNotificationCmd cmd = new RegisterNotificationCmd(GetNextSeqNo(), (UInt16)type);
			// Wraps the single-argument command callback so the caller also receives the event
			// type it asked for.
			cmd.Callback = ex =>
			{
				callback(type, ex);
			};
			Send(cmd);
		}

		public void UnRegisterEventsAsync(EventTypes type, Action<EventTypes, Exception> callback)
		{
			if (Socket == null)
			{
				callback(type, new NotConnectedException("Socket obj is null"));
				return;
			}

			if (Socket.GetSharedData<SharedDataForEnhancedDataExechangeImpl>().UnregisterEvents(type, this))
			{
				UnRegisterNotificationCmd cmd = new UnRegisterNotificationCmd(GetNextSeqNo(), (UInt16)type);
				cmd.Callback = ex =>
				{
					callback(type, ex);
				};
				Send(cmd);
			}
			else
			{
				// Reports success without contacting the device, synchronously, with the same
				// event type.
				callback(type, null);
			}
		}

		public void ListFilesAsync(UInt16 pageNo, string path, Action<Exception, ListFilesResult> callback)
		{
			ListFilesCmd listFilesCmd = new ListFilesCmd(pageNo, path, GetNextSeqNo());
			listFilesCmd.Callback = callback;
			Send(listFilesCmd);
		}

		public void GetFileDataAsync(string fileName, UInt32 position, UInt32 size, Action<Exception, FileDataResult> callback)
		{
			GetFileDataCmd getFileDataCmd = new GetFileDataCmd(fileName, position, size, GetNextSeqNo());
			getFileDataCmd.Callback = callback;
			Send(getFileDataCmd);
		}

		public void DeleteAsync(string path, Action<Exception> callback)
		{
			DeleteCmd deleteCmd = new DeleteCmd(path, GetNextSeqNo());
			deleteCmd.Callback = callback;
			Send(deleteCmd);
		}

		public void GetCardInfoAsync(Action<Exception, CardBaseInfo> callback)
		{
			GetCardInfoCmd getCardInfoCmd = new GetCardInfoCmd(GetNextSeqNo());
			getCardInfoCmd.Callback = callback;
			Send(getCardInfoCmd);
		}
		#endregion Async Send routines

		#region Properties
		/// <summary>
		/// Resolved through the service locator on first use, which here means the first block
		/// validation failure.
		/// </summary>
		protected readonly Lazy<IMsgProvider> _msgProvider =
			new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());

		/// <summary>
		/// Also resolved lazily, when the validation message text is first needed.
		/// </summary>
		protected readonly Lazy<ResourceDictionary> globalResourceDictionary =
			new Lazy<ResourceDictionary>(() => ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SharedDictionaries_Gobal"));
		#endregion Properties
	}
}
