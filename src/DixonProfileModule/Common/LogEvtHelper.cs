/*
 * Registers addresses to log in LogEvt blocks of an AtgContainer, and records in a BsonDocument of
 * status metadata a level, channel, event id and optional error id for each logged address and
 * state. The container overload of AddLogEvt finds the first free slot across LogEvt blocks 98 at
 * index 1, 2 and so on, and returns that slot's value address. The metadata overloads share one
 * event counter in the document, which each registration bumps once. A fixed table of card-level
 * events is written under addresses 99/1/entryNo, and two lookups turn a digital output pin number
 * into its on or off event id. When ProfileHelper.checkInactive returns true, zero addresses and
 * duplicate registrations are not rejected, and running out of slots returns null instead of
 * throwing.
 */
using System;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using Microsoft.Win32;
using System.Windows;
using CommonDeviceInterface.LogEvent;
using CommonUIInterface.Extensions;
using WendyProfileModule;
using GenericUIModule.WidgetDescription;
using System.Reflection;

namespace DixonProfileModule.Common
{
    // if you add new event id's, don't forget to update UM-E Event Definition file saved in installer resource using the txt export
    public static class LogEvtHelper
    {
        //search for available cell and write then
        public static BlockAddress AddLogEvt(AtgContainer container, BlockAddress addrOfBlockToLogDataAbout)
        {
            // An all-zero BlockAddress is what marks a free slot in LogEvt.Datasource, so storing
            // it would look like an empty entry to the search below; this guard applies only when
            // checkInactive returns false.
            if (!ProfileHelper.checkInactive() && addrOfBlockToLogDataAbout == new BlockAddress(0, 0, 0)) // check against the zero instance
                throw new Exception("Trying to register for events on invalid address");

            // numerical of the specified Logging Entry Ids
            const byte LOGEVT_ID = 98;
            // Starts at 0 because the loop increments first, so the first block read is index 1.
            byte blockindex = 0;
            // Stays null if no block exists at index 1, in which case nothing is written.
            LogEvt loge = null;
            // check all available blocks for the block index where the address is not configured and we have a free space
            do
            {
                // The loop stops at the first block whose Datasource holds at least one zero
                // address, and a full block moves the search to the next index. Example: if block
                // 1 is full and block 2 has a zero in slot 3, the loop ends on block 2.
                blockindex++;
                // A null result means there is no block at this index, which ends the search with
                // loge null.
                loge = container.GetBlock<LogEvt>(LOGEVT_ID, blockindex);
                if (loge == null)
                    break;
            }
            while (!loge.Datasource.Any(ba => ba == new BlockAddress(0, 0, 0)));

            // write into the first free entry
            if (loge != null)
                for (short i = 0; i < loge.Datasource.Count(); i++)
                    if (loge.Datasource.ElementAt(i) == new BlockAddress(0, 0, 0))
                    {
                        // Slots are scanned from index 0, so the lowest free slot is taken; with
                        // slots 0 to 2 in use, the address goes into slot 3.
                        loge.Datasource[i] = addrOfBlockToLogDataAbout;
                        // Nofdatasources is set to i + 1, which matches the number of used slots
                        // as long as slots are filled from the front, as this scan does; in the
                        // example it becomes 4.
                        loge.Nofdatasources = (ushort)(i + 1);
                        // The result addresses this slot's value inside the LogEvt block, not the
                        // block whose data is being logged.
                        return loge.Address.GetValueAddr(i);
                    }

            // Reached only when loge is null, because the loop ends with a non-null block only
            // when that block has a zero slot for the scan to find. That means every existing
            // LogEvt block was full, and with checkInactive true the caller receives null and must
            // handle it.
            if (ProfileHelper.checkInactive())
            {
                // return invalid address in debug mode
                return null;
            }

            // no free entries in any of the allocated LogEvt available, so crash here.
            throw new Exception("Too many sensors registered for events");
        }
        /// <summary>
        /// All keys come from UIMetaDataPaths.EventMappingEntryPath, which takes the address, the
        /// state and a suffix, so fields for one address and state share the same base path.
        /// </summary>
        public static void AddLogEvt(BsonDocument bson, BlockAddress logEventAddress, byte logLevel, LogChannelType channelNo, ushort eventId, int eventState = 1, ushort errorId = 0)
        {
            // The duplicate check runs only when checkInactive returns false.
            if (!ProfileHelper.checkInactive())
            {
                // An existing path with an empty suffix means this address and state were already
                // registered, so each pair can be added once per document. Without the check, a
                // repeat overwrites the same keys.
                if (bson.PathExist(UIMetaDataPaths.EventMappingEntryPath(logEventAddress, eventState, "")))
                {
                    throw new Exception("Trying to set BSON for this address a second time");
                }
            }

            // The counter falls back to 0 when absent, so the first registration stores 1 and each
            // later one adds 1. This includes repeats that get past a skipped duplicate check.
            int eventCount = bson.GetElementValueOrFallback<int>(UIMetaDataPaths.EVENT_INFO_NUM_PATH, 0) + 1;
            bson.SetElement(UIMetaDataPaths.EVENT_INFO_NUM_PATH, eventCount);

            // Level and channel are stored as bytes; the channel is the underlying number of the
            // LogChannelType value.
            bson.SetElement(UIMetaDataPaths.EventMappingEntryPath(logEventAddress, eventState, ".LL"), (byte)logLevel);
            bson.SetElement(UIMetaDataPaths.EventMappingEntryPath(logEventAddress, eventState, ".CH"), (byte)channelNo);
            bson.SetElement(UIMetaDataPaths.EventMappingEntryPath(logEventAddress, eventState, ".EVT"), eventId);
            // An errorId of 0 stands for none, so no .EID key is written for it.
            if (errorId != 0)
                bson.SetElement(UIMetaDataPaths.EventMappingEntryPath(logEventAddress, eventState, ".EID"), errorId);
        }
        /// <summary>
        /// Reads the status metadata from the container, adds the event through the BSON overload,
        /// then writes the document back with SetStatusMetaData. If the BSON overload throws, the
        /// write-back is not reached.
        /// </summary>
        public static void AddLogEvt(AtgContainer container, BlockAddress logEventAddress, byte logLevel, LogChannelType channelNo, ushort eventId, int eventState = 1, ushort errorId = 0)
        {
            // get BSON
            BsonDocument bson = ProfileHelper.GetStatusMetaData(container);

            // add event
            AddLogEvt(bson, logEventAddress, logLevel, channelNo, eventId, eventState, errorId);

            // store BSON
            ProfileHelper.SetStatusMetaData(container, bson);
        }
        // if you add new application independant event id's, don't forget to update UM-E Event Definition file saved in installer resource using the txt export
        public static void AddUmApplicationIndependantLogEvents(BsonDocument bson, bool resetLatchSeperateForeachDigitalOutput = false)
        {
            // for these events there are entries 98[N=1] being Entries to Logevts that DO have Block Addresses. We ignore that here and add a new set of LogEvt entries here.

            // EntryNo, Level, Channel, EventId
            // Block Address is 99[01][NoOfEntry]

            AddProfileIndependEvent(bson, 1, 3, LogChannelType.Channel1, LogEventDefs.UM_SENSOR1_NOK_ENTERED.Id);
            // The two calls for entry 1 differ only in state, so they pass the duplicate check as
            // separate keys. Reusing an entry number with the same state would throw unless
            // checkInactive is true.
            AddProfileIndependEvent(bson, 1, 2, LogChannelType.Channel1, LogEventDefs.UM_SENSOR1_NOK_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 2, 3, LogChannelType.Channel2, LogEventDefs.UM_SENSOR2_NOK_ENTERED.Id);
            AddProfileIndependEvent(bson, 2, 2, LogChannelType.Channel2, LogEventDefs.UM_SENSOR2_NOK_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 3, 3, LogChannelType.Channel1, LogEventDefs.UM_SENSOR1_DC_NOK_ENTERED.Id);
            AddProfileIndependEvent(bson, 3, 2, LogChannelType.Channel1, LogEventDefs.UM_SENSOR1_DC_NOK_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 4, 3, LogChannelType.Channel2, LogEventDefs.UM_SENSOR2_DC_NOK_ENTERED.Id);
            AddProfileIndependEvent(bson, 4, 2, LogChannelType.Channel2, LogEventDefs.UM_SENSOR2_DC_NOK_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 5, 3, LogChannelType.Channel1, LogEventDefs.UM_SENSOR1_AC_NOK_ENTERED.Id);
            AddProfileIndependEvent(bson, 5, 2, LogChannelType.Channel1, LogEventDefs.UM_SENSOR1_AC_NOK_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 6, 3, LogChannelType.Channel2, LogEventDefs.UM_SENSOR2_AC_NOK_ENTERED.Id);
            AddProfileIndependEvent(bson, 6, 2, LogChannelType.Channel2, LogEventDefs.UM_SENSOR2_AC_NOK_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 7, 2, LogChannelType.Channel1, LogEventDefs.UM_SENSOR1_AC_NOK_DELAY_ENTERED.Id);
            AddProfileIndependEvent(bson, 7, 2, LogChannelType.Channel1, LogEventDefs.UM_SENSOR1_AC_NOK_DELAY_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 8, 2, LogChannelType.Channel2, LogEventDefs.UM_SENSOR2_AC_NOK_DELAY_ENTERED.Id);
            AddProfileIndependEvent(bson, 8, 2, LogChannelType.Channel2, LogEventDefs.UM_SENSOR2_AC_NOK_DELAY_LEFT.Id, LogEvtState.LEFT);

            // Entry numbers here are not contiguous; for example 11, 12 and 14 to 24 are not used
            // in this method. A new event needs an entry number and state pair not already
            // present.
            AddProfileIndependEvent(bson, 9, 5, LogChannelType.NA, LogEventDefs.UM_TEMPERATURE_DANGER_ENTERED.Id);
            AddProfileIndependEvent(bson, 9, 2, LogChannelType.NA, LogEventDefs.UM_TEMPERATURE_DANGER_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 10, 3, LogChannelType.NA, LogEventDefs.UM_TEMPERATURE_ALERT_ENTERED.Id);
            AddProfileIndependEvent(bson, 10, 2, LogChannelType.NA, LogEventDefs.UM_TEMPERATURE_ALERT_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 13, 3, LogChannelType.NA, LogEventDefs.UM_CARD_BYPASS_ACTIVATED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 13, 3, LogChannelType.NA, LogEventDefs.UM_CARD_BYPASS_DEACTIVATED.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 25, 3, LogChannelType.NA, LogEventDefs.UM_BYPASS_DO1TO3_ACTIVATED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 25, 3, LogChannelType.NA, LogEventDefs.UM_BYPASS_DO1TO3_DEACTIVATED.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 26, 3, LogChannelType.NA, LogEventDefs.UM_BYPASS_DO4TO6_ACTIVATED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 26, 3, LogChannelType.NA, LogEventDefs.UM_BYPASS_DO4TO6_DEACTIVATED.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 33, 3, LogChannelType.NA, LogEventDefs.UM_CARD_STARTS_UP.Id);
            AddProfileIndependEvent(bson, 33, 2, LogChannelType.NA, LogEventDefs.UM_CARD_STARTED_UP.Id, LogEvtState.LEFT);
            // Events with the TRIGGERED state stand alone here and have no paired LEFT call.
            AddProfileIndependEvent(bson, 34, 2, LogChannelType.NA, LogEventDefs.UM_CARD_WARMSTART.Id, LogEvtState.TRIGGERED);
            AddProfileIndependEvent(bson, 35, 3, LogChannelType.NA, LogEventDefs.UM_CARD_REBOOTS.Id, LogEvtState.TRIGGERED);
            AddProfileIndependEvent(bson, 36, 5, LogChannelType.NA, LogEventDefs.UM_CONFIGURATION_FAILURE.Id);
            AddProfileIndependEvent(bson, 37, 2, LogChannelType.NA, LogEventDefs.UM_ADDRESS_RESOLUTION_ASSIGNED.Id);
            // Here the LEFT state carries a higher level than the ENTERED state of the same entry,
            // unlike most pairs in this method.
            AddProfileIndependEvent(bson, 37, 5, LogChannelType.NA, LogEventDefs.UM_ADDRESS_RESOLUTION_NOT_ASSIGNED.Id, LogEvtState.LEFT);
            AddProfileIndependEvent(bson, 38, 2, LogChannelType.NA, LogEventDefs.UM_COMMUNICATION_WITH_CC_ESTABLISHED.Id);
            AddProfileIndependEvent(bson, 38, 2, LogChannelType.NA, LogEventDefs.UM_COMMUNICATION_WITH_CC_LOST.Id, LogEvtState.LEFT);
            AddProfileIndependEvent(bson, 39, 2, LogChannelType.NA, LogEventDefs.UM_CRC_ERROR.Id, LogEvtState.TRIGGERED);
            AddProfileIndependEvent(bson,41, 2, LogChannelType.NA, LogEventDefs.UM_CARD_CONFIGURED_AND_REBOOTED.Id, LogEvtState.TRIGGERED);
            AddProfileIndependEvent(bson, 42, 2, LogChannelType.NA, LogEventDefs.UM_UPDATE_CONFIGURATION_WITHOUT_REBOOT.Id, LogEvtState.TRIGGERED);

            AddProfileIndependEvent(bson, 43, 3, LogChannelType.Channel1, LogEventDefs.UM_RESET_MINMAX_CH1_ENTERED.Id);
            AddProfileIndependEvent(bson, 43, 3, LogChannelType.Channel1, LogEventDefs.UM_RESET_MINMAX_CH1_LEFT.Id, LogEvtState.LEFT);
            AddProfileIndependEvent(bson, 44, 3, LogChannelType.Channel2, LogEventDefs.UM_RESET_MINMAX_CH2_ENTERED.Id);
            AddProfileIndependEvent(bson, 44, 3, LogChannelType.Channel2, LogEventDefs.UM_RESET_MINMAX_CH2_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 45, 5, LogChannelType.NA, LogEventDefs.UM_EEPROM_MEMORY_FAILURE.Id, LogEvtState.TRIGGERED);
            AddProfileIndependEvent(bson, 46, 5, LogChannelType.NA, LogEventDefs.UM_ADC_ERROR.Id, LogEvtState.TRIGGERED);

            AddProfileIndependEvent(bson, 47, 3, LogChannelType.NA, LogEventDefs.UM_SIMULATION_MODE_ACTIVATED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 47, 3, LogChannelType.NA, LogEventDefs.UM_SIMULATION_MODE_DEACTIVED.Id, LogEvtState.LEFT);
            AddProfileIndependEvent(bson, 48, 3, LogChannelType.NA, LogEventDefs.UM_SOFTWARE_SWITCH_ACTIVATED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 48, 3, LogChannelType.NA, LogEventDefs.UM_SOFTWARE_SWITCH_DEACTIVED.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 51, 2, LogChannelType.Channel1, LogEventDefs.UM_KEY_TRIGGERED_MODE_CH1_ENTERED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 51, 3, LogChannelType.Channel1, LogEventDefs.UM_KEY_TRIGGERED_MODE_CH1_LEFT.Id, LogEvtState.LEFT);
            // Entry 60 is listed next to entry 51 rather than in numeric order; the address
            // depends only on the entry number, not on call order.
            AddProfileIndependEvent(bson, 60, 2, LogChannelType.Channel2, LogEventDefs.UM_KEY_TRIGGERED_MODE_CH2_ENTERED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 60, 3, LogChannelType.Channel2, LogEventDefs.UM_KEY_TRIGGERED_MODE_CH2_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 52, 2, LogChannelType.NA, LogEventDefs.UM_DATALOG_REQUEST_EVENT.Id, LogEvtState.TRIGGERED);

            AddProfileIndependEvent(bson, 56, 3, LogChannelType.NA, LogEventDefs.UM_ENTER_SPEED_REDUNDANT_SECONDARY_CHANNEL.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 56, 3, LogChannelType.NA, LogEventDefs.UM_LEFT_SPEED_REDUNDANT_SECONDARY_CHANNEL.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 57, 3, LogChannelType.NA, LogEventDefs.UM_RESET_ROTATION_DIRECTION_ENTERED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 57, 3, LogChannelType.NA, LogEventDefs.UM_RESET_ROTATION_DIRECTION_LEFT.Id, LogEvtState.LEFT);

            // Entry 40 also sits out of numeric order; it is a single TRIGGERED event.
            AddProfileIndependEvent(bson, 40, 3, LogChannelType.NA, LogEventDefs.UM_SOFTWARE_INPUT_OUT_OF_RANGE.Id, LogEvtState.TRIGGERED);

            // Both branches fill entries 49 and 50 with an ENTERED and a LEFT event, so each entry
            // gets exactly one meaning. With the flag true, they are latch resets for digital
            // outputs 1 and 2 on ChannelVarious; otherwise they are latch resets on Channel1 and
            // Channel2.
            if (resetLatchSeperateForeachDigitalOutput)
            {
                AddProfileIndependEvent(bson, 49, 3, LogChannelType.ChannelVarious, LogEventDefs.UM_RESET_LATCH_DO1_ENTERED.Id, LogEvtState.ENTERED);
                AddProfileIndependEvent(bson, 49, 3, LogChannelType.ChannelVarious, LogEventDefs.UM_RESET_LATCH_DO1_LEFT.Id, LogEvtState.LEFT);
                AddProfileIndependEvent(bson, 50, 3, LogChannelType.ChannelVarious, LogEventDefs.UM_RESET_LATCH_DO2_ENTERED.Id, LogEvtState.ENTERED);
                AddProfileIndependEvent(bson, 50, 3, LogChannelType.ChannelVarious, LogEventDefs.UM_RESET_LATCH_DO2_LEFT.Id, LogEvtState.LEFT);
            }
            else
            {
                AddProfileIndependEvent(bson, 49, 3, LogChannelType.Channel1, LogEventDefs.UM_RESET_LATCH_CH1_ENTERED.Id, LogEvtState.ENTERED);
                AddProfileIndependEvent(bson, 49, 3, LogChannelType.Channel1, LogEventDefs.UM_RESET_LATCH_CH1_LEFT.Id, LogEvtState.LEFT);
                AddProfileIndependEvent(bson, 50, 3, LogChannelType.Channel2, LogEventDefs.UM_RESET_LATCH_CH2_ENTERED.Id, LogEvtState.ENTERED);
                AddProfileIndependEvent(bson, 50, 3, LogChannelType.Channel2, LogEventDefs.UM_RESET_LATCH_CH2_LEFT.Id, LogEvtState.LEFT);
            }

            // Entries 58 and 59 are written whatever the flag is.
            AddProfileIndependEvent(bson, 58, 3, LogChannelType.ChannelVarious, LogEventDefs.UM_RESET_LATCH_DO4_ENTERED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 58, 3, LogChannelType.ChannelVarious, LogEventDefs.UM_RESET_LATCH_DO4_LEFT.Id, LogEvtState.LEFT);
            AddProfileIndependEvent(bson, 59, 3, LogChannelType.ChannelVarious, LogEventDefs.UM_RESET_LATCH_DO5_ENTERED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 59, 3, LogChannelType.ChannelVarious, LogEventDefs.UM_RESET_LATCH_DO5_LEFT.Id, LogEvtState.LEFT);

            AddProfileIndependEvent(bson, 61, 3, LogChannelType.Channel1, LogEventDefs.UM_RESET_LATCH_COK_1_ENTERED.Id, LogEvtState.ENTERED);
            AddProfileIndependEvent(bson, 61, 3, LogChannelType.Channel1, LogEventDefs.UM_RESET_LATCH_COK_1_LEFT.Id, LogEvtState.LEFT);
            AddProfileIndependEvent(bson, 62, 3, LogChannelType.Channel2, LogEventDefs.UM_RESET_LATCH_COK_2_ENTERED.Id, LogEvtState.ENTERED);
            // Whichever branch ran, one call of this method makes 70 registrations, so the event
            // counter rises by 70.
            AddProfileIndependEvent(bson, 62, 3, LogChannelType.Channel2, LogEventDefs.UM_RESET_LATCH_COK_2_LEFT.Id, LogEvtState.LEFT);
        }

        /// <summary>
        /// Uses the fixed block address 99/1/entryNo, so only entryNo and the state tell these
        /// events apart. The state defaults to ENTERED and reaches the BSON overload as its int
        /// value.
        /// </summary>
        public static void AddProfileIndependEvent(BsonDocument bson, byte entryNo, byte logLevel, LogChannelType channelNo, ushort eventId, LogEvtState eventState = LogEvtState.ENTERED, ushort errorId = 0)
        {
            BlockAddress addr = new BlockAddress(99, 1, entryNo);
            AddLogEvt(bson, addr, logLevel, channelNo, eventId, (int)eventState, errorId);
        }

        /// <summary>
        /// returns the eventId of the DO "on" events
        /// </summary>
        /// <param name="OutputPin"></param>
        /// <returns>eventID</returns>
        public static ushort GetEventIdDoOn(byte OutputPin)
        {
            // Pins 1 to 6 map to their own on event ids; any other value, including 0 and 7,
            // returns the id of UNKOWN_EVENT instead of throwing.
            return OutputPin switch
            {
                1 => LogEventDefs.UM_DIGITAL_OUTPUT_1_ON.Id,
                2 => LogEventDefs.UM_DIGITAL_OUTPUT_2_ON.Id,
                3 => LogEventDefs.UM_DIGITAL_OUTPUT_3_ON.Id,
                4 => LogEventDefs.UM_DIGITAL_OUTPUT_4_ON.Id,
                5 => LogEventDefs.UM_DIGITAL_OUTPUT_5_ON.Id,
                6 => LogEventDefs.UM_DIGITAL_OUTPUT_6_ON.Id,
                _ => LogEventDefs.UNKOWN_EVENT.Id,
            };
        }

        /// <summary>
        /// returns the eventId of the DO "off" events
        /// </summary>
        /// <param name="OutputPin"></param>
        /// <returns>eventID</returns>
        public static ushort GetEventIdDoOff(byte OutputPin)
        {
            // Uses the same pin range and fallback as GetEventIdDoOn, but returns the off event
            // ids.
            return OutputPin switch
            {
                1 => LogEventDefs.UM_DIGITAL_OUTPUT_1_OFF.Id,
                2 => LogEventDefs.UM_DIGITAL_OUTPUT_2_OFF.Id,
                3 => LogEventDefs.UM_DIGITAL_OUTPUT_3_OFF.Id,
                4 => LogEventDefs.UM_DIGITAL_OUTPUT_4_OFF.Id,
                5 => LogEventDefs.UM_DIGITAL_OUTPUT_5_OFF.Id,
                6 => LogEventDefs.UM_DIGITAL_OUTPUT_6_OFF.Id,
                _ => LogEventDefs.UNKOWN_EVENT.Id,
            };
        }
    }
}
