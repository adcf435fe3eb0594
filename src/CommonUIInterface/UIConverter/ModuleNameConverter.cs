using System.Collections.Generic;

namespace CommonUIInterface.UIConverter
{
    /// <summary>
    /// Display names of the card module types as the cards report them (008
    /// PelraVia.GeneratedCode.ModuleTypes), named as the device types name the cards.
    /// </summary>
    public static class ModuleNameConverter
    {
        public static IReadOnlyDictionary<int, string> ModuleTypeDisplaynameMappings { get; } = new Dictionary<int, string>
        {
            { 0x40, "A6500-CC" },
            { 0x41, "A6500-RC" },
            { 0x42, "A6500-UM" },
            { 0x43, "A6500-TP" },
            { 0x51, "A6500-RC" },
            { 0x52, "A6500-UM" },
            { 0x53, "A6500-TP" },
            { 0x60, "A6500-CP" },
        };
    }
}
