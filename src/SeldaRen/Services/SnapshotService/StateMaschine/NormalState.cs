/*
 * Watches an online snapshot service and raises or clears a maintenance warning depending on
 * whether every configured channel and event trigger still exists on the device. EnterState starts
 * a 5-second timer and also runs the check once at once; UpdateConfigState walks the running
 * config and UpdateWidgetMetaData pushes the isNotificationVisible flag into the status tree on
 * the GUI thread. Each transition out of this state disposes the timer first, as does the
 * finalizer. Disconnection leads to OfflineState, while a sent config or a change of block 4/4
 * leads back to GetConfigState.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Timers;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using Timer = System.Timers.Timer;

namespace SeldaRen.Services.SnapshotService.StateMaschine;

public class NormalState : AbstractSnapshotBaseState
{
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Last value written to the warning node; UpdateConfigState pushes false only when this is
    /// true, so a clear is written once per change.
    /// </summary>
    private bool isNotificationVisible;
    private Timer timer;

    public AbstractState OnDisconnection(OnDisconnectionEvent evt)
    {
        timer?.Dispose();
        return new OfflineState();
    }

    public AbstractState OnConfigSend(OnConfigSendEvent evt)
    {
        timer?.Dispose();
        return new GetConfigState();
    }

    /// <summary>
    /// Disposes the timer when the object is finalized.
    /// </summary>
    ~NormalState()
    {
        timer?.Dispose();
    }

    public override void EnterState()
    {
        Service.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;

        timer = new Timer();
        timer.Elapsed += new ElapsedEventHandler(UpdateConfigState);
        timer.Interval = 5000;
        timer.Start();
        // System.Timers.Timer waits one full interval before its first Elapsed, so the check is
        // run directly to give a result on entry; later calls arrive on thread-pool threads.
        UpdateConfigState(null, null);
    }

    private void UpdateWidgetMetaData()
    {
        if (Service != null)
        {
            if (Service.StatusRoot is StatusNodeElement node)
            {
                // Interpolation yields the path
                // "GUI.Notification.Warning.Maintenance.State.1.State"; if that node is missing or
                // is not a BoolStatusValueElement nothing is updated.
                if (node[$"GUI.Notification.Warning.{"Maintenance"}.State.{1}.State"] is BoolStatusValueElement notificationText)
                {

                    // The write is marshalled to the GUI thread because this method is also
                    // reached from the timer's Elapsed callback.
                    UiTaskHandler.DoInGUISync(() =>
                   {
                       notificationText.Value = isNotificationVisible;
                   });
                }
            }
        }
    }

    private void UpdateConfigState(object sender, EventArgs e)
    {
        if (Service == null)
        {
            return;
        }

        var snapshotConfig = Service.RunningConfig?.ConfigBson;
        var groupRoot = "Config.Group";
        var chanList = "Channels";
        var trigger = "Trigger";
        // Without a running config or a Config.Group node the loops are skipped and only the
        // clearing step at the end runs.
        var groupNode = snapshotConfig?.GetElement(groupRoot) as BsonParser.BsonNode;

        if (groupNode != null)
        {
            foreach (BsonParser.BSonElement g in groupNode.Elements)
            {
                // For a group element named G1 this is "Config.Group.G1.Channels", and each
                // channel's fields are read from paths such as "Config.Group.G1.Channels.0.Rack".
                string groupElementPath = $"{groupRoot}.{g.ElementName}.{chanList}";

                var channels = snapshotConfig.GetElement(groupElementPath) as BsonParser.BsonNode;

                if (channels != null)
                {
                    var availableChannels = Service?.GetAvailableChannels();
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("channels.Elements.Count: {0}: availableChannels: {1}", channels.Elements.Count, availableChannels?.Count());
                    }

                    foreach (BsonParser.BSonElement c in channels.Elements)
                    {
                        string eValues = groupElementPath + "." + c.ElementName + ".";
                        byte rackNo = snapshotConfig.GetElementValue<byte>(eValues + "Rack");
                        byte slotNo = snapshotConfig.GetElementValue<byte>(eValues + "Slot");
                        byte channelNo = snapshotConfig.GetElementValue<byte>(eValues + "ChannelNo");

                        if (Log.IsDebugEnabled)
                        {
                            Log.DebugFormat("channel Check: rack: {0}, slot: {1}, channel: {2}", rackNo, slotNo, channelNo);
                        }

                        // A channel counts as present only when rack, slot and channel number all
                        // match one available channel; a null list marks every configured channel
                        // as missing.
                        if (availableChannels == null || availableChannels.Any(x => x.RackId == rackNo && x.SlotId == slotNo && x.ChannelNo == channelNo) == false)
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug("...channel is missing");
                            }

                            // The first missing item stops the scan, so the warning is raised
                            // without checking the remaining groups or triggers.
                            isNotificationVisible = true;
                            UpdateWidgetMetaData();
                            return;
                        }
                    }
                }

                var triggerPath = $"{groupRoot}.{g.ElementName}.{trigger}";
                var triggerNode = snapshotConfig.GetElement(triggerPath) as BsonParser.BsonNode;

                if (triggerNode != null)
                {
                    var availableEvents = Service?.GetAvailableEvents();
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("trigger.Elements.Count: {0}: availableEvents: {1}", triggerNode.Elements.Count, availableEvents?.Count());
                    }

                    foreach (BsonParser.BSonElement t in triggerNode.Elements)
                    {
                        string eValues = triggerPath + "." + t.ElementName;
                        var triggerType = snapshotConfig.GetElementValue<string>(eValues + ".TriggerType");

                        // Only triggers of type "Event" are checked; other trigger types are
                        // ignored.
                        if (triggerType == "Event")
                        {
                            var eventPath = eValues + ".Events";

                            var events = snapshotConfig.GetElement(eventPath) as BsonParser.BsonNode;
                            if (events != null)
                            {
                                foreach (BsonParser.BSonElement ev in events.Elements)
                                {
                                    string evValues = eventPath + "." + ev.ElementName + ".";
                                    byte rackNo = snapshotConfig.GetElementValue<byte>(evValues + "Rack");
                                    byte slotNo = snapshotConfig.GetElementValue<byte>(evValues + "Slot");
                                    byte eventId = snapshotConfig.GetElementValue<byte>(evValues + "EvtId");
                                    if (Log.IsDebugEnabled)
                                    {
                                        Log.DebugFormat("events Check: rack: {0}, slot: {1}, channel: {2}", rackNo, slotNo, eventId);
                                    }

                                    // Unlike the channel check, a null event list skips this test,
                                    // and a matching event counts only when its CheckLevel is Ok.
                                    if (availableEvents != null && availableEvents.Any(x => x.Rack == rackNo && x.Slot == slotNo && x.EventId == eventId && x.CheckLevel == CommonDAVFramework.Helper.CheckLevel.Ok) == false)
                                    {
                                        if (Log.IsDebugEnabled)
                                        {
                                            Log.Debug("...event is missing");
                                        }

                                        isNotificationVisible = true;
                                        UpdateWidgetMetaData();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Reached only when nothing is missing; the flag is cleared and pushed once, and later
        // clean ticks write nothing.
        if (isNotificationVisible)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("...all is OK?");
            }

            isNotificationVisible = false;
            UpdateWidgetMetaData();
        }
    }

    public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
    {
        // Update requests leave this state in place; the timer keeps polling.
        return this;
    }

    public override AbstractState OnBlockChanged(OnBlockChangedEvent evt)
    {
        AbstractBlock abstractBlock = evt.Block;
        // A change of the block at component 4, index 4 triggers a fresh config fetch; every other
        // block goes to the base handling.
        if (abstractBlock.ComponentAddr == 4 && abstractBlock.Index == 4)
        {
            timer?.Dispose();
            return new GetConfigState();
        }
        return base.OnBlockChanged(evt);
    }
}
