/*
 * Defines one rack type by overriding methods of AbstractBaseRack: the fourteen slot entries in
 * display order, a main view bound to the rack itself, its device type, and a table of pin layouts
 * keyed by slot number. Slots 1 to 9 share a generated 48-pin layout, and slots 10 and 11 share a
 * written-out 96-pin layout. Slots 12 and 13 hold comm cards and have no pins, and the three comm
 * card methods return those two numbers as constants. Virtual cloning copies the rack's RackId and
 * clones each cloneable device, keeping its rack and slot numbers so the copy mirrors the source's
 * layout.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WendyBaseInterface;
using WendyBaseInterface.WendyRack;
using IxveRa;
using WendyRackModule.Racks.BaseRack;
using WendyRackModule.Racks.RedundantRelayRack;

namespace WendyRackModule.Racks.RedundantRelayRack
{
    /// <summary>
    /// Declares no fields of its own, so every piece of state it reads, such as Devices, RackId,
    /// NavigationManager and ProjectMgr, is inherited. CreateVirtualClone builds its copy through
    /// the parameterless constructor.
    /// </summary>
    public class RedundantRelayRack : AbstractBaseRack
    {
        /// <summary>
        /// Returns the fourteen slot entries in display order. The entry numbered -1 sits between
        /// slots 10 and 11. The third argument differs between groups: 6 for slots 1 to 9, 10 for
        /// slots 10 and 11, 2 for the -1 entry, and 4 for slots 12 and 13.
        /// </summary>
        protected override IEnumerable<Slot> CreateSlotList()
        {
            // A new list with new Slot objects is built on every call, and NavigationManager and
            // ProjectMgr are passed into each constructor with the values they hold at that
            // moment. Thirteen entries carry the real slot numbers 1 to 13, which match the keys
            // from InitSlotInfo. Before the -1 entry, slot n sits at zero-based position n - 1,
            // and after it at position n, so slot 9 is at position 8 and slot 11 is at position
            // 11.
            return new List<Slot>()
            {
                new Slot(1, this, 6, this.NavigationManager, this.ProjectMgr),
                new Slot(2, this, 6, this.NavigationManager, this.ProjectMgr),
                new Slot(3, this, 6, this.NavigationManager, this.ProjectMgr),
                new Slot(4, this, 6, this.NavigationManager, this.ProjectMgr),
                new Slot(5, this, 6, this.NavigationManager, this.ProjectMgr),
                new Slot(6, this, 6, this.NavigationManager, this.ProjectMgr),
                new Slot(7, this, 6, this.NavigationManager, this.ProjectMgr),
                new Slot(8, this, 6, this.NavigationManager, this.ProjectMgr),
                new Slot(9, this, 6, this.NavigationManager, this.ProjectMgr),
                new Slot(10, this, 10, this.NavigationManager, this.ProjectMgr),
                new Slot(-1, this, 2, this.NavigationManager, this.ProjectMgr),
                new Slot(11, this, 10, this.NavigationManager, this.ProjectMgr),
                new Slot(12, this, 4, this.NavigationManager, this.ProjectMgr),
                new Slot(13, this, 4, this.NavigationManager, this.ProjectMgr)
            };
        }

        /// <summary>
        /// The view binds directly to this rack instance through its DataContext.
        /// </summary>
        protected override FrameworkElement CreateView()
        {
            // WPF bindings inside the view resolve against this rack through the DataContext, so
            // renaming a public property of the rack can break a binding with no error at build
            // time. A new view is created on each call.
            return new RedundantRelayRackView() { DataContext = this };
        }

        /// <summary>
        /// This rack type has no preview view, so null is returned.
        /// </summary>
        protected override FrameworkElement CreatePreView()
        {
            // Callers get null rather than an empty element, so code that places the result in the
            // UI has to test for it.
            return null;
        }

        /// <summary>
        /// Returns a new WendyRedundantRelayRackDeviceType on every call, so two calls give two
        /// distinct objects.
        /// </summary>
        protected override IDeviceType CreateDeviceType()
        {
            return new WendyRedundantRelayRackDeviceType();
        }

        /// <summary>
        /// Returns true only when every mounted device can be cloned. With no devices mounted, All
        /// returns true, so an empty rack can always be cloned.
        /// </summary>
        public override bool CanCreateVirtualClone()
        {
            // All stops at the first device that reports false, so later devices are never asked.
            // For example, with three devices reporting true, false and true, only the first two
            // are queried and the result is false.
            return
                Devices.All(x => x.CanCreateVirtualClone());
        }

        /// <summary>
        /// Builds a virtual copy of this rack: a new rack with a virtual key and the same RackId,
        /// holding a virtual clone of each cloneable device.
        /// </summary>
        public override IDevice CreateVirtualClone()
        {
            // Only IsVirtual is set. Every other member of the key keeps the default that
            // VirtualDeviceKey gives it.
            VirtualDeviceKey virtualDevicekey = new VirtualDeviceKey()
            {
                IsVirtual = true
            };

            // The new rack gets a fresh VirtualDeviceKey with IsVirtual set, so its key is
            // separate from this rack's key.
            RedundantRelayRack newRack = new RedundantRelayRack()
            {
                Key4Xml = virtualDevicekey,
            };

            //Rack接続情報設定
            newRack.RackId = this.RackId;

            // Devices are cloned and added in the same order as this rack's device list.
            foreach (var device in Devices)
            {
                // Devices that cannot be cloned are skipped silently, so the clone may hold fewer
                // devices than this rack. CanCreateVirtualClone reports false in that case, so
                // callers that check it first always get a full copy.
                if (device.CanCreateVirtualClone())
                {
                    // Each device's own CreateVirtualClone decides what the clone contains. This
                    // method copies no device settings itself, only the rack position data below.
                    IDevice newDevice = device.CreateVirtualClone();
                    // A clone that does not implement IRackMounted is still added to the new rack,
                    // but it gets no rack number, slot number or position quality.
                    IRackMounted newRackMounted = newDevice as IRackMounted;
                    // The as operator yields null instead of throwing when the clone is not
                    // IRackMounted, which is the path that lets such clones bypass the position
                    // setup.
                    if (newRackMounted != null)
                    {
                        // Each clone keeps the rack and slot numbers of its source, so the virtual
                        // rack has the same layout as the real one. The cast assumes the source
                        // device also implements IRackMounted whenever its clone does. If it does
                        // not, this line throws an InvalidCastException.
                        newRackMounted.RackNo = ((IRackMounted)device).RackNo;
                        // Both numbers are read from the source device at this moment. A source in
                        // slot 5 gives a clone with SlotNo 5, and 5 is one of the keys
                        // InitSlotInfo builds.
                        newRackMounted.SlotNo = ((IRackMounted)device).SlotNo;
                        // Marks the cloned card's position as occupied in the virtual rack.
                        newRackMounted.PositionQuality = PositionQualityEnum.UserDefined;
                    }
                    // AddDevice runs only after the position properties are set, so the new rack
                    // receives each clone already placed in its slot. A clone without IRackMounted
                    // is added with whatever position its own CreateVirtualClone gave it.
                    newRack.AddDevice(newDevice);
                }
            }
            // Besides Key4Xml, RackId is the only rack value set on the copy. All other rack state
            // is left at the defaults of a newly built RedundantRelayRack.
            return newRack;
        }

        /// <summary>
        /// Builds the pin and display information for each slot, keyed by slot number. The -1 entry
        /// from CreateSlotList gets no entry here. Keys must be unique, because Dictionary.Add
        /// throws on a duplicate.
        /// </summary>
        protected override Dictionary<int, ISlotInfo> InitSlotInfo()
        {
            // Thirteen entries go in: keys 1 to 9 from the first loop, 10 and 11 from the second,
            // then 12 and 13. Each key appears only once, so none of the Add calls below throws.
            Dictionary<int, ISlotInfo> ret = new Dictionary<int, ISlotInfo>();
            // slotInfo only holds the object currently being built. Each block assigns a new
            // SlotInfo before filling it, so no two keys share one object.
            SlotInfo slotInfo = null;
            // Slot1～9　CK Element Relay Card用
            for (int slotNo = 0; slotNo < 9; slotNo++)
            {
                // A new SlotInfo on each pass keeps slots 1 to 9 as separate objects, even though
                // their contents are identical. The counter runs from 0 to 8 and the key is slotNo
                // + 1. Of the 48 pins, 6 are hidden (d, b and z of rows 28 and 32) and 42 start as
                // Undef.
                slotInfo = new SlotInfo();
                // i takes the even values 2, 4, and so on up to 32, which is 16 rows. Each row
                // adds three pins, in the order d, b, z, so each slot gets 48 pins. Pins in rows
                // 28 and 32 are hidden and the rest start as Undef. For example, i = 4 gives
                // "d04", "b04" and "z04". These pins carry no LabelId.
                for (int i = 2; i < 32 + 1; i = i + 2)
                {
                    // d
                    slotInfo.Add(new PinInfo()
                    {
                        Pin = string.Format("d{0:00}", i),
                        PinState = (i == 28 || i == 32) ? PinStateEnum.Hide : PinStateEnum.Undef
                    });
                    // b
                    slotInfo.Add(new PinInfo()
                    {
                        Pin = string.Format("b{0:00}", i),
                        PinState = (i == 28 || i == 32) ? PinStateEnum.Hide : PinStateEnum.Undef
                    });
                    // z
                    slotInfo.Add(new PinInfo()
                    {
                        Pin = string.Format("z{0:00}", i),
                        PinState = (i == 28 || i == 32) ? PinStateEnum.Hide : PinStateEnum.Undef
                    });
                }
                // つくった表示部品情報オブジェクトを追加
                ret.Add(slotNo + 1, slotInfo);
            }

            // Slot10, 11 Relay拡張カード用
            for (int slotNo = 0x0A; slotNo <= 0x0B; slotNo++)
            {
                // Slots 10 and 11 (0x0A and 0x0B) share one fixed layout: rows a, b and c,
                // numbered 1 to 32, which is 96 pins.
                slotInfo = new SlotInfo();
                // Pins 01 to 06 and 11 to 12 start as Undef, and pins 07 to 08 are NC. The
                // remaining pins are inputs, grouped in pairs under a GroupLabelId: 09 to 10 under
                // CardExt108, 13 to 30 under Card01 to Card09 two pins each, and 31 to 32 under
                // CardExt107. The a, b and c rows use the same grouping, so each input group
                // covers six pins. The LabelId and GroupLabelId strings must match element names
                // in the view.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a01",
                    LabelId = "lblPinA01",
                    PinState = PinStateEnum.Undef
                });
                // This whole 96-pin block runs once per pass of the loop, so slots 10 and 11 each
                // get their own PinInfo objects, and changing a pin on slot 10 does not reach slot
                // 11. Like a01, pins a02 to a06 have a LabelId but no GroupLabelId, so they belong
                // to no input group.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a02",
                    LabelId = "lblPinA02",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a03",
                    LabelId = "lblPinA03",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a04",
                    LabelId = "lblPinA04",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a05",
                    LabelId = "lblPinA05",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a06",
                    LabelId = "lblPinA06",
                    PinState = PinStateEnum.Undef
                });
                // The NC pins also carry no GroupLabelId. In this layout only Input pins are given
                // one.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a07",
                    LabelId = "lblPinA07",
                    PinState = PinStateEnum.NC
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a08",
                    LabelId = "lblPinA08",
                    PinState = PinStateEnum.NC
                });
                // CardExt108 covers only pins 09 and 10 in each row, and the next two pins fall
                // back to Undef. The Input pins therefore form two runs per row: 09 to 10 and 13
                // to 32.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a09",
                    LabelId = "lblPinA09",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt108"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a10",
                    LabelId = "lblPinA10",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt108"
                });
                // a11 and a12 sit between the CardExt108 pair and the Card01 group and belong to
                // neither.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a11",
                    LabelId = "lblPinA11",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a12",
                    LabelId = "lblPinA12",
                    PinState = PinStateEnum.Undef
                });
                // From a13 onward, the Card group follows from the pin number: an odd pin p maps
                // to Card((p - 11) / 2), and the even pin after it maps to the same card. For
                // example, a13 and a14 give Card01, a21 gives Card05, and a29 gives Card09.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a13",
                    LabelId = "lblPinA13",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card01"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a14",
                    LabelId = "lblPinA14",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card01"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a15",
                    LabelId = "lblPinA15",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card02"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a16",
                    LabelId = "lblPinA16",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card02"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a17",
                    LabelId = "lblPinA17",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card03"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a18",
                    LabelId = "lblPinA18",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card03"
                });
                // Each Card group spans two consecutive pins that start at an odd number. a19 and
                // a20 belong to Card04, since (19 - 11) / 2 is 4.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a19",
                    LabelId = "lblPinA19",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card04"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a20",
                    LabelId = "lblPinA20",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card04"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a21",
                    LabelId = "lblPinA21",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card05"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a22",
                    LabelId = "lblPinA22",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card05"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a23",
                    LabelId = "lblPinA23",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card06"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a24",
                    LabelId = "lblPinA24",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card06"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a25",
                    LabelId = "lblPinA25",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card07"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a26",
                    LabelId = "lblPinA26",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card07"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a27",
                    LabelId = "lblPinA27",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card08"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a28",
                    LabelId = "lblPinA28",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card08"
                });
                // Card09 ends at pin 30, leaving pins 31 and 32 for CardExt107.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a29",
                    LabelId = "lblPinA29",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card09"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a30",
                    LabelId = "lblPinA30",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card09"
                });
                // The nine Card groups therefore sit between two CardExt groups: CardExt108 before
                // them at pins 09 to 10, and CardExt107 after them at pins 31 to 32.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a31",
                    LabelId = "lblPinA31",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt107"
                });
                // a32 is the 32nd pin added for the slot. b01 follows as the 33rd and c01 as the
                // 65th.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "a32",
                    LabelId = "lblPinA32",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt107"
                });
                // The b row repeats the a row's states and groups.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b01",
                    LabelId = "lblPinB01",
                    PinState = PinStateEnum.Undef
                });
                // LabelId follows the same pattern in every row: lblPin, then the upper-case row
                // letter, then the two-digit pin number, so b02 gets lblPinB02.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b02",
                    LabelId = "lblPinB02",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b03",
                    LabelId = "lblPinB03",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b04",
                    LabelId = "lblPinB04",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b05",
                    LabelId = "lblPinB05",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b06",
                    LabelId = "lblPinB06",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b07",
                    LabelId = "lblPinB07",
                    PinState = PinStateEnum.NC
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b08",
                    LabelId = "lblPinB08",
                    PinState = PinStateEnum.NC
                });
                // b09 and b10 share GroupLabelId lblInputStates_CardExt108 with a09 and a10, so
                // one group label collects pins from all three rows.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b09",
                    LabelId = "lblPinB09",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt108"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b10",
                    LabelId = "lblPinB10",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt108"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b11",
                    LabelId = "lblPinB11",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b12",
                    LabelId = "lblPinB12",
                    PinState = PinStateEnum.Undef
                });
                // b13 and b14 join Card01 alongside a13 and a14. Once the c row is added, Card01
                // holds six pins: a13, a14, b13, b14, c13 and c14.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b13",
                    LabelId = "lblPinB13",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card01"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b14",
                    LabelId = "lblPinB14",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card01"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b15",
                    LabelId = "lblPinB15",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card02"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b16",
                    LabelId = "lblPinB16",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card02"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b17",
                    LabelId = "lblPinB17",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card03"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b18",
                    LabelId = "lblPinB18",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card03"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b19",
                    LabelId = "lblPinB19",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card04"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b20",
                    LabelId = "lblPinB20",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card04"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b21",
                    LabelId = "lblPinB21",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card05"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b22",
                    LabelId = "lblPinB22",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card05"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b23",
                    LabelId = "lblPinB23",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card06"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b24",
                    LabelId = "lblPinB24",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card06"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b25",
                    LabelId = "lblPinB25",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card07"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b26",
                    LabelId = "lblPinB26",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card07"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b27",
                    LabelId = "lblPinB27",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card08"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b28",
                    LabelId = "lblPinB28",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card08"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b29",
                    LabelId = "lblPinB29",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card09"
                });
                // b30 closes Card09 in the b row, and the b row's CardExt107 pair follows.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b30",
                    LabelId = "lblPinB30",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card09"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b31",
                    LabelId = "lblPinB31",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt107"
                });
                // b32 is the 64th pin added for the slot.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "b32",
                    LabelId = "lblPinB32",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt107"
                });
                // The c row repeats the a row's states and groups.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c01",
                    LabelId = "lblPinC01",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c02",
                    LabelId = "lblPinC02",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c03",
                    LabelId = "lblPinC03",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c04",
                    LabelId = "lblPinC04",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c05",
                    LabelId = "lblPinC05",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c06",
                    LabelId = "lblPinC06",
                    PinState = PinStateEnum.Undef
                });
                // c07 and c08 bring the slot's NC pin count to six, two per row.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c07",
                    LabelId = "lblPinC07",
                    PinState = PinStateEnum.NC
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c08",
                    LabelId = "lblPinC08",
                    PinState = PinStateEnum.NC
                });
                // c09 and c10 complete CardExt108, which ends up with six pins: 09 and 10 in each
                // of the three rows.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c09",
                    LabelId = "lblPinC09",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt108"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c10",
                    LabelId = "lblPinC10",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt108"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c11",
                    LabelId = "lblPinC11",
                    PinState = PinStateEnum.Undef
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c12",
                    LabelId = "lblPinC12",
                    PinState = PinStateEnum.Undef
                });
                // c13 and c14 are the last pins added to Card01.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c13",
                    LabelId = "lblPinC13",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card01"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c14",
                    LabelId = "lblPinC14",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card01"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c15",
                    LabelId = "lblPinC15",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card02"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c16",
                    LabelId = "lblPinC16",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card02"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c17",
                    LabelId = "lblPinC17",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card03"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c18",
                    LabelId = "lblPinC18",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card03"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c19",
                    LabelId = "lblPinC19",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card04"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c20",
                    LabelId = "lblPinC20",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card04"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c21",
                    LabelId = "lblPinC21",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card05"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c22",
                    LabelId = "lblPinC22",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card05"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c23",
                    LabelId = "lblPinC23",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card06"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c24",
                    LabelId = "lblPinC24",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card06"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c25",
                    LabelId = "lblPinC25",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card07"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c26",
                    LabelId = "lblPinC26",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card07"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c27",
                    LabelId = "lblPinC27",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card08"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c28",
                    LabelId = "lblPinC28",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card08"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c29",
                    LabelId = "lblPinC29",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card09"
                });
                // c30 is the sixth and last pin of Card09.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c30",
                    LabelId = "lblPinC30",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_Card09"
                });
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c31",
                    LabelId = "lblPinC31",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt107"
                });
                // After c32, each of slots 10 and 11 holds 24 Undef pins, 6 NC pins and 66 Input
                // pins. The Input pins fall into eleven groups of six.
                slotInfo.Add(new PinInfo()
                {
                    Pin = "c32",
                    LabelId = "lblPinC32",
                    PinState = PinStateEnum.Input,
                    GroupLabelId = "lblInputStates_CardExt107"
                });
                // つくった表示部品情報オブジェクトを追加
                ret.Add(slotNo, slotInfo);
            }

            // Slot12 1st 外部制御
            slotInfo = new SlotInfo()
            {
                IsPrimaryCCSlot = true
            };
            // Slot 12 is the primary comm card slot. It has an empty pin list and only the
            // IsPrimaryCCSlot flag set.
            ret.Add(0x0C, slotInfo);

            // Slot13 2nd 外部制御
            slotInfo = new SlotInfo()
            {
                IsPrimaryCCSlot = false
            };
            // Slot 13 is the secondary comm card slot and is flagged as not primary. These two
            // slot numbers must stay the same as in GetPrimaryComCardSlot, GetSecondaryComCardSlot
            // and GetComCardSlotPosition.
            ret.Add(0x0D, slotInfo);

            // The first loop keys by slotNo + 1 because it counts from 0, while the second keys by
            // slotNo itself because it counts from 0x0A. Together with 0x0C and 0x0D, the keys run
            // from 1 to 13 with no gap.
            return ret;
        }

        /// <summary>
        /// Only SlotNo is checked, not the card's rack. A card with SlotNo 13 gives 1 in any rack,
        /// and a card with SlotNo 5 gives 0, just as one in slot 12 does.
        /// </summary>
        public override byte GetComCardSlotPosition(WendyComCardDevice comCardDevice)
        {
            // Maps the comm card to a position index by slot number: slot 13 (0x0D, the secondary
            // comm card slot) gives 1, and every other slot, including 12, gives 0. The cast to
            // WendyBaseDevice throws an InvalidCastException if the card does not derive from it.
            return (((WendyBaseDevice)comCardDevice).SlotNo == 0x0D) ? (byte)1 : (byte)0;
        }

        /// <summary>
        /// byte? allows for a missing slot, but this override never returns null.
        /// </summary>
        public override byte? GetPrimaryComCardSlot()
        {
            // Slot 12 (0x0C) always holds the primary comm card, matching the IsPrimaryCCSlot
            // entry set in InitSlotInfo.
            return 0x0C;
        }

        /// <summary>
        /// The int constant converts to byte? without a cast because 0x0D is a constant that fits
        /// in a byte.
        /// </summary>
        public override byte? GetSecondaryComCardSlot()
        {
            // Slot 13 (0x0D) always holds the secondary comm card. GetComCardSlotPosition maps
            // this slot to position 1.
            return 0x0D;
        }
    }
}
