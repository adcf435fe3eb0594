using DravaRia.AtgCommunication;
using ByteSerializer;
using System;
using System.Linq;
using System.Text;
using System.IO.Compression;
using BsonParser;

namespace PelraVia.SpecialBlocks
{
    /// <summary>
    /// Block whose whole content is one BSON document held in a fixed 1024-byte body.
    /// </summary>
    [BlockType(39u)]
    public class AdvancedConfiguration : AbstractBlock, CustomByteSerializable
    {
        private BsonDocument bsonDoc = new BsonDocument();

        /// <summary>
        /// current bson document that is containing the whole configuration
        /// </summary>
        public BsonDocument BsonDoc
        {
            get
            {
                return bsonDoc;
            }
            set
            {
                bsonDoc = value;
            }
        }

        /// <summary>
        /// checks, if a specific field exits in the bson document
        /// </summary>
        /// <param name="path">path of the field</param>
        /// <returns></returns>
        public bool PathExist(string path)
        {
            return BsonDoc.PathExist(path);
        }

        /// <summary>
        /// be sure that the field exists before this function is called
        /// gets the value of a specific field of the bson document
        /// </summary>
        /// <typeparam name="T">type of the value</typeparam>
        /// <param name="path">path of the field</param>
        /// <returns></returns>
        public T GetValue<T>(string path)
        {
            return BsonDoc.GetElementValue<T>(path);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, Boolean value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, Byte value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, SByte value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, UInt16 value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, Int16 value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, UInt32 value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, Int32 value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, UInt64 value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, Int64 value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, Single value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, Double value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, String value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// sets a value to a specific field in the bson document.
        /// if the field doesn't exist, a new field will be created in the configuration
        /// </summary>
        /// <param name="path">path of the field</param>
        public void SetValue(string path, BlockDataSource value)
        {
            BsonDoc.SetElement(path, value);
        }

        /// <summary>
        /// gets the maximal byte length of the block
        /// </summary>
        /// <param name="info">Information about the field which contains this block.</param>
        /// <returns>The byte length of the block object.</returns>
        public int GetByteLength(IncludeInStreamAttribute info)
        {
            // The body is always 1024 bytes whatever the document holds, so the header Len for
            // this block must be 1024 for BlockManager to accept it.
            return 1024;
        }

        /// <summary>
        /// serializes the whole configuration in the bson document to the byte array
        /// </summary>
        /// <param name="info">Information about the field which contains this block.</param>
        /// <returns>The serialized form of the handled object.</returns>
        public byte[] Serialize(IncludeInStreamAttribute info)
        {
            // Bytes after the document stay zero as padding up to the fixed 1024 length.
            byte[] output = new byte[1024];
            // The 1 passed here must match the 1 passed to Read in Deserialize so the written
            // bytes read back the same way.
            byte[] serializedBlock = BsonDoc.GetBytes(1);
            // A document that serializes to more than 1024 bytes makes Array.Copy throw, so the
            // document size is bounded by the block size.
            Array.Copy(serializedBlock, 0, output, 0, serializedBlock.Length);

            return output;
        }

        /// <summary>
        /// deserializes the bson document structure from the gateway
        /// </summary>
        /// <param name="input">The data that should be deserialized.</param>
        /// <param name="info">Information about the field which contains this block.</param>
        public void Deserialize(byte[] input, IncludeInStreamAttribute info)
        {
            byte[] buffer = new byte[1024];
            // Exactly 1024 bytes are taken; an input shorter than that makes Array.Copy throw, and
            // anything beyond is ignored.
            Array.Copy(input, 0, buffer, 0, buffer.Length);

            // Reads into the existing document object rather than replacing it, so BsonDoc keeps
            // its identity.
            BsonDoc.Read(buffer, 1);
        }
    }
}
