/*
 * Registers one card's status and command nodes into a Modbus mapping set. Parse first binds fixed
 * node uids to addresses counted from base 30 in the card's basic range. It then binds the command
 * nodes twice: once as coils, and once in the software input range through
 * WriteSoftwareSwitchOpcCommandToModbus. Finally it reads the profile and analysis id values
 * already on the node and passes the same set and node to the first matching profile or analysis
 * parser for channel 1 or 2. Those sub-parsers are gathered from the service locator at
 * construction.
 */
using CommonServiceLocator;
using GenericUIModule.ViewModels;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.Modbus;
using System.ComponentModel.Composition;
using PelraVia.GeneratedCode;

namespace CommonProfileModule.Modbus
{          
    /// <summary>
    /// Exported so a MEF container can supply it wherever IWendyCardModbusParser instances are
    /// collected.
    /// </summary>
    [Export(typeof(IWendyCardModbusParser))]
    public class WendyMonitorCardModbusParser : IWendyCardModbusParser
    {
        /// <summary>
        /// Node uids that Parse binds to registers; the ProfileId and AnalysisId entries are also
        /// read back at the end of Parse to choose the channel sub-parsers.
        /// </summary>
        public const string General_ProfileId1 = "General.ProfileId1";
        public const string General_ProfileId2 = "General.ProfileId2";
        public const string General_ProfileIdCombined = "General.ProfileId1";

        //Analyze
        public const string ProfileInfo_Analyse_Ch1_Id = "Channel1.Analysis.AnalysisId";
        public const string ProfileInfo_Analyse_Ch2_Id = "Channel2.Analysis.AnalysisId";
        public const string ProfileInfo_Analysis_Ch1_Name = "Channel1.Analysis.AnalysisName";
        public const string ProfileInfo_Analysis_Ch2_Name = "Channel2.Analysis.AnalysisName";


        //IO
        public const string IO_AnalogOut1 = "IO.AnalogOut1";
        public const string IO_AnalogOut2 = "IO.AnalogOut2";

        public const string IO_DigitalOut_1 = "IO.DigitalOut1";
        public const string IO_DigitalOut_2 = "IO.DigitalOut2";
        public const string IO_DigitalOut_3 = "IO.DigitalOut3";
        public const string IO_DigitalOut_4 = "IO.DigitalOut4";
        public const string IO_DigitalOut_5 = "IO.DigitalOut5";
        public const string IO_DigitalOut_6 = "IO.DigitalOut6";

        public const string IO_DigitalIn_1 = "IO.DigitalIn1";
        public const string IO_DigitalIn_2 = "IO.DigitalIn2";
        public const string IO_DigitalIn_3 = "IO.DigitalIn3";
        public const string IO_DigitalIn_4 = "IO.DigitalIn4";
        public const string IO_DigitalIn_5 = "IO.DigitalIn5";

        public const string IO_DigitalIn_1_Mode = "IO.DigitalIn1Mode";
        public const string IO_DigitalIn_2_Mode = "IO.DigitalIn2Mode";

        public const string IO_Channel_1_SampleFreq = "IO.SampleFrequencyCH1";
        public const string IO_Channel_2_SampleFreq = "IO.SampleFrequencyCH2";
        public const string IO_Channel_1_Bypass = "IO.BypassCH1";
        public const string IO_Channel_2_Bypass = "IO.BypassCH2";

        public const string PhysicalQuantity_Ch1 = "Channel1.PhysicalQuantity";
        public const string PhysicalQuantity_Ch2 = "Channel2.PhysicalQuantity";

        /// <summary>
        /// Filled in the constructor with the instances the service locator returns; Parse only
        /// searches them and never adds to them.
        /// </summary>
        private IEnumerable<IWendyProfileModbusParser> _profileParser;
        private IEnumerable<IWendyAnalyseModbusParser> _analyseParser;
        private readonly ModuleTypes moduleTypes = new ModuleTypes();

        /// <summary>
        /// ServiceLocator.Current has to be set up before this runs, since both lookups happen
        /// here.
        /// </summary>
        public WendyMonitorCardModbusParser()
        {
            _profileParser = ServiceLocator.Current.GetAllInstances<IWendyProfileModbusParser>();
            _analyseParser = ServiceLocator.Current.GetAllInstances<IWendyAnalyseModbusParser>();
        }

        /// <summary>
        /// Card type reported to callers, read from the ModuleTypes instance this parser creates
        /// for itself.
        /// </summary>
        public ushort CardType
        {
            get { return moduleTypes.Monitorcard; }
        }

        public void Parse(WendyModbusMappingSet set, StatusNodeElement node)
        {
            //Modbus Informations Registers starting at 30
            ushort cardbaseAddr = 30;
            // Each MapUid call pairs a node uid with a lambda that adds the mapping for that
            // element; ProfileId1 sits at register 30 and ProfileId2 at 31, with the analysis ids
            // at 32 and 33.
            node.MapUid(General_ProfileId1, x => set.BasicCardRange.AddUInt16Mapping(cardbaseAddr, x, 1, 0));
            node.MapUid(General_ProfileId2, x => set.BasicCardRange.AddUInt16Mapping((ushort)(cardbaseAddr + 1), x, 1, 0));

            //Analyse
            node.MapUid(ProfileInfo_Analyse_Ch1_Id, x => set.BasicCardRange.AddUInt16Mapping((ushort)(cardbaseAddr + 2), x, 1, 0));
            node.MapUid(ProfileInfo_Analyse_Ch2_Id, x => set.BasicCardRange.AddUInt16Mapping((ushort)(cardbaseAddr + 3), x, 1, 0));

            //IO Informations            

            node.MapUid(IO_AnalogOut1, x => set.BasicCardRange.AddFloat32Mapping((ushort)(cardbaseAddr + 4), x, 1, 0));
            // Float32 values span two registers, so offsets step by 2: AnalogOut1 uses 34–35 and
            // AnalogOut2 uses 36–37, leaving 38 for the digital outputs.
            node.MapUid(IO_AnalogOut2, x => set.BasicCardRange.AddFloat32Mapping((ushort)(cardbaseAddr + 6), x, 1, 0));

            // The six digital outputs share register 38 and differ only in the bit argument;
            // DigitalOut_n uses bit n-1, so bits 0 to 5.
            node.MapUid(IO_DigitalOut_1, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 8), x, 0));
            node.MapUid(IO_DigitalOut_2, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 8), x, 1));
            node.MapUid(IO_DigitalOut_3, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 8), x, 2));
            node.MapUid(IO_DigitalOut_4, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 8), x, 3));
            node.MapUid(IO_DigitalOut_5, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 8), x, 4));
            node.MapUid(IO_DigitalOut_6, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 8), x, 5));

            // The five digital inputs share register 39, on bits 0 to 4.
            node.MapUid(IO_DigitalIn_1, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 9), x, 0));
            node.MapUid(IO_DigitalIn_2, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 9), x, 1));
            node.MapUid(IO_DigitalIn_3, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 9), x, 2));
            node.MapUid(IO_DigitalIn_4, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 9), x, 3));
            node.MapUid(IO_DigitalIn_5, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 9), x, 4));

            // Each input mode takes a whole register, 40 and 41.
            node.MapUid(IO_DigitalIn_1_Mode, x => set.BasicCardRange.AddUInt16Mapping((ushort)(cardbaseAddr + 10), x, 1, 0));
            node.MapUid(IO_DigitalIn_2_Mode, x => set.BasicCardRange.AddUInt16Mapping((ushort)(cardbaseAddr + 11), x, 1, 0));

            // Sample frequencies are Float32 at 42 and 44, each spanning two registers, so the
            // next offset used is 16 (register 46).
            node.MapUid(IO_Channel_1_SampleFreq, x => set.BasicCardRange.AddFloat32Mapping((ushort)(cardbaseAddr + 12), x, 1, 0));
            node.MapUid(IO_Channel_2_SampleFreq, x => set.BasicCardRange.AddFloat32Mapping((ushort)(cardbaseAddr + 14), x, 1, 0));

            // Both bypass flags share register 46, on bits 0 and 1.
            node.MapUid(IO_Channel_1_Bypass, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 16), x, 0));
            node.MapUid(IO_Channel_2_Bypass, x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 16), x, 1));

            // The configuration version parts take one register each, 48 through 51, and are bound
            // by literal uid rather than by a constant.
            node.MapUid("Info.ConfigurationVersion.Major", x => set.BasicCardRange.AddUInt16Mapping((ushort)(cardbaseAddr + 18), x, 1, 0));
            node.MapUid("Info.ConfigurationVersion.Minor", x => set.BasicCardRange.AddUInt16Mapping((ushort)(cardbaseAddr + 19), x, 1, 0));
            node.MapUid("Info.ConfigurationVersion.Build", x => set.BasicCardRange.AddUInt16Mapping((ushort)(cardbaseAddr + 20), x, 1, 0));
            node.MapUid("Info.ConfigurationVersion.Revision", x => set.BasicCardRange.AddUInt16Mapping((ushort)(cardbaseAddr + 21), x, 1, 0));

            // Channel simulation flags share register 52, on bits 0 to 5.
            node.MapUid("IO.SimulationCH1", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 22), x, 0));
            node.MapUid("IO.SimulationCH2", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 22), x, 1));
            node.MapUid("IO.SimulationCombined", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 22), x, 2));
            node.MapUid("IO.SimulationCombinedValue2", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 22), x, 3));
            node.MapUid("IO.SimulationCH1Value2", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 22), x, 4));
            node.MapUid("IO.SimulationCH2Value2", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 22), x, 5));

            // Digital input simulation flags share register 53, on bits 0 to 4.
            node.MapUid("IO.SimulationDI1", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 23), x, 0));
            node.MapUid("IO.SimulationDI2", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 23), x, 1));
            node.MapUid("IO.SimulationDI3", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 23), x, 2));
            node.MapUid("IO.SimulationDI4", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 23), x, 3));
            node.MapUid("IO.SimulationDI5", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 23), x, 4));

            node.MapUid("IO.SimulationOperationMode", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 24), x, 0));

            // Mapped as signed Int16 at register 55, unlike the UInt16 registers above.
            node.MapUid("IO.CurrentOperationMode", x => set.BasicCardRange.AddInt16Mapping((ushort)(cardbaseAddr + 25), x, 1, 0));

            node.MapUid("IO.LimitMultiplierState", x => set.BasicCardRange.AddBooleanMapping((ushort)(cardbaseAddr + 26), x, 0));

            // Both physical quantities are 8-bit mappings in register 57 and differ only in the
            // final argument, 0 for channel 1 and 8 for channel 2.
            node.MapUid(PhysicalQuantity_Ch1, x => set.BasicCardRange.AddUInt8Mapping((ushort)(cardbaseAddr + 27), x, 1f, 0f, 0));
            node.MapUid(PhysicalQuantity_Ch2, x => set.BasicCardRange.AddUInt8Mapping((ushort)(cardbaseAddr + 27), x, 1f, 0f, 8));
            
            //Modbus Commands Coil
            node.MapUid("Command.LimitMultiplier", x => set.CardCommandsCoilRange.AddBooleanMapping(0, x, 0, writable: true));
            // Command coils are addressed from 0 in CardCommandsCoilRange, not from the register
            // base, and are marked writable.
            node.MapUid("Command.Bypass", x => set.CardCommandsCoilRange.AddBooleanMapping(1, x, 0, writable: true));
            node.MapUid("Command.BypassDO1To2", x => set.CardCommandsCoilRange.AddBooleanMapping(2, x, 0, writable: true));
            node.MapUid("Command.BypassDO4To5", x => set.CardCommandsCoilRange.AddBooleanMapping(3, x, 0, writable: true));
            // Command.OperationMode is bound three times, to coils 4, 5 and 6, and the calls
            // differ only in address and in the final argument 0, 1 and 2.
            node.MapUid("Command.OperationMode", x => set.CardCommandsCoilRange.AddBooleanMapping(4, x, 0, true, 0));
            node.MapUid("Command.OperationMode", x => set.CardCommandsCoilRange.AddBooleanMapping(5, x, 0, true, 1));
            node.MapUid("Command.OperationMode", x => set.CardCommandsCoilRange.AddBooleanMapping(6, x, 0, true, 2));
              
            // The same command uids are bound a second time into SoftwareInputRange.
            WriteSoftwareSwitchOpcCommandToModbus(set, node);

            
            //This node can be null if scan order is different to the profile configuration
            var profileTypeNode = node[General_ProfileId1] as NumericStatusValueElement;
            // This runs after the fixed mappings, so the id used is whatever value the node
            // already holds; a missing or non-numeric element skips channel 1 entirely.
            if (profileTypeNode != null)
            {
                //Channel 1
                var parser = _profileParser.FirstOrDefault(x => x.ProfileType == (ushort)profileTypeNode.Value);
                // FirstOrDefault takes the first parser whose ProfileType equals the id. With no
                // match, nothing more is mapped for the channel, and with duplicates only the
                // first one runs. For example, a ProfileId1 value of 3 calls Parse(1, ...) on the
                // first parser reporting ProfileType 3.
                if (parser != null)
                {
                    parser.Parse(1, set, node);
                }
            }
            //This node can be null if scan order is different to the profile configuration
            profileTypeNode = node[General_ProfileId2] as NumericStatusValueElement;
            // Same lookup for channel 2, passing 2 as the channel number.
            if (profileTypeNode != null)
            {
                //Channel 2
                var parser = _profileParser.FirstOrDefault(x => x.ProfileType == (ushort)profileTypeNode.Value);
                if (parser != null)
                {
                    parser.Parse(2, set, node);
                }
            }

            //This node can be null if scan order is different to the profile configuration
            var analyseTypeNode = node[ProfileInfo_Analyse_Ch1_Id] as NumericStatusValueElement;
            // Analysis parsers are chosen the same way, by AnalyseType, and only after both
            // profile parsers have run.
            if (analyseTypeNode != null)
            {
                //Channel 1
                var parser = _analyseParser.FirstOrDefault(x => x.AnalyseType == (ushort)analyseTypeNode.Value);
                if (parser != null)
                {
                    parser.Parse(1, set, node);
                }
            }

            //This node can be null if scan order is different to the profile configuration
            analyseTypeNode = node[ProfileInfo_Analyse_Ch2_Id] as NumericStatusValueElement;
            // Channel 2 analysis lookup, passing 2.
            if (analyseTypeNode != null)
            {
                //Channel 2
                var parser = _analyseParser.FirstOrDefault(x => x.AnalyseType == (ushort)analyseTypeNode.Value);
                if (parser != null)
                {
                    parser.Parse(2, set, node);
                }
            }
        }

        /// <summary>
        /// Static so it can be called without an instance; it binds the command uids of the coil
        /// section into SoftwareInputRange, with every boolean on bit 0 and -1 as the final
        /// argument.
        /// </summary>
        public static void WriteSoftwareSwitchOpcCommandToModbus(WendyModbusMappingSet set, StatusNodeElement node)
        {
            node.MapUid("Command.LimitMultiplier", x => set.SoftwareInputRange.AddBooleanMapping(0, x, 0, true, -1));
            node.MapUid("Command.Bypass", x => set.SoftwareInputRange.AddBooleanMapping(1, x, 0, true, -1));
            node.MapUid("Command.BypassDO1To2", x => set.SoftwareInputRange.AddBooleanMapping(2, x, 0, true, -1));
            node.MapUid("Command.BypassDO4To5", x => set.SoftwareInputRange.AddBooleanMapping(3, x, 0, true, -1));
            // Here OperationMode is a single writable Int16 mapping at address 4, instead of the
            // three coils used in CardCommandsCoilRange.
            node.MapUid("Command.OperationMode", x => set.SoftwareInputRange.AddInt16Mapping(4, x, 1, 0, true));
        }
    }
}
