/*
 * Reduces the two supported device info blocks to one set of version data: application and boot
 * loader versions, hardware revision, module type and serial number. The constructor picks an
 * initializer by the block's runtime type and throws ArgumentException for any other block.
 */
using DravaRia.AtgCommunication;
using AtgCommonModule.FirmwarePackage;
using PelraVia.GeneratedCode;
using System;

namespace AtgCommonModule.Helper
{
    public class UnifiedInfoBlockVersionData
    {
        public AbstractVersion ApplicationVersion { get; private set; }
        public AbstractVersion BootloaderVersion { get; private set; }
        public string HardwareRevision { get; private set; }
        public ushort ModuleType { get; internal set; }
        public string SerialNumber { get; internal set; }

        /// <summary>
        /// Tries to transform the given <paramref name="block"/> into a <see cref="UnifiedInfoBlockVersionData"/>
        /// </summary>
        /// <param name="block">Either <see cref="Info"/> or <see cref="InfoComCardPro"/></param>
        /// <exception cref="ArgumentException">Given block is not an <see cref="Info"/> or <see cref="InfoComCardPro"/></exception>
        /// <exception cref="ArgumentException">Version entries contained in <see cref="InfoComCardPro"/> are not in the expected format</exception>
        public UnifiedInfoBlockVersionData(AbstractBlock block)
        {
            if (block is Info info)
            {
                InitInfo(info);
                return;
            }

            if (block is InfoComCardPro infoCp)
            {
                InitInfoCp(infoCp);
                return;
            }

            throw new ArgumentException("Block is a not supported info block type");
        }

        private void InitInfo(Info info)
        {
            // Info versions are wrapped in SystemVersion directly. The numeric hardware version is
            // turned into text so that both block types expose the same string form.
            ApplicationVersion = new SystemVersion(info.Softwareversion);
            BootloaderVersion = new SystemVersion(info.Bootloaderversion);
            HardwareRevision = info.Hardwareversion.ToString();
            ModuleType = info.Moduletype;
            SerialNumber = info.Serialnumber;
        }

        private void InitInfoCp(InfoComCardPro infoCp)
        {
            // The ComCardPro block carries its versions as text, which must parse as semantic
            // versions. Any failure throws, so a constructed instance has both versions set.
            if (!SemanticVersion.TryParse(infoCp.Cpu1application, out var application))
                throw new ArgumentException("Cpu1application version of InfoComCardPro is not in semantic versioning format");

            ApplicationVersion = application;

            if (!SemanticVersion.TryParse(infoCp.Cpu1bootloader, out var bootloader))
                throw new ArgumentException("Cpu1bootloader version of InfoComCardPro is not in semantic versioning format");

            BootloaderVersion = bootloader;

            // The revision is checked only for a leading number, the same rule
            // IsFwpCompatibleToDevice applies to a device revision. The full string, for example
            // "3B", is stored unchanged rather than the parsed number.
            if (!VersionHelper.TryParseHardwareRevision(infoCp.Hardwareversion, out _))
                throw new ArgumentException("Hardwareversion of InfoComCardPro does not start with a number");

            HardwareRevision = infoCp.Hardwareversion;
            ModuleType = infoCp.Moduletype;
            SerialNumber = infoCp.Serialnumber;
        }
    }
}
