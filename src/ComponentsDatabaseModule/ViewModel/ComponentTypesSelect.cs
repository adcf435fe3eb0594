/*
 * Defines four component categories, each tagged with a Description attribute string from
 * System.ComponentModel.
 */
using System.ComponentModel;

namespace ComponentsDatabaseModule.ViewModel
{
    /// <summary>
    /// Members start at 1, so the default value 0 matches no named category.
    /// </summary>
    public enum ComponentTypesSelect
    {
        [Description("lblSensors")]
        SENSOR = 1,
        [Description("lblConverters")]
        CONVERTER = 2,
        [Description("lblExProtections")]
        EXPROTECTION = 3,
        [Description("lblMaterial")]
        MATERIAL = 4
    }
}
