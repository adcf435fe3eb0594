/*
 * Defines numeric event source ids and maps part of them onto small slot numbers. Most families
 * start one above a multiple of 256 and add the channel or function number; for example,
 * TH_DANGER_CH3 is 512 + 3 = 515. GetIDEventID folds several families onto shared slots 1 to 15,
 * and GetIDEventIndex turns that slot into a zero-based index.
 */
using System;

namespace WendyProfileModule.Common
{
	public class EventIdHelper
	{
		public const uint COK_CH1 = 1;
		public const uint COK_CH2 = 2;
		public const uint COK_CH3 = 3;
		public const uint COK_CH4 = 4;
		public const uint TH_WARNING_CH1 = 257;
		public const uint TH_WARNING_CH2 = 258;
		public const uint TH_WARNING_CH3 = 259;
		public const uint TH_WARNING_CH4 = 260;
		public const uint TH_DANGER_CH1 = 513;
		public const uint TH_DANGER_CH2 = 514;
		public const uint TH_DANGER_CH3 = 515;
		public const uint TH_DANGER_CH4 = 516;
		public const uint BAND_WARNING_CH1 = 769;
		public const uint BAND_WARNING_CH2 = 770;
		public const uint BAND_WARNING_CH3 = 771;
		public const uint BAND_WARNING_CH4 = 772;
		public const uint BAND_DANGER_CH1 = 1025;
		public const uint BAND_DANGER_CH2 = 1026;
		public const uint BAND_DANGER_CH3 = 1027;
		public const uint BAND_DANGER_CH4 = 1028;
		public const uint PEAK_PHASE_WARNING_CH1 = 1281;
		public const uint PEAK_PHASE_WARNING_CH2 = 1282;
		public const uint PEAK_PHASE_WARNING_CH3 = 1283;
		public const uint PEAK_PHASE_WARNING_CH4 = 1284;
		public const uint PEAK_PHASE_DANGER_CH1 = 1537;
		public const uint PEAK_PHASE_DANGER_CH2 = 1538;
		public const uint PEAK_PHASE_DANGER_CH3 = 1539;
		public const uint PEAK_PHASE_DANGER_CH4 = 1540;
		public const uint PEAK_VUE_WARNING_CH1 = 1793;
		public const uint PEAK_VUE_WARNING_CH2 = 1794;
		public const uint PEAK_VUE_WARNING_CH3 = 1795;
		public const uint PEAK_VUE_WARNING_CH4 = 1796;
		public const uint PEAK_VUE_DANGER_CH1 = 2049;
		public const uint PEAK_VUE_DANGER_CH2 = 2050;
		public const uint PEAK_VUE_DANGER_CH3 = 2051;
		public const uint PEAK_VUE_DANGER_CH4 = 2052;
		/// <summary>
		/// The speed function ids run from 2305 to 2310, and the two delta-rpm ids continue the
		/// same block at 2311 and 2312 instead of starting a new multiple of 256.
		/// </summary>
		public const uint SPEED_DO_FCT1 = 2305;
		public const uint SPEED_DO_FCT2 = 2306;
		public const uint SPEED_DO_FCT3 = 2307;
		public const uint SPEED_DO_FCT4 = 2308;
		public const uint SPEED_DO_FCT5 = 2309;
		public const uint SPEED_DO_FCT6 = 2310;
		public const uint SPEED_DELTA_RPM_CH1 = 2311;
		public const uint SPEED_DELTA_RPM_CH2 = 2312;
		public const uint TP_DO_FCT1 = 2561;
		public const uint TP_DO_FCT2 = 2562;
		public const uint TP_DO_FCT3 = 2563;
		public const uint TP_DO_FCT4 = 2564;
		public const uint TP_DO_FCT5 = 2565;
		public const uint TP_DO_FCT6 = 2566;
		public const uint TP_DO_FCT7 = 2567;
		public const uint TP_DO_FCT8 = 2568;
		public const uint TP_DO_FCT9 = 2569;
		public const uint TP_DO_FCT10 = 2570;
		public const uint TP_DO_FCT11 = 2571;
		public const uint TP_DO_FCT12 = 2572;
		public const uint TP_DO_FCT13 = 2573;
		public const uint TP_DO_FCT14 = 2574;
		public const uint TP_DO_FCT15 = 2575;
		public const uint TP_DO_FCT16 = 2576;
		public const uint DIGITAL_IN_1 = 2817;
		public const uint DIGITAL_IN_2 = 2818;
		public const uint DIGITAL_IN_3 = 2819;
		public const uint DIGITAL_IN_4 = 2820;
		public const uint DIGITAL_IN_5 = 2821;
		public const uint NOT_FIRST_ORDER_WARNING_CH1 = 3073;
		public const uint NOT_FIRST_ORDER_WARNING_CH2 = 3074;
		public const uint NOT_FIRST_ORDER_WARNING_CH3 = 3075;
		public const uint NOT_FIRST_ORDER_WARNING_CH4 = 3076;
		public const uint NOT_FIRST_ORDER_DANGER_CH1 = 3329;
		public const uint NOT_FIRST_ORDER_DANGER_CH2 = 3330;
		public const uint NOT_FIRST_ORDER_DANGER_CH3 = 3331;
		public const uint NOT_FIRST_ORDER_DANGER_CH4 = 3332;

		/// <summary>
		/// Returns a slot from 1 to 15. Slots 1 to 6 pair COK channels 1 and 2, threshold warning
		/// channels 1 and 2 and threshold danger channels 1 and 2 with speed and TP functions 1 to
		/// 6 in turn. Slots 7 and 8 hold the channel 1 and 2 warnings of the band, peak-phase,
		/// peak-vue and not-first-order families plus the delta-rpm ids. Slots 9 and 10 hold the
		/// matching dangers, and 11 to 15 are digital inputs 1 to 5.
		/// </summary>
		public static byte GetIDEventID(uint EventSourceId)
		{

			switch (EventSourceId)
			{
				case COK_CH1:
				case SPEED_DO_FCT1:
				case TP_DO_FCT1: return 1;
				case COK_CH2:
				case SPEED_DO_FCT2:
				case TP_DO_FCT2: return 2;
				case TH_WARNING_CH1:
				case SPEED_DO_FCT3:
				case TP_DO_FCT3: return 3;
				case TH_WARNING_CH2:
				case SPEED_DO_FCT4:
				case TP_DO_FCT4: return 4;
				case TH_DANGER_CH1:
				case SPEED_DO_FCT5:
				case TP_DO_FCT5: return 5;
				case TH_DANGER_CH2:
				case SPEED_DO_FCT6:
				case TP_DO_FCT6: return 6;
				case BAND_WARNING_CH1:
				case PEAK_PHASE_WARNING_CH1:
				case PEAK_VUE_WARNING_CH1:
				case SPEED_DELTA_RPM_CH1:
				case NOT_FIRST_ORDER_WARNING_CH1: return 7;
				case BAND_WARNING_CH2:
				case PEAK_PHASE_WARNING_CH2:
				case PEAK_VUE_WARNING_CH2:
				case SPEED_DELTA_RPM_CH2:
				case NOT_FIRST_ORDER_WARNING_CH2: return 8;
				case BAND_DANGER_CH1:
				case PEAK_PHASE_DANGER_CH1:
				case PEAK_VUE_DANGER_CH1:
				case NOT_FIRST_ORDER_DANGER_CH1: return 9;
				case BAND_DANGER_CH2:
				case PEAK_PHASE_DANGER_CH2:
				case PEAK_VUE_DANGER_CH2:
				case NOT_FIRST_ORDER_DANGER_CH2: return 10;
				case DIGITAL_IN_1:
					return 11;
				case DIGITAL_IN_2:
					return 12;
				case DIGITAL_IN_3:
					return 13;
				case DIGITAL_IN_4:
					return 14;
				case DIGITAL_IN_5:
					return 15;

				// Any other id, including every channel 3 and 4 constant and TP functions 7 to 16,
				// ends here with ArgumentException, so callers must pass only mapped ids.
				default:
					throw new ArgumentException("Unassigned event source", "EventSourceId");
			}
		}

		/// <summary>
		/// Zero-based form of the slot, from 0 to 14. For example, PEAK_VUE_DANGER_CH2 (2050) maps
		/// to slot 10 and index 9. Unmapped ids throw from GetIDEventID.
		/// </summary>
		public static int GetIDEventIndex(uint EventSourceId)
		{
			return GetIDEventID(EventSourceId) - 1;
		}
	}
}
