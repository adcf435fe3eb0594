/*
 * Holds a socket and exposes events for block changes and removals, system and card events, IP
 * changes, log and extended log entries, data streaming and user rights changes. Handlers receive
 * the matching event object, or AbstractBlock for block changes.
 */
using DravaRia.AtgCommunication;
using System;

namespace WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol {
   public interface IEnhancedNotification {
      IAtgSocket Socket { get; set; }

      event EventHandler<AbstractBlock> BlockChanged;

      event EventHandler<BlockRemovedEventArgs> BlockRemoved;

      event EventHandler<WendyEvent> OnSystemEvent;

      event EventHandler<WendyCardEvent> OnCardEvent;

      event EventHandler<ChangeIpEvent> OnChangeIpEvent;

      event EventHandler<WendyLogEvent> OnLogEvent;

      event EventHandler<DixonLogEvent> OnExtendedLogEvent;

      event EventHandler<DataStreamingEvent> OnDataStreamingEvent;

      event EventHandler<UserRightsChangeEvent> OnUserRightsChanged;
   }
}
