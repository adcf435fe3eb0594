/*
 * Converts gate trees to and from a binary stream and JSON, keyed by function code. When the type
 * loads, it maps each concrete LogicNode type that has a parameterless constructor to the code in
 * its GateFunctionCode attribute, and builds the reverse map from type to code. Binary writing
 * puts a header with block ID, function code and body length before each block's own bytes.
 * Reading walks those headers, finds the type's static ParseBytes by reflection and hands it the
 * blocks read so far. JSON reading dispatches on the Type property to the type's static ParseJson
 * in the same way.
 */
using System;
using ByteSerializer;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Reflection;
using CommonDAVFramework.Helper;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace JalbeVex.Blocks
{
    public class GateFactory
    {
        /// <summary>
        /// Types without the attribute get code 0, the same code as ConfigBlock. ToDictionary
        /// throws on duplicate keys, so two types sharing a code make the GateFactory type
        /// initializer fail.
        /// </summary>
        public static Dictionary<UInt16, Type> BlockTypes = 
            typeof(GateFactory).Assembly.GetTypes().Where(x => !x.IsAbstract)
                .Where(x => typeof(LogicNode).IsAssignableFrom(x))
                .Where(x => x.GetConstructor(Type.EmptyTypes) != null)
                .ToDictionary(x => x.GetAttributeValue<GateFunctionCodeAttribute, UInt16>(y => y.FunctionCode,0));

        private static Dictionary<Type,UInt16> BlockTypesInverse =
            BlockTypes.ToDictionary(x => x.Value, x => x.Key);

        public static byte[] GetBlockBytes(List<AbstractGate> blocks)
        {
            var result = new List<byte>();
            GateHeader header = new GateHeader();

            foreach (var item in blocks)
            {
                header.BlockID = item.ID;
                // Throws KeyNotFoundException for a type that is not in BlockTypes. The one header
                // object is reused and is serialized before the next block changes it.
                header.FunctionCode = BlockTypesInverse[item.GetType()];
                byte[] body = item.GetBytes();
                // Bodies longer than 65535 bytes wrap around in this unchecked cast.
                header.BodyLenght = (UInt16)body.Length;

                result.AddRange(ByteSerializer.ByteSerializer.ToByte(header));
                result.AddRange(body);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Depth-first with children before the parent, so each gate comes after the gates it
        /// references. ParseBytes needs this order, because a block resolves its references against
        /// the blocks already parsed. Example: AND(OR(x, y)) with leaves x and y yields [OR, AND],
        /// since leaves are not AbstractGates.
        /// </summary>
        public static List<AbstractGate> TraversBlocks(AbstractGate node)
        {
            List<AbstractGate> result = new List<AbstractGate>();
            foreach (var gate in node.LogicInputsNodes.Where(x => x != null && x.Child is AbstractGate).Select(x => (AbstractGate)x.Child))
            {
                result.AddRange(TraversBlocks(gate));
            }
            result.Add(node);

            return result;
        }

        public static List<AbstractGate> ParseBytes(byte[] buffer)
        {
            int position = 0;
            var result = new List<AbstractGate>();

            //Parse Header
            GateHeader header = new GateHeader();

            // The header size comes from the serializer, so the reading loop stays in step with
            // what GetBlockBytes wrote.
            byte[] headerBuffer = new byte[ByteSerializer.ByteSerializer.ByteLength(header)];

            while (position < buffer.Length)
            {
                Array.Copy(buffer, position, headerBuffer, 0, headerBuffer.Length);
                position += headerBuffer.Length;
                ByteSerializer.ByteSerializer.FillFields(header, headerBuffer, null);

                //Find Type
                if (!BlockTypes.ContainsKey(header.FunctionCode))
                    throw new Exception("Unexpected FunctionCode");
                // GetMethod without FlattenHierarchy finds only a public static ParseBytes
                // declared on the type itself, so each concrete type must declare one with exactly
                // this signature.
                Type type = BlockTypes[header.FunctionCode];
                //find ParseFunction
                MethodInfo parseMethod = type.GetMethod("ParseBytes", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, new Type[] { typeof(byte[]), typeof(List<AbstractGate>) }, null);

                byte[] childBuffer = new byte[header.BodyLenght];
                Array.Copy(buffer, position, childBuffer, 0, childBuffer.Length);
                //The new Block
                position += childBuffer.Length;
                // Passing result as context lets the parser resolve references to earlier blocks;
                // the header's ID then overwrites any ID the parser set.
                AbstractGate block = (AbstractGate)parseMethod.Invoke(null, new object[] { childBuffer, result });
                block.ID = header.BlockID;
                result.Add(block);

                // A ConfigBlock ends the stream, and any bytes after it are not read.
                if(block is ConfigBlock)
                    return result;

            }
            return result;
        }

        /// <summary>
        /// Each JSON node must carry a Type function code and an ID.
        /// </summary>
        public static LogicNode ParseJson(JToken json) {
            //Find Type
            UInt16 functionCode = (UInt16)json["Type"];
            if (!BlockTypes.ContainsKey(functionCode))
                throw new Exception("Unexpected FunctionCode");
            Type type = BlockTypes[functionCode];
            //find ParseFunction
            MethodInfo parseMethod = type.GetMethod("ParseJson", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, new Type[] { typeof(JToken) }, null);
            if (parseMethod == null)
                throw new NullReferenceException("parseMethod is null!");
            //invoke
            if (functionCode != 0xED6)
            {
                // Every code except 0xED6 is built as an AbstractGate, and 0xED6 as a LogicLeaf
                // below; in both cases the ID is set from the JSON after the parse method returns.
                AbstractGate gate = (AbstractGate)parseMethod.Invoke(null, new object[] { json });
                gate.ID = (UInt16)json["ID"];
                return gate;
            }
            else
            {
                LogicLeaf leaf = (LogicLeaf)parseMethod.Invoke(null, new object[] { json });
                leaf.ID = (UInt16)json["ID"];
                return leaf;
            }
        }

        /// <summary>
        /// Joins each gate's JSON with commas, skips gates that return null and drops the last
        /// comma. When names are passed, the same dictionary is assigned to every gate before it is
        /// serialized.
        /// </summary>
        public static string ToJson(List<AbstractGate> gates, Dictionary<ushort, string> UserDefinedNames = null)
        {
            var result = new StringBuilder("");
            foreach (var item in gates)
            {
                if (UserDefinedNames != null)
                    item.UserDefinedNames = UserDefinedNames;
                var json = item.ToJson();
                if (json != null)
                    result.AppendFormat("{0},", json);
            }
            if(result.Length > 0)
                result.Remove(result.Length - 1, 1);
            return result.ToString();
        }
    }

    // Hat zwei Aufgaben:
    // Typisierung im Binärstream und Inversionsalternative im JSON-Stream, da JSON-Stream wenige Typ-Informationen enthält
    [AttributeUsage(AttributeTargets.Class)]
    public class GateFunctionCodeAttribute : Attribute
    {
        private UInt16 _functionCode;
        public UInt16 FunctionCode
        {
            get { return _functionCode; }
            set { _functionCode = value; }
        }

        public GateFunctionCodeAttribute()
        {}
        public GateFunctionCodeAttribute(UInt16 functionCode)
        {
            FunctionCode = functionCode;
        }
    }

    /// <summary>
    /// The three fields marked IncludeInStream make up the block header before each body, and
    /// ByteSerializer sets their layout.
    /// </summary>
    public class GateHeader : ByteSerializable
    {
        [IncludeInStream]
        private UInt16 _blockID;

        [IncludeInStream]
        private UInt16 _functionCode;

        [IncludeInStream]
        private UInt16 _bodyLenght;


        public UInt16 BlockID
        {
            get { return _blockID; }
            set { _blockID = value; }
        }
        
        public UInt16 FunctionCode
        {
            get { return _functionCode; }
            set { _functionCode = value; }
        }

        public UInt16 BodyLenght
        {
            get { return _bodyLenght; }
            set { _bodyLenght = value; }
        }
    }

}
