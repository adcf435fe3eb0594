using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using AtgCommonModule.FirmwarePackage;
using CommonAdministrativeInterface.Settings;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterfaces.I18n;
using DeviceStandIn;
using DravaRia.AtgCommunication;
using DryIoc;
using I18NModule;
using IxveRa;
using JalbeVex;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using SystemBootLoaderModule.DowngradeWizzard;
using SystemBootLoaderModule.UpdateTasks;
using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyProtocolModule.EnhancedCommandExecutionProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;
using ZalneTia.BootLoaderComCard;
using ZalneTia.BootLoaderCommands;

namespace DeviceUtility.Tests.Firmware
{
    /// <summary>
    /// ZalneTia's bootloaders and SystemBootLoaderModule's downgrade page on card 0-1 of the device stand-in. Devices,
    /// protocols and the i18n manager are WPF when constructed: left unconstructed. Device types
    /// (so AtgCommonModule's manager's factories) and preconditions need the i18n manager, and the system
    /// updater and its tasks WPF dictionaries: read, not run.
    /// </summary>
    [TestClass]
    public class FirmwareUpdateTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        private readonly Card _card = new Card(0, 1);
        private readonly Mock<IAtgSocket> _link = new Mock<IAtgSocket>();
        private readonly ConcurrentQueue<(ushort Id, Action<byte[]> Handler)> _handlers = new ConcurrentQueue<(ushort, Action<byte[]>)>();
        private IContainer _container;
        private StandInDevice _device;

        [TestInitialize]
        public void Init()
        {
            _container = AppContainer.Create();
            _container.RegisterInstance<Ii18nManager>(Unconstructed<I18nManagerImpl>());
            var busy = new Mock<IBusyIndicator>();
            busy.Setup(x => x.DoBusyAction(It.IsAny<Func<bool>>())).Returns((Func<bool> f) => f());
            _container.RegisterInstance(busy.Object);
            // hardware 3, bootloader 2.0
            var info = new Info { ComponentAddr = BlockAddress.COMPONENT_INFO, Index = 1, Hardwareversion = 3 };
            info.Bootloaderversion.Major = 2;
            _card.Containers[1] = new AtgContainer { Index = 1 };
            _card.Containers[1].SetBlock(info.Address, info);
            _device = new StandInDevice(0, new[] { _card });
            // the program's socket to the card, in process
            _link.Setup(x => x.ConnectedAddr).Returns(_card.Address);
            _link.Setup(x => x.AddPacketHandler(It.IsAny<ushort>(), It.IsAny<Action<byte[]>>())).Callback((ushort id, Action<byte[]> h) => _handlers.Enqueue((id, h)));
            _link.Setup(x => x.SendPacket(It.IsAny<ushort>(), It.IsAny<byte[]>())).Callback((ushort id, byte[] p) => ThreadPool.QueueUserWorkItem(_ =>
            {
                foreach (var (answerId, answer) in _device.CardProtocols[id](_card, p))
                    _handlers.Where(x => x.Id == answerId).ToList().ForEach(x => x.Handler(answer));
            }));
        }

        [TestCleanup]
        public void Cleanup()
        {
            _device.Dispose();
        }

        private static T Unconstructed<T>(params (string Field, object Value)[] fields)
        {
            object o = RuntimeHelpers.GetUninitializedObject(typeof(T));
            GC.SuppressFinalize(o);
            foreach (var (name, value) in fields)
            {
                Type t = typeof(T);
                while (t.GetField(name, Private) == null) t = t.BaseType;
                t.GetField(name, Private).SetValue(o, value);
            }
            return (T)o;
        }

        private T Protocol<T>() where T : class
        {
            var protocol = Unconstructed<T>(("pendingCmd", Activator.CreateInstance(typeof(T).GetField("pendingCmd", Private).FieldType)), ("socketMutex", new object()));
            typeof(T).GetProperty("Socket").SetValue(protocol, _link.Object);
            return protocol;
        }

        private T Device<T>() where T : WendyBaseDevice =>
            Unconstructed<T>(("_commandExecution", Protocol<CommandExecutionImpl>()), ("_enhancedDataExechange", Protocol<EnhancedDataExechangeImpl>()));

        /// <summary>As BootLoaderCCFactory makes it for a com card.</summary>
        private BootLoaderCCImpl ComCardBootLoader(WendyBaseDevice d) => new BootLoaderCCImpl(d.CommandExecution, d.EnhancedDataExechange);

        private static FirmwarePackage Package(string device, string version, byte[] image) => new FirmwarePackage
        {
            Image = image, ContentDescription = new ContentDescription { Version = version, MinVersion = "0.1.0.0", TargetPart = "Firmware", TargetDevice = device }
        };

        /// <summary>
        /// As the update button: of a package's parts the com card's bootloader takes its own,
        /// sends it in 64 KiB blocks (progress 90) and the card writes it (100).
        /// </summary>
        [TestMethod]
        public void FirmwareUpdate_OfAComCard_WritesItsPartOfThePackage()
        {
            byte[] image = new byte[100000];
            new Random(25).NextBytes(image);
            var packages = new[] { Package("A6500-UM", "3.1.0.0", new byte[1000]), Package("A6500-CC", "1.2.0.0", image) };
            IBootLoader bootLoader = ComCardBootLoader(Device<WendyComCardDevice>());

            IFirmwarePackage firmware = packages.First(x => bootLoader.CanUploadImage(x.Image, x.ContentDescription));
            var progress = new List<int>();
            bool done = bootLoader.UploadImage((p, s) => progress.Add(p), firmware.Image, firmware.ContentDescription.TargetDevice);

            Assert.IsTrue(done);
            CollectionAssert.AreEqual(image, _card.WrittenImage);
            CollectionAssert.AreEqual(new[] { 0, 0, 0, 0, 45, 90, 90, 100 }, progress);
        }

        /// <summary>A password-protected card asks for the login; cancelled, nothing is written.</summary>
        [TestMethod]
        public void FirmwareUpdate_PasswordProtectedCard_LoginCancelled_WritesNothing()
        {
            IBootLoader bootLoader = ComCardBootLoader(Device<WendyComCardDevice>());
            _card.PasswordProtection = true;
            _link.Setup(x => x.ForceAuthentication(null)).Returns(AuthenticationAttemptResult.Aborted);

            var progress = new List<string>();
            bool done = bootLoader.UploadImage((p, s) => progress.Add(s), new byte[1000], "A6500-CC");

            Assert.IsFalse(done);
            _link.Verify(x => x.ForceAuthentication(null), Times.Once);
            Assert.AreEqual("Sending firmware ... Failed", progress.Last());
            Assert.AreEqual(0, _card.ReceivedImage.Length);
        }

        /// <summary>
        /// As the enter/exit buttons, the relay card's bootloader; the EEPROM erase (as the
        /// measurement card's bootloader sends it; its 30 s wait is read) needs the bootloader.
        /// </summary>
        [TestMethod]
        public void EnterEraseExitBootloader_EraseOnlyInTheBootloader()
        {
            var relayCard = Device<WendyRelayCardDevice>();
            var bootLoader = (IEntryBootloader)ServiceLocator.Current.GetAllInstances<IBootLoaderFactory>().Single(f => f.GetType().Name == "WendyBootLoaderRCFactory").CreateBootLoader(relayCard);
            var refused = Assert.ThrowsException<EnhancedCommandErrorException>(() => relayCard.CommandExecution.ExcuteCmd(new EraseEepromCmd(0, 0)));

            bootLoader.EnterBootLoader(null);
            bool entered = _card.InBootloader;
            relayCard.CommandExecution.ExcuteCmd(new EraseEepromCmd(0, 0));
            bootLoader.ExitBootLoader(null);

            Assert.AreEqual((uint)EnhancedCommandExecutionErrorCodes.FWUPDATE_NOBOOTLOADER, refused.ErrorCode);
            Assert.IsTrue(entered);
            Assert.AreEqual(1, _card.EepromErasures);
            Assert.IsFalse(_card.InBootloader);
        }

        /// <summary>The downgrade page (opened by WPF code) writes the newest older package.</summary>
        [TestMethod]
        public void Downgrade_WritesTheNewestOlderPackage()
        {
            var comCard = Device<WendyComCardDevice>();
            comCard.DeviceType = Unconstructed<WendyComCardDeviceType>(("_displayName", "A6500-CC"));
            var manager = new Mock<IBootLoaderManager>();
            manager.Setup(x => x.CreateBootLoader(comCard)).Returns(ComCardBootLoader(comCard));
            _container.RegisterInstance(manager.Object);
            // the update log, not under CommonApplicationData
            _container.RegisterInstance(Mock.Of<IAppFolder>(x => x.LogsFolder == Path.GetTempPath()));
            var step = new SelectFirmwareStep(comCard, new[] { Package("A6500-CC", "0.8.0.0", new byte[] { 8 }), Package("A6500-CC", "0.9.0.0", new byte[] { 9 }) });

            var finished = (DowngradeFinishedStep)step.NextPage();

            Assert.IsTrue(finished.DowngradeSuccessful);
            CollectionAssert.AreEqual(new byte[] { 9 }, _card.WrittenImage);
        }

        /// <summary>
        /// A sequence of two monitor updates: the first fails asking to cancel the update, the second
        /// finishes later without error; the sequence keeps the cancel request that its failure passes
        /// on. Its Update attaches through WPF's WeakEventManager: the two tasks' done events are
        /// handed to it directly, and the flag that Update gives its exception is read.
        /// </summary>
        [TestMethod]
        public void UpdateTaskSequence_EarlierTaskAsksToCancel_LaterTaskFinishesLast_CancelKept()
        {
            var sequenceType = typeof(UpdateTask).Assembly.GetType("SystemBootLoaderModule.UpdateTasks.UpdateTaskSequence");
            object sequence = RuntimeHelpers.GetUninitializedObject(sequenceType);
            var failing = Unconstructed<UpdateMonitorTask>(("_executeTask", true), ("_state", UpdateTaskState.DoneError));
            var last = Unconstructed<UpdateMonitorTask>(("_executeTask", true), ("_state", UpdateTaskState.Running));
            sequenceType.GetField("_internalTasks", Private).SetValue(sequence, new UpdateTask[] { failing, last });
            sequenceType.GetField("AllInternalTasksDone", Private).SetValue(sequence, new ManualResetEvent(false));
            var taskDone = sequenceType.GetMethod("Task_TaskDone", Private);

            taskDone.Invoke(sequence, new object[] { failing, new UpdateEventArgs(new UpdateTaskException(new Exception("failed"), failing, TaskExceptionSeverity.INFO, true)) });
            typeof(UpdateTask).GetField("_state", Private).SetValue(last, UpdateTaskState.DoneOK);
            taskDone.Invoke(sequence, new object[] { last, new UpdateEventArgs() });

            Assert.IsTrue(((ManualResetEvent)sequenceType.GetField("AllInternalTasksDone", Private).GetValue(sequence)).WaitOne(0));
            Assert.IsTrue((bool)sequenceType.GetField("_cancelFollowingTasks", Private).GetValue(sequence));
        }

        /// <summary>An image chunk: its offset and bytes; the erase: offset and length.</summary>
        [TestMethod]
        public void BootloaderTelegrams_Bytes()
        {
            CollectionAssert.AreEqual(new byte[] { 2, 0, 0, 0, 3, 4 }, ByteSerializer.ByteSerializer.ToByte(new ImageWriteCmd(2, new byte[] { 1, 2, 3, 4, 5 }, 2, 2)));
            CollectionAssert.AreEqual(new byte[] { 0x10, 0, 0, 0, 0x20, 0, 0, 0 }, ByteSerializer.ByteSerializer.ToByte(new EraseEepromCmd(0x10, 0x20)));
        }
    }
}
