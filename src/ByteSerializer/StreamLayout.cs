/*
 * Works out, once per type, how the values of a type and the fields of a record map onto the byte
 * stream. ValueCodec sorts a type into primitive (enums by their underlying type), string, array
 * or nested record. StreamField attaches compiled accessors to one marked field. RecordLayout
 * walks a record's class chain from the base class down, wraps each included field and merges
 * adjacent bit fields into shared runs. Both caches are keyed by type, so the reflection and
 * expression compilation happen once per type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ByteSerializer
{
    internal enum ValueKind
    {
        Primitive,
        String,
        Array,
        Record
    }

    /// <summary>
    /// How a value of one declared type goes into the stream; built once per type.
    /// </summary>
    internal sealed class ValueCodec
    {
        private static readonly ConcurrentDictionary<Type, ValueCodec> Cache = new ConcurrentDictionary<Type, ValueCodec>();

        private ValueCodec(Type type)
        {
            Type = type;
            // An enum is checked first because it is not primitive itself; it takes the wire type,
            // TypeCode and byte size of its underlying type.
            if (type.IsEnum || type.IsPrimitive)
            {
                Kind = ValueKind.Primitive;
                WireType = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                Wire = System.Type.GetTypeCode(WireType);
                // Throws NotSupportedException for primitives whose TypeCode is not listed, such
                // as IntPtr, when the codec is first built.
                Size = SizeOf(Wire);
            }
            else if (type == typeof(string))
            {
                Kind = ValueKind.String;
            }
            else if (type.IsArray)
            {
                Kind = ValueKind.Array;
                // Element codecs come from the shared cache, so arrays of arrays resolve
                // recursively.
                Element = For(type.GetElementType());
                // Primitive arrays are copied in one go; the stream is little-endian.
                BlockCopy = BitConverter.IsLittleEndian && Element.Kind == ValueKind.Primitive && Element.Type.IsPrimitive;
            }
            else
            {
                // Anything else, including structs and decimal, is treated as a nested record with
                // its own layout.
                Kind = ValueKind.Record;
            }
        }

        public Type Type { get; }

        public ValueKind Kind { get; }

        public Type WireType { get; }

        public TypeCode Wire { get; }

        public int Size { get; }

        public ValueCodec Element { get; }

        public bool BlockCopy { get; }

        public static ValueCodec For(Type type)
        {
            // GetOrAdd may run the factory more than once under contention, but only one codec is
            // stored and returned for each type.
            return Cache.GetOrAdd(type, t => new ValueCodec(t));
        }

        private static int SizeOf(TypeCode code)
        {
            switch (code)
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.SByte:
                    return 1;
                case TypeCode.Char:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                    return 2;
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Single:
                    return 4;
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Double:
                    return 8;
                default:
                    throw new NotSupportedException("Type can not be written to the stream: " + code);
            }
        }
    }

    /// <summary>
    /// One [IncludeInStream] field with its attribute and compiled accessors. Primitive fields are
    /// read and written as their wire type (an enum as its underlying type).
    /// </summary>
    internal sealed class StreamField
    {
        public StreamField(FieldInfo field, IncludeInStreamAttribute info)
        {
            Field = field;
            Info = info;
            Codec = ValueCodec.For(field.FieldType);
            Type wire = Codec.Kind == ValueKind.Primitive ? Codec.WireType : field.FieldType;
            // An expression that unboxes a struct instance would assign to a copy, and
            // Expression.Assign rejects readonly fields. Both cases therefore use
            // FieldInfo.GetValue/SetValue on the object itself, which also writes into a boxed
            // struct.
            if (field.DeclaringType.IsValueType || field.IsInitOnly)
            {
                Get = o => wire == field.FieldType ? field.GetValue(o) : Convert.ChangeType(field.GetValue(o), wire);
                // The stream hands back the wire value, so an enum field gets it converted with
                // Enum.ToObject. Other fields receive the value unchanged and must already have
                // the field's type.
                Set = (o, v) => field.SetValue(o, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, v) : v);
            }
            else
            {
                Get = MakeGetter(field, wire);
                Set = MakeSetter(field, wire);
            }
        }

        public FieldInfo Field { get; }

        public IncludeInStreamAttribute Info { get; }

        public ValueCodec Codec { get; }

        public int BitOffset { get; set; }

        public Func<object, object> Get { get; }

        public Action<object, object> Set { get; }

        /// <summary>
        /// Compares declaring type and metadata token rather than FieldInfo references, so two
        /// FieldInfo objects for the same field still match.
        /// </summary>
        public bool Is(FieldInfo field)
        {
            return Field.DeclaringType == field.DeclaringType && Field.MetadataToken == field.MetadataToken;
        }

        private static Func<object, object> MakeGetter(FieldInfo field, Type wire)
        {
            var obj = Expression.Parameter(typeof(object), "o");
            Expression value = Expression.Field(Expression.Convert(obj, field.DeclaringType), field);
            if (wire != field.FieldType)
            {
                // Turns an enum field into its underlying integer so callers always see the wire
                // type.
                value = Expression.Convert(value, wire);
            }
            return Expression.Lambda<Func<object, object>>(Expression.Convert(value, typeof(object)), obj).Compile();
        }

        private static Action<object, object> MakeSetter(FieldInfo field, Type wire)
        {
            var obj = Expression.Parameter(typeof(object), "o");
            var arg = Expression.Parameter(typeof(object), "v");
            // Converting from object unboxes, so v must be a boxed value of exactly the wire type,
            // such as a boxed int for an int-backed enum. It is then converted to the enum.
            Expression value = Expression.Convert(arg, wire);
            if (wire != field.FieldType)
            {
                value = Expression.Convert(value, field.FieldType);
            }
            var target = Expression.Field(Expression.Convert(obj, field.DeclaringType), field);
            return Expression.Lambda<Action<object, object>>(Expression.Assign(target, value), obj, arg).Compile();
        }
    }

    /// <summary>
    /// One stretch of the stream: a single field, or a run of consecutive bit fields that share
    /// one value of their declared type.
    /// </summary>
    internal sealed class StreamItem
    {
        /// <summary>
        /// Exactly one of Field and Bits is set: Field for a plain field, Bits for a run of bit
        /// fields.
        /// </summary>
        public StreamField Field { get; set; }

        public List<StreamField> Bits { get; set; }

        public TypeCode RunWire { get; set; }

        /// <summary>
        /// RunSize is the byte size of the shared value, and UsedBits counts the bits already taken
        /// from its least significant end.
        /// </summary>
        public int RunSize { get; set; }

        public int UsedBits { get; set; }
    }

    /// <summary>
    /// The stream items of a record type in stream order: the fields of the base classes first,
    /// each class's fields in declaration order, public or not.
    /// </summary>
    internal sealed class RecordLayout
    {
        private static readonly ConcurrentDictionary<Type, RecordLayout> Cache = new ConcurrentDictionary<Type, RecordLayout>();

        private RecordLayout(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                // Inserting at the front puts the base class first and the requested type last.
                chain.Insert(0, t);
            }

            var items = new List<StreamItem>();
            StreamItem run = null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // DeclaredOnly keeps a base class's fields from being listed again under its
            // subclasses. Sorting by MetadataToken gives each class's fields a stable order.
            foreach (var field in chain.SelectMany(t => t.GetFields(flags).OrderBy(f => f.MetadataToken)))
            {
                var info = field.GetCustomAttribute<IncludeInStreamAttribute>(false);
                if (info == null || !info.Include)
                {
                    continue;
                }

                var streamField = new StreamField(field, info);
                if (info.BitLength <= 0)
                {
                    // A plain field between bit fields breaks adjacency, so the next bit field
                    // starts a new run.
                    run = null;
                    items.Add(new StreamItem { Field = streamField });
                    continue;
                }

                // A bit field must be a primitive or enum and must fit its type; a byte field with
                // BitLength 9 throws.
                if (streamField.Codec.Kind != ValueKind.Primitive || info.BitLength > streamField.Codec.Size * 8)
                {
                    throw new NotSupportedException(string.Format("Bit field {0}.{1} does not fit its type", type.Name, field.Name));
                }
                // Starts a new run when the type changes or the bits would overflow. Two int
                // fields of 3 and 5 bits share one 4-byte run at bit offsets 0 and 3. A following
                // 30-bit int field would need 38 bits, so it opens a new run, as would any short
                // field.
                if (run == null || run.RunWire != streamField.Codec.Wire || run.UsedBits + info.BitLength > run.RunSize * 8)
                {
                    run = new StreamItem { Bits = new List<StreamField>(), RunWire = streamField.Codec.Wire, RunSize = streamField.Codec.Size };
                    items.Add(run);
                }
                streamField.BitOffset = run.UsedBits;
                run.UsedBits += info.BitLength;
                run.Bits.Add(streamField);
            }

            Items = items.ToArray();
            FixedLength = 0;
            foreach (var item in Items)
            {
                if (item.Bits != null)
                {
                    // The whole run counts once, whatever number of its bits are used. An int
                    // field of 4 bytes, a ushort bit run of 2 bytes and a string with StringLength
                    // 10 give a FixedLength of 16.
                    FixedLength += item.RunSize;
                }
                else if (item.Field.Codec.Kind == ValueKind.Primitive)
                {
                    FixedLength += item.Field.Codec.Size;
                }
                else if (item.Field.Codec.Kind == ValueKind.String)
                {
                    FixedLength += item.Field.Info.StringLength;
                }
                else
                {
                    // Arrays and nested records take the length of the instance.
                    FixedLength = -1;
                    // Once one variable-length item is found the total stays -1, so the remaining
                    // items are not summed.
                    break;
                }
            }
        }

        public StreamItem[] Items { get; }

        /// <summary>
        /// Byte length of every instance, or -1 when it depends on the instance.
        /// </summary>
        public int FixedLength { get; }

        public static RecordLayout For(Type type)
        {
            // Building a layout also builds the codecs of the fields. A bad bit field therefore
            // throws on the first call for that type.
            return Cache.GetOrAdd(type, t => new RecordLayout(t));
        }
    }
}
