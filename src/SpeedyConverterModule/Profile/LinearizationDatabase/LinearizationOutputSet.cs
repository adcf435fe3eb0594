/*
 * Registers a list of LinearizationOutputEntry items with MEF as the ILinearizationOutputSet
 * export, taking its list behaviour from FilteredList.
 */
using SpeedyBaseInterface.BaseData;
using SpeedyBaseInterface.Linearization;
using System.ComponentModel.Composition;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
    [Export(typeof(ILinearizationOutputSet))]
    public partial class LinearizationOutputSet : FilteredList<LinearizationOutputEntry>, ILinearizationOutputSet
    {
        /// <summary>
        /// MEF builds the exported part through this public parameterless constructor, because no
        /// constructor is marked ImportingConstructor.
        /// </summary>
        public LinearizationOutputSet()
        {
        }
    }
}
