/*
 * Stores a BSON document as a typed block and converts it to and from a fixed 2048-byte payload.
 * The typed getters and the SetValue overloads read and write the document by path. Serialize
 * always writes version 2: a 4-byte header followed by the deflate-compressed BSON. Deserialize
 * accepts version 1 (raw) or version 2 (compressed). Any decoding failure leaves an empty document
 * and does not throw.
 */
using System.Linq;
using BsonParser;
using ByteSerializer;
using CommonServiceLocator;
using System;
using System.IO;
using System.IO.Compression;
using log4net;

namespace DravaRia.AtgCommunication
{
    [BlockType(10u)]
    public class BasisInfo : AbstractBlock, CustomByteSerializable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(BasisInfo));

        /// <summary>
        /// Deserialize replaces this instance rather than filling it, so any reference to the old
        /// document held outside goes stale after a read.
        /// </summary>
        public BsonDocument bsonDoc = new BsonDocument();

        public string Content
        {
            get
            {
                return bsonDoc.GetContentAsString();
            }
        }

        public bool PathExist(string path)
        {
            return bsonDoc.PathExist(path);
        }

        public T GetValue<T>(string path)
        {
            return bsonDoc.GetElementValue<T>(path);
        }
        public T GetValueOrFallback<T>(string path, T fallbackValue = default)
        {
            return bsonDoc.GetElementValueOrFallback(path, fallbackValue);
        }

        public void SetValue(string path, bool value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, byte value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, sbyte value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, ushort value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, short value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, uint value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, int value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, ulong value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, long value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, float value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, double value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, string value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, BlockDataSource value)
        {
            bsonDoc.SetElement(path, value);
        }
        public void SetValue(string path, DateTime value)
        {
            bsonDoc.SetElement(path, value);
        }



        /// <summary>
        /// Must agree with the fixed buffer size used in Serialize. The block length is constant
        /// whatever the content is.
        /// </summary>
        public int GetByteLength(IncludeInStreamAttribute info)
        {
            return 2048;
        }

        /// <summary>
        /// Layout: bytes 0-1 hold the version, bytes 2-3 hold the uncompressed BSON length, and the
        /// compressed data starts at byte 4. The rest of the buffer stays zero. Example: 300 BSON
        /// bytes that compress to 120 bytes give version 2 and length 300, fill bytes 4-123 and
        /// leave bytes 124-2047 zero.
        /// </summary>
        public byte[] Serialize(IncludeInStreamAttribute info)
        {
            var result = new byte[2048];

            var pureBson = this.bsonDoc.GetBytes(1); //skip version number
            ushort version = 2;
            ushort pureBsonLength = (ushort)pureBson.Length;

            //write version (2 byte)
            Array.Copy(BitConverter.GetBytes(version), 0, result, 0, 2);
            //write length pure Bson (2 byte) 
            Array.Copy(BitConverter.GetBytes(pureBsonLength), 0, result, 2, 2);

            var compStream = new MemoryStream();
            // leaveOpen is true so that compStream can still be read after the deflate stream is
            // closed. Closing it writes the final compressed block, so ToArray must come after
            // Close.
            var defStream = new DeflateStream(compStream, CompressionMode.Compress, true);
            defStream.Write(pureBson, 0, pureBson.Length);
            defStream.Flush();
            defStream.Close();

            var compressedData = compStream.ToArray();
            // Only 2044 bytes remain after the 4-byte header. Content that compresses to more than
            // that is rejected, not truncated.
            if (compressedData.Length > result.Length - 4)
                throw new OutOfMemoryException("Not enough space in block");

            Array.Copy(compressedData, 0, result, 4, compressedData.Length);

            return result;
        }

        /// <summary>
        /// Version 1 copies exactly bsonLength bytes starting at offset 4. Version 2 ignores the
        /// stored length and inflates from offset 4 to the end of the input. The decoder stops at
        /// the end of the deflate stream, so the trailing zero padding is not read as data.
        /// </summary>
        public void Deserialize(byte[] input, IncludeInStreamAttribute info)
        {
            ushort version = BitConverter.ToUInt16(input, 0);

            ushort bsonLength = BitConverter.ToUInt16(input, 2);

            byte[] pureBson;
            if (version == 1) //not compressed
            {
                pureBson = new byte[bsonLength];
                Array.Copy(input, 4, pureBson, 0, pureBson.Length);
            }
            else if (version == 2)  //compressed
            {
                try
                {
                    using (System.IO.Stream GzipStream = new DeflateStream(new MemoryStream(input, 4, input.Length - 4), CompressionMode.Decompress))
                    {
                        const int size = 4096;
                        byte[] buffer = new byte[size];
                        using (MemoryStream memory = new MemoryStream())
                        {
                            int count = 0;
                            // Read returns 0 only when the stream is exhausted, so the loop
                            // collects the whole decompressed payload in 4096-byte chunks.
                            do
                            {
                                count = GzipStream.Read(buffer, 0, size);
                                if (count > 0)
                                {
                                    memory.Write(buffer, 0, count);
                                }
                            }
                            while (count > 0);
                            pureBson = memory.ToArray();
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error("Error while unzipping BasisInfo block (version 2)", e);
                    // On a decompression failure the block keeps an empty document, so callers
                    // reading values get fallbacks or lookups that fail instead of an exception
                    // from the block read.
                    bsonDoc = new BsonDocument();
                    return;
                }
            }
            else //eg. compressed working with zlib-headers, not supported at the moment
            {
                // Any version other than 1 or 2 is logged and yields an empty document.
                log.Error("Not supported version number for BasisInfo block. Version=" + version.ToString());
                bsonDoc = new BsonDocument();
                return;
            }


            try
            {
                // Uses the same offset argument 1 as the GetBytes call in Serialize, so writing
                // and reading stay symmetrical.
                this.bsonDoc.Read(pureBson, 1);
            }
            catch (Exception ex)
            {
                //the content is only informative, if it is damaged
                //this must not lead to a severe exception and a hanging program
                log.Error("Invalid Bson Content", ex);
                bsonDoc = new BsonDocument();
            }
        }


    }
}
