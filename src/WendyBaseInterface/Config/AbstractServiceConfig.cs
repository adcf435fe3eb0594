/*
 * Holds one service's configuration as a BSON document plus a container of the device blocks that
 * service uses, and moves it into and out of a shared device container. CreateServiceConfig pulls
 * a service's sub-document and its listed blocks out of a container. EmbedServiceConfig and
 * CreateRevisedContainer write them back: they record the block addresses under UsedBlocks and
 * store the document through the metadata helper. That helper is resolved once from the service
 * locator and shared by all instances unless a caller passes one in. XML serialization writes both
 * parts as base64 and is also how Clone copies a config.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using WendyBaseInterface.MetaDataHelper;

namespace WendyBaseInterface.Config
{
    public class AbstractServiceConfig : IDeviceConfig, IXmlSerializable, IShowStructure
    {
        /// <summary>
        /// Guards the one-time lookup of _metaDataHelper across threads.
        /// </summary>
        private static readonly object _metaDataHelperMutex = new object();
        private static IWendyMetaDataHelper _metaDataHelper;
        public const string INFO_USER = "Info.User";
        public const string INFO_LASTCHANGE = "Info.LastChange";
        /// <summary>
        /// Both parts start empty, so a config made by the first two constructors reports
        /// IsUnconfigured and already has a container to receive blocks.
        /// </summary>
        private AtgContainer _container = new AtgContainer();
        private BsonDocument _config = new BsonDocument();


        public AbstractServiceConfig()
        {

        }

        public AbstractServiceConfig(string serviceName)
        {
            this.serviceName = serviceName;
        }

        public AbstractServiceConfig(string serviceName, BsonDocument cfg)
        {
            this.serviceName = serviceName;
            _config = cfg;
        }

        /// <summary>
        /// Double-checked lazy lookup. The unlocked null test skips the lock once the helper is
        /// set, and the second test inside the lock stops two threads from both resolving it. The
        /// result is kept in a static field for all instances.
        /// </summary>
        private static IWendyMetaDataHelper MetaDataHelper
        {
            get
            {
                if (_metaDataHelper == null)
                {
                    lock (_metaDataHelperMutex)
                    {
                        if (_metaDataHelper == null)
                        {
                            _metaDataHelper = ServiceLocator.Current.GetInstance<IWendyMetaDataHelper>();
                        }
                    }
                }

                return _metaDataHelper;
            }
        }

        public bool IsUnconfigured
        {
            // True when the BSON document has no elements, as with a config made by the
            // parameterless constructor.
            get { return ConfigBson.Elements.Count == 0; }
        }


        public string LastChangeBy
        {
            // Reads the dotted key Info.User; an absent key yields an empty string.
            get { return ConfigBson.GetElementValueOrFallback<string>(INFO_USER, ""); }
            set { ConfigBson.SetElement(INFO_USER, value); }
        }

        public DateTime LastChangeDate
        {
            // When the key is absent the current UTC time is returned, so two reads of an unset
            // config can differ.
            get { return ConfigBson.GetElementValueOrFallback<DateTime>(INFO_LASTCHANGE, DateTime.UtcNow); }
            set
            {
                // Local and Unspecified kinds are both rejected, which keeps the stored value
                // consistent with the UTC text WriteXml emits.
                if (value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("Time must be in UTC");
                }

                ConfigBson.SetElement(INFO_LASTCHANGE, value);
            }
        }

        public bool NeedsMaintenance { get { return false; } }
        /// <summary>
        /// Copies by writing this object to XML and reading it back. The clone therefore carries
        /// exactly what WriteXml emits: the date, service name, BSON bytes and container bytes.
        /// </summary>
        public IDeviceConfig Clone()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer ser = new XmlSerializer(typeof(AbstractServiceConfig));
                ser.Serialize(ms, this);
                ms.Seek(0, SeekOrigin.Begin);
                return ser.Deserialize(ms) as IDeviceConfig;
            }
        }

        /// <summary>
        /// Matches blocks by key (Item1) rather than by position, then compares them byte for byte.
        /// Example: a with keys 1 and 2 against b with keys 1 and 3 passes the count check, but key
        /// 2 finds nothing in b, its bytes become an empty array, and the length test returns
        /// false. Any exception while fetching bytes counts as unequal.
        /// </summary>
        protected static bool ContainerAreEqual(AtgContainer aConf, AtgContainer bConf)
        {
            if (aConf == null && bConf == null)
                return true;

            if (aConf == null || bConf == null)
                return false;

            //AtgContainer are equal when all blocks are equal.
            var aBlocks = aConf.AllBlocks;
            var bBlocks = bConf.AllBlocks;
            if (aBlocks.Count() != bBlocks.Count())
                return false;

            try
            {
                foreach (var a_blk in aBlocks)
                {
                    var a_blk_bytes = a_blk.Item2.GetBlockBytes();
                    var b_blk = bBlocks.FirstOrDefault(x => x.Item1 == a_blk.Item1);

                    // A missing partner becomes zero bytes, so it matches only an a block whose
                    // bytes are also empty.
                    var b_blk_bytes = b_blk != null ? b_blk.Item2.GetBlockBytes() : new byte[0];


                    //check length           
                    if (a_blk_bytes.Length != b_blk_bytes.Length)
                        return false;

                    //check each byte        
                    for (int idx = 0; idx < a_blk_bytes.Length; idx++)
                    {
                        if (a_blk_bytes[idx] != b_blk_bytes[idx])
                            return false;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Equal only to another AbstractServiceConfig whose document hash matches this one's and
        /// whose block container passes ContainerAreEqual; any other config type is unequal.
        /// </summary>
        public bool ContentEquals(IDeviceConfig config)
        {
            if (config is AbstractServiceConfig wendyConfig)
            {
                var aSvcBson = wendyConfig.ConfigBson;
                var bSvcBson = ConfigBson;

                var aSvcContainerBson = wendyConfig.ConfigContainer;
                var bSvcContainerBson = ConfigContainer;

                if (aSvcBson.GetDocumentHash() == bSvcBson.GetDocumentHash() && ContainerAreEqual(aSvcContainerBson, bSvcContainerBson))
                {
                    //and containerBson are equal   
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns null, as IXmlSerializable implementations conventionally do.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects an element carrying Date and ServiceName attributes, with bson and blocks
        /// children holding base64 text: the shape WriteXml produces.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            string dateStr = reader.GetAttribute("Date");
            // Date is fourteen digits, year through seconds. AssumeUniversal plus ToUniversalTime
            // yields a Utc kind, which the LastChangeDate setter requires.
            DateTime dt = DateTime.ParseExact(dateStr, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal).ToUniversalTime();
            LastChangeDate = dt;
            // Both attributes must be read before ReadStartElement moves the reader past the
            // wrapper's start tag.
            serviceName = reader.GetAttribute("ServiceName");

            reader.ReadStartElement();
            reader.ReadStartElement("bson");
            // An empty bson element, or one that decodes to zero bytes, leaves the document null
            // rather than empty.
            if (!reader.IsEmptyElement)
            {
                byte[] bsondata = System.Convert.FromBase64String(reader.ReadContentAsString());
                if (bsondata.Length > 0)
                {
                    _config.Read(bsondata, 1);
                }
                else
                {
                    _config = null;
                }
                reader.ReadEndElement();
            }
            else
            {
                _config = null;
            }
            reader.ReadStartElement("blocks");
            // The container is reset first, so an empty or zero-length blocks element leaves an
            // empty container rather than the previous one.
            _container = new DravaRia.AtgCommunication.AtgContainer();
            if (!reader.IsEmptyElement)
            {
                byte[] container = System.Convert.FromBase64String(reader.ReadContentAsString());
                if (container.Length > 0)
                {
                    _container = DravaRia.AtgCommunication.AtgContainer.FromBytes(container);
                }

                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Null parts are written as zero bytes, which ReadXml turns back into a null document and
        /// an empty container.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            byte[] bsondata = new byte[0];
            if (_config != null)
            {
                bsondata = _config.GetBytes(1);
            }

            byte[] container = new byte[0];
            if (_container != null)
            {

                container = _container.GetBytes();
            }

            // Attributes must come before the child elements are written. The date uses the same
            // fourteen-digit invariant format that ReadXml parses.
            writer.WriteAttributeString("Date", LastChangeDate.ToUniversalTime().ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("ServiceName", ServiceName);

            string base64Str = System.Convert.ToBase64String(bsondata);
            writer.WriteStartElement("bson");
            writer.WriteString(base64Str);
            writer.WriteEndElement();

            string base64StrContainer = System.Convert.ToBase64String(container);
            writer.WriteStartElement("blocks");
            writer.WriteString(base64StrContainer);
            writer.WriteEndElement();
        }

        public AtgContainer ConfigContainer
        {
            get
            {
                return _container;
            }
        }

        public BsonDocument ConfigBson
        {
            get
            {
                return _config;
            }
        }

        public string ServiceName
        {
            get
            {
                return serviceName;
            }
        }

        private string serviceName;

        /// <summary>
        /// Returns null when the container's service-data document has no sub-document named s. The
        /// optional helper argument lets callers skip the service-locator lookup.
        /// </summary>
        public static AbstractServiceConfig CreateServiceConfig(AtgContainer container, string s, IWendyMetaDataHelper metaDataHelper = null)
        {
            if (metaDataHelper == null)
                metaDataHelper = MetaDataHelper;

            BsonDocument cfg = metaDataHelper.GetServiceData(container).GetSubDocument(s);
            if (cfg == null)
            {
                return null;
            }

            AbstractServiceConfig serviceConfig = new AbstractServiceConfig(s, cfg);

            // embed blocks back into service config
            BsonNode blocks = cfg.GetElement("UsedBlocks") as BsonNode;
            if (blocks != null)
            {
                // UsedBlocks holds block addresses as Int16 elements, and any other element type
                // is skipped. Each matching block is put into the new config's own container under
                // the same address.
                foreach (short addr in blocks.Elements.Where(ele => ele is BsonInt16Element).Select(ele => ((BsonInt16Element)ele).Value))
                {
                    var blk = container.AllBlocks.Where(x => x.Item1 == addr).Select(x => x.Item2).FirstOrDefault();
                    serviceConfig.ConfigContainer.SetBlock(blk.Address, blk);
                }
            }

            return serviceConfig;
        }


        /// <summary>
        /// Blocks listed under the service's previous UsedBlocks are deleted first so stale blocks
        /// do not survive; then the current blocks of s are added and their addresses recorded.
        /// Both container and s.ConfigBson are changed in place.
        /// </summary>
        public static void EmbedServiceConfig(AtgContainer container, AbstractServiceConfig s, IWendyMetaDataHelper metaDataHelper = null)
        {
            if (metaDataHelper == null)
                metaDataHelper = MetaDataHelper;

            BsonDocument blockData = metaDataHelper.GetServiceData(container);
            BsonDocument serviceConfig = blockData.GetSubDocument(s.ServiceName);
            if (serviceConfig != null)
            {
                BsonNode nodes = serviceConfig.GetElement("UsedBlocks") as BsonNode;

                if (nodes != null)
                {
                    foreach (short addr in nodes.Elements.Where(ele => ele is BsonInt16Element).Select(ele => ((BsonInt16Element)ele).Value))
                    {
                        container.DeleteBlock(addr);
                    }
                }
            }
            // Keys start at "UsedBlocks.0" here, as in CreateRevisedContainer.
            int idx = -1;
            // Order follows AllBlocks. Example: blocks at addresses 0x20 and 0x21 give
            // UsedBlocks.0 = 0x20 and UsedBlocks.1 = 0x21.
            var used_blks = s.ConfigContainer.AllBlocks.Select(x => x.Item2);
            foreach (var blk in used_blks)
            {
                idx++;
                s.ConfigBson.SetElement("UsedBlocks." + idx, blk.Address.ToShort());
                container.SetBlock(blk.Address, blk);
            }

            // Stores the service document under its name, then writes the whole service-data
            // document back. Without SetServiceData the container's metadata would not change.
            blockData.SetSubDocument(s.ServiceName, s.ConfigBson);
            metaDataHelper.SetServiceData(container, blockData);
        }

        /// <summary>
        /// Works on a clone of the given container, swaps in this service's blocks, bumps revisions
        /// and returns the clone. This config's own blocks and ConfigBson are changed along the
        /// way.
        /// </summary>
        public AtgContainer CreateRevisedContainer(AtgContainer currentConfigContainer)
        {
            var metaDataBlock = currentConfigContainer.AllBlocks.FirstOrDefault(x => x.Item2.Address == MetaDataHelper.ServiceDataBlockAddress);
            // Captured before anything is rewritten. An absent metadata block counts as revision
            // 0, so the rewritten block gets revision 1.
            ushort oldMetaBlockRevision = metaDataBlock != null ? metaDataBlock.Item2.Revision : (ushort)0;

            var clonedConfigContainer = currentConfigContainer.Clone() as AtgContainer;
            var metaData = MetaDataHelper.GetServiceData(clonedConfigContainer);
            var serviceNode = metaData.GetSubDocument(ServiceName);
            var oldBlockList = serviceNode?.GetElement("UsedBlocks") as BsonNode;
            if (oldBlockList != null)
            {
                foreach (var oldBlk in oldBlockList.Elements.OfType<BsonInt16Element>())
                {
                    // Drops the blocks the service previously used, so blocks it no longer has are
                    // not left in the clone.
                    clonedConfigContainer.DeleteBlock(oldBlk.Value);
                }
            }


            int index = 0;
            var containerBlocks = ConfigContainer.AllBlocks;
            foreach (var refBlockInfo in containerBlocks)
            {
                ConfigBson.SetElement($"UsedBlocks.{index}", refBlockInfo.Item2.Address.ToShort());
                // Each block's revision becomes one above the revision at that address in the
                // original container, or 1 when the address is new. Example: revision 4 becomes 5,
                // and 65535 wraps to 0 through the ushort cast.
                refBlockInfo.Item2.Revision = (ushort)(currentConfigContainer.GetBlockRevisionByAddress(refBlockInfo.Item1).GetValueOrDefault() + 1);

                clonedConfigContainer.SetBlock(refBlockInfo.Item2.Address, refBlockInfo.Item2);
                index++;
            }

            metaData.SetSubDocument(ServiceName, ConfigBson);
            MetaDataHelper.SetServiceData(clonedConfigContainer, metaData);

            // Looked up again in the clone after SetServiceData and set from the revision captured
            // earlier, so the metadata block advances by exactly one from the input container's
            // value.
            var metaDataBlockReordered = clonedConfigContainer.AllBlocks.FirstOrDefault(x => x.Item2.Address == MetaDataHelper.ServiceDataBlockAddress);
            if (metaDataBlockReordered != null)
            {
                metaDataBlockReordered.Item2.Revision = (ushort)(oldMetaBlockRevision + 1);
            }

            return clonedConfigContainer;
        }

        public void ShowStructure()
        {
            if (ConfigContainer != null)
            {
                // The viewer is resolved from the service locator on each call.
                ServiceLocator.Current.GetInstance<IAtgContainerViewer>().Show(ConfigContainer);
            }
        }
    }
}
