/*
 * Fills a BSON profile document with entries that link named profile paths to fields of device
 * data blocks, so a card's I/O state and general information can be looked up by path. Each key is
 * the caller's path plus a suffix. Keys ending in ".DS" hold the result of
 * BlockDataSourceHelper.CreateBlockDataSource, built from a block address and a lambda that
 * selects a field. ".S" keys hold a scale value, ".U" keys a unit id from the i18n manager, and
 * ".C" keys a constant. AddHWStateFields writes the ".IO." subtree and AddCardInfo the ".General."
 * subtree; neither depends on the other, but both need an Ii18nManager registered with the service
 * locator.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;

namespace LanviVia.Profile.OPCData
{
	public class HardwareState
	{
		/// <summary>
		/// Shared, static instance; it is only read, to supply the module type id written in
		/// AddCardInfo.
		/// </summary>
		private static readonly ModuleTypes moduleTypes = new ModuleTypes();

		/// <summary>
		/// Adds analog output, digital output, digital input and bypass entries under path +
		/// ".IO.", all read from one system status block.
		/// </summary>
		public static void AddHWStateFields(BsonDocument bson, string path)
		{
			var i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
			// Every entry this method writes reads from this same system status block address.
			var adr_SystemStatus = new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1, 0);
			// The method works on its own copy of path, so the caller's string is unchanged; a
			// path of "Cards[0]" gives keys such as "Cards[0].IO.AnalogOut1.DS".
			path = path + ".IO.";

			// ---------------------------------------------------------------
			// --- Card Analog Output Settings -------------------------------
			// ---------------------------------------------------------------
			bson.SetElement(path + "AnalogOut1.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._CurrentOut[0]));
			// Each analog output gets a data source, the constant scale 0.001 and the milliampere
			// unit id.
			bson.SetElement(path + "AnalogOut1.S", 0.001f);
			bson.SetElement(path + "AnalogOut1.U", i18NManager.GetUnitId("unit_milliampere"));

			// _CurrentOut elements 0 to 3 map to AnalogOut1 to AnalogOut4, so the number in the
			// key is always the array index plus one.
			bson.SetElement(path + "AnalogOut2.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._CurrentOut[1]));
			bson.SetElement(path + "AnalogOut2.S", 0.001f);
			bson.SetElement(path + "AnalogOut2.U", i18NManager.GetUnitId("unit_milliampere"));

			bson.SetElement(path + "AnalogOut3.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._CurrentOut[2]));
			bson.SetElement(path + "AnalogOut3.S", 0.001f);
			bson.SetElement(path + "AnalogOut3.U", i18NManager.GetUnitId("unit_milliampere"));

			bson.SetElement(path + "AnalogOut4.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._CurrentOut[3]));
			bson.SetElement(path + "AnalogOut4.S", 0.001f);
			bson.SetElement(path + "AnalogOut4.U", i18NManager.GetUnitId("unit_milliampere"));

			// ---------------------------------------------------------------
			// --- Card Digital Output Settings ------------------------------
			// ---------------------------------------------------------------
			var dggc = new DigitalOutStateConst();
			// Each digital output reads a ushort element of _DigitalOutStatus, passing 2 (the byte
			// size of ushort) and the LOGIC_ON constant as mask. Elements 0 to 5 map to
			// DigitalOut1 to DigitalOut6.
			bson.SetElement(path + "DigitalOut1.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._DigitalOutStatus[0], 2, dggc._STATUS_DIG_OUT_LOGIC_ON));
			bson.SetElement(path + "DigitalOut2.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._DigitalOutStatus[1], 2, dggc._STATUS_DIG_OUT_LOGIC_ON));
			bson.SetElement(path + "DigitalOut3.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._DigitalOutStatus[2], 2, dggc._STATUS_DIG_OUT_LOGIC_ON));
			bson.SetElement(path + "DigitalOut4.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._DigitalOutStatus[3], 2, dggc._STATUS_DIG_OUT_LOGIC_ON));
			bson.SetElement(path + "DigitalOut5.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._DigitalOutStatus[4], 2, dggc._STATUS_DIG_OUT_LOGIC_ON));
			bson.SetElement(path + "DigitalOut6.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._DigitalOutStatus[5], 2, dggc._STATUS_DIG_OUT_LOGIC_ON));

			// ---------------------------------------------------------------
			// --- Card Digital Input Settings -------------------------------
			// ---------------------------------------------------------------
			var digInState = new DigitalInStateConst();
			// The Mode entries and the state entries below read the same _DigitalInStatus element
			// and differ only in mask, ENABLED here and ACTIVE there. One status word therefore
			// yields two entries per input.
			bson.SetElement(path + "DigitalIn1Mode.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._DigitalInStatus[0], 2, digInState._STATUS_DIG_IN_ENABLED));
			bson.SetElement(path + "DigitalIn2Mode.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._DigitalInStatus[1], 2, digInState._STATUS_DIG_IN_ENABLED));

			bson.SetElement(path + "DigitalIn1.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._DigitalInStatus[0], 2, digInState._STATUS_DIG_IN_ACTIVE));
			bson.SetElement(path + "DigitalIn2.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(adr_SystemStatus, blk => blk._DigitalInStatus[1], 2, digInState._STATUS_DIG_IN_ACTIVE));

			// --------------------------------- Bypass mode -----------------------------------------  
			string bypassPath = path + "BypassCH{0}{1}";
			// Used for the bypass masks here; AddCardInfo creates its own instance.
			var systemState = new SystemStateConst();
			// Array position n holds the mask for channel n+1, so the order of this list must
			// match the channel numbering.
			uint[] bypassBitMasks = new uint[] { systemState.BYPASS_CH1, systemState.BYPASS_CH2, systemState.BYPASS_CH3, systemState.BYPASS_CH4 };
			// Eight passes give two keys, "a" and "b", for each of channels 1 to 4. For example, i
			// = 5 gives channel 5/2+1 = 3 and an odd i, so the key is "BypassCH3b.DS" with mask
			// BYPASS | BYPASS_CH3. The i / 2 index stays in 0 to 3, within the four-element mask
			// array; a larger loop bound would run past it.
			for (ushort i = 0; i < 8; ++i)
			{
				ushort channel = (ushort)((i / 2) + 1);
				string analogPath = String.Format(bypassPath, channel, (i % 2 == 0) ? "a" : "b") + ".DS";
				// Both keys of a channel get identical sources: the whole 4-byte _SystemStatus
				// word masked by the general BYPASS flag ORed with that channel's flag.
				bson.SetElement(analogPath, BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(adr_SystemStatus, blk => blk._SystemStatus, 4, systemState.BYPASS | bypassBitMasks[i / 2]));
			}

		}

		/// <summary>
		/// Adds a CardInfo Block to the profile
		/// </summary>
		/// <param name="bson">Your Profile Bson Document</param>
		/// <param name="path"> bson path. </param>
		/// <example> AddCardInfo(profile, "Cards[i].." </example>
		public static void AddCardInfo(BsonDocument bson, string path)
		{
			// The unit manager is resolved on each call rather than kept, as in AddHWStateFields.
			var i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
			var systemStateConst = new SystemStateConst();
			var systemStatusBlockAddress = new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1, 0);
			// Configuration update counts come from service component block 2. Card info, virtual
			// card info and last update time all use the info component, as blocks 1, 10 and 11.
			var serviceBlockAddress = new BlockAddress(BlockAddress.COMPONENT_SERVICE, 2, 0);
			var BlockAddress_Info = new BlockAddress(BlockAddress.COMPONENT_INFO, 1, 0);
			var virtualCardInfoBlockAddress = new BlockAddress(BlockAddress.COMPONENT_INFO, 10, 0);
			var lastCardUpdateTimeAddress = new BlockAddress(BlockAddress.COMPONENT_INFO, 11, 0);

			// All keys below go under path + ".General.", independent of the ".IO." subtree.
			path += ".General.";

			// Card type name and id are fixed ".C" constants; they are not read from the device.
			// The id is stored as a ushort.
			bson.SetElement(path + "CardTypeName.C", "A6500-TP");
			bson.SetElement(path + "CardTypeId.C", (ushort)moduleTypes.Tempproccard);
			bson.SetElement(path + "Rack.DS", BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(virtualCardInfoBlockAddress, blk => blk._Rack));
			bson.SetElement(path + "Slot.DS", BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(virtualCardInfoBlockAddress, blk => blk._Slot));
			// Online state is the _OnlineState ushort masked with 1u.
			bson.SetElement(path + "OnlineState.DS", BlockDataSourceHelper.CreateBlockDataSource<VirtualCardInfoBlock, ushort>(virtualCardInfoBlockAddress, blk => blk._OnlineState, 2, 1u));

			// Warning and Danger read the same _SystemStatus word. Warning uses only TEMP_ALARM.
			// Danger uses SW_ERR, HW_ERR, TEMP_SHUTDOWN and STATUS_NOT_OPERATIONAL, combined by OR
			// into one mask.
			bson.SetElement(path + "CardState.Warning.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(systemStatusBlockAddress, blk => blk._SystemStatus, 4, systemStateConst.TEMP_ALARM));
			bson.SetElement(path + "CardState.Danger.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(systemStatusBlockAddress, blk => blk._SystemStatus, 4, systemStateConst.SW_ERR | systemStateConst.HW_ERR | systemStateConst.TEMP_SHUTDOWN | systemStateConst.STATUS_NOT_OPERATIONAL));
			// Temperature is read as a float, with no scale entry; only a degree Celsius unit id
			// is added.
			bson.SetElement(path + "Temperature.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, float>(systemStatusBlockAddress, blk => blk._AmbienteTemperature));
			bson.SetElement(path + "Temperature.U", i18NManager.GetUnitId("unit_degree_celsius"));
			bson.SetElement(path + "ConfigurationCount.DS", BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, ushort>(serviceBlockAddress, blk => blk._NofConfigUpdates));

			// The serial number is a string source, passed a length argument of 22.
			bson.SetElement(path + "SerialNo.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, string>(BlockAddress_Info, blk => blk._SerialNumber, 22));

			// The firmware version is split into four entries. Major is selected as short and the
			// rest as ushort, and the _Build field feeds the "Patch" key.
			bson.SetElement(path + "Firmware.Major.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, short>(BlockAddress_Info, blk => blk._SoftwareVersion._Major));
			bson.SetElement(path + "Firmware.Minor.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(BlockAddress_Info, blk => blk._SoftwareVersion._Minor));
			bson.SetElement(path + "Firmware.Patch.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(BlockAddress_Info, blk => blk._SoftwareVersion._Build));
			bson.SetElement(path + "Firmware.Revision.DS", BlockDataSourceHelper.CreateBlockDataSource<Info, ushort>(BlockAddress_Info, blk => blk._SoftwareVersion._Revision));

			// The last card update time is split into six entries: the year as ushort and month to
			// second as byte, each read from the block at info index 11.
			bson.SetElement(path + "LastDataChange.Year.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, ushort>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Year));
			bson.SetElement(path + "LastDataChange.Month.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Month));
			bson.SetElement(path + "LastDataChange.Day.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Day));
			bson.SetElement(path + "LastDataChange.Hour.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Hour));
			bson.SetElement(path + "LastDataChange.Minute.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Min));
			bson.SetElement(path + "LastDataChange.Second.DS", BlockDataSourceHelper.CreateBlockDataSource<LastCardUpdateTime, byte>(lastCardUpdateTimeAddress, blk => blk._LastCardUpdateTime._Sec));
		}
	}
}
