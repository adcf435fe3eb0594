/*
 * Per-card endpoint over a shared com interface. Outgoing packets are queued on that interface,
 * addressed to this card. Incoming packets that the interface routes here are passed to the
 * handlers registered for their protocol id. Before those handlers run, echo replies on the ping
 * protocol also raise PingResponse, or TooManyConnectionsEvent when the reply carries the reject
 * code. User, connection quality and authentication calls go straight through to the com
 * interface, and GetSharedData hands out one lazily created object per type that every user of
 * this socket shares.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.DeviceFunctions;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AtgCommonModule.AtgComInterface
{
    public class AtgSocket : IAtgSocket
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly AtgComInterface _comInterface;

        /// <summary>
        /// Handlers are kept as (protocol id, action) pairs. One action may be registered under
        /// several ids, and a pair added twice is called twice. The list is guarded by locking on
        /// the list itself.
        /// </summary>
        private readonly List<Tuple<ushort, Action<byte[]>>> packetHandlers = new List<Tuple<ushort, Action<byte[]>>>();

        /// <summary>
        /// Holds one instance per requested type, created on first request and guarded by locking
        /// on the dictionary.
        /// </summary>
        private readonly Dictionary<Type, object> sharedData = new Dictionary<Type, object>();

        public AtgSocket(AtgComInterface comInterface, ushort addr)
        {
            _comInterface = comInterface;
            DestinationAddr = addr;
        }

        // address of the card: 8bit rack no + 8bit slot no
        public ushort DestinationAddr { get; }

        public ushort ConnectedAddr => DestinationAddr;

        public event EventHandler<Exception> ConnectionLost;

        public event EventHandler WaitDisconnect;

        public event EventHandler PingResponse;

        public event EventHandler TooManyConnectionsEvent;

        public event EventHandler CurrentUserChanged
        {
            add { _comInterface.CurrentUserChanged += value; }
            remove { _comInterface.CurrentUserChanged -= value; }
        }

        public IUserInfo CurrentUser => _comInterface.CurrentUser;

        public ConnectionQualityEnum ConnectionQuality => _comInterface.PhysicalLayer.ConnectionQuality;

        public void AddPacketHandler(ushort protocolId, Action<byte[]> packetHandler)
        {
            lock (packetHandlers)
            {
                packetHandlers.Add(Tuple.Create(protocolId, packetHandler));
            }
        }

        public void RemovePacketHandler(Action<byte[]> packetHandler)
        {
            lock (packetHandlers)
            {
                // Removes every registration of this delegate, under any protocol id.
                packetHandlers.RemoveAll(h => h.Item2 == packetHandler);
            }
        }

        public void SendPacket(ushort protocolId, byte[] packet)
        {
            _comInterface.Enqueue(new TransportLayerPackage
            {
                SourceAddress = 0,
                DestinationAddress = DestinationAddr,
                ProtocolId = protocolId,
                Payload = packet
            });
        }

        // Echo command of the command message protocol: request type 0 code 0, answered with code 1
        public void Ping()
        {
            SendPacket((ushort)ProtocolIds.CmdProtocolPing, new byte[2]);
        }

        public AuthenticationAttemptResult ForceAuthentication(ICredentials credentials = null)
        {
            return _comInterface.ForceAuthentication(credentials);
        }

        public T GetSharedData<T>() where T : class, new()
        {
            lock (sharedData)
            {
                if (!sharedData.TryGetValue(typeof(T), out object data))
                {
                    data = new T();
                    sharedData[typeof(T)] = data;
                }
                return (T)data;
            }
        }

        // Called by the dispatcher thread of the com interface for every packet from this card.
        public void EnqueueRxPacket(ushort protocolId, byte[] payload)
        {
            // Echo answers carry code 1 in byte 1, and byte 0 tells an accepted echo (0) from a
            // rejection for too many connections (2). Other values raise no event, and the packet
            // still goes to the ping handlers below.
            if (protocolId == (ushort)ProtocolIds.CmdProtocolPing && payload.Length >= 2 && payload[1] == 1)
            {
                if (payload[0] == 0)
                {
                    PingResponse?.Invoke(this, EventArgs.Empty);
                }
                else if (payload[0] == 2)
                {
                    log.Warn("Connection rejected by device: Too many connections");
                    TooManyConnectionsEvent?.Invoke(this, EventArgs.Empty);
                }
            }

            List<Action<byte[]>> handlers;
            // Handlers are copied under the lock and called outside it, so a handler can add or
            // remove handlers without deadlocking or disturbing the enumeration.
            lock (packetHandlers)
            {
                handlers = packetHandlers.Where(h => h.Item1 == protocolId).Select(h => h.Item2).ToList();
            }
            foreach (var handler in handlers)
            {
                handler(payload);
            }
        }

        public void RaiseConnectionLost(Exception ex)
        {
            ConnectionLost?.Invoke(this, ex);
        }

        public void RaiseWaitDisconnect()
        {
            WaitDisconnect?.Invoke(this, EventArgs.Empty);
        }
    }
}
