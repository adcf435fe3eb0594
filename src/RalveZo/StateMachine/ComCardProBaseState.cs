/*
 * Abstract base for the ComCard device state machine's states, giving each state the device taken
 * from the context and a lazily resolved, process-wide metadata helper. Unhandled events leave the
 * machine in its current state. A change to the status metadata block whose configuration differs
 * from the device's stored BSON moves the machine to GetConfigState. Every other block change is
 * forwarded to the device's status tree on the GUI thread. Config-state events write the numeric
 * state into the status tree, creating the "GUI.ConfigState" element if it is absent.
 */
using System;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace RalveZo.StateMachine
{
  public abstract class ComCardProBaseState : AbstractState
  {
    #region c'tor
    protected ComCardProBaseState()
    {
    }
    #endregion

    #region internal

    private static readonly object _metaDataHelperMutex = new object();

    public static IWendyMetaDataHelper MetaDataHelper
    {
      get
      {
        // Double-checked locking: the outer check skips the lock once the helper is resolved, and
        // the inner check stops two threads that both saw null from resolving it twice.
        if (_metaDataHelper == null)
        {
          lock (_metaDataHelperMutex)
          {
            if (_metaDataHelper == null)
            {
              _metaDataHelper =
                CommonServiceLocator.ServiceLocator.Current.GetInstance<IWendyMetaDataHelper>();
            }
          }
        }
        return _metaDataHelper;
      }
    }

    private static IWendyMetaDataHelper _metaDataHelper;

    #endregion

    protected TelterenComCardDevice Device
    {
      // Null when there is no context or its additional context is not a TelterenComCardDevice.
      get { return Context?.AdditionalContext as TelterenComCardDevice; }
    }

    public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
    {
      return this;
    }
      

    public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
    {
      AbstractBlock blk = evt.Block;
      //if there is a new configuration - stop everything - new config will be applied
      if (
        (blk.ComponentAddr == WendyProfileModule.ProfileHelper.StatusMetaDataBlockAddress.Component) &&
        (blk.Index == WendyProfileModule.ProfileHelper.StatusMetaDataBlockAddress.Index))
      {
        var newBson = WendyProfileModule.ProfileHelper.GetBSonDocumentFromBlock(blk);
        if (newBson != null && Device.BsonRoot != null)
        {
          // Configurations are compared by document hash, so identical content keeps the current
          // state.
          var newHash = newBson.GetDocumentHash();
          var oldHash = Device.BsonRoot.GetDocumentHash();
          if (newHash != oldHash)
          {
            return new GetConfigState();
          }
        }
        else if ((newBson != null) != (Device.BsonRoot != null) && !Device.Key.IsVirtual)
        {
          return new GetConfigState();
        }
      }

      // Malformed blocks are passed on unchanged, while all other blocks are rewrapped as
      // RawByteBlock before reaching the status tree.
      if (!(blk is MalformedBlock))
      {
        blk = new RawByteBlock(evt.Block);
      }
      // The status tree is changed synchronously on the GUI thread, so the state returns only
      // after the UI has applied the change.
      CommonUIInterface.UiTaskHandler.UiTaskHandler.DoInGUISync(() =>
      {
        Device.StatusRoot?.HandleChange(blk);
      });

      return this;
    }

    public virtual AbstractState OnConfigStataChanged(OnConfigStateChangedEvent evt)
    {
      GenericUIModule.ViewModels.StatusNodeElement rootStatusElement =
        Device.StatusRoot as GenericUIModule.ViewModels.StatusNodeElement;
      if (rootStatusElement != null)
      {
        GenericUIModule.ViewModels.NumericStatusValueElement foundElement =
          rootStatusElement["GUI.ConfigState"] as GenericUIModule.ViewModels.NumericStatusValueElement;
        if (foundElement != null)
        {
          // The enum value is stored as a double. When the element is missing, it is created as an
          // Int32-typed value at "GUI.ConfigState".
          foundElement.Value = (double)evt.ConfigState;
        }
        else
        {
          GenericUIModule.ViewModels.NumericStatusValueElement cfgStateElem =
            new GenericUIModule.ViewModels.NumericStatusValueElement("ConfigState", null, (double)evt.ConfigState,
              typeof(Int32));
          GenericUIModule.ViewModels.StatusNodeElement.SetElementByPath(rootStatusElement, "GUI.ConfigState",
            cfgStateElem);
        }
      }
      return this;
    }
  }
}
