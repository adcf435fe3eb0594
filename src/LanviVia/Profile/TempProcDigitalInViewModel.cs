/*
 * Builds the digital-input configuration page for a card with only two usable input pins.
 * CreateAllAvailableFunctions makes one property object per assignable function, hides pins 3 to 5
 * on each, and hooks the bypass and event-trigger objects so pin changes raise external-blocking
 * notices or keep "off" and pin choices exclusive. The base class then drives the Write and Read
 * overrides to move pin choices and fixed pin settings into and out of an AtgContainer. The event
 * trigger is the special case: its pins are stored as data-capture sources and BSON status
 * metadata. The Line, Col and report members summarise the same collection for the view and for
 * reporting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterfaces.I18n;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace LanviVia.Profile
{
  [I18N("LanviVia")]
  public class TempProcDigitalInViewModel : AbstarctDigitalInProcessingPart<WendyMonitorFunctionProperty>
  {
    #region member

    /// <summary>
    /// Resolved from the service locator when the object is built, so the locator must be
    /// configured before this view model is constructed.
    /// </summary>
    private readonly Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
    /// <summary>
    /// Written to both pins by WriteDigitalInputsToContainer and required unchanged by
    /// ReadDigitalInputsFromContainer, so changing it changes what a profile must contain to load.
    /// </summary>
    private const short DebounceTimeMs = 20;

    /// <summary>
    /// All-zero address, the same value GetInputAddrForFct returns when a function has no pin.
    /// </summary>
    public static BlockAddress _ba_FunctionOff = new BlockAddress(0, 0, 0);
    /// <summary>
    /// Function blocks use indexes 1 to 21 in order, each with sub-index 1; each field below is
    /// passed to the constructor of the matching function property.
    /// </summary>
    public static BlockAddress _ba_AuthentFct = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 1, 1);
    public static BlockAddress _ba_FunctionBypass = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 2, 1);
    public static BlockAddress _ba_FunctionResetMaxTemp = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 3, 1);
    public static BlockAddress _ba_FunctionResetLatch1 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 4, 1);
    public static BlockAddress _ba_FunctionResetLatch2 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 5, 1);
    public static BlockAddress _ba_FunctionResetLatch3 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 6, 1);
    public static BlockAddress _ba_FunctionResetLatch4 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 7, 1);
    public static BlockAddress _ba_FunctionResetLatch5 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 8, 1);
    public static BlockAddress _ba_FunctionResetLatch6 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 9, 1);
    public static BlockAddress _ba_FunctionResetLatch7 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 10, 1);
    public static BlockAddress _ba_FunctionResetLatch8 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 11, 1);
    public static BlockAddress _ba_FunctionResetLatch9 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 12, 1);
    public static BlockAddress _ba_FunctionResetLatch10 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 13, 1);
    public static BlockAddress _ba_FunctionResetLatch11 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 14, 1);
    public static BlockAddress _ba_FunctionResetLatch12 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 15, 1);
    public static BlockAddress _ba_FunctionResetLatch13 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 16, 1);
    public static BlockAddress _ba_FunctionResetLatch14 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 17, 1);
    public static BlockAddress _ba_FunctionResetLatch15 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 18, 1);
    public static BlockAddress _ba_FunctionResetLatch16 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 19, 1);
    public static BlockAddress _ba_FunctionResetLatchAll = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 20, 1);
    public static BlockAddress _ba_EvtTrigger = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, 21, 1);

    /// <summary>
    /// These fields stay null until CreateAllAvailableFunctions runs, and the public properties
    /// below return them directly.
    /// </summary>
    private WendyMonitorFunctionProperty _identify;
    private WendyMonitorFunctionProperty _bypass;
    private WendyMonitorFunctionProperty _resetMaxTemp;
    private WendyMonitorFunctionProperty _resetLatchOut1;
    private WendyMonitorFunctionProperty _resetLatchOut2;
    private WendyMonitorFunctionProperty _resetLatchOut3;
    private WendyMonitorFunctionProperty _resetLatchOut4;
    private WendyMonitorFunctionProperty _resetLatchOut5;
    private WendyMonitorFunctionProperty _resetLatchOut6;
    private WendyMonitorFunctionProperty _resetLatchOut7;
    private WendyMonitorFunctionProperty _resetLatchOut8;
    private WendyMonitorFunctionProperty _resetLatchOut9;
    private WendyMonitorFunctionProperty _resetLatchOut10;
    private WendyMonitorFunctionProperty _resetLatchOut11;
    private WendyMonitorFunctionProperty _resetLatchOut12;
    private WendyMonitorFunctionProperty _resetLatchOut13;
    private WendyMonitorFunctionProperty _resetLatchOut14;
    private WendyMonitorFunctionProperty _resetLatchOut15;
    private WendyMonitorFunctionProperty _resetLatchOut16;
    private WendyMonitorFunctionProperty _resetLatchAll;
    private FunctionPropertyTrigger _evtTrigger;
    #endregion

    #region IDigitalInViewModel
    /// <summary>
    /// The view gets this object as DataContext, so its bindings resolve against the properties of
    /// this class.
    /// </summary>
    protected override FrameworkElement CreateView()
    {
      return new WendyMonitorDigitalInputView()
             {
               DataContext = this
             };
    }
    /// <summary>
    /// Looked up on every read; the `as string` cast yields null when the resource entry is not a
    /// string.
    /// </summary>
    public string Name => i18nManager.GetResourceDictionary("LanviVia")["lblDigitalInputs"] as string;

    public WendyMonitorFunctionProperty Identify => _identify;
    public WendyMonitorFunctionProperty Bypass => _bypass;
    public WendyMonitorFunctionProperty ResetMaxTemp => _resetMaxTemp;

    public WendyMonitorFunctionProperty ResetLatchOut1 => _resetLatchOut1;
    public WendyMonitorFunctionProperty ResetLatchOut2 => _resetLatchOut2;
    public WendyMonitorFunctionProperty ResetLatchOut3 => _resetLatchOut3;
    public WendyMonitorFunctionProperty ResetLatchOut4 => _resetLatchOut4;
    public WendyMonitorFunctionProperty ResetLatchOut5 => _resetLatchOut5;
    public WendyMonitorFunctionProperty ResetLatchOut6 => _resetLatchOut6;
    public WendyMonitorFunctionProperty ResetLatchOut7 => _resetLatchOut7;
    public WendyMonitorFunctionProperty ResetLatchOut8 => _resetLatchOut8;
    public WendyMonitorFunctionProperty ResetLatchOut9 => _resetLatchOut9;
    public WendyMonitorFunctionProperty ResetLatchOut10 => _resetLatchOut10;
    public WendyMonitorFunctionProperty ResetLatchOut11 => _resetLatchOut11;
    public WendyMonitorFunctionProperty ResetLatchOut12 => _resetLatchOut12;
    public WendyMonitorFunctionProperty ResetLatchOut13 => _resetLatchOut13;
    public WendyMonitorFunctionProperty ResetLatchOut14 => _resetLatchOut14;
    public WendyMonitorFunctionProperty ResetLatchOut15 => _resetLatchOut15;
    public WendyMonitorFunctionProperty ResetLatchOut16 => _resetLatchOut16;

    /// <summary>
    /// Returns the trigger as its base type, since FunctionPropertyTrigger is stored wherever a
    /// WendyMonitorFunctionProperty is expected.
    /// </summary>
    public WendyMonitorFunctionProperty EventTrigger => _evtTrigger;
    /// <summary>
    /// Creates every function object, fills the fields the public properties return, and returns
    /// them in one collection whose order is the order the Line and report members walk.
    /// </summary>
    protected override ObservableCollection<WendyMonitorFunctionProperty> CreateAllAvailableFunctions()
    {
      _identify = new WendyMonitorFunctionProperty(
        FunctionId.AUTHEND, _ba_AuthentFct, "LanviVia", "lblIdentify");
      _bypass = new WendyMonitorFunctionProperty(
        FunctionId.BYPASS, _ba_FunctionBypass, "LanviVia", "lblBypass");

      // Weak-event subscription; an empty property name registers for all property changes, and
      // the handler filters for the pin flags itself.
      System.ComponentModel.PropertyChangedEventManager.AddHandler(_bypass, _bypass_PropertyChanged, string.Empty);

      _resetMaxTemp = new WendyMonitorFunctionProperty(
        FunctionId.RESET_MAX_MEASUREMENT1, _ba_FunctionResetMaxTemp, "LanviVia", "lblResetminmaxvaluesmeasurement");

      // Each latch-reset function starts bound to input pin 1 rather than off.
      _resetLatchOut1 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT1,
                                                         _ba_FunctionResetLatch1, "LanviVia", "lblResetlatchout1")
                        {
                          UseDin1 = true,
                          UseOff  = false
                        };

      _resetLatchOut2 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT2,
                                                         _ba_FunctionResetLatch2, "LanviVia", "lblResetlatchout2")
                        {
                          UseDin1 = true,
                          UseOff  = false
                        };

      _resetLatchOut3 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT3,
                                                         _ba_FunctionResetLatch3, "LanviVia", "lblResetlatchout3")
                        {
                          UseDin1 = true,
                          UseOff  = false
                        };

      _resetLatchOut4 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT4,
                                                         _ba_FunctionResetLatch4, "LanviVia", "lblResetlatchout4")
                        {
                          UseDin1 = true,
                          UseOff  = false
                        };

      _resetLatchOut5 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT5,
                                                         _ba_FunctionResetLatch5, "LanviVia", "lblResetlatchout5")
                        {
                          UseDin1 = true,
                          UseOff  = false
                        };

      _resetLatchOut6  = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT6,
                                                         _ba_FunctionResetLatch6, "LanviVia", "lblResetlatchout6")
                        {
                          UseDin1 = true,
                          UseOff  = false
                        };

   

      _resetLatchOut7 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT7,
                                                         _ba_FunctionResetLatch7, "LanviVia", "lblResetlatchout7")
                        {
                          UseDin1 = true,
                          UseOff  = false
                        };

      _resetLatchOut8 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT8,
                                                         _ba_FunctionResetLatch8, "LanviVia", "lblResetlatchout8")
                        {
                          UseDin1 = true,
                          UseOff  = false
                        };

 


      _resetLatchOut9 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT9,
                                                         _ba_FunctionResetLatch9, "LanviVia", "lblResetlatchout9")
                        {
                          UseDin1 = true,
                          UseOff  = false
                        };

      _resetLatchOut10  = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT10,
                                                          _ba_FunctionResetLatch10, "LanviVia", "lblResetlatchout10")
                         {
                           UseDin1 = true,
                           UseOff  = false
                         };
      _resetLatchOut11  = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT11,
                                                          _ba_FunctionResetLatch11, "LanviVia", "lblResetlatchout11")
                         {
                           UseDin1 = true,
                           UseOff  = false
                         };
      _resetLatchOut12  = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT12,
                                                          _ba_FunctionResetLatch12, "LanviVia", "lblResetlatchout12")
                         {
                           UseDin1 = true,
                           UseOff  = false
                         };
      _resetLatchOut13  = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT13,
                                                          _ba_FunctionResetLatch13, "LanviVia", "lblResetlatchout13")
                         {
                           UseDin1 = true,
                           UseOff  = false
                         };
      _resetLatchOut14 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT14,
                                                          _ba_FunctionResetLatch14, "LanviVia", "lblResetlatchout14")
                         {
                           UseDin1 = true,
                           UseOff  = false
                         };
      _resetLatchOut15 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT15,
                                                          _ba_FunctionResetLatch15, "LanviVia", "lblResetlatchout15")
                         {
                           UseDin1 = true,
                           UseOff  = false
                         };
      _resetLatchOut16 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT16,
                                                          _ba_FunctionResetLatch16, "LanviVia", "lblResetlatchout16")
                         {
                           UseDin1 = true,
                           UseOff  = false
                         };

      // Marked not to be added to the digital inputs, so GetReportItems skips it even when a pin
      // is set.
      _resetLatchAll = new WendyMonitorFunctionProperty(FunctionId.DEPRECATED_RESET_LATCH_ALL,
                                                        _ba_FunctionResetLatchAll, "LanviVia", "lblResetlatchall")
                       {
                         AddToDigitalIn = false
                       };

      _evtTrigger = new FunctionPropertyTrigger(FunctionId.DI_AS_TRIGGER, _ba_EvtTrigger,
                                                "LanviVia", "lblDigitalinaseventtrigger");
      // Ordinary event subscription, which the handler detaches and re-attaches around its own
      // setter calls.
      _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;

      var all = new ObservableCollection<WendyMonitorFunctionProperty>();

      all.Add(_identify);
      all.Add(_bypass);
      all.Add(_resetMaxTemp);
      all.Add(_resetLatchOut1);
      all.Add(_resetLatchOut2);
      all.Add(_resetLatchOut3);
      all.Add(_resetLatchOut4);
      all.Add(_resetLatchOut5);
      all.Add(_resetLatchOut6);
      all.Add(_resetLatchOut7);
      all.Add(_resetLatchOut8);
      all.Add(_resetLatchOut9);
      all.Add(_resetLatchOut10);
      all.Add(_resetLatchOut11);
      all.Add(_resetLatchOut12);
      all.Add(_resetLatchOut13);
      all.Add(_resetLatchOut14);
      all.Add(_resetLatchOut15);
      all.Add(_resetLatchOut16);
      all.Add(_resetLatchAll);
      all.Add(_evtTrigger);

      //the digital inputs 3-5 are not supported on the Temp/Proc-Card
      foreach (var i in all)
      {
        // Clears both the visibility and the use flag for pins 3 to 5, so these pins are neither
        // shown nor saved, and the ShowCol members return false while the flags stay cleared.
        i.VisibleDin3 = false;
        i.UseDin3 = false;

        i.VisibleDin4 = false;
        i.UseDin4 = false;

        i.VisibleDin5 = false;
        i.UseDin5 = false;
      }

      return all;
    }

    /// <summary>
    /// Any change to a UseDin flag on the bypass function changes the answer of
    /// IsExternalBlockingSelected, so listeners are told to ask again.
    /// </summary>
    protected void _bypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Matches UseDin1 through UseDin5; UseOff and other properties do not raise the notice.
      if (e.PropertyName.StartsWith("UseDin"))
      {
        RaiseOnExternalBlockingChanged();
      }
    }

    /// <summary>
    /// Keeps "off" and the two pins mutually exclusive on the event trigger. Setting UseOff clears
    /// both pins, and setting either pin clears UseOff. For example, if UseOff is true and UseDin2
    /// is set to true, the UseDin branch sets UseOff to false.
    /// </summary>
    private void _evtTrigger_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      var fct = sender as FunctionPropertyTrigger;
      if (fct != null)
      {
        if (e.PropertyName == "UseOff")
        {
          if (fct.UseOff)
          {
            // Detached while it sets the flags, so any PropertyChanged raised by those setters
            // does not re-enter this handler.
            _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
            fct.UseDin1 = false;
            fct.UseDin2 = false;
            _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
          }

          // After the block above has cleared both pins, this test only applies if a pin is still
          // set.
          if (fct.UseDin1 || fct.UseDin2)
          {
            if (fct.UseOff)
            {
              _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
              fct.UseOff = false;
              _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
            }
          }

        }

        if (e.PropertyName.StartsWith("UseDin"))
        {
          if (fct.UseDin1 || fct.UseDin2 
            )
          {
            if (fct.UseOff)
            {
              _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
              fct.UseOff = false;
              _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
            }
          }
        }
      }
    }

    /// <summary>
    /// Maps the pin flags to one digital-input address. Pin 1 wins when both pins are set, so
    /// UseDin1 and UseDin2 both true gives digital input 1, sub-index 1. No pin gives the all-zero
    /// address.
    /// </summary>
    protected override BlockAddress GetInputAddrForFct(WendyMonitorFunctionProperty fct)
    {
      var f = fct as WendyMonitorFunctionProperty;
      if (f != null)
      {
        if (f.UseDin1)
        {
          return new BlockAddress(BlockAddress.COMPONENT_DIGITAL_INPUT, 1, 1);
        }
        if (f.UseDin2)
        {
          return new BlockAddress(BlockAddress.COMPONENT_DIGITAL_INPUT, 2, 1);
        }
      }
      return new BlockAddress(0, 0, 0);
    }

    /// <summary>
    /// Inverse of GetInputAddrForFct: all three flags are cleared first, so exactly one is left set
    /// afterward.
    /// </summary>
    protected override void SetInputAddrForFct(WendyMonitorFunctionProperty fct, BlockAddress addr)
    {
      var f = fct as WendyMonitorFunctionProperty;
      if (f != null)
      {
        f.UseDin1 = f.UseDin2 = f.UseOff = false;

        // Component 2 with index 1 or 2 selects that pin; any other index, or any other component,
        // ends as UseOff. For example, component 2 with index 3 sets UseOff.
        if (addr.Component == 2)
        {
          switch (addr.Index)
          {
            case 1:
              f.UseDin1 = true;
              break;
            case 2:
              f.UseDin2 = true;
              break;
            default:
              f.UseOff = true;
              break;
          }
        }
        else
        {
          f.UseOff = true;
        }
      }
    }

    protected override void WriteDigitalInputsToContainer(AtgContainer configContainer)
    {
      //the digital inputs 3-5 are not supported on the Temp/Proc-Card
      for (byte i = 1; i <= 2; i++)
      {
        //to write the parameters of the digital inputs
        var digin = configContainer.GetBlock<DigitalIn>(new BlockAddress(BlockAddress.COMPONENT_DIGITAL_INPUT, i, 0));
        // Pins 1 and 2 get the same fixed values, which ReadDigitalInputsFromContainer later
        // requires.
        digin.Pintype = PinType.INPUT;
        digin.Polarity = true;
        digin.Debouncetimems = DebounceTimeMs;
      }
    }

    /// <summary>
    /// The event trigger is written only when it is not off; an "off" trigger writes neither
    /// metadata nor its function block. All other functions go straight to the base writer.
    /// </summary>
    protected override void WriteFunctionToContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
    {
      if (fct is FunctionPropertyTrigger)
      {
        if (!fct.UseOff)
        {
          //set the event trigger on the digital in
          var bson = ProfileHelper.GetStatusMetaData(configContainer);

          // ReadFunctionFromContainer reads this same capture block, so both must use the same
          // address for a saved trigger to load back as selected.
          var dataCapEvt = configContainer.GetBlock<DataCaptureEvt>(97, 1);
          if (fct.UseDin1)
          {
            // Pin 1 is paired with event code 2817 and pin 2 with 2818. The helper supplies both
            // the ID stored in the metadata and the slot in Datasource, and when both pins are set
            // both entries are written.
            var evtId = (byte)EventIdHelper.GetIDEventID(2817);
            AddEventTriggerToDigitalIn(bson, "Data", 1, evtId);
            dataCapEvt.Datasource[EventIdHelper.GetIDEventIndex(2817)] = new BlockAddress(BlockAddress.COMPONENT_DIGITAL_INPUT, 1, 1);
          }

          if (fct.UseDin2)
          {
            var evtId = (byte)EventIdHelper.GetIDEventID(2818);
            AddEventTriggerToDigitalIn(bson, "Data", 2, evtId);
            dataCapEvt.Datasource[EventIdHelper.GetIDEventIndex(2818)] = new BlockAddress(BlockAddress.COMPONENT_DIGITAL_INPUT, 2, 1);
          }
          ProfileHelper.SetStatusMetaData(configContainer, bson);

          base.WriteFunctionToContainer(fct,  configContainer);
        }
      }
      else
      {
        base.WriteFunctionToContainer(fct, configContainer);
      }

    }

    /// <summary>
    /// Builds the metadata key from the path. For example, path "Data", pin 2 and an event ID give
    /// the key "Data.IO.DigitalIn2.EVT", which is set to the ID.
    /// </summary>
    private void AddEventTriggerToDigitalIn(BsonDocument bson, string path, Byte digitalIn, Byte EventId)
    {
      path += ".IO.";
      bson.SetElement(path + "DigitalIn" + digitalIn + "." + "EVT", EventId);
    }

    /// <summary>
    /// Skipped entirely when ProfileHelper.checkInactive() is true. Otherwise the first pin setting
    /// that differs from what WriteDigitalInputsToContainer writes throws, and the exception names
    /// that field.
    /// </summary>
    protected override void ReadDigitalInputsFromContainer(AtgContainer configContainer)
    {
      if(ProfileHelper.checkInactive())
      {
        return;
      }

      //the digital inputs 3-5 are not supported on the Temp/Proc-Card
      // access all digital inputs of the device
      for (byte i = 1; i <= 2; i++)
      {
        //to check the parameters of the digital inputs
        var digin = configContainer.GetBlock<DigitalIn>(new BlockAddress(BlockAddress.COMPONENT_DIGITAL_INPUT, i, 0));
        if (digin.Pintype != PinType.INPUT)
        { throw new ProfileConstandException("DigitalIn.Pintype"); }
        if (digin.Polarity != true)
        { throw new ProfileConstandException("DigitalIn.Polarity"); }
        if (digin.Debouncetimems != DebounceTimeMs)
        { throw new ProfileConstandException("DigitalIn.Debouncetimems"); }
      }
    }

    /// <summary>
    /// For the event trigger the selected inputs are taken from the capture block data sources, not
    /// from the function block; the Funcid and Commandid checks allow either the expected value or
    /// an empty one (OFF or 0).
    /// </summary>
    protected override void ReadFunctionFromContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
    {
      // Only the trigger is handled here; every other function falls through to the base reader.
      var f = fct as FunctionPropertyTrigger;
      if (f != null)
      {
        var funcBlk = configContainer.GetBlock<Function>(fct.BlockAddress);
        // The Funcid and Commandid checks are skipped under the same inactive condition as the pin
        // checks, but the pin flags below are still read.
        if (!ProfileHelper.checkInactive())
        {
          if (funcBlk.Funcid != fct.FunctionId && funcBlk.Funcid != FunctionId.OFF)
          { throw new ProfileConstandException("Function.Funcid"); }
          if ((int) funcBlk.Commandid != (int) fct.FunctionId && funcBlk.Commandid != 0)
          { throw new ProfileConstandException("Function.Commandid"); }
        }
        var evt = configContainer.GetBlock<DataCaptureEvt>(97, 1);
        // UseDin1 and UseDin2 are assigned before UseOff, and the trigger's change handler fires
        // on each assignment; UseOff ends true only when neither capture source matched.
        f.UseDin1  = this.CheckBlockAddress(evt, 2817u);
        f.UseDin2  = this.CheckBlockAddress(evt, 2818u);
        f.UseOff = !f.UseDin1 && !f.UseDin2 ;

      }
      else
      {
        base.ReadFunctionFromContainer(fct, configContainer);
      }
    }

    /// <summary>
    /// Exactly one function on pin 1 shows that function's name. Any other count, zero included,
    /// goes into the lblDigitalInFct format; for example, three functions on pin 1 format with 3.
    /// </summary>
    public override string Line1
    {
      get
      {
        var count = AllAvailableFunctions.Count(f => f.UseDin1 == true);

        if (count == 1)
        {
          // Safe to call First here because the count above is exactly one.
          return AllAvailableFunctions.First(f => f.UseDin1 == true).DisplayName;
        }
        else
        {
          return string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblDigitalInFct"] as string, count);
        }
      }
    }

    public override string LblLine1
    {
      get
      {

        // The same lblInputPin format is filled with the pin number, here 1.
        return string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblInputPin"] as string, 1);
      }
    }

    public override string Line2
    {
      get
      {
        {
          // Same rule as Line1, applied to pin 2.
          var count = AllAvailableFunctions.Count(f => f.UseDin2 == true);
          if (count == 1)
          {
            return AllAvailableFunctions.First(f => f.UseDin2 == true).DisplayName;
          }
          else
          {
            return string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblDigitalInFct"] as string, count);
          }
        }
      }
    }

    public override string LblLine2
    {
      get
      {
        return string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblInputPin"] as string, 2);
      }
    }

    public override bool ShowCol3
    {
      get
      {
        // Reads VisibleDin3 on every function. CreateAllAvailableFunctions clears it, so this
        // returns false until something sets the flag again.
        return AllAvailableFunctions.OfType<WendyMonitorFunctionProperty>().Any(f => f.VisibleDin3);
      }
    }

    public override bool ShowCol4
    {
      get
      {
        return AllAvailableFunctions.OfType<WendyMonitorFunctionProperty>().Any(f => f.VisibleDin4);
      }
    }

    public override bool ShowCol5
    {
      get
      {
        return AllAvailableFunctions.OfType<WendyMonitorFunctionProperty>().Any(f => f.VisibleDin5);
      }
    }

    #endregion IDigitalInViewModel

    public object BobTempProcProfile { get; private set; }

    /// <summary>
    /// Lists one report row per active function. The hierarchie argument is not used here.
    /// </summary>
    protected override List<CommonAdministrativeInterface.Reporting.ReportItem> GetReportItems(int hierarchie)
    {
      var items = new List<CommonAdministrativeInterface.Reporting.ReportItem>();

      // Row order starts at 400 and rises by one per row in collection order, so a report with
      // three rows uses 400, 401 and 402.
      var counter = 400;

      // create collection of digital in items
      foreach (var item in
        AllAvailableFunctions.Where(f => f.AddToDigitalIn && !f.UseOff && f.FunctionId != FunctionId.OFF))
      {

        items.Add(
          new CommonAdministrativeInterface.Reporting.ReportItem()
          {
            Group          = ConfigGroups.FirstOrDefault()?.DisplayName,
            Description    = item.DisplayName,
            StringValue    = GetInputPins(item),
            GroupKey       = "lblDigitalIn",
            GroupOrder     = ConfigGroups.FirstOrDefault() == null ? 400 : ConfigGroups.FirstOrDefault().UiOrder,
            PropsOrder     = counter++
          });
      }

      return items;
    }
    
    /// <summary>
    /// Joins one lblInputPin label per set flag with ", ". For example, UseDin1 and UseDin2 give
    /// two labels, and no flags give an empty string.
    /// </summary>
    private string GetInputPins(WendyMonitorFunctionProperty item)
    {
      var lblInputPin       = i18nManager.GetResourceDictionary("LanviVia")["lblInputPin"] as string;
      var listOfInputPins = new List<string>();
      if (item.UseDin1)
      {
        listOfInputPins.Add(string.Format(lblInputPin, 1));
      }

      if (item.UseDin2)
      {
        listOfInputPins.Add(string.Format(lblInputPin, 2));
      }

      if (item.UseDin3)
      {
        listOfInputPins.Add(string.Format(lblInputPin, 3));
      }

      if (item.UseDin4)
      {
        listOfInputPins.Add(string.Format(lblInputPin, 4));
      }

      if (item.UseDin5)
      {
        listOfInputPins.Add(string.Format(lblInputPin, 5));
      }

      return string.Join(", ", listOfInputPins);
    }

    /// <summary>
    /// The channel number is ignored; the answer is true when the bypass function is bound to any
    /// pin, and false while Bypass is still null.
    /// </summary>
    public override bool IsExternalBlockingSelected(int channelNo = -1)
    {
      return Bypass != null && (Bypass.UseDin1 || Bypass.UseDin2 || Bypass.UseDin3 || Bypass.UseDin4 || Bypass.UseDin5);
    }
  }
}
