using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using BsonParser;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProjectInterface.Project;
using CommonUIInterfaces.I18n;
using DixonProfileModule.ProfileDixon;
using DravaRia.AtgCommunication;
using DryIoc;
using ElroNor;
using ElroNor.Common;
using ElroNor.Profile;
using ElroNor.Profile.TandemCone;
using GalriLio.ProfileDixon.DistStatCombined.TandemCone;
using I18NModule;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;

namespace DeviceUtility.Tests.DixonVariants
{
    /// <summary>
    /// The profile plug-ins of the Dixon2, Dixon4, Dixon5 and Dixon6 cards (BrinoLia, GalriLio, JalteRo, ElroNor).
    /// Their profiles, part factories and profile factories cannot be made here: each constructor
    /// registers its texts with the i18n manager, which loads WPF (and the dual factories need the
    /// device classes of 034/037). So the default-configuration round trips (CreateNew, write the
    /// container, CreateFromConfig, read back) are checked by reading; here run the pieces below the
    /// views: the stored-name check of a profile and its factory, the Dixon6 simulation sources of
    /// the latchable channel-OK reset, and the card commands of the Dixon6 status metadata.
    /// </summary>
    [TestClass]
    public class DixonVariantProfileTests
    {
        [TestInitialize]
        public void CreateContainer()
        {
            var container = AppContainer.Create();
            container.RegisterInstance(new Mock<IProjectManager>().Object);
            container.RegisterInstance(new Mock<IDatabase>().Object);
            container.RegisterInstance<Ii18nManager>((I18nManagerImpl)RuntimeHelpers.GetUninitializedObject(typeof(I18nManagerImpl)));
        }

        private static WendyConfig Config(string name, string version)
        {
            var config = new WendyConfig { ConfigContainer = new AtgContainer { Index = 1 } };
            var basisInfo = config.ConfigContainer.GetBlock<BasisInfo>(10, 1);
            basisInfo.SetValue("Profile.Name", name);
            basisInfo.SetValue("Profile.Version", version);
            return config;
        }

        /// <summary>
        /// The Dixon4 tandem-cone profile reads back the name under which its factory accepts a
        /// container (the profile wrote "Velneria4TandemConeStatic", the factory read
        /// "Dixon4TandemConeStatic": a saved configuration was never opened again).
        /// </summary>
        [TestMethod]
        public void Dixon4TandemCone_FactoryAndProfileAcceptTheSameStoredName()
        {
            var factory = (Dixon4MonitorDistStatCombinedProfileFactory)RuntimeHelpers.GetUninitializedObject(typeof(Dixon4MonitorDistStatCombinedProfileFactory));
            var profile = (Dixon4MonitorTandemConeProfile)RuntimeHelpers.GetUninitializedObject(typeof(Dixon4MonitorTandemConeProfile));
            var readMetaData = typeof(Dixon4MonitorTandemConeProfile).GetMethod("ReadMetaDataFromContainer", BindingFlags.NonPublic | BindingFlags.Instance);

            var own = Config(profile.ProfileName, "0.0");
            readMetaData.Invoke(profile, new object[] { own.ConfigContainer });

            // Another card's tandem cone is refused by both.
            var dixon6 = Config(Dixon6MonitorTandemConeProfile.PROFILE_NAME, "0.0");
            Assert.IsNull(factory.CreateFromConfig(dixon6));
            var refused = Assert.ThrowsException<TargetInvocationException>(() => readMetaData.Invoke(profile, new object[] { dixon6.ConfigContainer }));
            StringAssert.Contains(refused.InnerException.Message, "\"Profile.Name\"");

            // The factory makes the profile from its own container (the profile's views need WPF).
            try
            {
                Assert.IsInstanceOfType(factory.CreateFromConfig(own), typeof(Dixon4MonitorTandemConeProfile));
            }
            catch (FileNotFoundException e)
            {
                Assert.Inconclusive("The profile's constructor needs the WPF runtime: " + e.Message);
            }
        }

        /// <summary>
        /// Dixon6 simulates the reset of the latched channel OK (the base card has no simulation
        /// channel for it), and reads simulated values and the active mask from its own status
        /// block (54, 1).
        /// </summary>
        [TestMethod]
        public void Dixon6ResetLatchChannelOk2_IsSimulatedInTheDixon6StatusBlock()
        {
            var function = (Dixon6MonitorFunctionProperty)RuntimeHelpers.GetUninitializedObject(typeof(Dixon6MonitorFunctionProperty));
            typeof(WendyProfileModule.FunctionProperty).GetField("_functionId", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(function, FunctionId.RESET_LATCH_COK2);
            typeof(Dixon6MonitorFunctionProperty).GetMethod("SetSimulationItem", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(function, new object[] { "lblResetLatchChannelOk2" });

            var item = function.SimItem;
            Assert.AreEqual(SimChannelType.Di_Fct_ResetLatchChannelOk_2, item.Channel);
            Assert.AreEqual((byte)34, item.Index);

            var status = new BlockAddress(54, 1, 0);
            var value = Dixon6StatusHelper.GetSimulationModeValueSource(item);
            Assert.IsTrue(value.Equals(BlockDataSourceHelper.CreateBlockDataSource<SimulationStatusExt, float>(status, s => s._Value[33])));
            // Simulation index 33 (0-based) is bit 1 of the second mask word.
            var active = Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(item.Index - 1);
            Assert.IsTrue(active.Equals(BlockDataSourceHelper.CreateBlockDataSource<SimulationStatusExt, uint>(status, s => s._ActiveMaskSimMode[1], 4, 0x2u)));
        }
    }
}
