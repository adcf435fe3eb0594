using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.GeneratedCode;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces;
using CommonUIInterfaces.UiMessages;
using CommonServiceLocator;
using log4net;
using System.Reflection;
using System.Text;
using WendyBaseInterface.MetaDataHelper;

namespace MelbeNia.WendyMetaDataHelper
{
	[Export(typeof (IWendyMetaDataHelper))]
    internal class WendyMetaDataHelper : IWendyMetaDataHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AbstractBlock GetBlockFromBSonDocument(BsonDocument doc, byte componentAddr, byte index)
        {
            var data = doc.GetBytes(1);
            AbstractBlock ret = null;
            var outStream = new MemoryStream();
            var mstream = new DeflateStream(outStream, CompressionMode.Compress, true);
            mstream.Write(data, 0, data.Length);
            mstream.Flush();
            mstream.Close();
            var zipdata = outStream.ToArray();
            if (zipdata.Length <= 2040)
            {
                var location = new MetaDataZip2k {ComponentAddr = componentAddr, Index = index, Ziplen = (uint) zipdata.Length, Unziplen = (uint) data.Length};
				Array.Copy(zipdata, location.Bsonbyteszip2k, zipdata.Length);
                ret = location;
            }
            else if (zipdata.Length <= 4088)
            {
                var location = new MetaDataZip4k {ComponentAddr = componentAddr, Index = index, Ziplen = (uint) zipdata.Length, Unziplen = (uint) data.Length};
				Array.Copy(zipdata, location.Bsonbyteszip4k, zipdata.Length);
                ret = location;
            }
            else if (zipdata.Length <= 8184)
            {
                var location = new MetaDataZip8k {ComponentAddr = componentAddr, Index = index, Ziplen = (uint) zipdata.Length, Unziplen = (uint) data.Length};
				Array.Copy(zipdata, location.Bsonbyteszip8k, zipdata.Length);
                ret = location;
            }
            else if (zipdata.Length <= 12280)
            {
                var location = new MetaDataZip12k {ComponentAddr = componentAddr, Index = index, Ziplen = (uint) zipdata.Length, Unziplen = (uint) data.Length};
				Array.Copy(zipdata, location.Bsonbyteszip12k, zipdata.Length);
                ret = location;
            }
            else if (zipdata.Length <= 16376)
            {
                var location = new MetaDataZip16k {ComponentAddr = componentAddr, Index = index, Ziplen = (uint) zipdata.Length, Unziplen = (uint) data.Length};
				Array.Copy(zipdata, location.Bsonbyteszip16k, zipdata.Length);
                ret = location;
            }
            else if (zipdata.Length <= 20472)
            {
                var location = new MetaDataZip20k {ComponentAddr = componentAddr, Index = index, Ziplen = (uint) zipdata.Length, Unziplen = (uint) data.Length};
				Array.Copy(zipdata, location.Bsonbyteszip20k, zipdata.Length);
                ret = location;
            }
            else if (zipdata.Length <= 24568)
            {
                var location = new MetaDataZip24k {ComponentAddr = componentAddr, Index = index, Ziplen = (uint) zipdata.Length, Unziplen = (uint) data.Length};
				Array.Copy(zipdata, location.Bsonbyteszip24k, zipdata.Length);
                ret = location;
            }
            else if (zipdata.Length <= 28664)
            {
                var location = new MetaDataZip28k {ComponentAddr = componentAddr, Index = index, Ziplen = (uint) zipdata.Length, Unziplen = (uint) data.Length};
				Array.Copy(zipdata, location.Bsonbyteszip28k, zipdata.Length);
                ret = location;
            }
            else if (zipdata.Length <= 32760)
            {
                var location = new MetaDataZip32k {ComponentAddr = componentAddr, Index = index, Ziplen = (uint) zipdata.Length, Unziplen = (uint) data.Length};
				Array.Copy(zipdata, location.Bsonbyteszip32k, zipdata.Length);
                ret = location;
            }
            else
            {
                throw new OutOfMemoryException("No data block found to copy " + zipdata.Length + " bytes to Bson");
            }
            return ret;
        }

        public BsonDocument GetBSonDocumentFromBlock(AbstractBlock blk)
        {
            byte[] unzippedData = null;
            byte[] zippedData = null;
            uint zippedLength = 0;
            if (blk != null)
            {
                if (blk is MetaData2k)
                {
                    unzippedData = ((MetaData2k)blk).Bsonbytes2k;
                }
                else if (blk is MetaData4k)
                {
                    unzippedData = ((MetaData4k) blk).Bsonbytes4k;
                }
                else if (blk is MetaData8k)
                {
                    unzippedData = ((MetaData8k) blk).Bsonbytes8k;
                }
                else if (blk is MetaData12k)
                {
                    unzippedData = ((MetaData12k)blk).Bsonbytes12k;
                }
                else if (blk is MetaData16k)
                {
                    unzippedData = ((MetaData16k)blk).Bsonbytes16k;
                }
                else if (blk is MetaDataZip2k)
                {
                    zippedData = ((MetaDataZip2k)blk).Bsonbyteszip2k;
                    zippedLength = ((MetaDataZip2k) blk).Ziplen;
                }
                else if (blk is MetaDataZip4k)
                {
                    zippedData = ((MetaDataZip4k) blk).Bsonbyteszip4k;
                    zippedLength = ((MetaDataZip4k)blk).Ziplen;
                }
                else if (blk is MetaDataZip8k)
                {
                    zippedData = ((MetaDataZip8k) blk).Bsonbyteszip8k;
                    zippedLength = ((MetaDataZip8k)blk).Ziplen;
                }
                else if (blk is MetaDataZip12k)
                {
                    zippedData = ((MetaDataZip12k) blk).Bsonbyteszip12k;
                    zippedLength = ((MetaDataZip12k)blk).Ziplen;
                }
                else if (blk is MetaDataZip16k)
                {
                    zippedData = ((MetaDataZip16k) blk).Bsonbyteszip16k;
                    zippedLength = ((MetaDataZip16k)blk).Ziplen;
                }
                else if (blk is MetaDataZip20k)
                {
                    zippedData = ((MetaDataZip20k) blk).Bsonbyteszip20k;
                    zippedLength = ((MetaDataZip20k)blk).Ziplen;
                }
                else if (blk is MetaDataZip24k)
                {
                    zippedData = ((MetaDataZip24k) blk).Bsonbyteszip24k;
                    zippedLength = ((MetaDataZip24k)blk).Ziplen;
                }
                else if (blk is MetaDataZip28k)
                {
                    zippedData = ((MetaDataZip28k) blk).Bsonbyteszip28k;
                    zippedLength = ((MetaDataZip28k)blk).Ziplen;
                }
                else if (blk is MetaDataZip32k)
                {
                    zippedData = ((MetaDataZip32k) blk).Bsonbyteszip32k;
                    zippedLength = ((MetaDataZip32k)blk).Ziplen;
                }
            }
            if (zippedData != null)
            {
                Stream mstream = new DeflateStream(new MemoryStream(zippedData, 0, (int) zippedLength), CompressionMode.Decompress);
                byte[] buffer = new byte[4096];
                using (var outStream = new MemoryStream())
                {
                    int output;
                    do
                    {
                        output = mstream.Read(buffer, 0, 4096);
                        if (output > 0)
                        {
                            outStream.Write(buffer, 0, output);
                        }
                    } while (output > 0);
                    unzippedData = outStream.ToArray();
                }
            }
            var doc = new BsonDocument();
            if (unzippedData != null)
            {
                try
                {
                    PrintBytesasHex(unzippedData);
                    doc.Read(unzippedData, 1);
                }
                catch (InvalidTypeIdException te)
                {
                    var msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
                    UiTaskHandler.DoInGUIASync(() => msgProvider.ShowMsg(te.Message, ErrorLevelEnum.Error));
                    Log.Error(te, te);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex);
                }
            }
            return doc;
        }

        static void PrintBytesasHex(byte[] bytes)
        {
            if (Log.IsDebugEnabled)
            {
                var debugInfo = new StringBuilder("pos: 0\t");
                int pos = 0;
                foreach (var bt in bytes)
                {
                    pos++;
                    debugInfo.AppendFormat("0x{0:X2},", bt);
                    if (pos % 4 == 0)
                    {
                        debugInfo.AppendFormat("\r\npos: {0}\t", pos);
                    }
                }
                Log.DebugFormat(">>>>\r\n{0} Bytes: \r\n{1}<<<<", pos + 1, debugInfo.ToString());
            }
        }

        protected BsonDocument GetMetaData(AtgContainer config, byte componentAddr, byte index)
        {
            var blk = config.AllBlocks.Select(x=>x.Item2).FirstOrDefault(x => x.ComponentAddr == componentAddr && x.Index == index);

            return GetBSonDocumentFromBlock(blk);
        }

        public BsonDocument GetModbusMetaData(AtgContainer config)
        {
            return GetMetaData(config, 10, 3);
        }

        public BsonDocument GetStatusMetaData(AtgContainer config)
        {
            return GetMetaData(config, 10, 2);
        }

        readonly BlockAddress _serviceDataBlockAddress = new BlockAddress(10, 4, 0);

        public virtual BsonDocument GetServiceData(AtgContainer config)
        {
            return GetMetaData(config, ServiceDataBlockAddress.Component, ServiceDataBlockAddress.Index);
        }

        public virtual BlockAddress ServiceDataBlockAddress
        {
            get { return _serviceDataBlockAddress; }
        }

        protected void SetMetaData(AtgContainer config, byte componentAddr, byte index, BsonDocument value, int maxBytes = 16376)
        {
            var data = value.GetBytes(1);
            var outStream = new MemoryStream();
            var mstream = new DeflateStream(outStream, CompressionMode.Compress, true);
            mstream.Write(data, 0, data.Length);
            mstream.Flush();
            mstream.Close();
            AbstractBlock blk;
            var zipdata = outStream.ToArray();
            if (zipdata.Length <= maxBytes && zipdata.Length <= 2040)
            {
                var location = new MetaDataZip2k
                {
                    ComponentAddr = componentAddr,
                    Index = index,
                    Ziplen = (uint)zipdata.Length,
                    Unziplen = (uint)data.Length
                };
                Array.Copy(zipdata, location.Bsonbyteszip2k, zipdata.Length);
                blk = location;
            }
            else if (zipdata.Length <= maxBytes && zipdata.Length <= 4088)
            {
                var location = new MetaDataZip4k
                {
                    ComponentAddr = 10,
                    Index = index,
                    Ziplen = (uint)zipdata.Length,
                    Unziplen = (uint)data.Length
                };
                Array.Copy(zipdata, location.Bsonbyteszip4k, zipdata.Length);
                blk = location;
            }
            else if (zipdata.Length <= maxBytes && zipdata.Length <= 8184)
            {
                var location = new MetaDataZip8k
                {
                    ComponentAddr = 10,
                    Index = index,
                    Ziplen = (uint)zipdata.Length,
                    Unziplen = (uint)data.Length
                };
                Array.Copy(zipdata, location.Bsonbyteszip8k, zipdata.Length);
                blk = location;
            }
            else if (zipdata.Length <= maxBytes && zipdata.Length <= 12280)
            {
                var location = new MetaDataZip12k
                {
                    ComponentAddr = 10,
                    Index = index,
                    Ziplen = (uint)zipdata.Length,
                    Unziplen = (uint)data.Length
                };
                Array.Copy(zipdata, location.Bsonbyteszip12k, zipdata.Length);
                blk = location;
            }
            else if (zipdata.Length <= maxBytes && zipdata.Length <= 16376)
            {
                var location = new MetaDataZip16k
                {
                    ComponentAddr = 10,
                    Index = index,
                    Ziplen = (uint)zipdata.Length,
                    Unziplen = (uint)data.Length
                };
                Array.Copy(zipdata, location.Bsonbyteszip16k, zipdata.Length);
                blk = location;
            }
            else if (zipdata.Length <= maxBytes && zipdata.Length <= 20472)
            {
                var location = new MetaDataZip20k
                {
                    ComponentAddr = 10,
                    Index = index,
                    Ziplen = (uint)zipdata.Length,
                    Unziplen = (uint)data.Length
                };
                Array.Copy(zipdata, location.Bsonbyteszip20k, zipdata.Length);
                blk = location;
            }
            else if (zipdata.Length <= maxBytes && zipdata.Length <= 24568)
            {
                var location = new MetaDataZip24k
                {
                    ComponentAddr = 10,
                    Index = index,
                    Ziplen = (uint)zipdata.Length,
                    Unziplen = (uint)data.Length
                };
                Array.Copy(zipdata, location.Bsonbyteszip24k, zipdata.Length);
                blk = location;
            }
            else if (zipdata.Length <= maxBytes && zipdata.Length <= 28664)
            {
                var location = new MetaDataZip28k
                {
                    ComponentAddr = 10,
                    Index = index,
                    Ziplen = (uint)zipdata.Length,
                    Unziplen = (uint)data.Length
                };
                Array.Copy(zipdata, location.Bsonbyteszip28k, zipdata.Length);
                blk = location;
            }
            else if (zipdata.Length <= maxBytes && zipdata.Length <= 32760)
            {
                var location = new MetaDataZip32k
                {
                    ComponentAddr = 10,
                    Index = index,
                    Ziplen = (uint)zipdata.Length,
                    Unziplen = (uint)data.Length
                };
                Array.Copy(zipdata, location.Bsonbyteszip32k, zipdata.Length);
                blk = location;
            }
            else
            {
                throw new OutOfMemoryException("No data block found to set " + zipdata.Length + " bytes to MetaData");
            }
            config.SetBlock(10, index, blk);

        }


        void SetMetaData16k(AtgContainer config, byte componentAddr, byte index, BsonDocument value)
        {
            var data = value.GetBytes(1);
            var outStream = new MemoryStream();
            var mstream = new DeflateStream(outStream, CompressionMode.Compress, true);
            mstream.Write(data, 0, data.Length);
            mstream.Flush();
            mstream.Close();
            AbstractBlock blk;
            var zipdata = outStream.ToArray();
            if (zipdata.Length <= 16376)
            {
                var location = new MetaDataZip16k
                {
                    ComponentAddr = 10,
                    Index = index,
                    Ziplen = (uint)zipdata.Length,
                    Unziplen = (uint)data.Length
                };
                Array.Copy(zipdata, location.Bsonbyteszip16k, zipdata.Length);
                blk = location;
            }
            else
            {
                throw new OutOfMemoryException("No data block found to set " + zipdata.Length + " bytes to MetaData (16k)");
            }
            config.SetBlock(componentAddr, index, blk);

        }


        public void SetModbusMetaData(AtgContainer config, BsonDocument value)
        {
            SetMetaData(config, 10, 3, value);
        }

        public void SetModbusMetaData(AtgContainer config, BsonDocument value, int maxBytes)
        {
            SetMetaData(config, 10, 3, value, maxBytes);
        }

        public void SetStatusMetaData(AtgContainer config, BsonDocument value)
        {
            SetMetaData(config, 10, 2, value);
        }

        public virtual void SetServiceData(AtgContainer config, BsonDocument value)
        {
            SetMetaData(config, ServiceDataBlockAddress.Component, ServiceDataBlockAddress.Index, value);
        }

        public void SetStatusMetaData16k(AtgContainer config, BsonDocument value)
        {
            SetMetaData16k(config, 10, 2, value);
        }

    }
}
