// Stand-in for .NET Remoting (System.Runtime.Remoting of the .NET Framework; not part of .NET 10, and no
// served package does its work): the calls the remoting module (RemotingModule) makes. No transport runs: a second
// server channel is refused, and a registered well-known service type is kept under its URI. Leases are
// plain values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Runtime.Remoting
{
    public enum WellKnownObjectMode
    {
        Singleton = 1
    }

    public static class RemotingConfiguration
    {
        private static readonly Dictionary<string, Type> Services = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterWellKnownServiceType(Type type, string objectUri, WellKnownObjectMode mode)
        {
            lock (Services)
            {
                Services[objectUri] = type;
            }
        }
    }
}

namespace System.Runtime.Remoting.Channels
{
    public interface IChannel
    {
        string ChannelName { get; }
    }

    public interface IServerChannelSinkProvider
    {
    }

    public static class ChannelServices
    {
        private static readonly List<IChannel> Channels = new List<IChannel>();

        /// <summary>
        /// A second channel of the same name (a second server on the port) is refused, as by the
        /// Framework.
        /// </summary>
        public static void RegisterChannel(IChannel chnl, bool ensureSecurity)
        {
            lock (Channels)
            {
                if (Channels.Any(x => x.ChannelName == chnl.ChannelName))
                {
                    throw new InvalidOperationException("The channel '" + chnl.ChannelName + "' is already registered.");
                }
                Channels.Add(chnl);
            }
        }
    }
}

namespace System.Runtime.Remoting.Channels.Tcp
{
    public class TcpServerChannel : IChannel
    {
        public TcpServerChannel(int port)
        {
        }

        public TcpServerChannel(System.Collections.IDictionary properties, IServerChannelSinkProvider sinkProvider)
        {
        }

        public string ChannelName => "tcp";
    }
}

namespace System.Runtime.Remoting.Lifetime
{
    public enum LeaseState
    {
        Null = 0,
        Initial = 1
    }

    public interface ILease
    {
        LeaseState CurrentState { get; }

        TimeSpan InitialLeaseTime { get; set; }

        TimeSpan SponsorshipTimeout { get; set; }

        TimeSpan RenewOnCallTime { get; set; }
    }
}
