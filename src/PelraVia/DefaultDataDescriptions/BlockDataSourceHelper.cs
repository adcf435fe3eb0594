/*
 * Builds BlockDataSource descriptors, each naming a block by component and index, a byte offset
 * inside it and a type code, plus a length and bit mask where needed. The typed-address and
 * named-parameter overloads all forward to the generic extension method. That method asks
 * ByteSerializer for the offset and field type picked out by a member expression, then maps the
 * type to a code. A length together with a mask overrides that mapping. Two plain helpers skip the
 * expression and point at offset 0 with a fixed code.
 */
namespace PelraVia.DefaultDataDescriptions
{
    using System;
    using System.Linq.Expressions;
    using BsonParser;
    using ByteSerializer;
    using DravaRia.AtgCommunication;
    public static class BlockDataSourceHelper
    {
        /// <summary>
        /// Describes data at the very start of the block: offset 0, fixed code 0x8B and the
        /// caller's length. No bit mask is set.
        /// </summary>
        public static BlockDataSource CreateTimeDataBlockDataSource(BlockAddress ba, ushort len)
        {
            return new BlockDataSource
            {
                Component = ba.Component,
                Index = ba.Index,
                Offset = 0,
                ScrDataType = 0x8B,
                Lenght = len
                };                       
        }

        /// <summary>
        /// Points at the whole block from offset 0 with code 0xFF. Lenght and BitMask keep their
        /// defaults, so the caller gives no size here.
        /// </summary>
        public static BlockDataSource CreateBlockDataSource(BlockAddress ba)
        {
            return new BlockDataSource
            {
                Component = ba.Component,
                Index = ba.Index,
                Offset = 0,
                ScrDataType = 0xFF
            };
        }

        /// <summary>
        /// Every other overload ends here. The offset comes from the expression, and the code comes
        /// from the first branch that matches. It throws for a field type not listed below, or for
        /// a string or Time field when len is null.
        /// </summary>
        public static BlockDataSource CreateBlockDataSource<Tin, Tout>(this BlockAddress ba, Expression<Func<Tin, Tout>> exp, UInt16? len = null, uint? bitMask = null)
        where Tin : ByteSerializable
        {
            // The offset is cast to UInt16. In the default unchecked context, any offset above
            // 65535 keeps only its low 16 bits.
            var position = global::ByteSerializer.ByteSerializer.GetPositionInfo(exp);
            var dataSource = new BlockDataSource();
            dataSource.Component = ba.Component;
            dataSource.Index = ba.Index;
            dataSource.Offset = (UInt16) position.Offset;
            // This test comes before the type tests, so it wins over them. A UInt16 field with len
            // 2 and mask 0x0004 gets code 0x08 and keeps the mask, not code 0x81. Passing only one
            // of len and mask skips this branch and falls through to the type branches.
            if (bitMask.HasValue && len.HasValue)
            {
                dataSource.ScrDataType =  0x08;
                dataSource.Lenght = len.Value;
                dataSource.BitMask = bitMask.Value;
            }
            else if (position.ScrType == typeof(sbyte))
            {
                // Numeric fields map one to one to fixed codes. Any len passed with them is
                // ignored and Lenght stays at its default.
                dataSource.ScrDataType =  0x84;
            }
            else if (position.ScrType == typeof(byte))
            {
                dataSource.ScrDataType =  0x80;
            }
            else if (position.ScrType == typeof(UInt16))
            {
                dataSource.ScrDataType =  0x81;
            }
            else if (position.ScrType == typeof(Int16))
            {
                dataSource.ScrDataType =  0x85;
            }
            else if (position.ScrType == typeof(Int32))
            {
                dataSource.ScrDataType =  0x10;
            }
            else if (position.ScrType == typeof(UInt32))
            {
                dataSource.ScrDataType =  0x82;
            }
            else if (position.ScrType == typeof(Int64))
            {
                dataSource.ScrDataType =  0x12;
            }
            else if (position.ScrType == typeof(UInt64))
            {
                dataSource.ScrDataType =  0x83;
            }
            else if (position.ScrType == typeof(float))
            {
                dataSource.ScrDataType =  0x86;
            }
            else if (position.ScrType == typeof(double))
            {
                dataSource.ScrDataType =  0x01;
            }
            else if (position.ScrType == typeof(string))
            {
                // A string's size cannot be told from its type, so the length must come from the
                // caller.
                dataSource.ScrDataType =  0x02;
                if (len.HasValue)
                {
                    dataSource.Lenght = len.Value;
                }
                else
                {
                    throw new Exception("Missing len Parameter");
                }
            }
            else if (position.ScrType.Name == "Time")
            {
                // This branch matches on the type's simple name alone, so a type named Time from
                // any namespace lands here. Like string, it needs len.
                dataSource.ScrDataType =  0x8C;
                if (len.HasValue)
                {
                    dataSource.Lenght = len.Value;
                }
                else
                {
                    throw new Exception("Missing len Parameter");
                }
            }
            else
            {
                // Reached for any type not listed above, for example bool.
                throw new Exception("Wrong Src Type");
            }

            return dataSource;
        }

        /// <summary>
        /// Bit-mask source under the names the status descriptions pass: postBitsLength is the
        /// byte length of the field, postBits the mask.
        /// </summary>
        public static BlockDataSource CreateBlockDataSource<Tin, Tout>(BlockAddress ba, Expression<Func<Tin, Tout>> exp, UInt16 postBitsLength, uint postBits)
        where Tin : ByteSerializable
        {
            // The nullable casts make this call bind to the core overload. With plain UInt16 and
            // uint arguments, it would resolve to this same method and recurse.
            return CreateBlockDataSource(ba, exp, (UInt16?)postBitsLength, (uint?)postBits);
        }
        /// <summary>
        /// The bit-mask form for a typed address, so that a typed address with a length and a mask
        /// picks one overload.
        /// </summary>
        public static BlockDataSource CreateBlockDataSource<Tin, Tout>(BlockAddress<Tin> blockAddress, Expression<Func<Tin, Tout>> exp, ushort len, uint bitMask)
            where Tin : AbstractBlock
        {
            // Converts to the plain BlockAddress and to nullable arguments, so the call reaches
            // the core method instead of one of the typed overloads.
            return CreateBlockDataSource((BlockAddress)blockAddress, exp, (ushort?)len, (uint?)bitMask);
        }
        public static BlockDataSource CreateBlockDataSource<Tin, Tout>(BlockAddress<Tin> blockAddress, Expression<Func<Tin, Tout>> exp, ushort? len = null, uint? bitMask = null)
            where Tin : AbstractBlock
        {
            // Passes the optional len and mask through unchanged, so the rules of the core method
            // apply.
            return CreateBlockDataSource((BlockAddress)blockAddress,exp,len,bitMask);
        }
    }
}
