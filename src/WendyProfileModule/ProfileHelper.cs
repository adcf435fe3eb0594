using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonServiceLocator;
using CommonUIInterface.GlobalApplicationSettings;
using GenericUIModule.WidgetDescription;
using log4net;
using PelraVia.GeneratedCode;
using WendyProfileModule.Common;

namespace WendyProfileModule
{
    /// <summary>
    /// Shared rules of the Wendy profiles: the status and Modbus metadata documents of a container
    /// (deflated BSON in a MetaDataZip block at component 10), the blocks a profile allocates by
    /// tag, the data UIDs, and the program's developer and service modes.
    /// </summary>
    public static class ProfileHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const byte STATUS_METADATA_INDEX = 2;
        private const byte MODBUS_METADATA_INDEX = 3;
        private const int STATUS_METADATA_MAX_BYTES = 16376;

        public const uint LED_PRIORITY_LOW = LedHelper.LED_PRIORITY_LOW;
        public const uint LED_PRIORITY_MID = LedHelper.LED_PRIORITY_MID;
        public const uint LED_PRIORITY_HIGH = LedHelper.LED_PRIORITY_HIGH;

        /// <summary>
        /// Value id of a logic block's output, the value relays and LEDs follow.
        /// </summary>
        public const short DIAG = 1;

        /// <summary>
        /// Address of the status metadata block; a new instance each time, so no caller can move it.
        /// </summary>
        public static BlockAddress StatusMetaDataBlockAddress
        {
            get { return new BlockAddress(BlockAddress.COMPONENT_METADATA, STATUS_METADATA_INDEX); }
        }

        /// <summary>
        /// True while the profile checks are switched off: read-back checks then accept what the
        /// container holds instead of throwing ProfileConstandException. Only in developer mode.
        /// </summary>
        public static bool checkInactive()
        {
            return DeveloperModeActive();
        }

        public static bool DeveloperModeActive()
        {
            return ServiceLocator.Current.GetInstance<IDeveloperModeManager>().DeveloperModeActive;
        }

        public static bool EmergencyFirmwareUpdateActive()
        {
            return ServiceLocator.Current.GetInstance<IServiceModeManager>().EmergencyFwUpdateActive;
        }

        /// <summary>
        /// An empty document when the container holds no status metadata; the container is not
        /// changed.
        /// </summary>
        public static BsonDocument GetStatusMetaData(this AtgContainer container)
        {
            var blk = container.AllBlocks.Select(x => x.Item2)
                .FirstOrDefault(x => x.ComponentAddr == BlockAddress.COMPONENT_METADATA && x.Index == STATUS_METADATA_INDEX);
            return GetBSonDocumentFromBlock(blk);
        }

        /// <summary>
        /// Stores the document in the smallest MetaDataZip block that holds it, up to 16k.
        /// </summary>
        public static void SetStatusMetaData(this AtgContainer container, BsonDocument value)
        {
            SetMetaData(container, STATUS_METADATA_INDEX, value, STATUS_METADATA_MAX_BYTES, false);
        }

        /// <summary>
        /// Stores the document always in a MetaDataZip16k block.
        /// </summary>
        public static void SetStatusMetaData16k(AtgContainer container, BsonDocument value)
        {
            SetMetaData(container, STATUS_METADATA_INDEX, value, STATUS_METADATA_MAX_BYTES, true);
        }

        public static void SetModbusMetaData(AtgContainer container, BsonDocument value, int maxBytes)
        {
            SetMetaData(container, MODBUS_METADATA_INDEX, value, maxBytes, false);
        }

        /// <summary>
        /// Reads the document of any MetaData or MetaDataZip block; any other block, or none, gives
        /// an empty document.
        /// </summary>
        public static BsonDocument GetBSonDocumentFromBlock(this AbstractBlock blk)
        {
            byte[] data = null;
            byte[] zipped = null;
            uint zipLen = 0;
            switch (blk)
            {
                case MetaData2k b: data = b.Bsonbytes2k; break;
                case MetaData4k b: data = b.Bsonbytes4k; break;
                case MetaData8k b: data = b.Bsonbytes8k; break;
                case MetaData12k b: data = b.Bsonbytes12k; break;
                case MetaData16k b: data = b.Bsonbytes16k; break;
                case MetaDataZip2k b: zipped = b.Bsonbyteszip2k; zipLen = b.Ziplen; break;
                case MetaDataZip4k b: zipped = b.Bsonbyteszip4k; zipLen = b.Ziplen; break;
                case MetaDataZip8k b: zipped = b.Bsonbyteszip8k; zipLen = b.Ziplen; break;
                case MetaDataZip12k b: zipped = b.Bsonbyteszip12k; zipLen = b.Ziplen; break;
                case MetaDataZip16k b: zipped = b.Bsonbyteszip16k; zipLen = b.Ziplen; break;
                case MetaDataZip20k b: zipped = b.Bsonbyteszip20k; zipLen = b.Ziplen; break;
                case MetaDataZip24k b: zipped = b.Bsonbyteszip24k; zipLen = b.Ziplen; break;
                case MetaDataZip28k b: zipped = b.Bsonbyteszip28k; zipLen = b.Ziplen; break;
                case MetaDataZip32k b: zipped = b.Bsonbyteszip32k; zipLen = b.Ziplen; break;
            }

            var doc = new BsonDocument();
            try
            {
                if (zipped != null)
                {
                    using (var inflate = new DeflateStream(new MemoryStream(zipped, 0, (int)zipLen), CompressionMode.Decompress))
                    using (var outStream = new MemoryStream())
                    {
                        inflate.CopyTo(outStream);
                        data = outStream.ToArray();
                    }
                }
                if (data != null)
                {
                    doc.Read(data, 1);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
            }
            return doc;
        }

        /// <summary>
        /// Adds count new blocks of type T to the component, at the lowest indices from 1 that the
        /// container does not use yet, in ascending order, and runs init on each (which sets the tag
        /// that GetAllocBlocks finds them by).
        /// </summary>
        public static T[] AllocBlocks<T>(this AtgContainer container, byte component, int count, Action<T> init) where T : AbstractBlock, new()
        {
            var used = container.AllBlocks.Select(x => x.Item2).Where(x => x.ComponentAddr == component).Select(x => (int)x.Index).ToList();
            var result = new T[count];
            int index = 1;
            for (int i = 0; i < count; i++)
            {
                while (used.Contains(index))
                {
                    index++;
                }
                if (index > byte.MaxValue)
                {
                    throw new OutOfMemoryException("No free block index in component " + component + " for " + typeof(T).Name);
                }
                var blk = new T();
                container.SetBlock(component, (byte)index, blk);
                used.Add(index);
                init?.Invoke(blk);
                result[i] = blk;
            }
            return result;
        }

        /// <summary>
        /// The blocks of type T in the component that match, ordered by index, which is the order
        /// AllocBlocks handed them out.
        /// </summary>
        public static T[] GetAllocBlocks<T>(this AtgContainer container, byte component, Predicate<T> match) where T : AbstractBlock
        {
            return container.AllBlocks.Select(x => x.Item2).OfType<T>()
                .Where(x => x.ComponentAddr == component && match(x))
                .OrderBy(x => x.Index)
                .ToArray();
        }

        /// <summary>
        /// Numbers every node below "Data" of the status metadata with a UID (1, 2, ... in document
        /// order), which Modbus mappings and channel-ok entries refer to, and stores the hash of the
        /// numbered "Data" tree as "DataHash". A document without "Data" stays as it is.
        /// </summary>
        public static void UpdateDataMetaDataUid(AtgContainer container)
        {
            var doc = GetStatusMetaData(container);
            if (UpdateDataUid(doc))
            {
                SetStatusMetaData(container, doc);
            }
        }

        /// <summary>
        /// As UpdateDataMetaDataUid, for status metadata kept in a MetaDataZip16k block.
        /// </summary>
        public static void UpdateDataMetaData16KUid(AtgContainer container)
        {
            var doc = GetStatusMetaData(container);
            if (UpdateDataUid(doc))
            {
                SetStatusMetaData16k(container, doc);
            }
        }

        private static bool UpdateDataUid(BsonDocument doc)
        {
            var data = doc.GetElement(UIMetaDataPaths.DATA_PATH) as BsonNode;
            if (data == null)
            {
                return false;
            }
            ushort uid = 0;
            SetUids(data, ref uid);
            doc.SetElement(UIMetaDataPaths.DATA_HASH_PATH + UIMetaDataPaths.CONSTANT, doc.GetElementHash(UIMetaDataPaths.DATA_PATH));
            return true;
        }

        private static void SetUids(BsonNode node, ref ushort uid)
        {
            foreach (var child in node.Elements.OfType<BsonNode>())
            {
                uid++;
                var uidElement = new BsonUInt16Element { ElementName = UIMetaDataPaths.UID.TrimStart('.'), Value = uid };
                int pos = child.Elements.FindIndex(x => x.ElementName == uidElement.ElementName);
                if (pos >= 0)
                {
                    child.Elements[pos] = uidElement;
                }
                else
                {
                    child.Elements.Add(uidElement);
                }
                SetUids(child, ref uid);
            }
        }

        private static void SetMetaData(AtgContainer container, byte index, BsonDocument value, int maxBytes, bool only16k)
        {
            var data = value.GetBytes(1);
            byte[] zip;
            using (var outStream = new MemoryStream())
            {
                using (var deflate = new DeflateStream(outStream, CompressionMode.Compress, true))
                {
                    deflate.Write(data, 0, data.Length);
                }
                zip = outStream.ToArray();
            }

            var zipLen = (uint)zip.Length;
            var unzipLen = (uint)data.Length;
            AbstractBlock blk;
            if (zip.Length > maxBytes)
            {
                throw new OutOfMemoryException("No data block found to set " + zip.Length + " bytes to MetaData");
            }
            else if (only16k && zip.Length <= 16376)
            {
                var b = new MetaDataZip16k { Ziplen = zipLen, Unziplen = unzipLen };
                Array.Copy(zip, b.Bsonbyteszip16k, zip.Length);
                blk = b;
            }
            else if (only16k)
            {
                throw new OutOfMemoryException("No data block found to set " + zip.Length + " bytes to MetaData (16k)");
            }
            else if (zip.Length <= 2040)
            {
                var b = new MetaDataZip2k { Ziplen = zipLen, Unziplen = unzipLen };
                Array.Copy(zip, b.Bsonbyteszip2k, zip.Length);
                blk = b;
            }
            else if (zip.Length <= 4088)
            {
                var b = new MetaDataZip4k { Ziplen = zipLen, Unziplen = unzipLen };
                Array.Copy(zip, b.Bsonbyteszip4k, zip.Length);
                blk = b;
            }
            else if (zip.Length <= 8184)
            {
                var b = new MetaDataZip8k { Ziplen = zipLen, Unziplen = unzipLen };
                Array.Copy(zip, b.Bsonbyteszip8k, zip.Length);
                blk = b;
            }
            else if (zip.Length <= 12280)
            {
                var b = new MetaDataZip12k { Ziplen = zipLen, Unziplen = unzipLen };
                Array.Copy(zip, b.Bsonbyteszip12k, zip.Length);
                blk = b;
            }
            else if (zip.Length <= 16376)
            {
                var b = new MetaDataZip16k { Ziplen = zipLen, Unziplen = unzipLen };
                Array.Copy(zip, b.Bsonbyteszip16k, zip.Length);
                blk = b;
            }
            else if (zip.Length <= 20472)
            {
                var b = new MetaDataZip20k { Ziplen = zipLen, Unziplen = unzipLen };
                Array.Copy(zip, b.Bsonbyteszip20k, zip.Length);
                blk = b;
            }
            else if (zip.Length <= 24568)
            {
                var b = new MetaDataZip24k { Ziplen = zipLen, Unziplen = unzipLen };
                Array.Copy(zip, b.Bsonbyteszip24k, zip.Length);
                blk = b;
            }
            else if (zip.Length <= 28664)
            {
                var b = new MetaDataZip28k { Ziplen = zipLen, Unziplen = unzipLen };
                Array.Copy(zip, b.Bsonbyteszip28k, zip.Length);
                blk = b;
            }
            else if (zip.Length <= 32760)
            {
                var b = new MetaDataZip32k { Ziplen = zipLen, Unziplen = unzipLen };
                Array.Copy(zip, b.Bsonbyteszip32k, zip.Length);
                blk = b;
            }
            else
            {
                throw new OutOfMemoryException("No data block found to set " + zip.Length + " bytes to MetaData");
            }
            container.SetBlock(BlockAddress.COMPONENT_METADATA, index, blk);
        }
    }
}
