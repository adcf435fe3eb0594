/*
 * Defines a fourteen-slot rack and its pin tables. Slots 1 to 11 are built with the value 6, slot
 * 12 with 10, and slots 13 and 14 with 4; 13 and 14 are the primary and secondary communication
 * slots. The pin tables give slots 1 to 11 three rows of even pins, and give slot 12 three rows of
 * 32 pins, most of which map to per-card input groups. A virtual clone copies the rack id and
 * every clonable device, keeping each device's rack and slot position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;
using WendyBaseInterface.WendyRack;
using IxveRa;
using WendyRackModule.Racks.BaseRack;

// ReSharper disable once InconsistentNaming
namespace WendyRackModule.Racks.SystemRack
{
    /// <summary>
    /// Rack file
    /// </summary>
    public class SystemRack : AbstractBaseRack
    {
        /// <inheritdoc />
        protected override IEnumerable<Slot> CreateSlotList()
        {
            var slots = new List<Slot>();
            // Slot numbers are 1-based and must agree with the keys used in InitSlotInfo and with
            // the communication slot numbers returned below.
            for (var slotNo = 1; slotNo <= 11; slotNo++)
            {
                slots.Add(new Slot(slotNo, this, 6, NavigationManager, ProjectMgr));
            }

            // Slot 12 is the slot given the CPU card pin table, and slots 13 and 14 are the
            // communication slots.
            slots.Add(new Slot(12, this, 10, NavigationManager, ProjectMgr));
            slots.Add(new Slot(13, this, 4, NavigationManager, ProjectMgr));
            slots.Add(new Slot(14, this, 4, NavigationManager, ProjectMgr));
            return slots;
        }

        /// <inheritdoc />
        protected override FrameworkElement CreateView()
        {
            return new SystemRackView { DataContext = this };
        }

        /// <inheritdoc />
        protected override FrameworkElement CreatePreView()
        {
            // This rack has no preview element.
            return null;
        }

        /// <inheritdoc />
        protected override IDeviceType CreateDeviceType()
        {
            return new WendySystemRackDeviceType();
        }

        /// <inheritdoc />
        public override bool CanCreateVirtualClone()
        {
            // An empty rack returns true, because All over an empty sequence is true.
            return Devices.All(x => x.CanCreateVirtualClone());
        }

        /// <inheritdoc />
        public override IDevice CreateVirtualClone()
        {
            // The clone gets a fresh virtual key but shares RackId with this rack.
            var key = new VirtualDeviceKey { IsVirtual = true };
            var rack = new SystemRack { Key4Xml = key, RackId = RackId };
            foreach (IDevice device in Devices)
            {
                // Devices that cannot be cloned are skipped, so the clone can hold fewer devices
                // than the original.
                if (!device.CanCreateVirtualClone())
                {
                    continue;
                }

                var clone = device.CreateVirtualClone();
                if (clone is IRackMounted rackMounted)
                {
                    // The position comes from the original device, and PositionQuality is marked
                    // user-defined rather than taken from the original.
                    rackMounted.RackNo = ((IRackMounted)device).RackNo;
                    rackMounted.SlotNo = ((IRackMounted)device).SlotNo;
                    rackMounted.PositionQuality = PositionQualityEnum.UserDefined;
                }

                rack.AddDevice(clone);
            }

            return rack;
        }

        /// <inheritdoc />
        protected override Dictionary<int, ISlotInfo> InitSlotInfo()
        {
            var slotInfos = new Dictionary<int, ISlotInfo>();
            SlotInfo slotInfo;

            // Device card slots 1..11
            for (var slot = 0; slot < 11; slot++)
            {
                slotInfo = new SlotInfo();
                // The loop visits even pins 2 to 32, which is 16 pins, giving 48 entries per slot
                // across rows d, b and z (for example d02 and z32).
                for (var pin = 2; pin < 33; pin += 2)
                {
                    // Pins 28 and 32 are supply in every row, and all other pins are unused.
                    var pinState = pin == 28 || pin == 32 ? PinStateEnum.Supply : PinStateEnum.Unused;
                    slotInfo.Add(new PinInfo { Pin = string.Format("d{0:00}", pin), PinState = pinState });
                    slotInfo.Add(new PinInfo { Pin = string.Format("b{0:00}", pin), PinState = pinState });
                    slotInfo.Add(new PinInfo { Pin = string.Format("z{0:00}", pin), PinState = pinState });
                }

                slotInfos.Add(slot + 1, slotInfo);
            }

            // CPU Card in Slot 12
            slotInfo = new SlotInfo();
            AddCpuCardPins(slotInfo, "a");
            AddCpuCardPins(slotInfo, "b");
            AddCpuCardPins(slotInfo, "c");
            slotInfos.Add(12, slotInfo);

            // primary comm slot
            slotInfo = new SlotInfo { IsPrimaryCCSlot = true };
            slotInfos.Add(13, slotInfo);

            // secondary comm slot
            slotInfo = new SlotInfo { IsPrimaryCCSlot = false };
            slotInfos.Add(14, slotInfo);

            return slotInfos;
        }

        /// <summary>
        /// Adds the pins 1..32 of one row of the CPU card slot.
        /// </summary>
        private static void AddCpuCardPins(SlotInfo slotInfo, string row)
        {
            // In each row, pins 7 and 8 are not connected, pins 9 and 10 form card 11's input
            // group, pins 11 and 12 are unused, and pins 13 to 32 are inputs.
            for (var pin = 1; pin <= 32; pin++)
            {
                var pinInfo = new PinInfo { Pin = string.Format(row + "{0:00}", pin) };
                if (pin == 7 || pin == 8)
                {
                    pinInfo.PinState = PinStateEnum.NotConnected;
                }
                else if (pin == 9 || pin == 10)
                {
                    pinInfo.PinState = PinStateEnum.Input;
                    pinInfo.GroupLabelId = "lblInputStates_Card11";
                }
                else if (pin >= 13)
                {
                    // two input pins per card, cards 01..10
                    pinInfo.PinState = PinStateEnum.Input;
                    // Integer division pairs the pins: pin 13 gives (13-11)/2 = 1, which is
                    // Card01; pin 14 gives 3/2 = 1, also Card01; pin 32 gives 21/2 = 10, which is
                    // Card10.
                    pinInfo.GroupLabelId = string.Format("lblInputStates_Card{0:00}", (pin - 11) / 2);
                }
                else
                {
                    pinInfo.PinState = PinStateEnum.Unused;
                }

                slotInfo.Add(pinInfo);
            }
        }

        /// <inheritdoc />
        public override byte GetComCardSlotPosition(WendyComCardDevice comCardDevice)
        {
            // Slot 14 maps to position 1, and any other slot, including 13, maps to 0.
            if (comCardDevice.SlotNo == 14)
            {
                return 1;
            }

            return 0;
        }

        /// <inheritdoc />
        public override byte? GetPrimaryComCardSlot()
        {
            return 13;
        }

        /// <inheritdoc />
        public override byte? GetSecondaryComCardSlot()
        {
            return 14;
        }
    }
}
