/*
 * Seeds the component database with a fixed catalogue of 35 extension-cable records by appending
 * one object initializer after another to the shared _components collection. Each record pairs a
 * cable class with one length and a hard-coded GUID, and every record is flagged read-only with
 * VersionNo 87. Records of the same class repeat Name and NameId, so within a class only Length
 * and ID tell them apart. The order of the Add calls is the order the records land in the
 * collection, and the list ends with a base CableComponent record standing for no extension cable.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase.UpdateSet;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule
{
    public partial class InternalComponentsDatabase : IComponentSet
    {
        /// <summary>
        /// Appends every built-in cable record in one pass and does not itself check whether a
        /// record is already present, so it is meant to run once for the collection it fills. Each
        /// System.Guid.Parse call reads a literal in the canonical 8-4-4-4-12 hex form. A typo in
        /// any one of them would throw FormatException here and stop the remaining Adds.
        /// </summary>
        private void InitCables()
        {
            // PRxx records cover whole lengths 3 through 9, seven entries in ascending order, all
            // sharing the NameId lblPRxx_X_Y. When adding a new length, give it a fresh GUID
            // rather than copying one, since apart from Length the ID is the only value not shared
            // with its neighbours.
            _components.Add(new CablePRxx()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPRxx_X_Y",
                Name = "PRxx",
                Length = 3,
                ID = System.Guid.Parse("C97AF579-5B24-4BB6-8EF4-8C9D8031B42D"),

            });
            _components.Add(new CablePRxx()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPRxx_X_Y",
                Name = "PRxx",
                Length = 4,
                ID = System.Guid.Parse("30936081-7544-455E-835D-A62F73704213"),

            });
            _components.Add(new CablePRxx()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPRxx_X_Y",
                Name = "PRxx",
                Length = 5,
                ID = System.Guid.Parse("D64009E4-4700-4BC9-BFD0-97F66542C125"),

            });
            // The length-6 entry is the only PRxx record that sets DeveloperOnly to true. The
            // other six leave that property at whatever default the class gives it, so this one is
            // the odd one out within the series.
            _components.Add(new CablePRxx()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPRxx_X_Y",
                Name = "PRxx",
                Length = 6,
                ID = System.Guid.Parse("0350B6F1-B0A7-48FB-A0A9-A46FFE8E6285"),
                DeveloperOnly = true
            });
            _components.Add(new CablePRxx()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPRxx_X_Y",
                Name = "PRxx",
                Length = 7,
                ID = System.Guid.Parse("117B984B-BC05-40F3-8CFC-D2DAE4165EAE"),

            });
            _components.Add(new CablePRxx()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPRxx_X_Y",
                Name = "PRxx",
                Length = 8,
                ID = System.Guid.Parse("1E2E58F1-DA8B-4E7C-8B5D-36FAC22328A4"),

            });
            _components.Add(new CablePRxx()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPRxx_X_Y",
                Name = "PRxx",
                Length = 9,
                ID = System.Guid.Parse("975A43C6-B7C6-4E7D-A301-8B887D104679"),

            });
            // PR6600 mirrors the PRxx series: lengths 3 through 9, one record each, read-only with
            // VersionNo 87. It has its own class and Name, and a NameId, lblPR6600_X, whose suffix
            // differs from the X_Y pattern of the PRxx and Chameleon series.
            _components.Add(new CablePR6600()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPR6600_X",
                Name = "PR6600",
                Length = 3,
                ID = System.Guid.Parse("EAF7B16F-9C4C-4FEC-AEB4-36BBD245C501"),

            });
            _components.Add(new CablePR6600()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPR6600_X",
                Name = "PR6600",
                Length = 4,
                ID = System.Guid.Parse("BF7119D0-F69C-40E0-AC5F-97CA15CB332E"),

            });
            _components.Add(new CablePR6600()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPR6600_X",
                Name = "PR6600",
                Length = 5,
                ID = System.Guid.Parse("84288A62-D81A-4898-8097-D701B0C45C52"),

            });
            // As in the PRxx series, length 6 is the only PR6600 entry marked DeveloperOnly.
            // Leaving developer-only records aside, both series therefore offer the same lengths:
            // 3, 4, 5, 7, 8 and 9.
            _components.Add(new CablePR6600()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPR6600_X",
                Name = "PR6600",
                Length = 6,
                ID = System.Guid.Parse("12A45AFC-2924-4FA7-B4A9-F09C0D4DC80D"),
                DeveloperOnly = true
            });
            _components.Add(new CablePR6600()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPR6600_X",
                Name = "PR6600",
                Length = 7,
                ID = System.Guid.Parse("061BF354-3B02-46DD-9593-FFA8996CF7E6"),

            });
            _components.Add(new CablePR6600()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPR6600_X",
                Name = "PR6600",
                Length = 8,
                ID = System.Guid.Parse("C18BF865-9BF4-421A-A987-3D2577EC03BB"),

            });
            _components.Add(new CablePR6600()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPR6600_X",
                Name = "PR6600",
                Length = 9,
                ID = System.Guid.Parse("A6419926-3FE3-44CA-9442-E343A56FC2F9"),

            });
            // Chameleon is the largest series, with eighteen records: whole lengths 2 through 9,
            // then 14 and 29, then half lengths 2.5 through 9.5. None of them sets DeveloperOnly.
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 2,
                ID = System.Guid.Parse("01AAEB35-3EFA-4D44-9241-F12A92CBF982"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 3,
                ID = System.Guid.Parse("7E4671FA-1446-4AF9-A306-58F2CE6DC2F5"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 4,
                ID = System.Guid.Parse("2F54475D-8E25-41F1-93EF-8AFBDB6619A3"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 5,
                ID = System.Guid.Parse("1410F206-E97A-4EEE-84CB-4A4992C63EE0"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 6,
                ID = System.Guid.Parse("D1FD20D7-1869-4E6B-9F98-DAB6DAB8C27D"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 7,
                ID = System.Guid.Parse("50DCA745-E386-4686-9802-DFAD4BFE6DD6"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 8,
                ID = System.Guid.Parse("5767A480-70DC-474F-960C-72A5C6F33056"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 9,
                ID = System.Guid.Parse("BC3F683A-77AF-4114-9299-E611B7C13FF1"),

            });
            // After the run from 2 through 9, the whole lengths jump to 14 and then 29 with
            // nothing between. These two are the only lengths above 9 in the whole catalogue.
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 14,
                ID = System.Guid.Parse("0C73502B-AE8B-4314-87D7-58B8011CA130"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 29,
                ID = System.Guid.Parse("9D8E128E-8633-4B64-AB7D-2018C30BB4EE"),

            });
            // The half lengths start here, so the Chameleon records are not in ascending Length
            // order overall: 29 is followed by 2.5. Anything that needs them sorted has to sort by
            // Length rather than rely on insertion order. The f suffix makes each literal a float.
            // Values such as 2.5 and the other .5 steps are exact in binary floating point, so no
            // rounding creeps into these lengths.
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 2.5f,
                ID = System.Guid.Parse("C379ECD2-3653-47B8-8512-EC7A614376D7"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 3.5f,
                ID = System.Guid.Parse("085142F2-0337-4DC1-AFC9-C219343ACE36"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 4.5f,
                ID = System.Guid.Parse("029A1252-E97E-4648-9279-7B19A5FF3D58"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 5.5f,
                ID = System.Guid.Parse("1E267F2F-31EE-4C97-AA1F-EFFE7CB6F9CA"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 6.5f,
                ID = System.Guid.Parse("32BC3F2D-E17C-4458-8F2B-601359C85290"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 7.5f,
                ID = System.Guid.Parse("A05BC755-5A32-4C6C-B600-75B83DE13A0B"),

            });
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 8.5f,
                ID = System.Guid.Parse("8BE520AD-B68F-4057-9F02-DB13A0693BF4"),

            });
            // 9.5 closes the half-length run, giving eight half-length entries from 2.5 upward in
            // steps of 1.
            _components.Add(new CableChameleon()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblChameleon_X_Y",
                Name = "Chameleon",
                Length = 9.5f,
                ID = System.Guid.Parse("6A13F03D-C869-455E-8D96-724AC463F523"),

            });
            // Bentley has only two records, lengths 4 and 8. Unlike the other series, its NameId
            // lblCableBN3300XL carries no X or Y suffix, and its Name does not match the text
            // inside the NameId.
            _components.Add(new CableBentley()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCableBN3300XL",
                Name = "Bentley",
                Length = 4,
                ID = System.Guid.Parse("0CF5DDCC-99D4-4960-A6AA-730E006CC02B"),

            });
            _components.Add(new CableBentley()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCableBN3300XL",
                Name = "Bentley",
                Length = 8,
                ID = System.Guid.Parse("F2CD2E5D-3B5C-4ABD-8CEF-D3ABBECE5849"),

            });
            // The final record uses the base CableComponent class instead of a cable subclass. Its
            // Length of 0 and Name of None mark it as the choice with no extension cable. It still
            // gets its own fixed ID, the read-only flag and VersionNo 87 like every other entry.
            _components.Add(new CableComponent()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblNoExtensionCable",
                Name = "None",
                Length = 0,
                ID = System.Guid.Parse("ABA50C14-1776-4C14-9BA9-2DD3F60624BB"),

            });
        }
    }
}
