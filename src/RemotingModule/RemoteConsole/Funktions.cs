using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CommonServiceLocator;
using DravaRia.AtgCommunication;
using log4net;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace RemotingModule.RemoteConsole
{
    /// <summary>
    /// The card functions of the remote interface. A connection string names the link to a system
    /// and a card in it: "atg://host:port/rack/slot"; without rack and slot it names the system's com
    /// card (rack 0, slot 1). The links stay open for later calls.
    /// </summary>
    public static class Funktions
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly Dictionary<string, IAtgComInterface> connections = new Dictionary<string, IAtgComInterface>();

        /// <summary>
        /// The link part, e.g. "atg://10.0.0.5:4838/".
        /// </summary>
        public static string ExtractAtgConnectionString(string connectionString)
        {
            return new Uri(connectionString).GetLeftPart(UriPartial.Authority) + "/";
        }

        /// <summary>
        /// The card with its link, e.g. "atg://10.0.0.5:4838/0/1".
        /// </summary>
        public static string ExtractDeviceConnectionString(string connectionString)
        {
            var path = new Uri(connectionString).AbsolutePath.Trim('/');
            return ExtractAtgConnectionString(connectionString) + (string.IsNullOrEmpty(path) ? "0/1" : path);
        }

        /// <summary>
        /// Opens the link to the system, unless it is open already.
        /// </summary>
        public static void Connect(string atgConnectionString)
        {
            var address = ExtractAtgConnectionString(atgConnectionString);
            lock (connections)
            {
                if (connections.TryGetValue(address, out var open) && open.ConnectionState != ConnectionStateEnum.DISCONNECTED)
                {
                    return;
                }
                var uri = new Uri(address);
                var physicalLayer = ServiceLocator.Current.GetInstance<ITcpPhysicalLayerFactory>().Create(uri.Host, uri.Port);
                var comInterface = ServiceLocator.Current.GetInstance<IAtgComInterfaceFactory>().Create(physicalLayer);
                comInterface.Connect();
                connections[address] = comInterface;
                Log.InfoFormat("Remote interface connected to {0}", address);
            }
        }

        /// <summary>
        /// The card answers with its info block (20, 1).
        /// </summary>
        public static bool DeviceExists(string deviceConnectionString)
        {
            return WithCard(deviceConnectionString, eda => eda.GetBlock(20, 1) != null);
        }

        /// <summary>
        /// Writes the bytes of the card's container to the file.
        /// </summary>
        public static void ReceiveContainer(string deviceConnectionString, int containerId, string fileName)
        {
            var container = WithCard(deviceConnectionString, eda => eda.GetContainer((ushort)containerId));
            File.WriteAllBytes(fileName, container.GetBytes());
        }

        private static T WithCard<T>(string deviceConnectionString, Func<IEnhancedDataExechange, T> action)
        {
            var address = ExtractAtgConnectionString(deviceConnectionString);
            var card = ExtractDeviceConnectionString(deviceConnectionString).Substring(address.Length).Split('/');
            IAtgComInterface comInterface;
            lock (connections)
            {
                if (!connections.TryGetValue(address, out comInterface))
                {
                    throw new InvalidOperationException("Not connected to " + address);
                }
            }
            var eda = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
            eda.Socket = comInterface.GetCardConnection(byte.Parse(card[0]), byte.Parse(card[1]));
            try
            {
                return action(eda);
            }
            finally
            {
                eda.CleanUp();
            }
        }
    }
}
