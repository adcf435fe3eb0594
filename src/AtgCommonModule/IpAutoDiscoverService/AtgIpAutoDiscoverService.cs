using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using CommonDeviceInterface.IPConnect;
using CommonUIInterface.AppHandling;
using log4net;
using Prism.Events;

namespace AtgCommonModule.IpAutoDiscoverService;

[Export(typeof(IIpAutoDiscoverService))]
public class AtgIpAutoDiscoverService : IIpAutoDiscoverService
{
    /// <summary>
    /// Accepted datagram sizes: 32 bytes is the form without a port field, while 36 and 40 bytes
    /// carry a 16-bit port at offset 32.
    /// </summary>
    private const int PackLen = 32;
    private const int PackLenNew = 36;
    private const int PackLenNewNew = 40;
    private const int PORT = 0x424F;    // 16975
    private const int MAGIC_NUMBER = 0x424F4220;
    private const int MAGIC_NUMBER_CP = 0x4350524F;

    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private Thread? rxThread;

    private UdpClient? udpClient;
    private bool shouldRun;

    /// <summary>
    /// If binding the port fails, the exception is swallowed before the thread exists, so no
    /// packets are received and Stop does nothing.
    /// </summary>
    [ImportingConstructor]
    public AtgIpAutoDiscoverService(IEventAggregator eventAggregator)
    {
        try
        {
            udpClient = new UdpClient(PORT);
            udpClient.EnableBroadcast = true;
            shouldRun = true;
            rxThread = new Thread(DoRxThread);
            rxThread.Name = "AtgIpAutoDiscoverService";
            rxThread.Start();
            eventAggregator.GetEvent<MainWindowsClosedEvent>().Subscribe(OnMainWindowsClosed);
        }
        catch
        {
        }
    }

    private void OnMainWindowsClosed(object obj)
    {
        Stop();
    }

    public void Stop()
    {
        if (rxThread != null)
        {
            // The client is closed before the join so that a blocking Receive throws and the loop
            // ends through its catch.
            udpClient?.Close();
            shouldRun = false;
            // The join gives up after two seconds; the references are then dropped, so a second
            // Stop call returns at once.
            rxThread.Join(2000);
            rxThread = null;
            udpClient = null;
        }
    }

    public void DoRxThread()
    {
        while (shouldRun)
        {
            try
            {
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, PORT);

                if (Log.IsDebugEnabled) Log.Debug("UDP receive...");

                byte[] broadcast = udpClient.Receive(ref endPoint);
                // Datagrams too short to hold the magic number are skipped; the magic is read in
                // the machine's byte order.
                if (broadcast.Length < 4) continue;
                int magicNumber = BitConverter.ToInt32(broadcast, 0);

                if (broadcast.Length == PackLenNew || broadcast.Length == PackLenNewNew)
                {
                    if (Log.IsDebugEnabled) Log.DebugFormat("new UDP: {0}", broadcast.Length);

                    if (magicNumber == MAGIC_NUMBER)
                    {
                        HandleDiscoverdDevice(endPoint, broadcast, "A6500-CC");
                    }
                    else if (magicNumber == MAGIC_NUMBER_CP)
                    {
                        HandleDiscoverdDevice(endPoint, broadcast, "A6500-CP");
                    }
                }
                else if (broadcast.Length == PackLen && magicNumber == MAGIC_NUMBER)
                {
                    // The name is the 20 ASCII bytes at offset 8 with padding NULs trimmed; the
                    // URL uses the sender's address and no port.
                    int devId = BitConverter.ToInt32(broadcast, 4);
                    string name = Encoding.ASCII.GetString(broadcast, 8, 20);
                    byte[] ipAdr = new byte[4];
                    Array.Copy(broadcast, 28, ipAdr, 0, 4);
                    IPAddress ipAddress = new IPAddress(ipAdr);

                    AutoDiscoverItem item = new AutoDiscoverItem();
                    item.LastContact = DateTime.Now;
                    item.Url = new UriBuilder("atg", endPoint.Address.ToString()).Uri;
                    item.Name = $"A6500-CC: {name.Trim('\0')} [{item.Url.Host}]";
                    item.UniqueID = $"A6500-CC: {name.Trim('\0')}";
                    RaiseDeviceDiscovered(item);
                }
            }
            catch
            {
                // Any exception, including the one from a socket closed by Stop, ends the receive
                // loop.
                break;
            }
        }
    }

    /// <summary>
    /// Builds the item for 36- and 40-byte packets: bytes 8-27 hold the NUL-padded name and bytes
    /// 32-33 the port, e.g. 4F 42 on a little-endian machine gives 16975.
    /// </summary>
    private void HandleDiscoverdDevice(IPEndPoint ip, byte[] broadcast, string cardName)
    {
        string name = Encoding.ASCII.GetString(broadcast, 8, 20);
        // The port is read as an unsigned 16-bit value.
        ushort port = BitConverter.ToUInt16(broadcast, PackLen);

        AutoDiscoverItem item = new AutoDiscoverItem();
        item.LastContact = DateTime.Now;
        item.Url = new UriBuilder("atg", ip.Address.ToString(), port).Uri;
        item.Name = $"{cardName}: {name.Trim('\0')} [{item.Url.Host}]";
        // UniqueID leaves out the IP address, so a card that changes address keeps its identity.
        item.UniqueID = $"{cardName}: {name.Trim('\0')}";

        if (Log.IsDebugEnabled) Log.DebugFormat("set time of UDP: {0}", item.LastContact);
        if (Log.IsDebugEnabled) Log.DebugFormat("set name: {0}, call RaiseDeviceDiscovered...", item.Name);

        RaiseDeviceDiscovered(item);
    }

    private void RaiseDeviceDiscovered(AutoDiscoverItem itm)
    {
        if (OnDeviceDiscovered != null)
            OnDeviceDiscovered(this, itm);
    }

    public event EventHandler<AutoDiscoverItem>? OnDeviceDiscovered;
}
