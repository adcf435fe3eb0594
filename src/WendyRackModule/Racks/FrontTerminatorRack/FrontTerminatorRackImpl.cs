/*
 * Describes an eight-slot rack as a subclass of AbstractBaseRack by overriding its protected
 * factory hooks for the slot list, the view, the preview, the device type and the per-slot pin
 * tables. Slot numbers 1 to 8 are shared by CreateSlotList, the InitSlotInfo dictionary keys and
 * GetPrimaryComCardSlot, so they must stay in step when slots change. Slot 8 carries no pins and
 * is flagged as the primary com card slot, which GetPrimaryComCardSlot also reports.
 * CreateVirtualClone builds a fresh rack marked virtual, copies the RackId and adds a virtual
 * clone of each device that can produce one, keeping rack and slot positions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;
using WendyBaseInterface.WendyRack;
using WendyRackModule.Racks.BaseRack;
namespace WendyRackModule.Racks.FrontTerminatorRack
{
  public class FrontTerminatorRackImpl : AbstractBaseRack
  {
    /// <summary>
    /// Builds eight slots numbered 1 to 8, matching the keys InitSlotInfo uses. Each gets this rack
    /// plus the inherited NavigationManager and ProjectMgr. The third argument is 6 for slots 1 to
    /// 6, 10 for slot 7 and 4 for slot 8.
    /// </summary>
    protected override IEnumerable<Slot> CreateSlotList()
    {
      return new List<Slot>
             {
                 new Slot(1, this, 6, NavigationManager, ProjectMgr),
                 new Slot(2, this, 6, NavigationManager, ProjectMgr),
                 new Slot(3, this, 6, NavigationManager, ProjectMgr),
                 new Slot(4, this, 6, NavigationManager, ProjectMgr),
                 new Slot(5, this, 6, NavigationManager, ProjectMgr),
                 new Slot(6, this, 6, NavigationManager, ProjectMgr),
                 new Slot(7, this, 10, NavigationManager, ProjectMgr),
                 new Slot(8, this, 4, NavigationManager, ProjectMgr)
             };
    }

    /// <summary>
    /// DataContext is set to this rack instance, so bindings in the view resolve against this
    /// rack's properties.
    /// </summary>
    protected override FrameworkElement CreateView()
    {
      return new FrontTerminatorRackViewWithoutTerminals
             {
                 DataContext = this
             };
    }
    /// <summary>
    /// Returns null, so this rack supplies no preview element.
    /// </summary>
    protected override FrameworkElement CreatePreView()
    {
      return null;
    }
    /// <summary>
    /// Each call returns a new device type instance rather than a shared one.
    /// </summary>
    protected override IDeviceType CreateDeviceType()
    {
      return new WendyFrontTerminalRackDeviceType();
    }
    
    /// <summary>
    /// Enumerable.All returns true for an empty sequence, so a rack with no devices counts as
    /// cloneable. This check is stricter than CreateVirtualClone, which skips devices that cannot
    /// be cloned instead of failing.
    /// </summary>
    public override bool CanCreateVirtualClone()
    {
      return this.Devices.All(x => x.CanCreateVirtualClone());
    }
  
    public override IDevice CreateVirtualClone()
    {
      // The clone is identified by a new key with IsVirtual set, assigned through Key4Xml.
      var _key = new VirtualDeviceKey
      {
        IsVirtual = true
      };

      // A new rack is created with the parameterless constructor. RackId is copied afterwards, so
      // the clone reports the same rack id as this one.
      var _rack = new FrontTerminatorRackImpl()
      {
        Key4Xml = _key,
      };
      _rack.RackId = this.RackId;

      // Devices are cloned in their current order and added to the new rack in that same order.
      foreach (var device in Devices)
      {
        // Devices that cannot be cloned are left out, so the clone may hold fewer devices than the
        // source.
        if (device.CanCreateVirtualClone() == false)
          continue;
        var _newDevice = device.CreateVirtualClone();
        // Only clones that implement IRackMounted get a position. Any other clone is added with
        // whatever position its own CreateVirtualClone gave it.
        if (_newDevice is IRackMounted dev)
        {
          // The source device is cast directly. If the clone implements IRackMounted but the
          // source does not, this cast throws InvalidCastException.
          dev.RackNo = ((IRackMounted)device).RackNo;
          dev.SlotNo = ((IRackMounted)device).SlotNo;
          // The copied position is marked UserDefined rather than keeping the source device's
          // quality value.
          dev.PositionQuality = PositionQualityEnum.UserDefined;
        }
        // The base class's AddDevice places the clone. Rack and slot numbers have already been set
        // at this point.
        _rack.AddDevice(_newDevice);
      }
      return _rack;
    }

    /// <summary>
    /// Returns pin tables keyed by slot number 1 to 8, one new SlotInfo per slot, so no two slots
    /// share pin lists. Slots 1 to 6 are generated in a loop, slot 7 is listed pin by pin, and slot
    /// 8 is empty.
    /// </summary>
    protected override Dictionary<int, ISlotInfo> InitSlotInfo()
    {
      var _dic = new Dictionary<int, ISlotInfo>();
      // The variable is reused for each slot. Every slot still gets its own new SlotInfo object
      // before pins are added.
      SlotInfo _slotInfo = null;
      // Loop indices 0 to 5 become dictionary keys 1 to 6 through _slotNo + 1 below.
      for (var _slotNo = 0; _slotNo < 6; _slotNo++)
      {
        _slotInfo = new SlotInfo();
        // Pin numbers run 2, 4, ..., 32, which gives 16 values. With rows d, b and z that makes 48
        // pins per slot.
        for (var _pinNo = 2; _pinNo < 33; _pinNo += 2)
        {
          // The format {0:00} pads to two digits, so pin 2 becomes "d02" and pin 32 becomes "d32".
          // Only pins 28 and 32 get notUsed28V; every other even pin is InputSample32. Each slot
          // therefore holds 6 notUsed28V pins (d28, b28, z28, d32, b32, z32) and 42 InputSample32
          // pins.
          _slotInfo.Add(new PinInfo() { Pin = string.Format("d{0:00}", _pinNo), PinState = _pinNo == 28 || _pinNo == 32 ? PinStateEnum.notUsed28V : PinStateEnum.InputSample32 });
          _slotInfo.Add(new PinInfo() { Pin = string.Format("b{0:00}", _pinNo), PinState = _pinNo == 28 || _pinNo == 32 ? PinStateEnum.notUsed28V : PinStateEnum.InputSample32 });
          _slotInfo.Add(new PinInfo() { Pin = string.Format("z{0:00}", _pinNo), PinState = _pinNo == 28 || _pinNo == 32 ? PinStateEnum.notUsed28V : PinStateEnum.InputSample32 });
        }
        // Dictionary.Add throws ArgumentException on a duplicate key, so slot numbers here must
        // not collide with 7 and 8 below.
        _dic.Add(_slotNo + 1, _slotInfo);
      }
      // Slot 7
      _slotInfo = new SlotInfo();
      // Slot 7 has rows a, b and c with pins 01 to 32 each, 96 pins in all. Each pin's LabelId is
      // "lblPin" plus the upper-case row letter and pin number. The same pattern applies to every
      // row: 01 to 06 and 11 to 12 are InputSample32, 07 to 10 and 25 to 32 are NotUsed, and 13 to
      // 24 are InputBool10k. Per row that gives 8, 12 and 12 pins.
      _slotInfo.Add(new PinInfo() { Pin = "a01", PinState = PinStateEnum.InputSample32, LabelId = "lblPinA01" });
      _slotInfo.Add(new PinInfo() { Pin = "a02", PinState = PinStateEnum.InputSample32, LabelId = "lblPinA02" });
      _slotInfo.Add(new PinInfo() { Pin = "a03", PinState = PinStateEnum.InputSample32, LabelId = "lblPinA03" });
      _slotInfo.Add(new PinInfo() { Pin = "a04", PinState = PinStateEnum.InputSample32, LabelId = "lblPinA04" });
      _slotInfo.Add(new PinInfo() { Pin = "a05", PinState = PinStateEnum.InputSample32, LabelId = "lblPinA05" });
      _slotInfo.Add(new PinInfo() { Pin = "a06", PinState = PinStateEnum.InputSample32, LabelId = "lblPinA06" });
      _slotInfo.Add(new PinInfo() { Pin = "a07", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA07" });
      _slotInfo.Add(new PinInfo() { Pin = "a08", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA08" });
      _slotInfo.Add(new PinInfo() { Pin = "a09", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA09" });
      _slotInfo.Add(new PinInfo() { Pin = "a10", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA10" });
      _slotInfo.Add(new PinInfo() { Pin = "a11", PinState = PinStateEnum.InputSample32, LabelId = "lblPinA11" });
      _slotInfo.Add(new PinInfo() { Pin = "a12", PinState = PinStateEnum.InputSample32, LabelId = "lblPinA12" });
      // InputBool10k pins come in consecutive pairs sharing a GroupLabelId, with the card number
      // equal to (pin - 11) / 2 in integer division. For example, 13 gives 1 (Card01), 16 gives 2
      // (Card02) and 24 gives 6 (Card06). Across rows a, b and c, each of the six groups holds six
      // pins.
      _slotInfo.Add(new PinInfo() { Pin = "a13", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA13", GroupLabelId = "lblInputStates_Card01" });
      _slotInfo.Add(new PinInfo() { Pin = "a14", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA14", GroupLabelId = "lblInputStates_Card01" });
      _slotInfo.Add(new PinInfo() { Pin = "a15", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA15", GroupLabelId = "lblInputStates_Card02" });
      _slotInfo.Add(new PinInfo() { Pin = "a16", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA16", GroupLabelId = "lblInputStates_Card02" });
      _slotInfo.Add(new PinInfo() { Pin = "a17", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA17", GroupLabelId = "lblInputStates_Card03" });
      _slotInfo.Add(new PinInfo() { Pin = "a18", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA18", GroupLabelId = "lblInputStates_Card03" });
      _slotInfo.Add(new PinInfo() { Pin = "a19", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA19", GroupLabelId = "lblInputStates_Card04" });
      _slotInfo.Add(new PinInfo() { Pin = "a20", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA20", GroupLabelId = "lblInputStates_Card04" });
      _slotInfo.Add(new PinInfo() { Pin = "a21", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA21", GroupLabelId = "lblInputStates_Card05" });
      _slotInfo.Add(new PinInfo() { Pin = "a22", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA22", GroupLabelId = "lblInputStates_Card05" });
      _slotInfo.Add(new PinInfo() { Pin = "a23", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA23", GroupLabelId = "lblInputStates_Card06" });
      _slotInfo.Add(new PinInfo() { Pin = "a24", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinA24", GroupLabelId = "lblInputStates_Card06" });
      _slotInfo.Add(new PinInfo() { Pin = "a25", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA25" });
      _slotInfo.Add(new PinInfo() { Pin = "a26", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA26" });
      _slotInfo.Add(new PinInfo() { Pin = "a27", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA27" });
      _slotInfo.Add(new PinInfo() { Pin = "a28", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA28" });
      _slotInfo.Add(new PinInfo() { Pin = "a29", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA29" });
      _slotInfo.Add(new PinInfo() { Pin = "a30", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA30" });
      _slotInfo.Add(new PinInfo() { Pin = "a31", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA31" });
      _slotInfo.Add(new PinInfo() { Pin = "a32", PinState = PinStateEnum.NotUsed, LabelId = "lblPinA32" });

      // Row b repeats row a's states and groups exactly; only the pin and label prefixes change.
      _slotInfo.Add(new PinInfo() { Pin = "b01", PinState = PinStateEnum.InputSample32, LabelId = "lblPinB01" });
      _slotInfo.Add(new PinInfo() { Pin = "b02", PinState = PinStateEnum.InputSample32, LabelId = "lblPinB02" });
      _slotInfo.Add(new PinInfo() { Pin = "b03", PinState = PinStateEnum.InputSample32, LabelId = "lblPinB03" });
      _slotInfo.Add(new PinInfo() { Pin = "b04", PinState = PinStateEnum.InputSample32, LabelId = "lblPinB04" });
      _slotInfo.Add(new PinInfo() { Pin = "b05", PinState = PinStateEnum.InputSample32, LabelId = "lblPinB05" });
      _slotInfo.Add(new PinInfo() { Pin = "b06", PinState = PinStateEnum.InputSample32, LabelId = "lblPinB06" });
      _slotInfo.Add(new PinInfo() { Pin = "b07", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB07" });
      _slotInfo.Add(new PinInfo() { Pin = "b08", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB08" });
      _slotInfo.Add(new PinInfo() { Pin = "b09", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB09" });
      _slotInfo.Add(new PinInfo() { Pin = "b10", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB10" });
      _slotInfo.Add(new PinInfo() { Pin = "b11", PinState = PinStateEnum.InputSample32, LabelId = "lblPinB11" });
      _slotInfo.Add(new PinInfo() { Pin = "b12", PinState = PinStateEnum.InputSample32, LabelId = "lblPinB12" });
      // As in row a, pins 13 and 14 join Card01 and each following pair moves to the next card,
      // ending with 23 and 24 in Card06.
      _slotInfo.Add(new PinInfo() { Pin = "b13", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB13", GroupLabelId = "lblInputStates_Card01" });
      _slotInfo.Add(new PinInfo() { Pin = "b14", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB14", GroupLabelId = "lblInputStates_Card01" });
      _slotInfo.Add(new PinInfo() { Pin = "b15", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB15", GroupLabelId = "lblInputStates_Card02" });
      _slotInfo.Add(new PinInfo() { Pin = "b16", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB16", GroupLabelId = "lblInputStates_Card02" });
      _slotInfo.Add(new PinInfo() { Pin = "b17", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB17", GroupLabelId = "lblInputStates_Card03" });
      _slotInfo.Add(new PinInfo() { Pin = "b18", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB18", GroupLabelId = "lblInputStates_Card03" });
      _slotInfo.Add(new PinInfo() { Pin = "b19", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB19", GroupLabelId = "lblInputStates_Card04" });
      _slotInfo.Add(new PinInfo() { Pin = "b20", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB20", GroupLabelId = "lblInputStates_Card04" });
      _slotInfo.Add(new PinInfo() { Pin = "b21", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB21", GroupLabelId = "lblInputStates_Card05" });
      _slotInfo.Add(new PinInfo() { Pin = "b22", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB22", GroupLabelId = "lblInputStates_Card05" });
      _slotInfo.Add(new PinInfo() { Pin = "b23", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB23", GroupLabelId = "lblInputStates_Card06" });
      _slotInfo.Add(new PinInfo() { Pin = "b24", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinB24", GroupLabelId = "lblInputStates_Card06" });
      _slotInfo.Add(new PinInfo() { Pin = "b25", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB25" });
      _slotInfo.Add(new PinInfo() { Pin = "b26", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB26" });
      _slotInfo.Add(new PinInfo() { Pin = "b27", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB27" });
      _slotInfo.Add(new PinInfo() { Pin = "b28", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB28" });
      _slotInfo.Add(new PinInfo() { Pin = "b29", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB29" });
      _slotInfo.Add(new PinInfo() { Pin = "b30", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB30" });
      _slotInfo.Add(new PinInfo() { Pin = "b31", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB31" });
      _slotInfo.Add(new PinInfo() { Pin = "b32", PinState = PinStateEnum.NotUsed, LabelId = "lblPinB32" });

      // Row c follows the same pattern again, so any change to one row's states or groups has to
      // be made in all three rows.
      _slotInfo.Add(new PinInfo() { Pin = "c01", PinState = PinStateEnum.InputSample32, LabelId = "lblPinC01" });
      _slotInfo.Add(new PinInfo() { Pin = "c02", PinState = PinStateEnum.InputSample32, LabelId = "lblPinC02" });
      _slotInfo.Add(new PinInfo() { Pin = "c03", PinState = PinStateEnum.InputSample32, LabelId = "lblPinC03" });
      _slotInfo.Add(new PinInfo() { Pin = "c04", PinState = PinStateEnum.InputSample32, LabelId = "lblPinC04" });
      _slotInfo.Add(new PinInfo() { Pin = "c05", PinState = PinStateEnum.InputSample32, LabelId = "lblPinC05" });
      _slotInfo.Add(new PinInfo() { Pin = "c06", PinState = PinStateEnum.InputSample32, LabelId = "lblPinC06" });
      _slotInfo.Add(new PinInfo() { Pin = "c07", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC07" });
      _slotInfo.Add(new PinInfo() { Pin = "c08", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC08" });
      _slotInfo.Add(new PinInfo() { Pin = "c09", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC09" });
      _slotInfo.Add(new PinInfo() { Pin = "c10", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC10" });
      _slotInfo.Add(new PinInfo() { Pin = "c11", PinState = PinStateEnum.InputSample32, LabelId = "lblPinC11" });
      _slotInfo.Add(new PinInfo() { Pin = "c12", PinState = PinStateEnum.InputSample32, LabelId = "lblPinC12" });
      // These GroupLabelId values are the same strings used in rows a and b, which is what joins
      // the three rows into one group per card.
      _slotInfo.Add(new PinInfo() { Pin = "c13", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC13", GroupLabelId = "lblInputStates_Card01" });
      _slotInfo.Add(new PinInfo() { Pin = "c14", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC14", GroupLabelId = "lblInputStates_Card01" });
      _slotInfo.Add(new PinInfo() { Pin = "c15", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC15", GroupLabelId = "lblInputStates_Card02" });
      _slotInfo.Add(new PinInfo() { Pin = "c16", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC16", GroupLabelId = "lblInputStates_Card02" });
      _slotInfo.Add(new PinInfo() { Pin = "c17", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC17", GroupLabelId = "lblInputStates_Card03" });
      _slotInfo.Add(new PinInfo() { Pin = "c18", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC18", GroupLabelId = "lblInputStates_Card03" });
      _slotInfo.Add(new PinInfo() { Pin = "c19", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC19", GroupLabelId = "lblInputStates_Card04" });
      _slotInfo.Add(new PinInfo() { Pin = "c20", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC20", GroupLabelId = "lblInputStates_Card04" });
      _slotInfo.Add(new PinInfo() { Pin = "c21", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC21", GroupLabelId = "lblInputStates_Card05" });
      _slotInfo.Add(new PinInfo() { Pin = "c22", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC22", GroupLabelId = "lblInputStates_Card05" });
      _slotInfo.Add(new PinInfo() { Pin = "c23", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC23", GroupLabelId = "lblInputStates_Card06" });
      _slotInfo.Add(new PinInfo() { Pin = "c24", PinState = PinStateEnum.InputBool10k, LabelId = "lblPinC24", GroupLabelId = "lblInputStates_Card06" });
      _slotInfo.Add(new PinInfo() { Pin = "c25", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC25" });
      _slotInfo.Add(new PinInfo() { Pin = "c26", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC26" });
      _slotInfo.Add(new PinInfo() { Pin = "c27", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC27" });
      _slotInfo.Add(new PinInfo() { Pin = "c28", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC28" });
      _slotInfo.Add(new PinInfo() { Pin = "c29", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC29" });
      _slotInfo.Add(new PinInfo() { Pin = "c30", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC30" });
      _slotInfo.Add(new PinInfo() { Pin = "c31", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC31" });
      _slotInfo.Add(new PinInfo() { Pin = "c32", PinState = PinStateEnum.NotUsed, LabelId = "lblPinC32" });
      // Slot 7 is added under key 7 after all three rows are filled, so its table holds pins in
      // the order a, b, c.
      _dic.Add(7, _slotInfo);
      // Slot 8
      _slotInfo = new SlotInfo() { IsPrimaryCCSlot = true };
      // Slot 8 gets no pins. Its only setting is IsPrimaryCCSlot, which matches the value
      // GetPrimaryComCardSlot returns.
      _dic.Add(8, _slotInfo);

      // The result has exactly eight entries, keys 1 to 8, each added once.
      return _dic;
    }
  
    /// <summary>
    /// Hard-coded to 8, in line with the IsPrimaryCCSlot flag on slot 8 in InitSlotInfo. Moving the
    /// com card slot means changing both places.
    /// </summary>
    public override byte? GetPrimaryComCardSlot()
    {
      return 8;
    }
    /// <summary>
    /// Returns null: this rack has no secondary com card slot, and no slot in InitSlotInfo is
    /// marked for one.
    /// </summary>
    public override byte? GetSecondaryComCardSlot()
    {
      return null;
    }
  }
}
