/*
 * Holds a capture configuration block: a group id, a reserved word and an unsigned capture
 * frequency. All three fields are scalars, so initVars allocates nothing, and the properties pass
 * values through unchanged.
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
   [BlockType(0x44e)]
   public class DataCaptureConfig
      : AbstractBlock, ByteSerializable
   {
      // Block member declarations
      [IncludeInStream] public System.UInt16 _GroupId;
      [IncludeInStream] public System.UInt16 _Reserved;
      /// <summary>
      /// Capture frequency is a UInt32 here, while DataCaptureChanReq and DataCapture hold theirs
      /// as Single. Moving a value from those fields into this one needs an explicit cast, which
      /// drops any fraction.
      /// </summary>
      [IncludeInStream] public System.UInt32 _CaptureFreq;
      public DataCaptureConfig()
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
      }
        
      protected void CheckMarks()
      {
      }


      // Blocks properties
      
      public System.UInt16 Groupid {
         get { return _GroupId; }
         set { _GroupId = value; }
      }
      
      public System.UInt16 Reserved {
         get { return _Reserved; }
         set { _Reserved = value; }
      }
      
      public System.UInt32 Capturefreq {
         get { return _CaptureFreq; }
         set { _CaptureFreq = value; }
      }
      

   }
}
