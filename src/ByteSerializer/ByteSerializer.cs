/*
 * Reflection-driven binary codec built on three walks over the same layout. ToByte sizes a buffer
 * with Length and then fills it with Write, FillFields walks the layout with Read, and
 * GetPositionInfo walks it again to report where a chosen field lands. Each walk dispatches on
 * ValueCodec.Kind and takes a record's items from RecordLayout, where an item is either one field
 * or a run of bit fields packed into one unit. Records implementing CustomByteSerializable skip
 * the layout and supply their own length and bytes. Null records are replaced by fresh instances
 * so their size stays fixed, while null arrays contribute no bytes.
 */
using System;
using System.Buffers.Binary;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace ByteSerializer
{
    /// <summary>
    /// Writes and reads the [IncludeInStream] fields of blocks, commands and records: in stream
    /// order, packed with no padding, little-endian; enums as their underlying type; nested records
    /// and arrays inline at their current length with no count; strings at their fixed length,
    /// zero-padded.
    /// </summary>
    public static class ByteSerializer
    {
        public static byte[] ToByte(this object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // The codec is picked from the runtime type, so obj may be a record, an array or a
            // primitive. For a top-level string, info is null and the result is an empty array.
            var codec = ValueCodec.For(obj.GetType());
            var buffer = new byte[Length(obj, codec, null)];
            int pos = 0;
            Write(buffer, ref pos, obj, codec, null);
            return buffer;
        }

        public static int ByteLength(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return Length(obj, ValueCodec.For(obj.GetType()), null);
        }

        /// <summary>
        /// Reads the fields of obj from the start of data. Arrays keep their length; bytes after
        /// the record are ignored, missing bytes throw.
        /// </summary>
        public static void FillFields(object obj, byte[] data, IncludeInStreamAttribute info = null)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // A custom record receives the whole data array and the attribute. ReadRecord below,
            // by contrast, cuts out exactly GetByteLength bytes for nested custom records.
            if (obj is CustomByteSerializable custom)
            {
                custom.Deserialize(data, info);
                return;
            }

            int pos = 0;
            ReadRecord(data, ref pos, obj, info);
        }

        public static T CreateAndFill<T>(byte[] data) where T : new()
        {
            // The value is boxed into object so that FillFields fills this very instance. For a
            // struct T, passing the value directly would box a copy and leave the returned value
            // unfilled.
            object ret = new T();
            FillFields(ret, data);
            return (T)ret;
        }

        /// <summary>
        /// Position of the field (or array element) that the lambda selects, within the serialized
        /// record of the lambda's parameter type; a new instance of that type gives the lengths of
        /// arrays and records in front of it.
        /// </summary>
        public static PositionalInfo GetPositionInfo<T, TOut>(Expression<Func<T, TOut>> expression)
        {
            return GetPositionInfo((Expression)expression);
        }

        public static PositionalInfo GetPositionInfo(Expression expression)
        {
            var lambda = expression as LambdaExpression;
            if (lambda == null || lambda.Parameters.Count != 1)
            {
                throw new ArgumentException("Expected a lambda with one parameter", nameof(expression));
            }

            var parameter = lambda.Parameters[0];
            var root = Create(parameter.Type);
            // Locate recurses from the lambda body down to the parameter and builds offsets on the
            // way back out. For example, x => x.Inner.Values[2] locates x, then Inner within it,
            // then Values, then element 2.
            var location = Locate(lambda.Body, parameter, root);
            return new PositionalInfo
            {
                Offset = location.Offset,
                Lenght = location.Length,
                ScrType = location.Type
            };
        }

        /// <summary>
        /// Shortens text until its encoded form takes at most maxBytes bytes, without splitting a
        /// character.
        /// </summary>
        public static string LimitByteLength(string text, int maxBytes, Encoding encoding)
        {
            if (text == null)
            {
                return null;
            }

            int take = text.Length;
            // Each pass drops one UTF-16 unit and recounts from the start; when that would leave a
            // lone high surrogate, its partner is dropped too. For example, "ab😀" in UTF-8 with
            // maxBytes 3 is 6 bytes: the low and then the high surrogate go, leaving "ab" at 2
            // bytes. A maxBytes of 0 or less yields an empty string.
            while (take > 0 && encoding.GetByteCount(text.AsSpan(0, take)) > maxBytes)
            {
                take--;
                if (take > 0 && char.IsHighSurrogate(text[take - 1]))
                {
                    take--;
                }
            }
            return take == text.Length ? text : text.Substring(0, take);
        }

        /// <summary>
        /// Encodes text into an array of exactly length bytes, zero-padded; zeroTerminated keeps
        /// the last byte free for the terminating zero.
        /// </summary>
        public static byte[] ToByteArray(string text, int length, Encoding encoding, bool zeroTerminated)
        {
            var ret = new byte[length];
            if (text != null)
            {
                // With zeroTerminated, length 8 allows at most 7 text bytes, so byte 7 stays 0.
                // Length 0 with zeroTerminated gives maxBytes -1 and therefore empty text.
                var limited = LimitByteLength(text, zeroTerminated ? length - 1 : length, encoding);
                encoding.GetBytes(limited, 0, limited.Length, ret, 0);
            }
            return ret;
        }

        #region Length

        private static int Length(object value, ValueCodec codec, IncludeInStreamAttribute info)
        {
            switch (codec.Kind)
            {
                case ValueKind.Primitive:
                    return codec.Size;
                case ValueKind.String:
                    // A string takes its attribute's fixed StringLength whatever the text, so a
                    // null string still occupies its bytes.
                    return info == null ? 0 : info.StringLength;
                case ValueKind.Array:
                    var array = (Array)value;
                    // A null array contributes nothing here and in Write. On reading it stays
                    // null, so it never absorbs bytes.
                    if (array == null)
                    {
                        return 0;
                    }
                    // Primitive elements are sized by multiplication. Other elements are measured
                    // one by one, because records and nested arrays can differ in length.
                    if (codec.Element.Kind == ValueKind.Primitive)
                    {
                        return array.Length * codec.Element.Size;
                    }
                    int sum = 0;
                    for (int i = 0; i < array.Length; i++)
                    {
                        sum += Length(array.GetValue(i), codec.Element, info);
                    }
                    return sum;
                default:
                    // A null record is measured as a fresh instance, which matches what Write
                    // emits for it.
                    return RecordLength(value ?? Create(codec.Type), info);
            }
        }

        private static int RecordLength(object record, IncludeInStreamAttribute info)
        {
            if (record is CustomByteSerializable custom)
            {
                return custom.GetByteLength(info);
            }

            var layout = RecordLayout.For(record.GetType());
            // A non-negative FixedLength from the layout is used as it is; otherwise each item is
            // measured on this instance.
            if (layout.FixedLength >= 0)
            {
                return layout.FixedLength;
            }

            int sum = 0;
            foreach (var item in layout.Items)
            {
                sum += ItemLength(item, record);
            }
            return sum;
        }

        private static int ItemLength(StreamItem item, object record)
        {
            // A bit-field run occupies RunSize bytes whatever values are packed into it.
            if (item.Bits != null)
            {
                return item.RunSize;
            }
            var field = item.Field;
            // A primitive's size depends only on its codec, so the field value is not fetched for
            // it.
            return Length(field.Codec.Kind == ValueKind.Primitive ? null : field.Get(record), field.Codec, field.Info);
        }

        #endregion

        #region Write

        private static void Write(byte[] buffer, ref int pos, object value, ValueCodec codec, IncludeInStreamAttribute info)
        {
            switch (codec.Kind)
            {
                case ValueKind.Primitive:
                    // WritePrimitive writes at pos without moving it, and the advance by
                    // codec.Size follows. For example, an Int32 at position 6 fills bytes 6 to 9,
                    // and pos becomes 10.
                    WritePrimitive(buffer, pos, codec.Wire, value);
                    pos += codec.Size;
                    break;
                case ValueKind.String:
                    int length = info == null ? 0 : info.StringLength;
                    var text = (string)value;
                    if (text != null && length > 0)
                    {
                        var encoding = info.TextEncoding;
                        // Text longer than the field is cut to fit it; the rest stays zero.
                        var limited = LimitByteLength(text, length, encoding);
                        encoding.GetBytes(limited, 0, limited.Length, buffer, pos);
                    }
                    // The position always moves by the full field length, so short or null text
                    // leaves the buffer's zero bytes as padding.
                    pos += length;
                    break;
                case ValueKind.Array:
                    var array = (Array)value;
                    if (array == null)
                    {
                        break;
                    }
                    // When the codec allows it, the whole array goes in one Buffer.BlockCopy,
                    // whose byte count is the array length times the element size.
                    if (codec.BlockCopy)
                    {
                        int count = Buffer.ByteLength(array);
                        Buffer.BlockCopy(array, 0, buffer, pos, count);
                        pos += count;
                        break;
                    }
                    for (int i = 0; i < array.Length; i++)
                    {
                        // The field's attribute is passed to every element, so each string in an
                        // array takes the same StringLength.
                        Write(buffer, ref pos, array.GetValue(i), codec.Element, info);
                    }
                    break;
                default:
                    WriteRecord(buffer, ref pos, value ?? Create(codec.Type), info);
                    break;
            }
        }

        private static void WriteRecord(byte[] buffer, ref int pos, object record, IncludeInStreamAttribute info)
        {
            if (record is CustomByteSerializable custom)
            {
                int length = custom.GetByteLength(info);
                // Only GetByteLength bytes of Serialize's result are copied, so GetByteLength
                // fixes the record's size even when Serialize returns more.
                Array.Copy(custom.Serialize(info), 0, buffer, pos, length);
                pos += length;
                return;
            }

            foreach (var item in RecordLayout.For(record.GetType()).Items)
            {
                if (item.Bits == null)
                {
                    Write(buffer, ref pos, item.Field.Get(record), item.Field.Codec, item.Field.Info);
                    continue;
                }

                // The fields of one run are masked to their width and OR-ed into a 64-bit value at
                // their offsets, then stored as RunSize little-endian bytes. For example, a 3-bit
                // field holding 5 at offset 0 and a 1-bit field holding true at offset 3 give
                // 0x0D, written as one byte when RunSize is 1.
                ulong run = 0;
                foreach (var bits in item.Bits)
                {
                    // The mask stops a negative value from spilling into its neighbours: an SByte
                    // -1 in a 4-bit field is 0xFF before the mask and 0x0F after.
                    run |= (ToUInt64(bits.Get(record), bits.Codec.Wire) & Mask(bits.Info.BitLength)) << bits.BitOffset;
                }
                WriteUnit(buffer, pos, item.RunSize, run);
                pos += item.RunSize;
            }
        }

        private static void WritePrimitive(byte[] buffer, int pos, TypeCode wire, object value)
        {
            var span = new Span<byte>(buffer, pos, buffer.Length - pos);
            switch (wire)
            {
                case TypeCode.Boolean: buffer[pos] = (bool)value ? (byte)1 : (byte)0; break;
                case TypeCode.Byte: buffer[pos] = (byte)value; break;
                case TypeCode.SByte: buffer[pos] = (byte)(sbyte)value; break;
                case TypeCode.Char: BinaryPrimitives.WriteUInt16LittleEndian(span, (char)value); break;
                case TypeCode.Int16: BinaryPrimitives.WriteInt16LittleEndian(span, (short)value); break;
                case TypeCode.UInt16: BinaryPrimitives.WriteUInt16LittleEndian(span, (ushort)value); break;
                case TypeCode.Int32: BinaryPrimitives.WriteInt32LittleEndian(span, (int)value); break;
                case TypeCode.UInt32: BinaryPrimitives.WriteUInt32LittleEndian(span, (uint)value); break;
                case TypeCode.Int64: BinaryPrimitives.WriteInt64LittleEndian(span, (long)value); break;
                case TypeCode.UInt64: BinaryPrimitives.WriteUInt64LittleEndian(span, (ulong)value); break;
                case TypeCode.Single: BinaryPrimitives.WriteSingleLittleEndian(span, (float)value); break;
                case TypeCode.Double: BinaryPrimitives.WriteDoubleLittleEndian(span, (double)value); break;
            }
        }

        private static void WriteUnit(byte[] buffer, int pos, int size, ulong value)
        {
            for (int i = 0; i < size; i++)
            {
                // Byte i takes bits 8i to 8i+7, least significant first; for example, 0x0102 with
                // size 2 gives 02 01.
                buffer[pos + i] = (byte)(value >> (8 * i));
            }
        }

        #endregion

        #region Read

        private static object Read(byte[] data, ref int pos, object current, ValueCodec codec, IncludeInStreamAttribute info)
        {
            switch (codec.Kind)
            {
                case ValueKind.Primitive:
                    var value = ReadPrimitive(data, pos, codec.Wire);
                    pos += codec.Size;
                    return value;
                case ValueKind.String:
                    int length = info == null ? 0 : info.StringLength;
                    var bytes = new ReadOnlySpan<byte>(data, pos, length);
                    // The whole fixed length is consumed. The text stops at the first zero byte,
                    // or fills the field when there is none.
                    int end = bytes.IndexOf((byte)0);
                    pos += length;
                    return info == null ? string.Empty : info.TextEncoding.GetString(end < 0 ? bytes : bytes.Slice(0, end));
                case ValueKind.Array:
                    var array = (Array)current;
                    if (array == null)
                    {
                        return null;
                    }
                    if (codec.BlockCopy)
                    {
                        int count = Buffer.ByteLength(array);
                        Buffer.BlockCopy(data, pos, array, 0, count);
                        pos += count;
                        return array;
                    }
                    for (int i = 0; i < array.Length; i++)
                    {
                        // Each element is read with its current value as the target, so records
                        // inside the array are filled in place and nested arrays keep their
                        // length.
                        array.SetValue(Read(data, ref pos, array.GetValue(i), codec.Element, info), i);
                    }
                    return array;
                default:
                    var record = current ?? Create(codec.Type);
                    ReadRecord(data, ref pos, record, info);
                    return record;
            }
        }

        private static void ReadRecord(byte[] data, ref int pos, object record, IncludeInStreamAttribute info)
        {
            if (record is CustomByteSerializable custom)
            {
                int length = custom.GetByteLength(info);
                var part = new byte[length];
                // Exactly this record's bytes are copied into their own array, so Deserialize sees
                // them from offset 0 and nothing of the following fields.
                Array.Copy(data, pos, part, 0, length);
                custom.Deserialize(part, info);
                pos += length;
                return;
            }

            foreach (var item in RecordLayout.For(record.GetType()).Items)
            {
                if (item.Bits == null)
                {
                    var field = item.Field;
                    var kind = field.Codec.Kind;
                    // Only arrays and records pass their current value to Read, which fills them
                    // in place. Other kinds get a new value from the data, and the result is
                    // always written back, so a null nested record becomes a new, filled instance.
                    var current = kind == ValueKind.Array || kind == ValueKind.Record ? field.Get(record) : null;
                    field.Set(record, Read(data, ref pos, current, field.Codec, field.Info));
                    continue;
                }

                // Mirrors WriteRecord: the run is assembled little-endian, then each field is
                // shifted down by its offset and masked to its width. For example, byte 0x0D
                // yields 5 for a 3-bit field at offset 0 and true for a 1-bit field at offset 3.
                ulong run = ReadUnit(data, pos, item.RunSize);
                foreach (var bits in item.Bits)
                {
                    // Values come back unsigned within their width: a 4-bit SByte field holding
                    // 0x0F reads back as 15, not -1.
                    bits.Set(record, FromUInt64((run >> bits.BitOffset) & Mask(bits.Info.BitLength), bits.Codec.Wire));
                }
                pos += item.RunSize;
            }
        }

        private static object ReadPrimitive(byte[] data, int pos, TypeCode wire)
        {
            switch (wire)
            {
                case TypeCode.Boolean: return data[pos] != 0;
                case TypeCode.Byte: return data[pos];
                case TypeCode.SByte: return (sbyte)data[pos];
                // Each multi-byte read takes a span of exactly its width, so data shorter than the
                // record throws.
                case TypeCode.Char: return (char)BinaryPrimitives.ReadUInt16LittleEndian(new ReadOnlySpan<byte>(data, pos, 2));
                case TypeCode.Int16: return BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(data, pos, 2));
                case TypeCode.UInt16: return BinaryPrimitives.ReadUInt16LittleEndian(new ReadOnlySpan<byte>(data, pos, 2));
                case TypeCode.Int32: return BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(data, pos, 4));
                case TypeCode.UInt32: return BinaryPrimitives.ReadUInt32LittleEndian(new ReadOnlySpan<byte>(data, pos, 4));
                case TypeCode.Int64: return BinaryPrimitives.ReadInt64LittleEndian(new ReadOnlySpan<byte>(data, pos, 8));
                case TypeCode.UInt64: return BinaryPrimitives.ReadUInt64LittleEndian(new ReadOnlySpan<byte>(data, pos, 8));
                case TypeCode.Single: return BinaryPrimitives.ReadSingleLittleEndian(new ReadOnlySpan<byte>(data, pos, 4));
                default: return BinaryPrimitives.ReadDoubleLittleEndian(new ReadOnlySpan<byte>(data, pos, 8));
            }
        }

        private static ulong ReadUnit(byte[] data, int pos, int size)
        {
            ulong value = 0;
            for (int i = 0; i < size; i++)
            {
                value |= (ulong)data[pos + i] << (8 * i);
            }
            return value;
        }

        #endregion

        #region Bit fields

        private static ulong Mask(int bits)
        {
            // A width of 64 or more yields all ones; below that, 3 for example gives 0b111. The
            // separate case is needed because C# shifts a ulong by the low six bits of the count
            // only, so 1UL << 64 would be 1.
            return bits >= 64 ? ulong.MaxValue : (1UL << bits) - 1;
        }

        /// <summary>
        /// Converts to an unsigned bit pattern without sign extension, so short -2 becomes 0xFFFE,
        /// not 0xFFFFFFFFFFFFFFFE. Floating-point types cannot be bit fields and throw.
        /// </summary>
        private static ulong ToUInt64(object value, TypeCode wire)
        {
            switch (wire)
            {
                case TypeCode.Boolean: return (bool)value ? 1UL : 0UL;
                case TypeCode.Byte: return (byte)value;
                case TypeCode.SByte: return (byte)(sbyte)value;
                case TypeCode.Char: return (char)value;
                case TypeCode.Int16: return (ushort)(short)value;
                case TypeCode.UInt16: return (ushort)value;
                case TypeCode.Int32: return (uint)(int)value;
                case TypeCode.UInt32: return (uint)value;
                case TypeCode.Int64: return (ulong)(long)value;
                case TypeCode.UInt64: return (ulong)value;
                default: throw new NotSupportedException("Bit field of type " + wire);
            }
        }

        private static object FromUInt64(ulong value, TypeCode wire)
        {
            switch (wire)
            {
                case TypeCode.Boolean: return value != 0;
                case TypeCode.Byte: return (byte)value;
                case TypeCode.SByte: return (sbyte)value;
                case TypeCode.Char: return (char)value;
                case TypeCode.Int16: return (short)value;
                case TypeCode.UInt16: return (ushort)value;
                case TypeCode.Int32: return (int)value;
                case TypeCode.UInt32: return (uint)value;
                case TypeCode.Int64: return (long)value;
                case TypeCode.UInt64: return value;
                default: throw new NotSupportedException("Bit field of type " + wire);
            }
        }

        #endregion

        #region Position

        /// <summary>
        /// One step of a located selector: the byte offset and length within the root record, the
        /// value found there (used to size arrays and records further down), its declared type and
        /// the attribute that sets string lengths.
        /// </summary>
        private sealed class Location
        {
            public int Offset;
            public int Length;
            public object Value;
            public Type Type;
            public IncludeInStreamAttribute Info;
        }

        private static Location Locate(Expression expression, ParameterExpression parameter, object root)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.Parameter:
                    if (expression != parameter)
                    {
                        break;
                    }
                    return new Location { Offset = 0, Length = ByteLength(root), Value = root, Type = parameter.Type };

                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    // Casts are looked through, so x => (int)x.Field locates Field itself.
                    return Locate(((UnaryExpression)expression).Operand, parameter, root);

                case ExpressionType.MemberAccess:
                    var member = (MemberExpression)expression;
                    var field = member.Member as FieldInfo;
                    // Properties and static fields cannot be located and end in
                    // NotSupportedException.
                    if (field == null || member.Expression == null)
                    {
                        break;
                    }
                    return LocateField(Locate(member.Expression, parameter, root), field);

                case ExpressionType.ArrayIndex:
                    var index = (BinaryExpression)expression;
                    // The index may be any int-valued expression that does not use the lambda
                    // parameter; it is evaluated once, here.
                    return LocateElement(Locate(index.Left, parameter, root), Evaluate(index.Right));
            }
            throw new NotSupportedException("Only fields and array elements can be located: " + expression);
        }

        private static Location LocateField(Location parent, FieldInfo field)
        {
            // A null nested record is located within a fresh instance, which matches how it is
            // written.
            var record = parent.Value ?? Create(parent.Type);
            if (!(record is CustomByteSerializable))
            {
                // Offsets accumulate item by item with the lengths Write would produce, so the
                // result equals the field's position in ToByte's output.
                int offset = parent.Offset;
                foreach (var item in RecordLayout.For(record.GetType()).Items)
                {
                    if (item.Bits != null)
                    {
                        var bits = item.Bits.Find(x => x.Is(field));
                        if (bits != null)
                        {
                            // A bit field is reported as the whole run that holds it.
                            return new Location { Offset = offset, Length = item.RunSize, Value = bits.Get(record), Type = field.FieldType, Info = bits.Info };
                        }
                    }
                    else if (item.Field.Is(field))
                    {
                        var value = item.Field.Get(record);
                        if (value == null && item.Field.Codec.Kind == ValueKind.Record)
                        {
                            value = Create(field.FieldType);
                        }
                        return new Location
                        {
                            Offset = offset,
                            Length = Length(value, item.Field.Codec, item.Field.Info),
                            Value = value,
                            Type = field.FieldType,
                            Info = item.Field.Info
                        };
                    }
                    // For example, with a byte, then an int, then the wanted field, the offset
                    // grows by 1 and then by 4, so the field starts 5 bytes past the parent's
                    // offset.
                    offset += ItemLength(item, record);
                }
            }
            throw new ArgumentException(string.Format("{0}.{1} is not written to the stream", field.DeclaringType.Name, field.Name));
        }

        private static Location LocateElement(Location parent, int index)
        {
            var array = (Array)parent.Value;
            var codec = ValueCodec.For(parent.Type.GetElementType());
            int offset = parent.Offset;
            if (codec.Kind == ValueKind.Primitive)
            {
                // Primitive elements sit at index times size, so element 3 of an int array starts
                // 12 bytes in.
                offset += index * codec.Size;
            }
            else
            {
                for (int i = 0; i < index; i++)
                {
                    offset += Length(array.GetValue(i), codec, parent.Info);
                }
            }

            var value = array.GetValue(index);
            if (value == null && codec.Kind == ValueKind.Record)
            {
                value = Create(codec.Type);
            }
            return new Location { Offset = offset, Length = Length(value, codec, parent.Info), Value = value, Type = codec.Type, Info = parent.Info };
        }

        private static int Evaluate(Expression expression)
        {
            if (expression is ConstantExpression constant)
            {
                // Constants are converted directly. Anything else, such as a captured local, is
                // compiled with interpretation preferred and then run to obtain its value.
                return Convert.ToInt32(constant.Value);
            }
            return Expression.Lambda<Func<int>>(Expression.Convert(expression, typeof(int))).Compile(true)();
        }

        #endregion

        private static object Create(Type type)
        {
            // Passing nonPublic as true lets types with only a private parameterless constructor
            // be created; a class without any parameterless constructor throws
            // MissingMethodException.
            return Activator.CreateInstance(type, true);
        }
    }
}
