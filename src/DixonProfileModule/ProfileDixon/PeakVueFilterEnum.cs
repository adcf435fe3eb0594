/*
 * PeakVue filter choices, each with a display label key.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;

namespace DixonProfileModule.ProfileDixon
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
        /// No explicit values are given, so numbers follow declaration order: BP_20_150 is 0 and
        /// the default, HP_15000 is 9. Inserting or reordering members shifts every later number,
        /// which changes the meaning of any value already stored.
        /// </summary>
        BP_20_150,
        BP_50_300,
        BP_100_600,
        BP_500_1000,
        HP_500,
        HP_1000,
        HP_2000,
        HP_5000,
        HP_10000,
        HP_15000
    }
}
