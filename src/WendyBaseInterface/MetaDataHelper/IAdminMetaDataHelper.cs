// The contract of MelbeNia's AdminMetaDataHelper, absent from the source; it
// keeps the service data of the admin services (audit log, SyvaTec) in its own block.
namespace WendyBaseInterface.MetaDataHelper {
   /// <summary>
   /// A metadata helper whose service data lives in the admin service-data block.
   /// </summary>
   public interface IAdminMetaDataHelper : IWendyMetaDataHelper {
   }

}
