/*
 * Describes one event entry: its type, its number and a millisecond timestamp. Each setter
 * notifies bound views through PropertyChanged. It derives from BindableBase and has no BlockType
 * attribute, so it serves as an element of BobRelayEventList rather than as a block of its own.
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
		
		/// <summary>
		/// Event 
		/// </summary>
		public class BobRelayEvent : BindableBase, ByteSerializable
		{
						
			[IncludeInStream]
			/// <summary>
			/// Event type
			/// </summary>
			public BobRelayEventEnum _eventType;
			
			[IncludeInStream]
			/// <summary>
			/// Eventnumber
			/// </summary>
			public ushort _eventNo;
			
			[IncludeInStream]
			/// <summary>
			/// Time in ms since 1_1_1970
			/// </summary>
			public ulong _time;
			
		public BobRelayEvent()
		{
			initVars();    
			   // This runs after initVars, so custom init code sees the NO_EVENT default and can
			   // override it.
			   var InitCustomMethod = GetType().GetMethod("InitCustomCode", new Type[0]);
			   if (InitCustomMethod != null)
			   {             
				  InitCustomMethod.Invoke(this, null);
			   }
		}
		private void initVars()
		{
			// Set explicitly so a new entry reads as NO_EVENT whatever numeric value that member
			// has.
			_eventType = BobRelayEventEnum.NO_EVENT;
		}
		protected void CheckMarks()
		{
		}

			/// <summary>
			/// Event type
			/// </summary>
			[Description("lblEventtype")]
            public BobRelayEventEnum Eventtype
            {
				get
				{					
					return _eventType;
				}
				set
				{
					_eventType = value;
					// The string must match the property name exactly, or bindings to Eventtype
					// stop refreshing after a rename.
					RaisePropertyChanged("Eventtype");
				}
			}		
			/// <summary>
			/// Eventnumber
			/// </summary>
			[Description("lblEventnumber")]
            public ushort Eventno
            {
				get
				{					
					return _eventNo;
				}
				set
				{
					_eventNo = value;
					RaisePropertyChanged("Eventno");
				}
			}		
			/// <summary>
			/// Time in ms since 1_1_1970
			/// </summary>
			[Description("lblTimeinmssince111970")]
            public ulong Time
            {
				get
				{					
					return _time;
				}
				set
				{
					// Stored as given in milliseconds; for a date, cast to long and pass it to
					// DateTimeOffset.FromUnixTimeMilliseconds.
					_time = value;
					RaisePropertyChanged("Time");
				}
			}		
		}
	}
