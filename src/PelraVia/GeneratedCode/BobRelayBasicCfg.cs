/*
 * Holds config block type 27: a signed raw temperature alarm and a reserved word. The alarm is
 * stored as a short for the byte stream and exposed as a double through StandartConversion. The
 * constructor runs initVars first and then any public InitCustomCode on the runtime type.
 */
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
			[I18N("PelraVia")]
		[BlockType(27)]
			/// <summary>
			/// Basic IO-Board Configuration Block
			/// </summary>
		public class BobRelayBasicCfg : AbstractBlock, ByteSerializable
		{
						
			[IncludeInStream]
			/// <summary>
			/// Temperature alarm
			/// </summary>
			public short _temp_alarm;
			
			[IncludeInStream]
			/// <summary>
			/// Reserved
			/// </summary>
			public ushort _reserved;
			
		public BobRelayBasicCfg()
		{
			initVars();    
			   // GetType returns the runtime type, so a subclass's public parameterless
			   // InitCustomCode is found here and runs after initVars.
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
			/// Temperature alarm
			/// </summary>
			[DisplayName("lblData")]
			[Description("lblTemperaturealarm")]
            public double Temp_Alarm
            {
				get
				{					
					// The getter and setter pass the same 0.1 and 0 arguments and differ only in
					// the final flag, so a change to one must be mirrored in the other.
					return StandartConversion.Convert<double>(_temp_alarm,0.1,0,false);
				}
				set
				{
					_temp_alarm = StandartConversion.Convert<short>(value,0.1,0,true);
				}
			}		
			/// <summary>
			/// Reserved
			/// </summary>
			[Description("lblReserved")]
            public ushort Reserved
            {
				get
				{					
					return _reserved;
				}
				set
				{
					// Unlike the BindableBase types, this setter raises no PropertyChanged itself.
					_reserved = value;
				}
			}		
		}
	}
