/*
 * MEF-exported Modbus parser for the relay card type. Parse binds status node UIDs to Modbus
 * mappings in two places. Digital inputs, digital outputs, configuration version words, markers
 * and software input states go to the basic card range. Software inputs go to the separate
 * software input range. Bit signals are packed 16 per register, starting at fixed register
 * offsets.
 */
using PelraVia.GeneratedCode;
using GenericUIModule.ViewModels;
using System;
using System.ComponentModel.Composition;
using WendyBaseInterface.Modbus;

namespace JalbeVex.Modbus
{
    [Export(typeof(IWendyCardModbusParser))]
    public class WendyRelayCardModbusParser : IWendyCardModbusParser
    {
        private readonly ModuleTypes moduleTypes = new();

        /// <summary>
        /// The card type this parser is chosen for, taken from the generated module type table.
        /// </summary>
        public ushort CardType => moduleTypes.Relaycard;

        public void Parse(WendyModbusMappingSet set, StatusNodeElement node)
        {
            //Card Status Registers
            const UInt16 digInRegOffset = 30;
            const UInt16 digOutRegOffset = 35;

            //BOOLEAN DIGITAL INPUT VALUE
            UInt16 digInAmount = 66;
            for(int diCount = 0; diCount < digInAmount; diCount ++)
            {
                // tempBit and tempRegister are declared inside the loop, so each callback captures
                // its own values. Input n maps to register 30 + (n-1)/16, bit (n-1)%16. For
                // example, DigitalIn17 is register 31, bit 0, and DigitalIn66 is register 34, bit
                // 1, so registers 30 to 34 are used.
                UInt16 tempBit = (ushort)(diCount % 16);
                int tempRegister = diCount / 16;

                StatusNodeElementExtensions.MapUid(node, "IO.DigitalIn" + (diCount + 1), (x) => set.BasicCardRange.AddBooleanMapping((ushort)(digInRegOffset + tempRegister), x, tempBit));
            }

            //BOOLEAN DIGITAL OUTPUT VALUE
            UInt16 digOutAmount = 16;
            for (int doCount = 0; doCount < digOutAmount; doCount++)
            {
                UInt16 tempBit = (ushort)(doCount % 16);

                // All 16 outputs share register 35, and the bit is the output index; for example,
                // DigitalOut16 is bit 15.
                StatusNodeElementExtensions.MapUid(node, "IO.DigitalOut" + (doCount + 1), (x) => { set.BasicCardRange.AddBooleanMapping((ushort)(digOutRegOffset), x, tempBit); });
            }


            // The four version parts take consecutive registers 36 to 39.
            UInt16 configInfoOffset = 36;

            StatusNodeElementExtensions.MapUid(node, "Info.ConfigurationVersion.Major", (x) => set.BasicCardRange.AddUInt16Mapping(configInfoOffset, x, 1f, 0));
            StatusNodeElementExtensions.MapUid(node, "Info.ConfigurationVersion.Minor", (x) => set.BasicCardRange.AddUInt16Mapping((ushort)(configInfoOffset + 1), x, 1f, 0));
            StatusNodeElementExtensions.MapUid(node, "Info.ConfigurationVersion.Build", (x) => set.BasicCardRange.AddUInt16Mapping((ushort)(configInfoOffset + 2), x, 1f, 0));
            StatusNodeElementExtensions.MapUid(node, "Info.ConfigurationVersion.Revision", (x) => set.BasicCardRange.AddUInt16Mapping((ushort)(configInfoOffset + 3), x, 1f, 0));

            //Card show ALL MARKER VALUES
            UInt16 digInAmountMarker = 64;
            // The 64 markers fill registers 40 to 43; for example, Marker33 is register 42, bit 0.
            var registerOffset = 40;
            for (int diCountMarker = 0; diCountMarker < digInAmountMarker; diCountMarker++)
            {
                UInt16 tempBit = (ushort)(diCountMarker % 16);
                int tempRegister = diCountMarker / 16;

                StatusNodeElementExtensions.MapUid(node, "IO.Marker" + (diCountMarker + 1), (x) => set.BasicCardRange.AddBooleanMapping((ushort)(registerOffset + tempRegister), x, tempBit));
            }

            //Software Input State
            UInt16 swInStateAmount = 16;
            // The 16 software input states fit in the single register 44.
            const UInt16 RegisterOffsetSwInState = 44;
            for (int swInPutCount = 0; swInPutCount < swInStateAmount; swInPutCount++)
            {
                UInt16 tempBit = (ushort)(swInPutCount % 16);
                int tempRegister = swInPutCount / 16;

                StatusNodeElementExtensions.MapUid(node, "IO.SoftwareInputState" + (swInPutCount + 1), (x) => set.BasicCardRange.AddBooleanMapping((ushort)(RegisterOffsetSwInState + tempRegister), x, tempBit));
            }


            //Adding software Input Nodes to the SWInputRange
            UInt16 swInAmount = 16;
            for (int swInCount = 0; swInCount < swInAmount; swInCount++)
            {
                const UInt16 dataSegment = 0;
                // The loop variable is copied so each callback keeps its own index; a for-loop
                // variable is shared by all closures. Software input n maps to address n-1 of the
                // software input range, data segment 0, with the flag set to true.
                int i = swInCount;
                StatusNodeElementExtensions.MapUid(node, "IO.SoftwareInput" + (swInCount + 1), (x) => set.SoftwareInputRange.AddBooleanMapping((ushort)i, x, dataSegment, true));
            }
        }
    }
}
