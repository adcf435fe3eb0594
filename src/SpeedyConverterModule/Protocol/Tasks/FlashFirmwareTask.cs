using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using SpeedyConverterModule.Protocol.Commands;
using SpeedyConverterModule.STMBoot;

namespace SpeedyConverterModule.Protocol.Tasks
{
    /// <summary>
    /// Flashes a firmware image into the converter through the STM bootloader on the USB link
    /// (STM32 USART bootloader protocol): the converter is reset into its bootloader (PreReset),
    /// the link is taken over, then INIT, erase, WRITE in blocks of 256 bytes and GO; afterwards
    /// the converter is connected again. In an emergency the converter already runs its
    /// bootloader, so the reset is left out; one that Connect found in its bootloader (Boost) is
    /// flashed over the link Connect left open to it.
    /// </summary>
    public class FlashFirmwareTask : ITask
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public const uint FLASH_START_ADDRESS = 0x08000000;
        public const int BLOCK_SIZE = 256;
        public const uint BOOTLOADER_BAUDRATE = 115200;
        /// <summary>FT_PARITY_EVEN: the bootloader uses 8 data bits with even parity.</summary>
        public const byte PARITY_EVEN = 2;
        /// <summary>PreReset parameter: 0x20 | 0x1, with system reset.</summary>
        public const ushort PRERESET_WITH_SYSTEMRESET = 0x21;

        private const int ACK_TIMEOUT = 1000;
        private const int ERASE_TIMEOUT = 30000;

        private readonly SpeedyDevice _device;
        private SpeedyFTDISocket _socket;

        public FlashFirmwareTask(SpeedyDevice device)
        {
            _device = device;
        }

        public byte[] BinFile { get; set; }

        public object Result { get; set; }

        public bool Finished { get; set; }

        public void Execute(Action<int, string> stateCallback)
        {
            Flash(stateCallback, true);
        }

        public void ExecuteEmergency(Action<int, string> stateCallback)
        {
            Flash(stateCallback, false);
        }

        private void Flash(Action<int, string> stateCallback, bool resetIntoBootloader)
        {
            Finished = false;
            Result = false;
            try
            {
                Report(stateCallback, new FlashStateProgressEventArgs(FlashStates.START, 0));
                if (resetIntoBootloader)
                {
                    _device.CommandHandler.ExecAsync(new PreResetCmd() { RequestData = BitConverter.GetBytes(PRERESET_WITH_SYSTEMRESET) });
                    // The next telegram may follow after 100 ms at the earliest.
                    Thread.Sleep(100);
                }
                _device.BlockCommunication = true;
                // A converter that Connect found in its bootloader (Boost) hands over the link to
                // the bootloader it started.
                _socket = _device.BootloaderLink;
                _device.BootloaderLink = null;
                _device.Disconnect();

                Report(stateCallback, new FlashStateProgressEventArgs(FlashStates.INITIALIZING, 0));
                if (_socket == null)
                {
                    StartBootloader();
                }
                Report(stateCallback, new FlashStateProgressEventArgs(FlashStates.INITIALIZED, 0));

                Report(stateCallback, new FlashStateProgressEventArgs(FlashStates.ERASING, 0));
                SendCommand(STCmds.EXT_ERASE);
                // 0xFFFF: mass erase.
                SendWithChecksum(new byte[] { 0xFF, 0xFF }, ERASE_TIMEOUT);
                Report(stateCallback, new FlashStateProgressEventArgs(FlashStates.ERASED, 0));

                for (int offset = 0; offset < BinFile.Length; offset += BLOCK_SIZE)
                {
                    byte[] block = BinFile.Skip(offset).Take(BLOCK_SIZE).ToArray();
                    SendCommand(STCmds.WRITE);
                    SendWithChecksum(Address(FLASH_START_ADDRESS + (uint)offset), ACK_TIMEOUT);
                    SendWithChecksum(new[] { (byte)(block.Length - 1) }.Concat(block).ToArray(), ACK_TIMEOUT);
                    Report(stateCallback, new FlashStateProgressEventArgs(FlashStates.WRITING, (double)(offset + block.Length) / BinFile.Length, (int)FlashStates.WRITTEN));
                }
                Report(stateCallback, new FlashStateProgressEventArgs(FlashStates.WRITTEN, 0));

                Report(stateCallback, new FlashStateProgressEventArgs(FlashStates.JUMPING, 0));
                SendCommand(STCmds.GO);
                SendWithChecksum(Address(FLASH_START_ADDRESS), ACK_TIMEOUT);
                Report(stateCallback, new FlashStateProgressEventArgs(FlashStates.JUMPED, 0));
                Result = true;
            }
            catch (Exception e)
            {
                Log.Error(e, e);
                Report(stateCallback, new FlashStateProgressEventArgs(FlashStates.CANCELLED, 0));
                throw;
            }
            finally
            {
                _socket?.Disconnect();
                _socket = null;
                _device.BlockCommunication = false;
                Finished = true;
                _device.Connect();
            }
        }

        /// <summary>
        /// Opens the link to the converter's bootloader and starts the bootloader (INIT, answered
        /// with ACK). When the link does not open or the bootloader does not answer, it closes the
        /// link and throws. SpeedyDevice.Connect asks with it whether a converter that does not
        /// answer its telegrams runs its bootloader.
        /// </summary>
        internal SpeedyFTDISocket StartBootloader()
        {
            _socket = new SpeedyFTDISocket(_device);
            try
            {
                if (!_socket.Connect(new FTDIConnectionSettings() { BaudRate = BOOTLOADER_BAUDRATE, Parity = PARITY_EVEN }))
                {
                    throw new STBootException("Failed to open the converter's bootloader link");
                }
                _socket.Write(new[] { (byte)STCmds.INIT });
                WaitForAck(ACK_TIMEOUT);
                return _socket;
            }
            catch
            {
                _socket.Disconnect();
                _socket = null;
                throw;
            }
        }

        private static void Report(Action<int, string> stateCallback, FlashStateProgressEventArgs progress)
        {
            stateCallback?.Invoke(progress.ProgressTotal, progress.FlashState.ToString());
        }

        private static byte[] Address(uint address)
        {
            return BitConverter.GetBytes(address).Reverse().ToArray();
        }

        /// <summary>
        /// A command byte goes with its complement.
        /// </summary>
        private void SendCommand(STCmds cmd)
        {
            _socket.Write(new[] { (byte)cmd, (byte)~(byte)cmd });
            WaitForAck(ACK_TIMEOUT);
        }

        /// <summary>
        /// Data goes with the XOR of its bytes.
        /// </summary>
        private void SendWithChecksum(byte[] data, int timeout)
        {
            byte checksum = data.Aggregate((byte)0, (x, b) => (byte)(x ^ b));
            _socket.Write(data.Concat(new[] { checksum }).ToArray());
            WaitForAck(timeout);
        }

        private void WaitForAck(int timeout)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            while (DateTime.Now < end)
            {
                byte[] answer = _socket.Read(1);
                if (answer.Length == 0)
                {
                    continue;
                }
                if (answer[0] == (byte)STResps.ACK)
                {
                    return;
                }
                if (answer[0] == (byte)STResps.NACK)
                {
                    throw new STBootException("The bootloader refused the command (NACK)");
                }
            }
            throw new STBootException("The bootloader did not answer");
        }
    }
}
