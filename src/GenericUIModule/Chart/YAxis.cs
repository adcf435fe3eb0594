/*
 * Shared base for vertical axes, adding nothing to AbstractAxis.
 */
namespace GenericUIModule.Chart;

public abstract class YAxis : AbstractAxis
{
}
