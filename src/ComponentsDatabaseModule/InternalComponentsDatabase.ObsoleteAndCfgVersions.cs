/*
 * Builds the internal database's fixed table of obsolete components, pairing each obsolete
 * component's GUID and message key with a list of replacement components, each with its own GUID
 * and message key. InitObsolete fills the shared _obsolete field with seven entries, each holding
 * exactly one replacement. Six entries use the sensitivity message key and the PR9350 replacement
 * key, and the last uses the 121A45 keys. The partial class also declares static ushort arrays
 * listing configuration version numbers: {2, 3, 4}, {1, 2, 3, 4} and {4}.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using CommonDeviceInterface.ComponentsDatabase.UpdateSet;

namespace ComponentsDatabaseModule
{
    public partial class InternalComponentsDatabase : IComponentSet
    {
        #region extendMethods

        /// <summary>
        /// Initializes the list of obsolete components of the internal database.
        /// NOTE: Assumption: new version's obsolete components are always newly created in internal database of application assembly first.
        /// Only after type is created on device, a component is added to the device database (external).
        /// </summary>
        private void InitObsolete()
        {
            // A new list is assigned rather than appended to, so calling InitObsolete again
            // replaces the earlier entries instead of adding seven duplicates.
            _obsolete = new List<ObsoleteComponents>();

            // The first entry identifies the obsolete component by GUID and attaches the message
            // key associated with it.
            ObsoleteComponent oA = new ObsoleteComponent()
            {
                ObsoleteGuid = Guid.Parse("4a79dbee-ada1-48dc-960f-3345e1393045"),
                MsgKey = "lblMsgObsolete_SensitivityHasChanged"
            };

            // Replacements are held in a list, so one obsolete component could map to several, but
            // every entry built here supplies exactly one.
            List<ReplacementComponent> oAReps = new List<ReplacementComponent>
            {
                new ReplacementComponent()
                {
                    // Guid.Parse ignores the case of hex letters, so these upper-case replacement
                    // GUIDs and the lower-case obsolete GUIDs are compared by value, not by
                    // spelling.
                    ReplacementGuid = Guid.Parse("93AD0098-5D2F-498E-B982-F5FFA62786AB"),
                    ReplacementMsgKey = "lblMsgReplacePR9350CheckOutputsAndLin"
                }
            };

            // Bundles the obsolete component with its replacements. Entries are appended in the
            // order written, from oA to oG.
            _obsolete.Add(
                new ObsoleteComponents() { ObsoleteObject = oA, 
                                           ReplacementObjects = oAReps});

            // The second entry has the same shape and message keys as the first and differs only
            // in its two GUIDs.
            ObsoleteComponent oB = new ObsoleteComponent()
            {
                ObsoleteGuid = Guid.Parse("cb979a1c-111f-4ead-9eb2-801d79edbd75"),
                MsgKey = "lblMsgObsolete_SensitivityHasChanged",
            };

            List<ReplacementComponent> oBReps = new List<ReplacementComponent>
            {
                new ReplacementComponent()
                {
                    ReplacementGuid = Guid.Parse("6CC18E12-F4F7-4B12-9141-EA7271D09A43"),
                    ReplacementMsgKey = "lblMsgReplacePR9350CheckOutputsAndLin"
                }
            };

            // The list does not check for repeated obsolete GUIDs, but all seven obsolete GUIDs in
            // this method are distinct.
            _obsolete.Add(
                new ObsoleteComponents() { ObsoleteObject = oB, 
                                           ReplacementObjects = oBReps, 
                                         });

            // The third entry follows the same pattern, with a new obsolete and replacement GUID
            // pair.
            ObsoleteComponent oC = new ObsoleteComponent()
            {
                ObsoleteGuid = Guid.Parse("c3a7dfa9-0951-4918-99f3-d97584118fa7"),
                MsgKey = "lblMsgObsolete_SensitivityHasChanged",
            };

            List<ReplacementComponent> oCReps = new List<ReplacementComponent>
            {
                new ReplacementComponent()
                {
                    ReplacementGuid = Guid.Parse("96890D49-B0CD-498E-B48E-921D3B96E92F"),
                    ReplacementMsgKey = "lblMsgReplacePR9350CheckOutputsAndLin"
                }
            };

            _obsolete.Add(
                new ObsoleteComponents() { ObsoleteObject = oC, 
                                           ReplacementObjects = oCReps, 
                                         });

            // The fourth entry also reuses the sensitivity message key and the PR9350 replacement
            // key.
            ObsoleteComponent oD = new ObsoleteComponent()
            {
                ObsoleteGuid = Guid.Parse("a3ff8af2-2e03-4365-81ac-67dddd14868f"),
                MsgKey = "lblMsgObsolete_SensitivityHasChanged",
            };

            List<ReplacementComponent> oDReps = new List<ReplacementComponent>
            {
                new ReplacementComponent()
                {
                    ReplacementGuid = Guid.Parse("8B65AA84-3CAC-4F1E-96EA-666D0C497C4A"),
                    ReplacementMsgKey = "lblMsgReplacePR9350CheckOutputsAndLin"
                }
            };

            _obsolete.Add(
                new ObsoleteComponents() { ObsoleteObject = oD, 
                                           ReplacementObjects = oDReps, 
                                         });

            // The fifth entry is another sensitivity-change entry with its own GUID pair.
            ObsoleteComponent oE = new ObsoleteComponent()
            {
                ObsoleteGuid = Guid.Parse("9679fb29-5f56-47d5-8da3-d0a2124cb314"),
                MsgKey = "lblMsgObsolete_SensitivityHasChanged",
            };

            List<ReplacementComponent> oEReps = new List<ReplacementComponent>
            {
                new ReplacementComponent()
                {
                    ReplacementGuid = Guid.Parse("B510FBDD-8C96-4E35-8453-6FF014C8A3B8"),
                    ReplacementMsgKey = "lblMsgReplacePR9350CheckOutputsAndLin"
                }
            };

            _obsolete.Add(
                new ObsoleteComponents() { ObsoleteObject = oE,
                                           ReplacementObjects = oEReps,
                                         });

            // The sixth entry is the last of the six that share the sensitivity message key.
            ObsoleteComponent oF = new ObsoleteComponent()
            {
                ObsoleteGuid = Guid.Parse("2029e8ae-bd80-4e9d-9606-77fe622237c8"),
                MsgKey = "lblMsgObsolete_SensitivityHasChanged",
            };

            List<ReplacementComponent> oFReps = new List<ReplacementComponent>
            {
                new ReplacementComponent()
                {
                    ReplacementGuid = Guid.Parse("2AF3A79C-0C3A-48B4-9582-505B07C37B64"),
                    ReplacementMsgKey = "lblMsgReplacePR9350CheckOutputsAndLin"
                }
            };

            _obsolete.Add(
                new ObsoleteComponents() { ObsoleteObject = oF,
                                           ReplacementObjects = oFReps,
                                         });

            // The final entry differs from the rest: its obsolete message key is the 121A45 key
            // instead of the sensitivity key.
            ObsoleteComponent oG = new ObsoleteComponent()
            {
                ObsoleteGuid = Guid.Parse("9DCBD18D-0808-4C74-B4D3-0EF26030CC27"),
                MsgKey = "lblMsgObsolete_121A45",
            };

            List<ReplacementComponent> oGReps = new List<ReplacementComponent>
            {
                new ReplacementComponent()
                {
                    // The replacement message key matches the 121A45 obsolete key above instead of
                    // the PR9350 key used by the other six entries.
                    ReplacementGuid = Guid.Parse("B66D3041-13EB-4BC9-B018-72F8BE551932"),
                    ReplacementMsgKey = "lblMsgReplace121A45CheckOutputsAndLin"
                }
            };

            // After this add, _obsolete holds seven ObsoleteComponents, each with one
            // ReplacementComponent.
            _obsolete.Add(
                new ObsoleteComponents() { ObsoleteObject = oG,
                                           ReplacementObjects = oGReps,
                                         });
        }

        #endregion

        /// <summary>
        /// Lists of EZ-CLICK© (CAN4211 ) firmware versions that also use EZ-CLICK© versions
        /// 2, 3 and 4 dependent part numbers
        /// </summary>
        private static ushort[] EZCfgVersions_2_3_4 = new ushort[] { 2, 3, 4 };

        /// <summary>
        /// Lists of firmware versions that use 1, 2, 3 and 4 version dependent part numbers
        /// </summary>
        private static ushort[] EZCfgVersions_1_2_3_4 = new ushort[] { 1, 2, 3, 4 };

        /// <summary>
        /// List of EZ-CLICK© (CAN4211 ) version dependent part numbers
        /// </summary>
        private static ushort[] EZCfgVersions_4 = new ushort[] { 4 };
	}
}
