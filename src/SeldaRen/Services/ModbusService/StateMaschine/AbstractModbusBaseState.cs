/*
 * Base class for the Modbus service's state-machine states. An event with no handler leaves the
 * machine in its current state. A mapping update request is answered with an error message. Block
 * changes are forwarded to the service's status tree. For one metadata block, it also rebuilds the
 * Modbus status tree from the block's DataHashTable and DynMapHash elements. The service is
 * reached through the context's AdditionalContext, and user-facing work is done synchronously on
 * the GUI thread.
 */
#region Using Directives

using System;
using System.Reflection;
using System.Windows;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using WendyBaseInterface.Config;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using CommonUIInterface.UiTaskHandler;
using WendyProfileModule;

#endregion

namespace SeldaRen.Services.ModbusService.StateMaschine
{
  /// <summary>
  /// Implements all default event handling for Modbus states
  /// </summary>
  public abstract class AbstractModbusBaseState : AbstractState
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    protected Ii18nManager _i18nManager;
    protected ResourceDictionary resDic;

    public AbstractModbusBaseState()
      : base()
    {
      // Each state instance resolves the i18n manager when it is built, so the service locator
      // must be configured before any state is created.
      _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
      resDic = _i18nManager.GetResourceDictionary("SeldaRen");
    }

    public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
    {
      // special implementation: stay in current state
      return this;
    }

    public virtual AbstractState DoModbusMappingUpdate(DoModbusMappingUpdateEvent evt)
    {
      // This base version reports the update as failed and stays in the current state. Because the
      // method is virtual, a derived state can override it.
      UiTaskHandler.DoInGUISync(() =>
      {
        Service.MsgProvider.ShowMsg(resDic["lblUpdateFailed"], ErrorLevelEnum.Error);
      });
      return this;
    }

    public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
    {
      var block = evt.Block;
      // Only the block at component 10, index 2 is parsed as metadata. All other blocks go
      // straight to the status-tree update below.
      if (block.Address.Component == 10 && block.Address.Index == 2)
      {
        var parser = new WendyStatusParser();
        var metaDataDoc = ProfileHelper.GetBSonDocumentFromBlock(block);
        if (metaDataDoc != null)
        {
          var list = new System.Collections.Generic.List<BsonParser.BSonElement>();
          var dataHashtaleElement = metaDataDoc.GetElement("DataHashTable");
          var dynMapHashBsonElement = metaDataDoc.GetElement("DynMapHash");
          if (dataHashtaleElement != null)
          {
            list.Add(dataHashtaleElement);
          }
          else if (Log.IsDebugEnabled)
          {
            Log.Debug("OnBlockChanged: no DataHashTable in MetaData!");
          }//if
          if (dynMapHashBsonElement != null)
          {
            list.Add(dynMapHashBsonElement);
          }//if

          // When neither element is found, MbStatusRoot is cleared. When the block yields no BSON
          // document, MbStatusRoot keeps its previous value.
          if (list.Count > 0)
          {
            Service.MbStatusRoot = parser.GetStatusTree("root", list);
          }
          else
          {
            Log.Warn("No DataHashTable in MetaData! Modbus mapping synchronization necessary.");
            Service.MbStatusRoot = null;
          }
        }
      }

      // A MalformedBlock is forwarded as it is; any other block is first wrapped in a
      // RawByteBlock.
      if (!(block is MalformedBlock))
      {
        block = new RawByteBlock(evt.Block);
      }
      // The status tree is updated synchronously on the GUI thread. If no StatusRoot has been
      // built yet, the change is dropped.
      UiTaskHandler.DoInGUISync(() =>
      {
        var statusroot = Service.StatusRoot;
        if (statusroot != null)
        {
          statusroot.HandleChange(block);
        }
      });

      return this;
    }

    /// <summary>
    /// Null when no context is set or the additional context is not a Modbus service.
    /// </summary>
    protected IModbusService Service
    {
      get { return Context?.AdditionalContext as IModbusService; }
    }
  }
}
