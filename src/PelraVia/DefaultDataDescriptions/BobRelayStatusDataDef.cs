/*
 * Builds entries in a BsonDocument that map dot-separated paths to block data sources. Each source
 * names a block address, a selector for one field of a block layout, that field's byte width and,
 * for bit-packed fields, a mask that picks one bit. The status sections read the
 * BobRelayStatusData layout at address (4, 1), the service section reads BobRelayServiceData at
 * (4, 2), and the debug section reads BobRelayDebugData at (4, 3). The public static methods share
 * no state: each builds its own address, writes into the document it is given and returns, so a
 * caller may run any subset in any order. No two calls use the same path, and the width always
 * follows the selected type: 1 for byte, 2 for short and ushort, and 4 for uint.
 */
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using System.Linq.Expressions;
using DravaRia.AtgCommunication;
using PelraVia;

namespace PelraVia.DefaultDataDescriptions
{
    /// <summary>
    /// Registers monitoring paths for the card's status readings. Each entry pairs a document path
    /// with a data source naming a block address, a field selector, a byte width and an optional
    /// bit argument. Paths always end in ".DS" and number items from 1, while array indexes start
    /// at 0.
    /// </summary>
    public class BobRelayStatusDataDef
    {
        /// <summary>
        /// Registers digital inputs 1 to 66. Input n reads byte (n - 1) / 8 of _di_state with mask
        /// 1 &lt;&lt; ((n - 1) % 8). For example, input 10 reads byte 1 with mask 0x02, and input
        /// 66 reads byte 8 with mask 0x02, so _di_state must hold at least 9 bytes. pathPrefix is
        /// joined directly to "Developer...", so a non-empty prefix must end with its own
        /// separator.
        /// </summary>
        public static void AddStatusDataInputs(BsonDocument doc, string pathPrefix = "")
        {
            // All status sections (inputs, outputs, special flags, markers, timers, bus and logic)
            // read from this same block address. Only the service and debug sections use other
            // addresses.
            var addr = new BlockAddress(4, 1);
            // Input 1 uses (1 - 1) / 8 = 0 and 1 << 0 = 0x01, which is the lowest bit of the first
            // byte. Each entry in this method writes its input number three times: in the path, in
            // the index expression and in the mask expression. Renumbering an input therefore
            // means changing all three together. The index and mask are constant expressions, and
            // the lambda uses no local variable, only the blk parameter.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.1.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(1 - 1) / 8], 1, 1 << ((1 - 1) % 8)));
            // Input 2 gives 1 / 8 = 0 and 1 << 1 = 0x02. Inputs 1 to 8 all read byte 0 and differ
            // only in their mask.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.2.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(2 - 1) / 8], 1, 1 << ((2 - 1) % 8)));
            // Input 3 gives 2 / 8 = 0 and mask 1 << 2 = 0x04.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.3.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(3 - 1) / 8], 1, 1 << ((3 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.4.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(4 - 1) / 8], 1, 1 << ((4 - 1) % 8)));
            // Input 5 gives 4 / 8 = 0 and mask 1 << 4 = 0x10.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.5.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(5 - 1) / 8], 1, 1 << ((5 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.6.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(6 - 1) / 8], 1, 1 << ((6 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.7.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(7 - 1) / 8], 1, 1 << ((7 - 1) % 8)));
            // Input 8 gives 7 / 8 = 0 and 1 << 7 = 0x80, the top bit. Byte 0 is now fully used.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.8.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(8 - 1) / 8], 1, 1 << ((8 - 1) % 8)));
            // Input 9 is where the integer division moves on: 8 / 8 = 1, and the remainder 8 % 8 =
            // 0 brings the mask back to 0x01 in byte 1.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.9.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(9 - 1) / 8], 1, 1 << ((9 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.10.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(10 - 1) / 8], 1, 1 << ((10 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.11.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(11 - 1) / 8], 1, 1 << ((11 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.12.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(12 - 1) / 8], 1, 1 << ((12 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.13.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(13 - 1) / 8], 1, 1 << ((13 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.14.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(14 - 1) / 8], 1, 1 << ((14 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.15.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(15 - 1) / 8], 1, 1 << ((15 - 1) % 8)));
            // Input 16 gives 15 / 8 = 1 and 1 << 7 = 0x80, the last bit of byte 1.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.16.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(16 - 1) / 8], 1, 1 << ((16 - 1) % 8)));
            // Input 17 gives 16 / 8 = 2 and mask 0x01, so it starts byte 2.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.17.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(17 - 1) / 8], 1, 1 << ((17 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.18.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(18 - 1) / 8], 1, 1 << ((18 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.19.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(19 - 1) / 8], 1, 1 << ((19 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.20.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(20 - 1) / 8], 1, 1 << ((20 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.21.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(21 - 1) / 8], 1, 1 << ((21 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.22.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(22 - 1) / 8], 1, 1 << ((22 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.23.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(23 - 1) / 8], 1, 1 << ((23 - 1) % 8)));
            // Input 24 gives 23 / 8 = 2 and 23 % 8 = 7, so it reads mask 0x80 and completes byte
            // 2.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.24.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(24 - 1) / 8], 1, 1 << ((24 - 1) % 8)));
            // Input 25 gives 24 / 8 = 3 and mask 0x01, the first bit of byte 3.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.25.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(25 - 1) / 8], 1, 1 << ((25 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.26.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(26 - 1) / 8], 1, 1 << ((26 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.27.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(27 - 1) / 8], 1, 1 << ((27 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.28.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(28 - 1) / 8], 1, 1 << ((28 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.29.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(29 - 1) / 8], 1, 1 << ((29 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.30.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(30 - 1) / 8], 1, 1 << ((30 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.31.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(31 - 1) / 8], 1, 1 << ((31 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.32.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(32 - 1) / 8], 1, 1 << ((32 - 1) % 8)));
            // Input 33 gives 32 / 8 = 4 and mask 0x01, so byte 4 starts here.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.33.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(33 - 1) / 8], 1, 1 << ((33 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.34.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(34 - 1) / 8], 1, 1 << ((34 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.35.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(35 - 1) / 8], 1, 1 << ((35 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.36.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(36 - 1) / 8], 1, 1 << ((36 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.37.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(37 - 1) / 8], 1, 1 << ((37 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.38.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(38 - 1) / 8], 1, 1 << ((38 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.39.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(39 - 1) / 8], 1, 1 << ((39 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.40.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(40 - 1) / 8], 1, 1 << ((40 - 1) % 8)));
            // Input 41 gives 40 / 8 = 5 and mask 0x01, so byte 5 starts here.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.41.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(41 - 1) / 8], 1, 1 << ((41 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.42.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(42 - 1) / 8], 1, 1 << ((42 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.43.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(43 - 1) / 8], 1, 1 << ((43 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.44.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(44 - 1) / 8], 1, 1 << ((44 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.45.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(45 - 1) / 8], 1, 1 << ((45 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.46.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(46 - 1) / 8], 1, 1 << ((46 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.47.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(47 - 1) / 8], 1, 1 << ((47 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.48.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(48 - 1) / 8], 1, 1 << ((48 - 1) % 8)));
            // Input 49 gives 48 / 8 = 6 and mask 0x01, so byte 6 starts here.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.49.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(49 - 1) / 8], 1, 1 << ((49 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.50.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(50 - 1) / 8], 1, 1 << ((50 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.51.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(51 - 1) / 8], 1, 1 << ((51 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.52.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(52 - 1) / 8], 1, 1 << ((52 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.53.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(53 - 1) / 8], 1, 1 << ((53 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.54.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(54 - 1) / 8], 1, 1 << ((54 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.55.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(55 - 1) / 8], 1, 1 << ((55 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.56.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(56 - 1) / 8], 1, 1 << ((56 - 1) % 8)));
            // Input 57 gives 56 / 8 = 7 and mask 0x01, the first bit of byte 7.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.57.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(57 - 1) / 8], 1, 1 << ((57 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.58.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(58 - 1) / 8], 1, 1 << ((58 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.59.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(59 - 1) / 8], 1, 1 << ((59 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.60.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(60 - 1) / 8], 1, 1 << ((60 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.61.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(61 - 1) / 8], 1, 1 << ((61 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.62.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(62 - 1) / 8], 1, 1 << ((62 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.63.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(63 - 1) / 8], 1, 1 << ((63 - 1) % 8)));
            // Input 64 gives 63 / 8 = 7 and 1 << 7 = 0x80. This is the last input that fills a
            // whole byte.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.64.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(64 - 1) / 8], 1, 1 << ((64 - 1) % 8)));
            // Input 65 gives 64 / 8 = 8 and mask 0x01. Byte 8 holds only inputs 65 and 66 here, so
            // its masks 0x04 to 0x80 are never registered by this method.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.65.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(65 - 1) / 8], 1, 1 << ((65 - 1) % 8)));
            // This is the last input entry. Adding input 67 with the same formula would give 66 /
            // 8 = 8 and mask 1 << 2 = 0x04, still within byte 8.
            doc.SetElement(pathPrefix + "Developer.Status.Inputs.66.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._di_state[(66 - 1) / 8], 1, 1 << ((66 - 1) % 8)));
        }

        /// <summary>
        /// Registers relay outputs 1 to 16 with the same byte and mask scheme as the inputs. For
        /// example, output 9 reads byte 1 of _ro_state with mask 0x01, so _ro_state needs at least
        /// 2 bytes.
        /// </summary>
        public static void AddStatusDataOutputs(BsonDocument doc, string pathPrefix = "")
 {
            // These address values match those in AddStatusDataInputs. Each method creates its own
            // instance, so changing the address in one section does not move the others.
            var addr = new BlockAddress(4, 1);
            // Output 1 reads mask 0x01 of byte 0 of _ro_state. Its path uses "Outputs." where the
            // inputs use "Inputs.", so an input and an output with the same number get separate
            // entries.
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.1.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(1 - 1) / 8], 1, 1 << ((1 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.2.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(2 - 1) / 8], 1, 1 << ((2 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.3.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(3 - 1) / 8], 1, 1 << ((3 - 1) % 8)));
            // Output 4 gives 3 / 8 = 0 and mask 1 << 3 = 0x08.
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.4.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(4 - 1) / 8], 1, 1 << ((4 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.5.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(5 - 1) / 8], 1, 1 << ((5 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.6.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(6 - 1) / 8], 1, 1 << ((6 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.7.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(7 - 1) / 8], 1, 1 << ((7 - 1) % 8)));
            // Output 8 gives 7 / 8 = 0 and mask 0x80, which completes byte 0 of _ro_state.
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.8.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(8 - 1) / 8], 1, 1 << ((8 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.9.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(9 - 1) / 8], 1, 1 << ((9 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.10.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(10 - 1) / 8], 1, 1 << ((10 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.11.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(11 - 1) / 8], 1, 1 << ((11 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.12.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(12 - 1) / 8], 1, 1 << ((12 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.13.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(13 - 1) / 8], 1, 1 << ((13 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.14.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(14 - 1) / 8], 1, 1 << ((14 - 1) % 8)));
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.15.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(15 - 1) / 8], 1, 1 << ((15 - 1) % 8)));
            // Output 16 gives 15 / 8 = 1 and 15 % 8 = 7, so it reads mask 0x80 of byte 1. This is
            // the last bit of the two bytes this method reads.
            doc.SetElement(pathPrefix + "Developer.Status.Outputs.16.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._ro_state[(16 - 1) / 8], 1, 1 << ((16 - 1) % 8)));
        }

        /// <summary>
        /// Registers the eight special flags, which all fit in byte 0 of _sf_state. Each name is
        /// tied to its bit position, from Timer_10 at mask 0x01 to SerialComError at mask 0x80.
        /// Reordering these calls has no effect, but changing an index moves a name onto another
        /// flag.
        /// </summary>
        public static void AddStatusDataSpecialFunctionFlags(BsonDocument doc, string pathPrefix = "")
        {
            // Unlike the other status sections, this one puts names in the paths instead of
            // numbers. The selector and mask expressions still use positions 1 to 8.
            var addr = new BlockAddress(4, 1);
            // The width is 1 because the selected field is a single byte.
            doc.SetElement(pathPrefix + "Developer.Status.Special.Timer_10.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._sf_state[(1 - 1) / 8], 1, 1 << ((1 - 1) % 8)));
            // Timer_5 is position 2, which gives 1 / 8 = 0 and mask 0x02. Every position here is 8
            // or less, so the index is always 0.
            doc.SetElement(pathPrefix + "Developer.Status.Special.Timer_5.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._sf_state[(2 - 1) / 8], 1, 1 << ((2 - 1) % 8)));
            // Timer_1 is position 3, which gives mask 1 << 2 = 0x04.
            doc.SetElement(pathPrefix + "Developer.Status.Special.Timer_1.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._sf_state[(3 - 1) / 8], 1, 1 << ((3 - 1) % 8)));
            // Timer_05 is position 4, which gives mask 1 << 3 = 0x08.
            doc.SetElement(pathPrefix + "Developer.Status.Special.Timer_05.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._sf_state[(4 - 1) / 8], 1, 1 << ((4 - 1) % 8)));
            // Timer_01 is position 5, which gives mask 1 << 4 = 0x10.
            doc.SetElement(pathPrefix + "Developer.Status.Special.Timer_01.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._sf_state[(5 - 1) / 8], 1, 1 << ((5 - 1) % 8)));
            // FirstCycle is position 6, which gives mask 1 << 5 = 0x20.
            doc.SetElement(pathPrefix + "Developer.Status.Special.FirstCycle.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._sf_state[(6 - 1) / 8], 1, 1 << ((6 - 1) % 8)));
            // Temp_Warn is position 7, which gives mask 1 << 6 = 0x40.
            doc.SetElement(pathPrefix + "Developer.Status.Special.Temp_Warn.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._sf_state[(7 - 1) / 8], 1, 1 << ((7 - 1) % 8)));
            // Position 8 gives 7 / 8 = 0, so it still reads byte 0. A ninth flag built with this
            // formula would give 8 / 8 = 1 and move to byte 1.
            doc.SetElement(pathPrefix + "Developer.Status.Special.SerialComError.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._sf_state[(8 - 1) / 8], 1, 1 << ((8 - 1) % 8)));
        }

        /// <summary>
        /// Registers markers 1 to 64, read from _marker bytes 0 to 7. The path number is i + 1, so
        /// marker 1 sits at index 0.
        /// </summary>
        public static void AddStatusDataMarkerFlags(BsonDocument doc, string pathPrefix = "")
        {
            // This is the same block address as the other status sections, so markers come from
            // the same BobRelayStatusData layout as inputs and outputs.
            var addr = new BlockAddress(4, 1);
            // The counter i runs from 0 to 63. i / 8 selects bytes 0 to 7 and i % 8 selects bits 0
            // to 7. For example, i = 11 builds the path "Developer.Status.Marker.12.DS", reads
            // byte 1 and uses mask 1 << 3 = 0x08. The byte cast in the mask cannot overflow,
            // because the largest mask, 1 << 7, is 128.
            for (int i = 0; i < 64; i++)
            {
                // The last argument here is 1 << (i % 8), the same mask scheme that the fixed
                // sections above pass as 1 << ((n - 1) % 8).
                doc.SetElement(pathPrefix + "Developer.Status.Marker." + (i + 1) + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._marker[i / 8], 1, (byte)(1 << (i % 8))));
            }
        }

        /// <summary>
        /// Registers timer states 1 to 32, taken from _timer_state bytes 0 to 3. For example, timer
        /// 17 has i = 16, which reads byte 2.
        /// </summary>
        public static void AddStatusDataTimerStates(BsonDocument doc, string pathPrefix = "")
        {
            // This is the shared status address again, so timer states and the bit-packed sections
            // above read the same block.
            var addr = new BlockAddress(4, 1);
            // The counter i runs from 0 to 31. Timer 32 has i = 31, which reads byte 3 with mask
            // 0x80. String concatenation turns i + 1 into plain decimal text, so paths read
            // "TimerState.5" with no padding.
            for (int i = 0; i < 32; i++)
            {
                // The selector and mask follow the marker loop exactly. Only the field and the
                // path segment change, so timer states and markers with the same number use the
                // same byte and mask in different arrays.
                doc.SetElement(pathPrefix + "Developer.Status.TimerState." + (i + 1) + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._timer_state[i / 8], 1, (byte)(1 << (i % 8))));
            }
        }

        /// <summary>
        /// Registers bus inputs 1 to 16, taken from _bi_state bytes 0 and 1.
        /// </summary>
        public static void AddStatusBusInputStates(BsonDocument doc, string pathPrefix = "")
        {
            // Bus inputs use the same status address as the other bit-packed sections.
            var addr = new BlockAddress(4, 1);
            // The counter i runs from 0 to 15, covering bytes 0 and 1. Bus input 10 has i = 9,
            // which gives 9 / 8 = 1 and mask 1 << 1 = 0x02.
            for (int i = 0; i < 16; i++)
            {
                // This reads _bi_state. The next method reads _bo_state with the same layout, so a
                // bus input and a bus output with the same number sit at the same byte and mask in
                // different fields.
                doc.SetElement(pathPrefix + "Developer.Status.BusInput." + (i + 1) + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._bi_state[i / 8], 1, (byte)(1 << (i % 8))));
            }
        }

        /// <summary>
        /// Registers bus outputs 1 to 16, taken from _bo_state bytes 0 and 1.
        /// </summary>
        public static void AddStatusDataBusOutputStates(BsonDocument doc, string pathPrefix = "")
        {
            // This is the shared status address, matching the bus input method.
            var addr = new BlockAddress(4, 1);
            // Bus output 16 has i = 15, which gives 15 / 8 = 1 and mask 1 << 7 = 0x80, the last
            // bit this loop reads.
            for (int i = 0; i < 16; i++)
            {
                // Only the field and the "BusOutput" path segment separate these entries from the
                // bus input entries.
                doc.SetElement(pathPrefix + "Developer.Status.BusOutput." + (i + 1) + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._bo_state[i / 8], 1, (byte)(1 << (i % 8))));
            }
        }

        /// <summary>
        /// Registers logic blocks 1 to 256, taken from _logic_block_state bytes 0 to 31. For
        /// example, block 256 has i = 255, which reads byte 31.
        /// </summary>
        public static void AddStatusDataLogicBlockStates(BsonDocument doc, string pathPrefix = "")
        {
            // Logic blocks come from the same status block as the other bit-packed sections.
            var addr = new BlockAddress(4, 1);
            // At 256 iterations this is the longest loop in the class. For example, i = 100 builds
            // the path "Logic.101" and reads byte 100 / 8 = 12 with mask 1 << (100 % 8) = 0x10.
            for (int i = 0; i < 256; i++)
            {
                // Each pass adds one entry, so this method alone writes 256 paths into the
                // document.
                doc.SetElement(pathPrefix + "Developer.Status.Logic." + (i + 1) + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(addr, (blk) => blk._logic_block_state[i / 8], 1, (byte)(1 << (i % 8))));
            }
        }

        /// <summary>
        /// Registers the 32 timer values. Each one is a whole ushort element of _timer_values, so
        /// the width is 2 and there is no bit argument.
        /// </summary>
        public static void AddStatusDataTimerValues(BsonDocument doc, string pathPrefix = "")
        {
            // Timer values are read from the same status block as the timer state bits, but as
            // whole numbers instead of bits.
            var addr = new BlockAddress(4, 1);
            // Here i indexes _timer_values directly instead of through i / 8, because each timer
            // owns a whole element. TimerValue.1 is element 0 and TimerValue.32 is element 31, so
            // the array needs at least 32 elements. Each reading spans 0 to 65535.
            for (int i = 0; i < 32; i++)
            {
                // A null bit argument means the whole field is read, not a single bit.
                doc.SetElement(pathPrefix + "Developer.Status.TimerValue." + (i + 1) + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, ushort>(addr, (blk) => blk._timer_values[i], 2, null));
            }
        }

        /// <summary>
        /// Registers the service readings, which come from their own block address and the
        /// BobRelayServiceData layout.
        /// </summary>
        public static void AddServiceDataFlags(BsonDocument doc, string pathPrefix = "")
        {
            // This is a different address from the status sections, and the data type changes with
            // it to BobRelayServiceData.
            var addr = new BlockAddress(4, 2);

            // The temperatures are signed shorts, while the cycle time and the counter are
            // unsigned. All four have a width of 2.
            doc.SetElement(pathPrefix + "Developer.Status.ServiceData.CurrentTemp.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayServiceData, short>(addr, (blk) => blk._CurrentTemp, 2, null));
            // MaxTemp is also a short, so like CurrentTemp it can carry values from -32768 to
            // 32767.
            doc.SetElement(pathPrefix + "Developer.Status.ServiceData.MaxTemp.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayServiceData, short>(addr, (blk) => blk._MaxTemp, 2, null));
            // Cycle_time is an unsigned short. If its selector type changed to a four-byte type,
            // the width argument would have to become 4 to keep the rule that the width matches
            // the type.
            doc.SetElement(pathPrefix + "Developer.Status.ServiceData.Cycle_time.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayServiceData, ushort>(addr, (blk) => blk._Cycle_time, 2, null));
            // ColdStartCounter is an unsigned 16-bit value, so it spans 0 to 65535.
            doc.SetElement(pathPrefix + "Developer.Status.ServiceData.ColdStartCounter.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayServiceData, ushort>(addr, (blk) => blk._ColdStartCounter, 2, null));
            // The five card status flags share the 16-bit _CardStatusFlags word, at masks 0x01,
            // 0x02, 0x04, 0x08 and 0x10. Bits 5 to 15 are not registered here.
            doc.SetElement(pathPrefix + "Developer.Status.ServiceData.CardStatus.SystemError.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayServiceData, ushort>(addr, (blk) => blk._CardStatusFlags, 2, 1 << 0));
            // TemperatureAlert reads the same _CardStatusFlags word as SystemError, but with mask
            // 1 << 1 = 0x02. The five CardStatus entries differ only in their mask.
            doc.SetElement(pathPrefix + "Developer.Status.ServiceData.CardStatus.TemperatureAlert.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayServiceData, ushort>(addr, (blk) => blk._CardStatusFlags, 2, 1 << 1));
            // TemperatureDanger uses mask 1 << 2 = 0x04 on the same word.
            doc.SetElement(pathPrefix + "Developer.Status.ServiceData.CardStatus.TemperatureDanger.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayServiceData, ushort>(addr, (blk) => blk._CardStatusFlags, 2, 1 << 2));
            // DefaultConfiguration uses mask 1 << 3 = 0x08 on the same word.
            doc.SetElement(pathPrefix + "Developer.Status.ServiceData.CardStatus.DefaultConfiguration.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayServiceData, ushort>(addr, (blk) => blk._CardStatusFlags, 2, 1 << 3));
            // BootImageError uses mask 1 << 4 = 0x10, the highest bit registered. These masks are
            // written as plain shift expressions, while the status loops cast theirs to byte.
            doc.SetElement(pathPrefix + "Developer.Status.ServiceData.CardStatus.BootImageError.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayServiceData, ushort>(addr, (blk) => blk._CardStatusFlags, 2, 1 << 4));

        }

        /// <summary>
        /// Registers the diagnostic readings from their own block address, using the
        /// BobRelayDebugData layout.
        /// </summary>
        public static void AddDebugDataFlags(BsonDocument doc, string pathPrefix = "")
        {

            // This is the third block address, and every debug entry below reads the
            // BobRelayDebugData layout at it.
            var addr = new BlockAddress(4, 3);

            // The card temperatures are signed shorts. The reset counters and voltages that follow
            // are unsigned shorts. All of them have a width of 2.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.MinCardTemp.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, short>(addr, (blk) => blk._min_card_temp, 2, null));
            // MaxCardTemp is a signed short with width 2, like MinCardTemp.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.MaxCardTemp.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, short>(addr, (blk) => blk._max_card_temp, 2, null));
            // The path segment "ExtResetStarts" and the field _ext_resets_starts are spelled
            // differently. Paths are chosen here and do not follow field names, so renaming a
            // field changes only the selector.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.ExtResetStarts.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, ushort>(addr, (blk) => blk._ext_resets_starts, 2, null));
            // OtherResets is an unsigned short, so it spans 0 to 65535.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.OtherResets.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, ushort>(addr, (blk) => blk._other_resets, 2, null));
            // The three feedback voltage readings (current, minimum and maximum) are all unsigned
            // shorts of width 2.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.CurrentFeedbackVoltage.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, ushort>(addr, (blk) => blk._current_feedback_voltage, 2, null));
            // The minimum voltage reads _min_feedback_voltage with width 2 and no mask.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.MinFeedbackVoltage.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, ushort>(addr, (blk) => blk._min_feedback_voltage, 2, null));
            // The maximum voltage reads _max_feedback_voltage with width 2 and no mask. It is the
            // last two-byte reading before the byte flags.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.MaxFeedbackVoltage.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, ushort>(addr, (blk) => blk._max_feedback_voltage, 2, null));
            // Each error flag is a whole byte field with no mask, so any non-zero byte value is
            // passed through unchanged.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.EEPROM_Error.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_eeprom_error, 1, null));
            // Alarms IC1 to IC9 each have their own byte field, and the number in each path
            // matches the number in its field name.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Temp_Input_IC1_Alarm.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_temp_input_ic1_alarm, 1, null));
            // The IC2 alarm reads _flag_temp_input_ic2_alarm with width 1.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Temp_Input_IC2_Alarm.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_temp_input_ic2_alarm, 1, null));
            // The IC3 alarm reads _flag_temp_input_ic3_alarm with width 1.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Temp_Input_IC3_Alarm.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_temp_input_ic3_alarm, 1, null));
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Temp_Input_IC4_Alarm.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_temp_input_ic4_alarm, 1, null));
            // The IC5 alarm reads _flag_temp_input_ic5_alarm with width 1.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Temp_Input_IC5_Alarm.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_temp_input_ic5_alarm, 1, null));
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Temp_Input_IC6_Alarm.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_temp_input_ic6_alarm, 1, null));
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Temp_Input_IC7_Alarm.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_temp_input_ic7_alarm, 1, null));
            // The IC8 alarm reads _flag_temp_input_ic8_alarm with width 1.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Temp_Input_IC8_Alarm.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_temp_input_ic8_alarm, 1, null));
            // IC9 is the last of the nine temperature alarms.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Temp_Input_IC9_Alarm.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_temp_input_ic9_alarm, 1, null));
            // Input_IC_Error is a single byte that is not split by number, unlike the nine per-IC
            // alarms above it.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Input_IC_Error.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_input_ic_error, 1, null));
            // Relay_power_error reads _flag_relay_power_error with width 1 and no mask.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Relay_power_error.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_relay_power_error, 1, null));
            // PWM_Error reads _flag_pwm_error with width 1 and no mask.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.PWM_Error.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_pwm_error, 1, null));
            // The high-speed and low-speed clock errors are separate byte fields, each with its
            // own path.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.High_Speed_Clock_Error.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_high_speed_clock_error, 1, null));
            // Low_Speed_Clock_Error reads _flag_low_speed_clock_error with width 1.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.Low_Speed_Clock_Error.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_low_speed_clock_error, 1, null));
            // SW_Error is a one-byte flag. It sits next to the four-byte SW_Errorcode reading that
            // follows, and the two are registered as separate entries.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.SW_Error.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, byte>(addr, (blk) => blk._flag_sw_error, 1, null));
            // The error code is a uint, so its width is 4. This is the only 4-byte reading in the
            // file.
            doc.SetElement(pathPrefix + "Developer.Status.DebugData.SW_Errorcode.DS",
                BlockDataSourceHelper.CreateBlockDataSource<BobRelayDebugData, uint>(addr, (blk) => blk._sw_errorcode, 4, null));
        }

    }
}
