/*
 * Builds the digital-input view model for the non-redundant speed profile. It adds two functions,
 * reset latch channel OK 1 and 2, to the list built by the base class. Both function block
 * addresses are fixed once, when the type is first loaded. Building the function list also copies
 * these addresses into the static fields of Dixon6ProfileFunctions, so those fields are only set
 * after CreateAllAvailableFunctions has run.
 */
using PelraVia.GeneratedCode;

using CommonDAVFramework.Attributes;

using DixonProfileModule.ProfileDixon;

using System.Collections.ObjectModel;

using DravaRia.AtgCommunication;

using CommonDeviceInterfaces.Device;


using Dixon6BaseInterface;
using ElroNor.Common;
using DixonBaseInterface;

using DixonProfileModule.ProfileDixon.Speed;

namespace ElroNor.Profile.Speed
{
  [I18N("ElroNor")]
  public class Dixon6SpeedDigitalInNonRedundantViewModel : DixonSpeedDigitalInViewModel
  {
    #region fields and properties

    public static readonly BlockAddress _ba_ResetLatchChannelOk1Fct;
    public static readonly BlockAddress _ba_ResetLatchChannelOk2Fct;

    private DixonMonitorFunctionProperty _resetLatchChannelOk1Fct;
    private DixonMonitorFunctionProperty _resetLatchChannelOk2Fct;

    public DixonMonitorFunctionProperty ResetLatchChannelOk1Fct { get { return _resetLatchChannelOk1Fct; } }
    public DixonMonitorFunctionProperty ResetLatchChannelOk2Fct { get { return _resetLatchChannelOk2Fct; } }

    #endregion

    #region construction

    public Dixon6SpeedDigitalInNonRedundantViewModel()
      : base(false)
    {
    }

    #endregion

    #region private methods

    /// <summary>
    /// Both reset functions are appended after all the base entries. Each call creates new property
    /// objects and replaces the ones held in the backing fields.
    /// </summary>
    protected override ObservableCollection<DixonMonitorFunctionProperty> CreateAllAvailableFunctions()
    {
      ObservableCollection<DixonMonitorFunctionProperty> retList = base.CreateAllAvailableFunctions();

      _resetLatchChannelOk1Fct = new Dixon6MonitorFunctionProperty(FunctionId.RESET_LATCH_COK1, _ba_ResetLatchChannelOk1Fct,
        "ElroNor", "lblResetLatchChannelOk1", 80, true);

      _resetLatchChannelOk2Fct = new Dixon6MonitorFunctionProperty(FunctionId.RESET_LATCH_COK2, _ba_ResetLatchChannelOk2Fct,
        "ElroNor", "lblResetLatchChannelOk2", 81, true);

      retList.Add(_resetLatchChannelOk1Fct);
      retList.Add(_resetLatchChannelOk2Fct);

      // Publishes the static addresses for other code; repeated calls write the same values again.
      Dixon6ProfileFunctions.Ba_ResetLatchCok1Fct = _ba_ResetLatchChannelOk1Fct;
      Dixon6ProfileFunctions.Ba_ResetLatchCok2Fct = _ba_ResetLatchChannelOk2Fct;

      return retList;
    }

    protected override BsonParser.BlockDataSource GetActiveMaskSimModeByIndex(int index)
    {
      return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
    }

    #endregion

    #region static initialisation

    /// <summary>
    /// functionIndex starts at 19 and is post-incremented, so reset latch 1 gets function index 19
    /// and reset latch 2 gets 20.
    /// </summary>
    static Dixon6SpeedDigitalInNonRedundantViewModel()
    {
      byte functionIndex = 19;
      _ba_ResetLatchChannelOk1Fct = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, functionIndex++, 1);
      _ba_ResetLatchChannelOk2Fct = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, functionIndex++, 1);
    }

    #endregion
  }
}
