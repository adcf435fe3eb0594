/*
 * Converts between blocks and BSON documents, and reads and writes Modbus metadata, status
 * metadata and service data inside an AtgContainer. AbstractWendyConfig shares one instance from
 * the service locator, and WendyConfig reads status metadata through it. One Modbus setter takes a
 * maximum byte count, and status metadata has a separate 16k setter.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterfaces.Device;
using GenericUIModule.ViewModels;
using Prism.Mvvm;
using WendyBaseInterface.StatusParser;

namespace WendyBaseInterface.MetaDataHelper {
   public interface IWendyMetaDataHelper {
      BsonDocument GetBSonDocumentFromBlock(AbstractBlock blk);
      AbstractBlock GetBlockFromBSonDocument(BsonDocument doc, byte componentAddr, byte index);
      BsonDocument GetModbusMetaData(AtgContainer config);
      void SetModbusMetaData(AtgContainer config, BsonDocument value);
      void SetModbusMetaData(AtgContainer config, BsonDocument value, int maxBytes);
      BsonDocument GetStatusMetaData(AtgContainer config);
      void SetStatusMetaData(AtgContainer config, BsonDocument value);
      void SetStatusMetaData16k(AtgContainer config, BsonDocument value);
      void SetServiceData(AtgContainer config, BsonDocument value);
      BsonDocument GetServiceData(AtgContainer config);
      BlockAddress ServiceDataBlockAddress { get; }
   }

}
