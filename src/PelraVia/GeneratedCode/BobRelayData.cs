/*
 * Carries block type 26 as a raw byte payload, with no field-level meaning applied here. The
 * payload array is created in initVars before any custom init code runs.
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
		[BlockType(26)]
			/// <summary>
			/// These are for example IDENTIFY and VERSION
			/// </summary>
		public class BobRelayData : AbstractBlock, ByteSerializable
		{
						
			[IncludeInStream]
			/// <summary>
			/// Data
			/// </summary>
			public byte[] _data;
			
		public BobRelayData()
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
			// A fresh block starts with 10000 elements. Assigning Data replaces this array
			// outright and raises no change notification.
			_data = CommonDAVFramework.Helper.ArrayHelper.InitArray<byte>(10000);
		}
		protected void CheckMarks()
		{
		}

			/// <summary>
			/// Data
			/// </summary>
			[DisplayName("lblData")]
			[Description("lblData")]
            public byte[] Data
            {
				get
				{					
					return _data;
				}
				set
				{
					_data = value;
				}
			}		
		}
	}
