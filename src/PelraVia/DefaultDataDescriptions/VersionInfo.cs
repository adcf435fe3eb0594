/*
 * Registers, in a BsonDocument, the paths under which a module's version and identity fields can
 * be read, for two block layouts. Each entry key is pathPrefix plus a dotted path ending in ".DS",
 * and its value is a data source from BlockDataSourceHelper.CreateBlockDataSource that pairs one
 * BlockAddress with a lambda picking a field out of the decoded block. Both classes write the same
 * key names for every entry with a ".DS" suffix, so a consumer can look up "Info.ModuleType.DS"
 * whichever layout a module uses. The prefix is joined without a separator, so "Mod1." yields
 * "Mod1.Info.ModuleType.DS".
 */
using PelraVia.GeneratedCode;
using BsonParser;

namespace PelraVia.DefaultDataDescriptions
{
    /// <summary>
    /// Module definitions.
    /// </summary>
    public static class VersionInfo
    {
        /// <summary>
        /// Adds version information.
        /// </summary>
        /// <param name="doc">There the entries are added.</param>
        /// <param name="pathPrefix">Optional path prefix.</param>
        public static void AddVersionInfo(BsonDocument doc, string pathPrefix = "")
        {
            // One address object is built here and shared by every data source below, so all
            // entries in this method read from the same block, and changing its arguments moves
            // all of them at once.
            var header = new DravaRia.AtgCommunication.BlockAddress<Info>(20, 1, 0);
            // Each of the four bootloader version parts gets its own key, selected from the nested
            // _BootloaderVersion fields.
            doc.SetElement(pathPrefix + @"Info.BootloaderVersion.Major.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._BootloaderVersion._Major));
            doc.SetElement(pathPrefix + @"Info.BootloaderVersion.Minor.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._BootloaderVersion._Minor));
            doc.SetElement(pathPrefix + @"Info.BootloaderVersion.Build.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._BootloaderVersion._Build));
            doc.SetElement(pathPrefix + @"Info.BootloaderVersion.Revision.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._BootloaderVersion._Revision));

            // Hardware version is a single entry, with no Major/Minor/Build/Revision split in this
            // layout.
            doc.SetElement(pathPrefix + @"Info.HardwareVersion.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._HardwareVersion));

            doc.SetElement(pathPrefix + @"Info.InterfaceVersion.Major.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._InterfaceVersion._Major));
            doc.SetElement(pathPrefix + @"Info.InterfaceVersion.Minor.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._InterfaceVersion._Minor));
            doc.SetElement(pathPrefix + @"Info.InterfaceVersion.Build.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._InterfaceVersion._Build));
            doc.SetElement(pathPrefix + @"Info.InterfaceVersion.Revision.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._InterfaceVersion._Revision));

            // The Firmware keys are filled from the block's _SoftwareVersion fields, so the key
            // names and the field names differ, and a rename on either side must keep this
            // pairing.
            doc.SetElement(pathPrefix + @"Info.FirmwareVersion.Major.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._SoftwareVersion._Major));
            doc.SetElement(pathPrefix + @"Info.FirmwareVersion.Minor.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._SoftwareVersion._Minor));
            doc.SetElement(pathPrefix + @"Info.FirmwareVersion.Build.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._SoftwareVersion._Build));
            doc.SetElement(pathPrefix + @"Info.FirmwareVersion.Revision.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._SoftwareVersion._Revision));

            doc.SetElement(pathPrefix + @"Info.ModuleType.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._ModuleType));

            // In this method only this entry passes an extra argument (22) to the helper; the
            // ComCardPro layout passes 24 for the same key.
            doc.SetElement(pathPrefix + @"Info.SerialNumber.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (Info blk) => blk._SerialNumber, 22));
        }
    }


    /// <summary>
    /// Module definitions.
    /// </summary>
    public static class VersionInfoComCardPro
    {
        /// <summary>
        /// Adds version information.
        /// </summary>
        /// <param name="doc">There the entries are added.</param>
        /// <param name="pathPrefix">Optional path prefix.</param>
        public static void AddVersionInfo(BsonDocument doc, string pathPrefix = "")
        {
            // Same address arguments as in VersionInfo, but typed for InfoComCardPro, so the
            // lambdas below decode that block's layout instead.
            var header = new DravaRia.AtgCommunication.BlockAddress<InfoComCardPro>(20, 1, 0);

            // Unlike VersionInfo, hardware version here is read with an extra argument of 8 passed
            // to the helper.
            doc.SetElement(pathPrefix + @"Info.HardwareVersion.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (InfoComCardPro blk) => blk._HardwareVersion, 8));

            doc.SetElement(pathPrefix + @"Info.InterfaceVersion.Major.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (InfoComCardPro blk) => blk._InterfaceVersion._Major));
            doc.SetElement(pathPrefix + @"Info.InterfaceVersion.Minor.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (InfoComCardPro blk) => blk._InterfaceVersion._Minor));
            doc.SetElement(pathPrefix + @"Info.InterfaceVersion.Build.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (InfoComCardPro blk) => blk._InterfaceVersion._Build));
            doc.SetElement(pathPrefix + @"Info.InterfaceVersion.Revision.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (InfoComCardPro blk) => blk._InterfaceVersion._Revision));

            // Firmware version comes from the single field _CPU1Application, stored under the
            // Major key; the Minor, Build and Revision parts are set as plain string constants
            // under ".C" keys, so in this layout those three paths exist only with the ".C"
            // suffix.
            doc.SetElement(pathPrefix + @"Info.FirmwareVersion.Major.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (InfoComCardPro blk) => blk._CPU1Application, 32));
            doc.SetElement(pathPrefix + @"Info.FirmwareVersion.Minor.C", "");
            doc.SetElement(pathPrefix + @"Info.FirmwareVersion.Build.C", "");
            doc.SetElement(pathPrefix + @"Info.FirmwareVersion.Revision.C", "");

            // Bootloader version follows the same pattern as firmware: the field _CPU1Bootloader
            // under the Major key, and ".C" constants for the other three parts.
            doc.SetElement(pathPrefix + @"Info.BootloaderVersion.Major.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (InfoComCardPro blk) => blk._CPU1Bootloader, 32));
            doc.SetElement(pathPrefix + @"Info.BootloaderVersion.Minor.C", "");
            doc.SetElement(pathPrefix + @"Info.BootloaderVersion.Build.C", "");
            doc.SetElement(pathPrefix + @"Info.BootloaderVersion.Revision.C", "");

            doc.SetElement(pathPrefix + @"Info.ModuleType.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (InfoComCardPro blk) => blk._ModuleType));

            doc.SetElement(pathPrefix + @"Info.SerialNumber.DS", BlockDataSourceHelper.CreateBlockDataSource(
                header, (InfoComCardPro blk) => blk._SerialNumber, 24));
        }
    }    
}
