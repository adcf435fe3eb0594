/*
 * Forms a capture request from a sample count, a gapless frequency and two per-channel
 * DataCaptureChanReq settings. initVars creates both channel objects in the constructor, before
 * the optional InitCustomCode hook runs, so a freshly built request never starts with null
 * channels.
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
   [BlockType(0x44a)]
   public class DataCaptureReq
      : AbstractBlock, ByteSerializable
   {
      // Block member declarations
      [IncludeInStream] public System.Int32 _NofSamples;
      /// <summary>
      /// _NofSamples is a signed Int32, so a negative count can be stored and is not rejected here.
      /// </summary>
      [IncludeInStream] public System.Single _GaplessFreq;
      [IncludeInStream] public DataCaptureChanReq _DataCaptureChan1;
      [IncludeInStream] public DataCaptureChanReq _DataCaptureChan2;
      public DataCaptureReq()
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
            // The nested objects raise their own change notifications, but this class's properties
            // do not. Replacing a channel through Datacapturechan1 or Datacapturechan2 therefore
            // notifies nobody, and those setters accept null.
            _DataCaptureChan1 = new DataCaptureChanReq();
            _DataCaptureChan2 = new DataCaptureChanReq();
      }
        
      protected void CheckMarks()
      {
      }


      // Blocks properties
      
      public System.Int32 Nofsamples {
         get { return _NofSamples; }
         set { _NofSamples = value; }
      }
      
      public System.Single Gaplessfreq {
         get { return _GaplessFreq; }
         set { _GaplessFreq = value; }
      }
      
      public DataCaptureChanReq Datacapturechan1 {
         get { return _DataCaptureChan1; }
         set { _DataCaptureChan1 = value; }
      }
      
      public DataCaptureChanReq Datacapturechan2 {
         get { return _DataCaptureChan2; }
         set { _DataCaptureChan2 = value; }
      }
      

   }
}
