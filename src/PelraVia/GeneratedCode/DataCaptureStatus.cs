/*
 * Reports the state of a capture as a 64-bit time, then group, trigger, reserved and state words,
 * then four UInt32 values: pages done, total pages, page size and available pre-time in
 * milliseconds. Nothing is computed here; progress is left to callers. initVars allocates nothing
 * because every field is a scalar.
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
   [BlockType(0x448)]
   public class DataCaptureStatus
      : AbstractBlock, ByteSerializable
   {
      // Block member declarations
      [IncludeInStream] public System.UInt64 _CurrTime;
      /// <summary>
      /// At their natural sizes the fields take 32 bytes: 8 for the UInt64 time, 8 for the four
      /// UInt16 words and 16 for the four UInt32 values.
      /// </summary>
      [IncludeInStream] public System.UInt16 _GroupId;
      [IncludeInStream] public System.UInt16 _TriggerId;
      [IncludeInStream] public System.UInt16 _Reserved;
      [IncludeInStream] public System.UInt16 _State;
      /// <summary>
      /// Both page counts are stored as given, so nothing keeps pages done at or below the total. A
      /// caller computing progress, say 5 done of 20 pages, must guard against a total of 0 itself,
      /// since UInt32 division by zero throws.
      /// </summary>
      [IncludeInStream] public System.UInt32 _CaptureDoneInPages;
      [IncludeInStream] public System.UInt32 _CaptureSizePages;
      [IncludeInStream] public System.UInt32 _PageSize;
      [IncludeInStream] public System.UInt32 _PreTimeAvailableMs;
      public DataCaptureStatus()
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
      
      public System.UInt64 Currtime {
         // Currtime is UInt64 here, but UInt32 in DataCapture and Int32 in CylinderPressureStatus,
         // so moving times between these blocks needs explicit casts that can truncate or
         // overflow.
         get { return _CurrTime; }
         set { _CurrTime = value; }
      }
      
      public System.UInt16 Groupid {
         get { return _GroupId; }
         set { _GroupId = value; }
      }
      
      public System.UInt16 Triggerid {
         get { return _TriggerId; }
         set { _TriggerId = value; }
      }
      
      public System.UInt16 Reserved {
         get { return _Reserved; }
         set { _Reserved = value; }
      }
      
      public System.UInt16 State {
         get { return _State; }
         set { _State = value; }
      }
      
      public System.UInt32 Capturedoneinpages {
         get { return _CaptureDoneInPages; }
         set { _CaptureDoneInPages = value; }
      }
      
      public System.UInt32 Capturesizepages {
         get { return _CaptureSizePages; }
         set { _CaptureSizePages = value; }
      }
      
      public System.UInt32 Pagesize {
         get { return _PageSize; }
         set { _PageSize = value; }
      }
      
      public System.UInt32 Pretimeavailablems {
         get { return _PreTimeAvailableMs; }
         set { _PreTimeAvailableMs = value; }
      }
      

   }
}
