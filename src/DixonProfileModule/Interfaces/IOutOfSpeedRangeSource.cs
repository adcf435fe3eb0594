/*
 * Exposes the chosen out-of-speed-range suppression type, read-only.
 */
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;

namespace DixonProfileModule.Interfaces
{
    public interface IOutOfSpeedRangeSource
    {
        OutOfSpeedRangeSuppressionType SelectedOutOfSpeedRangeSuppressionType { get; }
    }
}
