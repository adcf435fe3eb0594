using CommonDAVFramework.Helper;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Commands;
using System;
using System.ComponentModel;
using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
			/// <summary>
			/// BlockType 30 diagnostic block; stream order is the field order, with sixteen one-bit
			/// flags packed between the voltages and the error code.
			/// </summary>
			[I18N("PelraVia")]
		[BlockType(30)]
			/// <summary>
			/// Debugdata Blockformat
			/// </summary>
		public class BobRelayDebugData : AbstractBlock, ByteSerializable
		{
						
			/// <summary>
			/// Card temperatures are exposed raw, with no scaling, unlike the temperature alarm in
			/// the basic configuration block.
			/// </summary>
			[IncludeInStream]
			/// <summary>
			/// Minimal card temperature ever measured
			/// </summary>
			public short _min_card_temp;
			
			[IncludeInStream]
			/// <summary>
			/// Maximal card temperature ever measured
			/// </summary>
			public short _max_card_temp;
			
			/// <summary>
			/// Two-byte counters wrap at 65535 unless the device stops them; nothing here detects
			/// that.
			/// </summary>
			[IncludeInStream]
			/// <summary>
			/// Number of external resets (starts) since ever
			/// </summary>
			public ushort _ext_resets_starts;
			
			[IncludeInStream]
			/// <summary>
			/// Number of other resets since ever
			/// </summary>
			public ushort _other_resets;
			
			/// <summary>
			/// Feedback voltages are also raw counts; no unit conversion is applied.
			/// </summary>
			[IncludeInStream]
			/// <summary>
			/// Currentfeedback voltage
			/// </summary>
			public ushort _current_feedback_voltage;
			
			[IncludeInStream]
			/// <summary>
			/// Lowest ever measured feedback voltage
			/// </summary>
			public ushort _min_feedback_voltage;
			
			[IncludeInStream]
			/// <summary>
			/// Highest ever measured feedback voltage
			/// </summary>
			public ushort _max_feedback_voltage;
			
			/// <summary>
			/// From here each flag takes one bit in the stream; the sixteen bits run from the
			/// EEPROM error first to the software error last, so order here is bit order.
			/// </summary>
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// EEPROM error
			/// </summary>
			public byte _flag_eeprom_error;
			
			/// <summary>
			/// The nine temperature alarm flags are one per input chip, numbered 1 to 9; adding or
			/// removing one shifts every later bit.
			/// </summary>
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Temperature input chip 1 to high
			/// </summary>
			public byte _flag_temp_input_ic1_alarm;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Temperature input chip 2 to high
			/// </summary>
			public byte _flag_temp_input_ic2_alarm;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Temperature input chip 3 to high
			/// </summary>
			public byte _flag_temp_input_ic3_alarm;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Temperature input chip 4 to high
			/// </summary>
			public byte _flag_temp_input_ic4_alarm;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Temperature input chip 5 to high
			/// </summary>
			public byte _flag_temp_input_ic5_alarm;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Temperature input chip 6 to high
			/// </summary>
			public byte _flag_temp_input_ic6_alarm;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Temperature input chip 7 to high
			/// </summary>
			public byte _flag_temp_input_ic7_alarm;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Temperature input chip 8 to high
			/// </summary>
			public byte _flag_temp_input_ic8_alarm;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Temperature input chip 9 to high
			/// </summary>
			public byte _flag_temp_input_ic9_alarm;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Input chip error
			/// </summary>
			public byte _flag_input_ic_error;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Relay power error
			/// </summary>
			public byte _flag_relay_power_error;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// PWM error
			/// </summary>
			public byte _flag_pwm_error;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// High speed clock error
			/// </summary>
			public byte _flag_high_speed_clock_error;
			
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Low speed clock error (RTC not running)
			/// </summary>
			public byte _flag_low_speed_clock_error;
			
			/// <summary>
			/// As the sixteenth flag this is the last bit of the flag group, which the label calls
			/// bit 15; it should be read with the error code that follows.
			/// </summary>
			[IncludeInStream(BitLength=1)]
			/// <summary>
			/// Bit 15: Software error (see error code)
			/// </summary>
			public byte _flag_sw_error;
			
			/// <summary>
			/// Four-byte error code after the flag bits; it is only shown raw and not decoded here.
			/// </summary>
			[IncludeInStream]
			/// <summary>
			/// Error code
			/// </summary>
			public uint _sw_errorcode;
			
		/// <summary>
		/// Same construction order as the other blocks; initVars does nothing here, so all counters
		/// and flags start at zero.
		/// </summary>
		public BobRelayDebugData()
		{
			initVars();    
			   var InitCustomMethod = GetType().GetMethod("InitCustomCode", new Type[0]);
			   if (InitCustomMethod != null)
			   {             
				  InitCustomMethod.Invoke(this, null);
			   }
		}
		private void initVars()
		{
		}
		protected void CheckMarks()
		{
		}

			/// <summary>
			/// Minimal card temperature ever measured
			/// </summary>
			[Description("lblMinimalcardtemperatureevermeasured")]
            public short Min_Card_Temp
            {
				get
				{					
					return _min_card_temp;
				}
				set
				{
					_min_card_temp = value;
				}
			}		
			/// <summary>
			/// Maximal card temperature ever measured
			/// </summary>
			[Description("lblMaximalcardtemperatureevermeasured")]
            public short Max_Card_Temp
            {
				get
				{					
					return _max_card_temp;
				}
				set
				{
					_max_card_temp = value;
				}
			}		
			/// <summary>
			/// Number of external resets (starts) since ever
			/// </summary>
			[Description("lblNumberofexternalresetsstartssinceever")]
            public ushort Ext_Resets_Starts
            {
				get
				{					
					return _ext_resets_starts;
				}
				set
				{
					_ext_resets_starts = value;
				}
			}		
			/// <summary>
			/// Number of other resets since ever
			/// </summary>
			[Description("lblNumberofotherresetssinceever")]
            public ushort Other_Resets
            {
				get
				{					
					return _other_resets;
				}
				set
				{
					_other_resets = value;
				}
			}		
			/// <summary>
			/// Currentfeedback voltage
			/// </summary>
			[Description("lblCurrentfeedbackvoltage")]
            public ushort Current_Feedback_Voltage
            {
				get
				{					
					return _current_feedback_voltage;
				}
				set
				{
					_current_feedback_voltage = value;
				}
			}		
			/// <summary>
			/// Lowest ever measured feedback voltage
			/// </summary>
			[Description("lblLowestevermeasuredfeedbackvoltage")]
            public ushort Min_Feedback_Voltage
            {
				get
				{					
					return _min_feedback_voltage;
				}
				set
				{
					_min_feedback_voltage = value;
				}
			}		
			/// <summary>
			/// Highest ever measured feedback voltage
			/// </summary>
			[Description("lblHighestevermeasuredfeedbackvoltage")]
            public ushort Max_Feedback_Voltage
            {
				get
				{					
					return _max_feedback_voltage;
				}
				set
				{
					_max_feedback_voltage = value;
				}
			}		
			/// <summary>
			/// EEPROM error
			/// </summary>
			[Description("lblEepromerror")]
            public bool Flag_Eeprom_Error
            {
				get
				{					
					// Flags are shown as bools and written back as a byte through
					// StandartConversion; no change notification is raised by these setters.
					return StandartConversion.Convert<bool>(_flag_eeprom_error);
				}
				set
				{
					_flag_eeprom_error = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Temperature input chip 1 to high
			/// </summary>
			[Description("lblTemperatureinputchip1tohigh")]
            public bool Flag_Temp_Input_Ic1_Alarm
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_temp_input_ic1_alarm);
				}
				set
				{
					_flag_temp_input_ic1_alarm = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Temperature input chip 2 to high
			/// </summary>
			[Description("lblTemperatureinputchip2tohigh")]
            public bool Flag_Temp_Input_Ic2_Alarm
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_temp_input_ic2_alarm);
				}
				set
				{
					_flag_temp_input_ic2_alarm = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Temperature input chip 3 to high
			/// </summary>
			[Description("lblTemperatureinputchip3tohigh")]
            public bool Flag_Temp_Input_Ic3_Alarm
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_temp_input_ic3_alarm);
				}
				set
				{
					_flag_temp_input_ic3_alarm = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Temperature input chip 4 to high
			/// </summary>
			[Description("lblTemperatureinputchip4tohigh")]
            public bool Flag_Temp_Input_Ic4_Alarm
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_temp_input_ic4_alarm);
				}
				set
				{
					_flag_temp_input_ic4_alarm = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Temperature input chip 5 to high
			/// </summary>
			[Description("lblTemperatureinputchip5tohigh")]
            public bool Flag_Temp_Input_Ic5_Alarm
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_temp_input_ic5_alarm);
				}
				set
				{
					_flag_temp_input_ic5_alarm = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Temperature input chip 6 to high
			/// </summary>
			[Description("lblTemperatureinputchip6tohigh")]
            public bool Flag_Temp_Input_Ic6_Alarm
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_temp_input_ic6_alarm);
				}
				set
				{
					_flag_temp_input_ic6_alarm = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Temperature input chip 7 to high
			/// </summary>
			[Description("lblTemperatureinputchip7tohigh")]
            public bool Flag_Temp_Input_Ic7_Alarm
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_temp_input_ic7_alarm);
				}
				set
				{
					_flag_temp_input_ic7_alarm = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Temperature input chip 8 to high
			/// </summary>
			[Description("lblTemperatureinputchip8tohigh")]
            public bool Flag_Temp_Input_Ic8_Alarm
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_temp_input_ic8_alarm);
				}
				set
				{
					_flag_temp_input_ic8_alarm = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Temperature input chip 9 to high
			/// </summary>
			[Description("lblTemperatureinputchip9tohigh")]
            public bool Flag_Temp_Input_Ic9_Alarm
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_temp_input_ic9_alarm);
				}
				set
				{
					_flag_temp_input_ic9_alarm = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Input chip error
			/// </summary>
			[Description("lblInputchiperror")]
            public bool Flag_Input_Ic_Error
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_input_ic_error);
				}
				set
				{
					_flag_input_ic_error = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Relay power error
			/// </summary>
			[Description("lblRelaypowererror")]
            public bool Flag_Relay_Power_Error
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_relay_power_error);
				}
				set
				{
					_flag_relay_power_error = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// PWM error
			/// </summary>
			[Description("lblPwmerror")]
            public bool Flag_Pwm_Error
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_pwm_error);
				}
				set
				{
					_flag_pwm_error = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// High speed clock error
			/// </summary>
			[Description("lblHighspeedclockerror")]
            public bool Flag_High_Speed_Clock_Error
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_high_speed_clock_error);
				}
				set
				{
					_flag_high_speed_clock_error = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Low speed clock error (RTC not running)
			/// </summary>
			[Description("lblLowspeedclockerrorrtcnotrunning")]
            public bool Flag_Low_Speed_Clock_Error
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_low_speed_clock_error);
				}
				set
				{
					_flag_low_speed_clock_error = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Bit 15: Software error (see error code)
			/// </summary>
			[Description("lblBit15softwareerrorseeerrorcode")]
            public bool Flag_Sw_Error
            {
				get
				{					
					return StandartConversion.Convert<bool>(_flag_sw_error);
				}
				set
				{
					_flag_sw_error = StandartConversion.Convert<byte>(value);
				}
			}		
			/// <summary>
			/// Error code
			/// </summary>
			[Description("lblErrorcode")]
            public uint Sw_Errorcode
            {
				get
				{					
					return _sw_errorcode;
				}
				set
				{
					_sw_errorcode = value;
				}
			}		
		}
	}
