/*
 * Lists the selectable filter settings as an enum and ties each member, through
 * EnumItemDisplayName, to a label key used for display.
 */
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using DryIoc;
using log4net;

namespace CommonProfileModule.Profile
{
    [EnumItemDisplayName(PeakVueFilterEnum.BP_20_150, "lblBP_20_150")]
    [EnumItemDisplayName(PeakVueFilterEnum.BP_50_300, "lblBP_50_300")]
    [EnumItemDisplayName(PeakVueFilterEnum.BP_100_600, "lblBP_100_600")]
    [EnumItemDisplayName(PeakVueFilterEnum.BP_500_1000, "lblBP_500_1000")]
    [EnumItemDisplayName(PeakVueFilterEnum.HP_500, "lblHP_500")]
    [EnumItemDisplayName(PeakVueFilterEnum.HP_1000, "lblHP_1000")]
    [EnumItemDisplayName(PeakVueFilterEnum.HP_2000, "lblHP_2000")]
    [EnumItemDisplayName(PeakVueFilterEnum.HP_5000, "lblHP_5000")]
    [EnumItemDisplayName(PeakVueFilterEnum.HP_10000, "lblHP_10000")]
    [EnumItemDisplayName(PeakVueFilterEnum.HP_15000, "lblHP_15000")]
    public enum PeakVueFilterEnum
    {
        /// <summary>
        /// Only this member has an explicit value; the rest count up from it, so BP_500_1000 is 3
        /// and HP_15000 is 9.
        /// </summary>
        BP_20_150 = 0,
        BP_50_300,
        BP_100_600,
        BP_500_1000,
        
        /// <summary>
        /// HP_500 follows on as 4, so inserting or reordering members renumbers every member after
        /// it.
        /// </summary>
        HP_500,
        HP_1000,
        HP_2000,
        HP_5000,
        HP_10000,
        HP_15000,
    }

}
