// Stand-in for .NET Remoting (System.Runtime.Remoting of the .NET Framework; not part of .NET 10, and no
// served package does its work): the calls the remoting module (054) makes. No transport runs: a server
// channel holds its port, a registered well-known service type is kept under its URI, and a client in the
// same process reaches it by the URL tcp://<host>:<port>/<uri> through RemotingServices.Connect, which
// hands out the one instance of a singleton (made on the first connect) directly. Leases are plain values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace System.Runtime.Remoting
{
    public class RemotingException : SystemException
    {
        public RemotingException(string message) : base(message)
        {
        }
    }

    public enum WellKnownObjectMode
    {
        Singleton = 1
    }

    public static class RemotingConfiguration
    {
        private class WellKnownService
        {
            public Type Type;
            public object Instance;
        }

        private static readonly Dictionary<string, WellKnownService> Services = new Dictionary<string, WellKnownService>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterWellKnownServiceType(Type type, string objectUri, WellKnownObjectMode mode)
        {
            lock (Services)
            {
                Services[objectUri] = new WellKnownService { Type = type };
            }
        }

        /// <summary>The object that a call to the URI reaches: the one instance of the singleton.</summary>
        internal static object GetServiceObject(string objectUri)
        {
            lock (Services)
            {
                if (!Services.TryGetValue(objectUri, out var service))
                {
                    throw new RemotingException("Requested Service not found");
                }
                return service.Instance ??= Activator.CreateInstance(service.Type);
            }
        }
    }

    public static class RemotingServices
    {
        /// <summary>
        /// Reaches the service at tcp://host:port/uri: a registered channel must hold the port.
        /// </summary>
        public static object Connect(Type classToProxy, string url)
        {
            var uri = new Uri(url);
            if (!ChannelServices.RegisteredChannels.OfType<TcpServerChannel>().Any(x => x.Port == uri.Port))
            {
                throw new RemotingException("No connection could be made to " + uri.Host + ":" + uri.Port);
            }
            var service = RemotingConfiguration.GetServiceObject(uri.AbsolutePath.TrimStart('/'));
            if (!classToProxy.IsInstanceOfType(service))
            {
                throw new InvalidCastException("The service at " + url + " is no " + classToProxy.FullName);
            }
            return service;
        }
    }
}

namespace System.Runtime.Remoting.Channels
{
    public interface IChannel
    {
        string ChannelName { get; }
    }

    public static class ChannelServices
    {
        private static readonly List<IChannel> Channels = new List<IChannel>();

        public static IChannel[] RegisteredChannels
        {
            get
            {
                lock (Channels)
                {
                    return Channels.ToArray();
                }
            }
        }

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
                    throw new RemotingException("The channel '" + chnl.ChannelName + "' is already registered.");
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
            Port = port;
        }

        public int Port { get; }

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
