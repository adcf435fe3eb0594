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
	/// Field order below is the stream order: the IncludeInStream fields are read and written in
	/// declaration order, so reordering, inserting or retyping one shifts every later byte.
	/// </summary>
	[I18N("PelraVia")]
		
		/// <summary>
		/// Xtent Config Block Header
		/// </summary>
		public class BlockHeader : BindableBase, ByteSerializable
		{
						
			[IncludeInStream]
			/// <summary>
			/// Identifies a specific configuration block type e.g. sensor
			/// </summary>
			public byte _Component;
			
			[IncludeInStream]
			/// <summary>
			/// index of block element
			/// </summary>
			public byte _Index;
			
			[IncludeInStream]
			/// <summary>
			/// revision of the block
			/// </summary>
			public ushort _Revision;
			
			[IncludeInStream]
			/// <summary>
			/// type of block
			/// </summary>
			public uint _BlockType;
			
			[IncludeInStream]
			/// <summary>
			/// length of the block
			/// </summary>
			public uint _Len;
			
		/// <summary>
		/// Runs initVars first so an optional InitCustomCode, found by reflection with no
		/// parameters, sees initialized fields and can override them.
		/// </summary>
		public BlockHeader()
		{
			initVars();    
			   // GetMethod only finds a public parameterless InitCustomCode; a private or
			   // overloaded-only version is silently skipped.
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
			/// Identifies a specific configuration block type e.g. sensor
			/// </summary>
			[Description("lblIdentifiesaspecificconfigurationblocktypeegsensor")]
            public byte Component
            {
				get
				{					
					return _Component;
				}
				set
				{
					_Component = value;
					RaisePropertyChanged("Component");
				}
			}		
			/// <summary>
			/// index of block element
			/// </summary>
			[Description("lblIndexofblockelement")]
            public byte Index
            {
				get
				{					
					return _Index;
				}
				set
				{
					_Index = value;
					RaisePropertyChanged("Index");
				}
			}		
			/// <summary>
			/// revision of the block
			/// </summary>
			[Description("lblRevisionoftheblock")]
            public ushort Revision
            {
				get
				{					
					return _Revision;
				}
				set
				{
					_Revision = value;
					RaisePropertyChanged("Revision");
				}
			}		
			/// <summary>
			/// type of block
			/// </summary>
			[Description("lblTypeofblock")]
            public uint Blocktype
            {
				get
				{					
					return _BlockType;
				}
				// The property is spelled Blocktype while the field is _BlockType; bindings and
				// the change notification use the property spelling.
				set
				{
					_BlockType = value;
					RaisePropertyChanged("Blocktype");
				}
			}		
			/// <summary>
			/// length of the block
			/// </summary>
			[Description("lblLengthoftheblock")]
            public uint Len
            {
				get
				{					
					return _Len;
				}
				// Len is stored as given and is not checked against the bytes actually serialized.
				set
				{
					_Len = value;
					RaisePropertyChanged("Len");
				}
			}		
		}
	}
