using System.Collections.Generic;
using System.Linq;
using SeldaRen.Services.ModbusService.Profile;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Lays out the registers of the user defined Modbus elements. Each element takes Size
    /// registers from its StartRegister on; elements at a bit position (booleans, 8-bit values) may
    /// share one register with the bit-positioned element before them.
    /// </summary>
    public class RegisterLayoutManager
    {
        private readonly IList<AbstractModbusUserCfgElement> _muces;
        private readonly IModbusRegisterRanges _ranges;

        public RegisterLayoutManager(IEnumerable<AbstractModbusUserCfgElement> muces, IModbusRegisterRanges ranges)
        {
            _muces = muces.ToList();
            _ranges = ranges;
        }

        /// <summary>
        /// Walks the elements in their order. A complete remap packs them without gaps from the
        /// first element's register on; otherwise an element keeps its register unless it overlaps
        /// the element before it, and is then moved right behind it. The validity states are
        /// checked afterwards.
        /// </summary>
        public void RemapModbusRegister(bool complete)
        {
            AbstractModbusUserCfgElement previous = null;
            foreach (var muce in _muces)
            {
                if (previous != null)
                {
                    int nextFree = previous.StartRegister + previous.Size;
                    if (SharesRegister(previous, muce))
                    {
                        muce.StartRegister = previous.StartRegister;
                    }
                    else if (complete || muce.StartRegister < nextFree)
                    {
                        muce.StartRegister = nextFree;
                    }
                }

                previous = muce;
            }

            ConsistencyCheck();
        }

        /// <summary>
        /// Sets the layout states: an element outside the register range is RegisterOutOfRange, one
        /// that takes a register of another element is Intersection, all others are Valid. States
        /// that the layout does not decide (Missing, TypeChanged, UnKnownReason) are kept.
        /// </summary>
        public void ConsistencyCheck()
        {
            foreach (var muce in _muces)
            {
                if (muce.ValidityState != MuceState.Valid
                    && muce.ValidityState != MuceState.Intersection
                    && muce.ValidityState != MuceState.RegisterOutOfRange)
                {
                    continue;
                }

                if (muce.StartRegister < _ranges.MinRegister || muce.StartRegister + muce.Size - 1 > _ranges.MaxRegister)
                {
                    muce.ValidityState = MuceState.RegisterOutOfRange;
                }
                else if (_muces.Any(other => !ReferenceEquals(other, muce) && muce.hasIntersection(other) && !SharesRegister(other, muce)))
                {
                    muce.ValidityState = MuceState.Intersection;
                }
                else
                {
                    muce.ValidityState = MuceState.Valid;
                }
            }
        }

        /// <summary>
        /// Two bit-positioned elements of one register at different bits share it.
        /// </summary>
        private static bool SharesRegister(AbstractModbusUserCfgElement a, AbstractModbusUserCfgElement b)
        {
            return a is IBitPositioning bitA && b is IBitPositioning bitB
                && a.StartRegister == b.StartRegister && bitA.BitPos != bitB.BitPos;
        }
    }
}
