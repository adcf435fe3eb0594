/*
 * Wraps an array of BobRelayEvent entries that bindings see as the single Events property.
 * initVars sizes the array before any custom init code runs.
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
		/// List of Eventblocks (Blocktyp Event)
		/// </summary>
		public class BobRelayEventList : BindableBase, ByteSerializable
		{
						
			[IncludeInStream]
			/// <summary>
			/// Events
			/// </summary>
			public BobRelayEvent[] _events;
			
		public BobRelayEventList()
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
			// A new list starts with 20 slots.
			_events = CommonDAVFramework.Helper.ArrayHelper.InitArray<BobRelayEvent>(20);
		}
		protected void CheckMarks()
		{
		}

			/// <summary>
			/// Events
			/// </summary>
			[Description("lblEvents")]
            public BobRelayEvent[] Events
            {
				get
				{					
					return _events;
				}
				set
				{
					// Only replacing the whole array raises Events. Edits to one element notify on
					// that element alone.
					_events = value;
					RaisePropertyChanged("Events");
				}
			}		
		}
	}
