/*
 * Compares the serialized bytes of an old and a new configuration block and sorts the differences
 * into a TunableCheckResult. DefaultWhiteListEntry accepts any block and reports any difference as
 * a device configuration change. WhiteListEntryEntireBlock<T> treats every byte of a T block as
 * tunable. WhiteListEntry<T> treats only the byte ranges registered through AddExpr as tunable.
 * CanCheck reports whether an entry applies to a block, and CheckTunableChanges then classifies
 * the pair.
 */
using DravaRia.AtgCommunication;
using DravaRia.TunableParameters;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;

using PelraVia.GeneratedCode;

using ByteSerializer;

namespace FenbeRio.ConfigDifference
{
    /// <summary>
    /// Applies to every block and allows no tunable changes, so its only results are NoChange and
    /// DeviceConfigChanges.
    /// </summary>
    public class DefaultWhiteListEntry : IWhiteListEntry
    {
        public bool CanCheck(AbstractBlock blk)
        {
            return true;
        }

        public TunableCheckResult CheckTunableChanges(AbstractBlock con1, AbstractBlock con2)
        {

            // Blocks of different runtime types are never compared byte by byte.
            if (con1.GetType() != con2.GetType())
            {
                return TunableCheckResult.DeviceConfigChanges;
            }

            var bytes1 = con1.GetBlockBytes();
            var bytes2 = con2.GetBlockBytes();

            if (bytes1.Length != bytes2.Length)
            {
                return TunableCheckResult.DeviceConfigChanges;
            }

            for (int i = 0; i < bytes1.Length; i++)
            {
                if (bytes1[i] != bytes2[i])
                {
                    return TunableCheckResult.DeviceConfigChanges;
                }
            }

            return TunableCheckResult.NoChange;
        }
    }

    /// <summary>
    /// Any byte difference within a T block counts as a tunable change; only a length mismatch is
    /// reported as a device change.
    /// </summary>
    public class WhiteListEntryEntireBlock<T> : IWhiteListEntry
    {

        public bool CanCheck(AbstractBlock blk)
        {
            return blk is T;
        }

        public TunableCheckResult CheckTunableChanges(AbstractBlock con1, AbstractBlock con2)
        {
            var bytes1 = con1.GetBlockBytes();
            var bytes2 = con2.GetBlockBytes();

            if (bytes1.Length != bytes2.Length)
            {
                return TunableCheckResult.DeviceConfigChanges;
            }

            for (int i = 0; i < bytes1.Length; i++)
            {
                if (bytes1[i] != bytes2[i])
                {
                    return TunableCheckResult.TunableAlarmConfigChanges;
                }
            }

            // Identical bytes still yield the allowed-change result here, not NoChange.
            return TunableCheckResult.TunableAlarmConfigAllowedChanges;
        }
    }


    public class WhiteListEntry<T> : IWhiteListEntry  where T : AbstractBlock
    { 
        /// <summary>
        /// Field offsets from GetPositionInfo are added to this length, because GetBlockBytes
        /// includes the header before the block's fields.
        /// </summary>
        static readonly int headerLen = ByteSerializer.ByteSerializer.ByteLength(new DravaRia.AtgCommunication.BlockHeader());

        public WhiteListEntry()
        {
            Expressions = new List<PositionalInfo>();
        }


        List<PositionalInfo> Expressions { get; }

        /// <summary>
        /// Registers one field of T, chosen by a selector expression, whose bytes may change
        /// without counting as a device change.
        /// </summary>
        public void AddExpr<Tin>(Expression<Func<T, Tin>> expression)
        {
            Expressions.Add(ByteSerializer.ByteSerializer.GetPositionInfo<T, Tin>(expression));
        }

        
        public bool CanCheck(AbstractBlock blk)
        {
            return blk is T;
        }

        public TunableCheckResult CheckTunableChanges(AbstractBlock oldBlock, AbstractBlock newBlock)
        {

            if (oldBlock.GetType() != newBlock.GetType())
            {
                return TunableCheckResult.DeviceConfigChanges;
            }

            // The casts succeed because both blocks have the same runtime type and
            // CheckTunableChanges is meant for blocks where CanCheck is true.
            return InternalCheckTunableChanges((T)oldBlock, (T)newBlock);

        }

        private TunableCheckResult InternalCheckTunableChanges(T oldBlock, T newBlock)
        {
            var retVal = TunableCheckResult.NoChange;

            var oldBytes = oldBlock.GetBlockBytes();
            var newBytes = newBlock.GetBlockBytes();

            
            if (oldBytes.Length != newBytes.Length)
            {
                return TunableCheckResult.DeviceConfigChanges;
            }

            for (int i = 0; i < oldBytes.Length; i++)
            {
                if (oldBytes[i] != newBytes[i])
                {
                    // For a field at offset 4 with length 2, differing bytes at indices
                    // headerLen+4 and headerLen+5 fall inside its range.
                    if (Expressions.Any(x => i >= x.Offset + headerLen && i < x.Offset + x.Lenght + headerLen ))
                    {
                        retVal = TunableCheckResult.TunableAlarmConfigChanges;
                    }
                    else
                    {
                        // One differing byte outside every registered field stops the scan at
                        // once.
                        return TunableCheckResult.DeviceConfigChanges;
                    }

                }
            }


            // NoChange if all bytes match, otherwise TunableAlarmConfigChanges.
            return retVal;

        }
    }
}
