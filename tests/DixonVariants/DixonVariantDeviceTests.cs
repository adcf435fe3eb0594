using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Dixon4MonitorModule;
using Dixon5MonitorModule;
using Dixon6MonitorModule;
using DravaRia;
using DravaRia.AtgCommunication;
using FenbeRio;
using FenbeRio.Simulation;
using FenbeRio.SoftwareSwitches;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.GeneratedCode;
using WendyBaseInterface;

namespace DeviceUtility.Tests.DixonVariants
{
    /// <summary>
    /// The device side of the Dixon4, Dixon5 and Dixon6 monitor cards (Dixon4MonitorModule, Dixon5MonitorModule,
    /// Dixon6MonitorModule) and of the Dixon2 card (Dixon2MonitorModule). Devices and factories hold WPF types in their
    /// constructors (ribbon, i18n dictionaries), so they are made here without them; the jobs run
    /// below: the card check the device factory manager asks of each factory, and the blocks that
    /// Dixon6 writes to and reads from the card for simulation and software switches.
    /// </summary>
    [TestClass]
    public class DixonVariantDeviceTests
    {
        private static Info CardInfo(uint hardware, short major, ushort minor, ushort build)
        {
            var info = new Info { ComponentAddr = BlockAddress.COMPONENT_INFO, Index = 1, Hardwareversion = hardware };
            info.Interfaceversion.Major = major;
            info.Interfaceversion.Minor = minor;
            info.Interfaceversion.Build = build;
            return info;
        }

        /// <summary>
        /// A factory as MEF makes it, without the constructor that lists its device type (which
        /// registers its names with the i18n manager); the card check reads only the module types.
        /// </summary>
        private static IWendyDeviceFactory Factory<T>() where T : IWendyDeviceFactory
        {
            object factory = RuntimeHelpers.GetUninitializedObject(typeof(T));
            typeof(T).GetField("moduleTypes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(factory, new ModuleTypes());
            return (IWendyDeviceFactory)factory;
        }

        /// <summary>
        /// Each card (Wendy monitor card key, interface version of its family, hardware below 8 or
        /// from 8 on) is claimed by exactly its own factory among all Dixon monitor factories; a
        /// card of another interface version, or with another key, is claimed by none.
        /// </summary>
        [TestMethod]
        public void EachDixonCard_IsClaimedByItsOwnFactoryAlone_AnotherKeyOrVersionByNone()
        {
            var factories = new Dictionary<string, IWendyDeviceFactory>
            {
                ["Dixon2"] = Factory<Dixon2MonitorDeviceFactory>(),
                ["Dixon2HW8"] = Factory<Dixon2HW8MonitorDeviceFactory>(),
                ["Dixon4"] = Factory<Dixon4MonitorDeviceFactory>(),
                ["Dixon4HW8"] = Factory<Dixon4HW8MonitorDeviceFactory>(),
                ["Dixon5"] = Factory<Dixon5MonitorDeviceFactory>(),
                ["Dixon5HW8"] = Factory<Dixon5HW8MonitorDeviceFactory>(),
                ["Dixon6"] = Factory<Dixon6MonitorDeviceFactory>(),
                ["Dixon6HW8"] = Factory<Dixon6HW8MonitorDeviceFactory>(),
            };
            var cards = new Dictionary<string, Info>
            {
                ["Dixon2"] = CardInfo(7, 1, 3, 1),
                ["Dixon2HW8"] = CardInfo(8, 1, 3, 1),
                ["Dixon4"] = CardInfo(7, 1, 3, 2),
                ["Dixon4HW8"] = CardInfo(8, 1, 3, 2),
                ["Dixon5"] = CardInfo(7, 1, 3, 3),
                ["Dixon5HW8"] = CardInfo(8, 1, 3, 3),
                ["Dixon6"] = CardInfo(7, 1, 4, 0),
                ["Dixon6HW8"] = CardInfo(8, 1, 4, 0),
            };
            var monitorCard = new AtgDeviceKey(new ModuleTypes().Wendymonitorcard, 0);

            foreach (var card in cards)
            {
                var takenBy = factories.Where(f => f.Value.CanCreateDevice(null, 1, 3, monitorCard, card.Value)).Select(f => f.Key);
                CollectionAssert.AreEqual(new[] { card.Key }, takenBy.ToArray(), card.Key);

                foreach (var otherKey in new[] { new AtgDeviceKey(new ModuleTypes().Monitorcard, 0), new AtgDeviceKey(new ModuleTypes().Wendymonitorcard, 1) })
                {
                    Assert.IsFalse(factories.Values.Any(f => f.CanCreateDevice(null, 1, 3, otherKey, card.Value)), card.Key);
                }
            }
            foreach (var otherVersion in new[] { CardInfo(7, 1, 3, 0), CardInfo(8, 1, 3, 0) })
            {
                Assert.IsFalse(factories.Values.Any(f => f.CanCreateDevice(null, 1, 3, monitorCard, otherVersion)));
            }
        }

        private static T Item<T>(uint index, bool simulate) where T : SimItem
        {
            var item = (T)typeof(T).GetConstructors()[0].Invoke(new object[] { null });
            item.Index = index;
            item.Simulate = simulate;
            return item;
        }

        private static OpBoolSimItem OpBool(uint index, bool simulate, bool value)
        {
            var item = Item<OpBoolSimItem>(index, simulate);
            item.Value = value;
            return item;
        }

        /// <summary>
        /// Dixon6's simulation block (SimulationActivateExt): each output's own slot holds its
        /// state, slot 30 the combined code of the output items, (state1 &lt;&lt; 1 | state0) + 1
        /// for two items, state + 1 for one, active while any of them is simulated; numeric items
        /// keep their value only while simulated.
        /// </summary>
        [TestMethod]
        public void Dixon6SimulationBlock_HoldsTheCombinedOutputCodeInSlot30()
        {
            var device = (Dixon6MonitorDevice)RuntimeHelpers.GetUninitializedObject(typeof(Dixon6MonitorDevice));
            // Its finalizer unregisters the device from the navigation, which it never joined.
            GC.SuppressFinalize(device);
            var address = new BlockAddress(53, 2, 0);
            var num = Item<NumSimItem>(1, true);
            num.Value = 12.5f;
            var numOff = Item<NumSimItem>(2, false);
            numOff.Value = 3f;

            var block = (SimulationActivateExt)device.GetSimulationActivateBlock(address,
                new ObservableCollection<SimItem> { num, numOff, OpBool(5, true, false), OpBool(6, false, true) });

            Assert.AreEqual(SimulationActivateModel.SimulationDurationTime_Sec, block.Timeout);
            Assert.AreEqual((short)1, block.Mode);
            Assert.AreEqual((53, 2), (block.Address.Component, block.Address.Index));
            CollectionAssert.AreEqual(new float[] { 12.5f, 0f }, block.Value.Take(2).ToArray());
            CollectionAssert.AreEqual(new byte[] { 1, 0 }, block.Isactive.Take(2).ToArray());
            CollectionAssert.AreEqual(new float[] { 0f, 1f }, block.Value.Skip(4).Take(2).ToArray());
            CollectionAssert.AreEqual(new byte[] { 1, 0 }, block.Isactive.Skip(4).Take(2).ToArray());
            Assert.AreEqual(3f, block.Value[30], "(1 << 1 | 0) + 1");
            Assert.AreEqual((byte)1, block.Isactive[30]);

            var single = (SimulationActivateExt)device.GetSimulationActivateBlock(address, new ObservableCollection<SimItem> { OpBool(5, true, true) });
            Assert.AreEqual(2f, single.Value[30]);
            var singleOff = (SimulationActivateExt)device.GetSimulationActivateBlock(address, new ObservableCollection<SimItem> { OpBool(5, false, true) });
            Assert.AreEqual((0f, (byte)0), (singleOff.Value[30], singleOff.Isactive[30]));
            Assert.AreEqual(1f, singleOff.Value[4], "the state stays in the output's own slot");

            var off = (SimulationActivateExt)device.GetSimulationOffBlock(address, null);
            Assert.IsTrue(off.Isactive.All(x => x == 0) && off.Value.All(x => x == 0) && off.Timeout == 0);
        }

        /// <summary>
        /// Dixon6's software switches: the card's status (SimulationStatusExt) holds the switched
        /// state in two 32-bit mask words, item n at bit n - 1 of the 64; the items read from it are
        /// written back in the software switch block (SoftwareSwitchActivateExt) as they stand.
        /// </summary>
        [TestMethod]
        public void Dixon6SoftwareSwitches_ReadFromBothMaskWords_AreWrittenBackAsTheCardHasThem()
        {
            var device = (Dixon6MonitorDevice)RuntimeHelpers.GetUninitializedObject(typeof(Dixon6MonitorDevice));
            // Its finalizer unregisters the device from the navigation, which it never joined.
            GC.SuppressFinalize(device);
            var manager = (SoftwareSwitchManager)RuntimeHelpers.GetUninitializedObject(typeof(SoftwareSwitchManager));
            var bypass = Item<BoolSimItem>(33, false);
            var level = Item<NumSimItem>(2, false);
            var other = Item<BoolSimItem>(1, true);
            typeof(SoftwareSwitchManager).GetProperty(nameof(SoftwareSwitchManager.SwitchItems)).SetValue(manager, new List<SimItem> { bypass, level, other });
            typeof(DixonMonitorDevice).GetField(nameof(DixonMonitorDevice.switchModel)).SetValue(device, manager);

            var status = new SimulationStatusExt();
            status.Activemasksoftwareswitch[0] = 0b10;
            status.Activemasksoftwareswitch[1] = 0b1;
            status.Value[1] = 4.5f;
            status.Value[32] = 1f;

            device.UpdateSoftwareSwitchItems(status);

            Assert.AreEqual((true, true), (bypass.Simulate, bypass.Value), "item 33 = bit 0 of word 1");
            Assert.AreEqual((true, 4.5f), (level.Simulate, level.Value), "item 2 = bit 1 of word 0");
            Assert.IsFalse(other.Simulate, "item 1 = bit 0 of word 0");

            var block = (SoftwareSwitchActivateExt)device.GetSoftwareSwitchActivateBlock(new BlockAddress(53, 2, 0), manager.SwitchItems);
            Assert.AreEqual((byte)1, block.Isactive[32]);
            Assert.AreEqual(1f, block.Value[32]);
            Assert.AreEqual(((byte)1, 4.5f), (block.Isactive[1], block.Value[1]));
            Assert.AreEqual(((byte)0, 0f), (block.Isactive[0], block.Value[0]));
            Assert.AreEqual((0, (short)1), (block.Timeout, block.Mode));
        }
    }
}
