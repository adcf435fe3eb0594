/*
 * Lists the data sources of a capture event as a count, a reserved word and an array of
 * BlockAddress entries. initVars allocates the array before the optional InitCustomCode hook runs.
 */
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;
using ArrayHelper = CommonDAVFramework.Helper.ArrayHelper;
using ByteSerializer;

namespace PelraVia.GeneratedCode
{
   [I18NAttribute("PelraVia")]
   [BlockType(0x44c)]
   public class DataCaptureEvt
      : AbstractBlock, ByteSerializable
   {
      // Block member declarations
      [IncludeInStream] public System.UInt16 _NofDataSources;
      [IncludeInStream] public System.UInt16 _Reserved;
      [IncludeInStream] public BlockAddress[] _DataSource;
      public DataCaptureEvt()
         : base()
      {
            initVars();
         // Run additional init functions
         var initCustomCode = this.GetType().GetMethod("InitCustomCode", new System.Type[0]);
         if (initCustomCode != null)
         {
            initCustomCode.Invoke(this, null);
         }
      }

      // Initialize of arrays according to parameters
      void initVars()
      {
         // The array is requested at 0x10, that is 16 entries. _NofDataSources is set separately
         // and nothing here ties it to the array length, so a count of 3 still leaves 16 slots.
         // The Datasource setter can also swap in an array of any size.
         _DataSource = ArrayHelper.InitArray<BlockAddress>((int)(0x10));
      }
        
      protected void CheckMarks()
      {
      }


      // Blocks properties
      
      public System.UInt16 Nofdatasources {
         get { return _NofDataSources; }
         set { _NofDataSources = value; }
      }
      
      public System.UInt16 Reserved {
         get { return _Reserved; }
         set { _Reserved = value; }
      }
      
      public BlockAddress[] Datasource {
         get { return _DataSource; }
         set { _DataSource = value; }
      }
      

   }
}
