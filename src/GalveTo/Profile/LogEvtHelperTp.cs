/*
 * Registers the TP card's log event definitions into a BSON document and maps digital output
 * numbers to their on and off event IDs. Every registration goes through
 * AddProfileIndependEventTp. It turns an index and entry number into a BlockAddress whose first
 * part is fixed at 99, then hands the event to LogEvtHelper.AddLogEvt.
 * AddTpApplicationIndependantLogEvents is a fixed table of such calls, all at index 1, so adding
 * an event means picking an entry number, level and state that fit the existing pairs. The two
 * lookup methods are plain switches and keep no state.
 */
using System;
using DravaRia.AtgCommunication;
using BsonParser;
using LogEvent = CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using CommonUIInterface.Extensions;
using DixonProfileModule.Common;

namespace GalveTo.Profile
{
	internal class LogEvtHelperTp
	{
		/// <summary>
		/// Adds one event at address (99, idx, entryNo) with the given log level and state.
		/// logChannel defaults to NA and errorId to 0, and the table relies on these defaults for
		/// every event not tied to a sensor channel, such as the temperature and card events.
		/// </summary>
		public static void AddProfileIndependEventTp(BsonDocument bson,
		                                             Byte idx,
		                                             Byte entryNo,
		                                             Byte logLevel,
		                                             UInt16 eventId,
		                                             LogEvtState eventState,
		                                             LogChannelType logChannel = LogChannelType.NA,
		                                             UInt16 errorId=0)
		{
			// Only idx and entryNo vary between calls, because every event this helper adds gets
			// the same 99 as its first address part. Two calls with equal idx and entryNo
			// therefore produce the same address, which is what lets an ENTERED and a LEFT event
			// form a pair.
			BlockAddress addr = new BlockAddress(99, idx, entryNo);
			// AddLogEvt takes the channel before the event ID, the reverse of this method's
			// parameter order, and it receives the state as its int value. Keep this order in mind
			// when editing the forwarded arguments.
			LogEvtHelper.AddLogEvt(bson, 
			                        addr, logLevel, logChannel, eventId,(int)eventState,errorId);
		}

		/// <summary>
		/// Fills bson with the fixed TP event table, all at index 1. Entry numbers used are 1 to
		/// 10, 13, 25 to 28, 33 to 39, 41 to 43 and 45 to 64, and entries 25 to 28 are listed last
		/// even though their numbers are lower. Most pairs log entering at level 3 or 5 and leaving
		/// at 2. The bypass, reset min/max and latch-reset pairs keep level 3 for both halves, and
		/// several other pairs use level 2 for both.
		/// </summary>
		public static void AddTpApplicationIndependantLogEvents(BsonDocument bson)
		{
			// Paired events share one entry number: the ENTERED one is logged when a condition is
			// entered and the LEFT one when it is left, so both halves of a pair must keep the
			// same entry number.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 01, 3, LogEvent.LogEventDefs.TP_SENSOR1A_NOK_ENTERED.Id, LogEvtState.ENTERED , LogChannelType.Channel1A);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 01, 2, LogEvent.LogEventDefs.TP_SENSOR1A_NOK_LEFT.Id, LogEvtState.LEFT , LogChannelType.Channel1A);
			
			// Sensor entries 1 to 8 follow channels 1A, 1B, 2A, 2B, 3A, 3B, 4A and 4B in that
			// order, each passing its own channel. Entering logs at level 3 and leaving at 2.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 02, 3, LogEvent.LogEventDefs.TP_SENSOR1B_NOK_ENTERED.Id, LogEvtState.ENTERED , LogChannelType.Channel1B);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 02, 2, LogEvent.LogEventDefs.TP_SENSOR1B_NOK_LEFT.Id, LogEvtState.LEFT , LogChannelType.Channel1B);
			
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 03, 3, LogEvent.LogEventDefs.TP_SENSOR2A_NOK_ENTERED.Id, LogEvtState.ENTERED , LogChannelType.Channel2A);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 03, 2, LogEvent.LogEventDefs.TP_SENSOR2A_NOK_LEFT.Id, LogEvtState.LEFT , LogChannelType.Channel2A);
			
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 04, 3, LogEvent.LogEventDefs.TP_SENSOR2B_NOK_ENTERED.Id, LogEvtState.ENTERED , LogChannelType.Channel2B);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 04, 2, LogEvent.LogEventDefs.TP_SENSOR2B_NOK_LEFT.Id, LogEvtState.LEFT , LogChannelType.Channel2B);
			
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 05, 3, LogEvent.LogEventDefs.TP_SENSOR3A_NOK_ENTERED.Id, LogEvtState.ENTERED , LogChannelType.Channel3A);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 05, 2, LogEvent.LogEventDefs.TP_SENSOR3A_NOK_LEFT.Id, LogEvtState.LEFT , LogChannelType.Channel3A);
			
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 06, 3, LogEvent.LogEventDefs.TP_SENSOR3B_NOK_ENTERED.Id, LogEvtState.ENTERED , LogChannelType.Channel3B);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 06, 2, LogEvent.LogEventDefs.TP_SENSOR3B_NOK_LEFT.Id, LogEvtState.LEFT , LogChannelType.Channel3B);
			
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 07, 3, LogEvent.LogEventDefs.TP_SENSOR4A_NOK_ENTERED.Id, LogEvtState.ENTERED , LogChannelType.Channel4A);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 07, 2, LogEvent.LogEventDefs.TP_SENSOR4A_NOK_LEFT.Id, LogEvtState.LEFT , LogChannelType.Channel4A);
			
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 08, 3, LogEvent.LogEventDefs.TP_SENSOR4B_NOK_ENTERED.Id, LogEvtState.ENTERED , LogChannelType.Channel4B);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 08, 2, LogEvent.LogEventDefs.TP_SENSOR4B_NOK_LEFT.Id, LogEvtState.LEFT , LogChannelType.Channel4B);
			
			// The temperature pairs pass no channel, so they take the defaults NA and error ID 0.
			// Danger enters at level 5, the highest in this table, while alert enters at 3, and
			// both leave at 2.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 09, 5, LogEvent.LogEventDefs.TP_TEMPERATURE_DANGER_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 09, 2, LogEvent.LogEventDefs.TP_TEMPERATURE_DANGER_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 10, 3, LogEvent.LogEventDefs.TP_TEMPERATURE_ALERT_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 10, 2, LogEvent.LogEventDefs.TP_TEMPERATURE_ALERT_LEFT.Id, LogEvtState.LEFT);

			// Card bypass keeps level 3 for both halves, with activation as the ENTERED half and
			// deactivation as the LEFT half.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 13, 3, LogEvent.LogEventDefs.TP_CARD_BYPASS_ACTIVATED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 13, 3, LogEvent.LogEventDefs.TP_CARD_BYPASS_DEACTIVATED.Id, LogEvtState.LEFT);

			// Start-up is a pair on entry 33: the starting event is the ENTERED half, and the
			// finished start-up is the LEFT half, logged at level 2.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 33, 3, LogEvent.LogEventDefs.TP_CARD_STARTS_UP.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 33, 2, LogEvent.LogEventDefs.TP_CARD_STARTED_UP.Id, LogEvtState.LEFT);

			// Warm start finished has an ENTERED event but no LEFT partner in its entry.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 34, 2, LogEvent.LogEventDefs.TP_WARM_START_FINISHED.Id, LogEvtState.ENTERED);
			
			// TRIGGERED events stand alone on their entry and have no matching enter or leave
			// event.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 35, 3, LogEvent.LogEventDefs.TP_CARD_REBOOTS.Id, LogEvtState.TRIGGERED);

			// Configuration failure logs at level 5, the same level as the temperature danger
			// entry.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 36, 5, LogEvent.LogEventDefs.TP_CONFIGURATION_FAILURE.Id, LogEvtState.TRIGGERED);
			// The assigned state is the ENTERED half and the not-assigned state is the LEFT half.
			// Communication with CC on entry 38 follows the same direction, with established
			// entered and lost left.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 37, 2, LogEvent.LogEventDefs.TP_BUS_ADDRESS_ASSIGNED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 37, 2, LogEvent.LogEventDefs.TP_BUS_ADDRESS_NOT_ASSIGNED.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 38, 2, LogEvent.LogEventDefs.TP_COMMUNICATION_WITH_CC_ESTABLISHED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 38, 2, LogEvent.LogEventDefs.TP_COMMUNICATION_WITH_CC_LOST.Id, LogEvtState.LEFT);

			// Entry 40 is skipped between the checksum event and the configured events at 41 and
			// 42.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 39, 2, LogEvent.LogEventDefs.TP_MISMATCHED_CHECKSUM.Id, LogEvtState.TRIGGERED);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 41, 2, LogEvent.LogEventDefs.TP_CARD_CONFIGURED_AND_REBOOTED.Id, LogEvtState.TRIGGERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 42, 2, LogEvent.LogEventDefs.TP_CARD_CONFIGURED.Id, LogEvtState.TRIGGERED);
			
			// Reset min/max, like the latch resets after it, logs both halves at level 3.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 43, 3, LogEvent.LogEventDefs.TP_RESET_MINMAX_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 43, 3, LogEvent.LogEventDefs.TP_RESET_MINMAX_LEFT.Id, LogEvtState.LEFT);

			// The EEPROM and ADC errors take separate entries 45 and 46 and log at level 2. Entry
			// 44 is not used here.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 45, 2, LogEvent.LogEventDefs.TP_EEPROM_ERROR.Id, LogEvtState.TRIGGERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 46, 2, LogEvent.LogEventDefs.TP_ADC_ERROR.Id, LogEvtState.TRIGGERED);

			// The simulation mode and software switch pairs on entries 47 and 48 log both halves
			// at level 2.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 47, 2, LogEvent.LogEventDefs.TP_SIMULATION_MODE_ACTIVATED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 47, 2, LogEvent.LogEventDefs.TP_SIMULATION_MODE_DEACTIVATED.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 48, 2, LogEvent.LogEventDefs.TP_SOFTWARE_SWITCH_ACTIVATED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 48, 2, LogEvent.LogEventDefs.TP_SOFTWARE_SWITCH_DEACTIVATED.Id, LogEvtState.LEFT);

			// Latch resets for outputs DO1 to DO16 sit on entries 49 to 64, so each entry is 48
			// plus the output number. For example, DO16 gives 48 + 16 = 64. Adding or moving an
			// output means keeping this offset.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 49, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO1_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 49, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO1_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 50, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO2_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 50, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO2_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 51, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO3_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 51, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO3_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 52, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO4_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 52, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO4_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 53, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO5_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 53, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO5_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 54, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO6_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 54, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO6_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 55, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO7_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 55, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO7_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 56, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO8_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 56, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO8_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 57, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO9_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 57, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO9_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 58, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO10_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 58, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO10_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 59, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO11_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 59, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO11_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 60, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO12_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 60, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO12_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 61, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO13_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 61, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO13_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 62, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO14_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 62, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO14_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 63, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO15_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 63, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO15_LEFT.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 64, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO16_ENTERED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 64, 3, LogEvent.LogEventDefs.TP_RESET_LATCH_DO16_LEFT.Id, LogEvtState.LEFT);

			// Channel bypasses 1 to 4 use entries 25 to 28, each entry being 24 plus the channel
			// number, so CH3 gives 27. They are listed after the latch resets even though their
			// entries are lower.
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 25, 3, LogEvent.LogEventDefs.TP_BYPASS_CH1_ACTIVATED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 25, 3, LogEvent.LogEventDefs.TP_BYPASS_CH1_DEACTIVATED.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 26, 3, LogEvent.LogEventDefs.TP_BYPASS_CH2_ACTIVATED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 26, 3, LogEvent.LogEventDefs.TP_BYPASS_CH2_DEACTIVATED.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 27, 3, LogEvent.LogEventDefs.TP_BYPASS_CH3_ACTIVATED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 27, 3, LogEvent.LogEventDefs.TP_BYPASS_CH3_DEACTIVATED.Id, LogEvtState.LEFT);

			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 28, 3, LogEvent.LogEventDefs.TP_BYPASS_CH4_ACTIVATED.Id, LogEvtState.ENTERED);
			LogEvtHelperTp.AddProfileIndependEventTp(bson, 01, 28, 3, LogEvent.LogEventDefs.TP_BYPASS_CH4_DEACTIVATED.Id, LogEvtState.LEFT);
		}



		/// <summary>
		/// Returns the ON event ID for a digital output numbered 1 to 16, so pin 3 gives
		/// TP_DIGITAL_OUTPUT_3_ON.Id. Pin 0 and pins 17 or higher do not throw but fall through to
		/// the default.
		/// </summary>
		public static ushort GetEventIdDoOn(byte OutputPin)
		{
			switch (OutputPin)
			{
				case 1: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_1_ON.Id;
				case 2: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_2_ON.Id;
				case 3: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_3_ON.Id;
				case 4: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_4_ON.Id;
				case 5: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_5_ON.Id;
				case 6: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_6_ON.Id;
				case 7: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_7_ON.Id;
				case 8: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_8_ON.Id;
				case 9: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_9_ON.Id;
				case 10: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_10_ON.Id;
				case 11: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_11_ON.Id;
				case 12: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_12_ON.Id;
				case 13: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_13_ON.Id;
				case 14: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_14_ON.Id;
				case 15: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_15_ON.Id;
				case 16: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_16_ON.Id;
				// Any pin outside 1 to 16 yields the UNKOWN_EVENT ID. A caller that needs to
				// reject bad pins has to compare the result against that ID.
				default: return LogEvent.LogEventDefs.UNKOWN_EVENT.Id;
			}
		}

		/// <summary>
		/// Mirrors GetEventIdDoOn for OFF events over the same 1-to-16 range. A new output needs a
		/// case in both switches, or one direction will map to the unknown ID.
		/// </summary>
		public static ushort GetEventIdDoOff(byte OutputPin)
		{
			switch (OutputPin)
			{
				case 1: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_1_OFF.Id;
				case 2: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_2_OFF.Id;
				case 3: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_3_OFF.Id;
				case 4: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_4_OFF.Id;
				case 5: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_5_OFF.Id;
				case 6: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_6_OFF.Id;
				case 7: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_7_OFF.Id;
				case 8: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_8_OFF.Id;
				case 9: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_9_OFF.Id;
				case 10: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_10_OFF.Id;
				case 11: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_11_OFF.Id;
				case 12: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_12_OFF.Id;
				case 13: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_13_OFF.Id;
				case 14: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_14_OFF.Id;
				case 15: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_15_OFF.Id;
				case 16: return LogEvent.LogEventDefs.TP_DIGITAL_OUTPUT_16_OFF.Id;
				default: return LogEvent.LogEventDefs.UNKOWN_EVENT.Id;
			}
		}
	}
}
