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
	/// Stream layout is fixed by field order and sizes: four single bytes, a 22-character serial
	/// number, then slot, pad, and the version and release fields.
	/// </summary>
	[I18N("PelraVia")]
		
		/// <summary>
		/// BOB Device Identification
		/// </summary>
		public class BobDeviceId : BindableBase, ByteSerializable
		{
						
			[IncludeInStream]
			/// <summary>
			/// module type
			/// </summary>
			public byte _modultype;
			
			/// <summary>
			/// Kept as a placeholder byte so the fields after it stay at their stream offsets;
			/// removing it shifts the serial number and everything below.
			/// </summary>
			[IncludeInStream]
			/// <summary>
			/// not used
			/// </summary>
			public byte _unused1;
			
			[IncludeInStream]
			/// <summary>
			/// subtype
			/// </summary>
			public byte _subtype;
			
			[IncludeInStream]
			/// <summary>
			/// not used
			/// </summary>
			public byte _unused2;
			
			/// <summary>
			/// StringLength fixes the serial number to 22 characters in the stream, so longer
			/// values cannot round-trip in full and shorter ones take the same space.
			/// </summary>
			[IncludeInStream(StringLength = 22)]
			/// <summary>
			/// Serial number
			/// </summary>
			public string _serialNumber;
			
			[IncludeInStream]
			/// <summary>
			/// number of slot id
			/// </summary>
			public byte _slotID;
			
			/// <summary>
			/// Padding byte that keeps the firmware version after the slot id at its stream
			/// position.
			/// </summary>
			[IncludeInStream]
			/// <summary>
			/// not used
			/// </summary>
			public byte _unused3;
			
			/// <summary>
			/// Signed so that beta versions can be carried as negative numbers; changing to ushort
			/// would turn a beta of -3 into 65533.
			/// </summary>
			[IncludeInStream]
			/// <summary>
			/// version of the firmware negative numbers are beta versions
			/// </summary>
			public short _fw_version;
			
			/// <summary>
			/// Firmware release is four bytes wide while the bootloader release below is two; the
			/// widths must match the device layout.
			/// </summary>
			[IncludeInStream]
			/// <summary>
			/// release number of the firmware
			/// </summary>
			public uint _fw_release;
			
			[IncludeInStream]
			/// <summary>
			/// version of the bootloader negative numbers are beta versions
			/// </summary>
			public short _bootloader_version;
			
			[IncludeInStream]
			/// <summary>
			/// release number of the bootloader
			/// </summary>
			public ushort _bootloader_release;
			
		/// <summary>
		/// Same init order as the other blocks: initVars, then an optional reflected
		/// InitCustomCode.
		/// </summary>
		public BobDeviceId()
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
			/// module type
			/// </summary>
			[DisplayName("lblModultype")]
			[Description("lblModuletype")]
            public byte Modultype
            {
				get
				{					
					return _modultype;
				}
				set
				{
					_modultype = value;
					RaisePropertyChanged("Modultype");
				}
			}		
			/// <summary>
			/// not used
			/// </summary>
			[DisplayName("lblUnused1")]
			[Description("lblNotusedalways0")]
            public byte Unused1
            {
				get
				{					
					return _unused1;
				}
				set
				{
					_unused1 = value;
					RaisePropertyChanged("Unused1");
				}
			}		
			/// <summary>
			/// subtype
			/// </summary>
			[DisplayName("lblSubtype")]
			[Description("lblSubtypedependsonmodultype")]
            public byte Subtype
            {
				get
				{					
					return _subtype;
				}
				set
				{
					_subtype = value;
					RaisePropertyChanged("Subtype");
				}
			}		
			/// <summary>
			/// not used
			/// </summary>
			[DisplayName("lblUnused2")]
			[Description("lblNotusedalways0")]
            public byte Unused2
            {
				get
				{					
					return _unused2;
				}
				set
				{
					_unused2 = value;
					RaisePropertyChanged("Unused2");
				}
			}		
			/// <summary>
			/// Serial number
			/// </summary>
			[DisplayName("lblSerialnumber")]
			[Description("lblSerialnumber")]
            public string Serialnumber
            {
				get
				{					
					return _serialNumber;
				}
				set
				{
					_serialNumber = value;
					RaisePropertyChanged("Serialnumber");
				}
			}		
			/// <summary>
			/// number of slot id
			/// </summary>
			[DisplayName("lblSlotid")]
			[Description("lblNumberofslotid")]
            public byte Slotid
            {
				get
				{					
					return _slotID;
				}
				set
				{
					_slotID = value;
					RaisePropertyChanged("Slotid");
				}
			}		
			/// <summary>
			/// not used
			/// </summary>
			[DisplayName("lblUnused3")]
            public byte Unused3
            {
				get
				{					
					return _unused3;
				}
				set
				{
					_unused3 = value;
					RaisePropertyChanged("Unused3");
				}
			}		
			/// <summary>
			/// version of the firmware negative numbers are beta versions
			/// </summary>
			[DisplayName("lblFw_Version")]
			[Description("lblVersionofthefirmwarenegativenumbersarebetaversions")]
            public short Fw_Version
            {
				get
				{					
					return _fw_version;
				}
				set
				{
					_fw_version = value;
					RaisePropertyChanged("Fw_Version");
				}
			}		
			/// <summary>
			/// release number of the firmware
			/// </summary>
			[DisplayName("lblFw_Release")]
			[Description("lblReleasenumberofthefirmware")]
            public uint Fw_Release
            {
				get
				{					
					return _fw_release;
				}
				set
				{
					_fw_release = value;
					RaisePropertyChanged("Fw_Release");
				}
			}		
			/// <summary>
			/// version of the bootloader negative numbers are beta versions
			/// </summary>
			[DisplayName("lblBootloader_Version")]
			[Description("lblVersionofthebootloadernegativenumbersarebetaversions")]
            public short Bootloader_Version
            {
				get
				{					
					return _bootloader_version;
				}
				set
				{
					_bootloader_version = value;
					RaisePropertyChanged("Bootloader_Version");
				}
			}		
			/// <summary>
			/// release number of the bootloader
			/// </summary>
			[DisplayName("lblBootloader_Release")]
			[Description("lblReleasenumberofthebootloader")]
            public ushort Bootloader_Release
            {
				get
				{					
					return _bootloader_release;
				}
				set
				{
					_bootloader_release = value;
					RaisePropertyChanged("Bootloader_Release");
				}
			}		
		}
	}
