using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using AtgCommonModule.IpAutoDiscoverService;
using CommonDeviceInterface.IPConnect;
using DeviceStandIn;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.DeviceFunctions
{
    /// <summary>
    /// The discovered hosts that AutoDiscoveredHostAddrGroup lists: the discovery manager as the
    /// App container joins it with AtgCommonModule's discovery service, fed by the device stand-in's UDP
    /// announcements (one a second) on 127.0.0.1.
    /// </summary>
    [TestClass]
    public class HostDiscoveryTests
    {
        /// <summary>
        /// The condition is polled every 50 ms and fails through Assert after 5000 ms. It is
        /// checked before the first sleep, so a condition that already holds returns at once.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.IsTrue(watch.ElapsedMilliseconds < 5000, "timed out");
                Thread.Sleep(50);
            }
        }

        [TestMethod]
        public void DiscoveredDevice_IsListedOnce_AndAtItsNewAddressAfterAChange()
        {
            var container = AppContainer.Create();
            var manager = container.Resolve<IIpAutoDiscoverManager>();
            // The cast reaches Stop, which the finally block needs.
            var service = (AtgIpAutoDiscoverService)container.Resolve<IIpAutoDiscoverService>();
            int port = TestPorts.FreePort();
            int newPort;
            try
            {
                using (var device = new StandInDevice(port, new Card[0], "Rack 7"))
                {
                    device.Start();
                    // The second port is picked while the first device still holds its own port.
                    newPort = TestPorts.FreePort();
                    WaitUntil(() => manager.DiscoveredItems.Count > 0);
                    AutoDiscoverItem item = manager.DiscoveredItems[0];
                    // The first contact time is recorded so the next announcement can be
                    // recognised by a later LastContact.
                    DateTime firstContact = item.LastContact;

                    // the next announcement updates the item instead of listing the device again
                    WaitUntil(() => item.LastContact > firstContact);
                    // The same item object was updated in place, so the list still has one entry.
                    Assert.AreEqual(1, manager.DiscoveredItems.Count);
                    Assert.AreEqual(new Uri($"atg://127.0.0.1:{port}"), item.Url);
                    Assert.AreEqual("A6500-CC: Rack 7 [127.0.0.1]", item.Name);
                    // UniqueID leaves out the address that Name carries in brackets. The second
                    // block expects this same single entry to take the new port, not a second
                    // entry.
                    Assert.AreEqual("A6500-CC: Rack 7", item.UniqueID);
                }

                using (var device = new StandInDevice(newPort, new Card[0], "Rack 7"))
                {
                    device.Start();
                    // The loop waits on the first entry's port, which changes only when the
                    // restarted device is matched to it.
                    WaitUntil(() => manager.DiscoveredItems[0].Url.Port == newPort);
                    Assert.AreEqual(1, manager.DiscoveredItems.Count);
                }
            }
            finally
            {
                service.Stop();
            }
        }

        /// <summary>
        /// A port above 32767 is carried as the unsigned 16 bits of the announcement.
        /// </summary>
        [TestMethod]
        public void DiscoveredDevice_OnAPortAbove32767_IsListedWithItsPort()
        {
            var container = AppContainer.Create();
            var manager = container.Resolve<IIpAutoDiscoverManager>();
            var service = (AtgIpAutoDiscoverService)container.Resolve<IIpAutoDiscoverService>();
            // Worked: a port of 40000 read as a signed 16-bit value would be -25536, so the
            // expected URL checks the unsigned reading.
            int port = TestPorts.FreeHighPort();
            try
            {
                using (var device = new StandInDevice(port, new Card[0], "Rack 8"))
                {
                    device.Start();
                    WaitUntil(() => manager.DiscoveredItems.Count > 0);
                    Assert.AreEqual(new Uri($"atg://127.0.0.1:{port}"), manager.DiscoveredItems[0].Url);
                }
            }
            finally
            {
                service.Stop();
            }
        }
    }
}
