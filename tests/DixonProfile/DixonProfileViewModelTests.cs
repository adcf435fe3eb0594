using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using ComponentsDatabaseModule;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DravaRia.AtgCommunication;
using DryIoc;
using ElroNor.Profile;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace DeviceUtility.Tests.DixonProfile
{
    /// <summary>
    /// The sensor input view models of the Dixon profiles. Their constructors listen through WPF's
    /// PropertyChangedEventManager (and the bypass view model and DatabaseImpl load WPF
    /// dictionaries), so they are left unconstructed and given the fields their constructors set;
    /// the writing and the lookup of used components run as the program runs them.
    /// </summary>
    [TestClass]
    public class DixonProfileViewModelTests
    {
        private static void Set(object target, Type owner, string field, object value)
        {
            owner.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// A Dixon6 channel with a Kistler voltage input keeps its charge amplifier among the
        /// container's used components, so a load whose database lacks that amplifier (one the
        /// user made on another PC) still finds it with its voltage limits (it found none, and the
        /// load dereferenced the null converter).
        /// </summary>
        [TestMethod]
        public void Dixon6KistlerInput_WrittenConverter_IsFoundAgainFromTheContainer()
        {
            // The database as DatabaseImpl holds it: the reader/writers it imports, no component.
            var database = (DatabaseImpl)RuntimeHelpers.GetUninitializedObject(typeof(DatabaseImpl));
            Set(database, typeof(DatabaseImpl), "_componentReaderWritterList", AppContainer.Create().ResolveMany(typeof(IComponentReaderWritter)).Cast<IComponentReaderWritter>().ToList());
            Set(database, typeof(DatabaseImpl), "mergedComponents", new List<BaseComponent>());

            var input = (Dixon6SensorInputViewModel)RuntimeHelpers.GetUninitializedObject(typeof(Dixon6SensorInputViewModel));
            Set(input, typeof(SensorInputViewModel), "_componentDatabase", database);
            Set(input, typeof(SensorInputViewModel), "_channelNumber", 1);
            Set(input, typeof(SensorInputViewModel), "_checkLowerSensorLimitEnabled", (Func<SensorComponent, bool>)(x => true));
            Set(input, typeof(SensorInputViewModel), "_checkUpperSensorLimitEnabled", (Func<SensorComponent, bool>)(x => true));
            typeof(SensorInputViewModel).GetMethod("InitBlockAddress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(input, null);
            typeof(SensorInputViewModel).GetProperty(nameof(SensorInputViewModel.BypassAffectsCokViewModel)).SetValue(input, new Mock<IBypassAffectsCokViewModel>().Object);
            Set(input, typeof(SensorInputViewModel), "_selectSensor", new KistlerVoltageInputComponent { ID = Guid.NewGuid(), NameNew = "Charge input" });
            var amplifier = new KistlerConverter { ID = Guid.NewGuid(), NameNew = "My amplifier", VersionNo = int.MaxValue, LowerVoltageLimit = 0.5f, UpperVoltageLimit = 9.5f };
            Set(input, typeof(SensorInputViewModel), "_selectedConverter", amplifier);

            var config = new AtgContainer { Index = 1 };
            input.WriteToContainer(config);

            // The lookup that ReadFromContainer makes for the Kistler input's converter.
            var read = (AbstractConverterComponent)typeof(SensorInputViewModel).GetMethod("GetUsedComponent", BindingFlags.NonPublic | BindingFlags.Instance)
                .MakeGenericMethod(typeof(AbstractConverterComponent)).Invoke(input, new object[] { config, amplifier.ID });
            Assert.IsNotNull(read);
            Assert.AreEqual(0.5f, read.LowerVoltageLimit);
            Assert.AreEqual(9.5f, read.UpperVoltageLimit);
        }
        /// <summary>
        /// An SMax channel 1 whose current outputs were set, over several writes, to the 0-P of
        /// displacement and velocity (both simulation slot 1) and to their peak-to-peak (both slot
        /// 1b): each slot keeps its own data name, slot 1 "SimulationCH1" and slot 1b
        /// "SimulationCH1Value2" (the second item of slot 1 took "SimulationCH1Value2", slot 1b
        /// then fell back to "SimulationCH1", and the fourth item threw IndexOutOfRange).
        /// </summary>
        [TestMethod]
        public void SimulationMetaData_TwoItemsPerChannel1Slot_EachSlotKeepsItsOwnDataName()
        {
            var simManager = new SimulationModeManager(true);
            simManager.createNewItem(SimChannelType.Me_Ch_1, "lblDisplacement0PCh1", "unit_micrometer", new BlockAddress(19, 2, 2)).SelectedSrc = true;
            simManager.createNewItem(SimChannelType.Me_Ch_1b, "lblDisplacementPPCh1", "unit_micrometer", new BlockAddress(19, 2, 3)).SelectedSrc = true;
            simManager.createNewItem(SimChannelType.Me_Ch_1, "lblVelocity0PCh1", "unit_mm_per_s", new BlockAddress(19, 2, 5)).SelectedSrc = true;
            simManager.createNewItem(SimChannelType.Me_Ch_1b, "lblVelocityPPCh1", "unit_mm_per_s", new BlockAddress(19, 2, 6)).SelectedSrc = true;

            var metaData = new BsonDocument();
            simManager.WriteMetaDataToContainer(metaData, "lblSMax", 0, 100, StatusHelper.GetActiveMaskSimModeByIndex);

            Assert.IsTrue(StatusHelper.GetActiveMaskSimModeByIndex(0).Equals(metaData.GetElementValue<BlockDataSource>("Data.IO.SimulationCH1.DS")));
            Assert.IsTrue(StatusHelper.GetActiveMaskSimModeByIndex(2).Equals(metaData.GetElementValue<BlockDataSource>("Data.IO.SimulationCH1Value2.DS")));
            Assert.AreEqual("lblVelocity0PCh1", metaData.GetElementValue<string>("GUI.Simulation.1.Evaluation.C"));
            Assert.AreEqual("lblVelocityPPCh1", metaData.GetElementValue<string>("GUI.Simulation.3.Evaluation.C"));
        }
    }
}
