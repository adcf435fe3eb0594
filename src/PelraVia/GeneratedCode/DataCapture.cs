/*
 * Carries one block of captured samples: a header with time, state, sequence and counter values, a
 * sample index, a sample frequency and a scale, followed by an Int32 sample array. The constructor
 * has initVars allocate that array before the optional InitCustomCode hook runs. The properties
 * expose the fields without checks or notification.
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
   [BlockType(0x449)]
   public class DataCapture
      : AbstractBlock, ByteSerializable
   {
      // Block member declarations
      [IncludeInStream] public System.UInt32 _CurrTime;
      [IncludeInStream] public System.UInt16 _State;
      [IncludeInStream] public System.UInt16 _SnapSeqNo;
      [IncludeInStream] public System.UInt16 _SampleCycle;
      [IncludeInStream] public System.UInt16 _BlkCounter;
      /// <summary>
      /// The header fields before the array come to 24 bytes: two UInt32, four UInt16 and two
      /// Single values.
      /// </summary>
      [IncludeInStream] public System.UInt32 _SampleIndex;
      [IncludeInStream] public System.Single _SampleFreq;
      [IncludeInStream] public System.Single _Scale;
      /// <summary>
      /// The samples stay raw Int32 values; nothing in this class applies _Scale to them.
      /// </summary>
      [IncludeInStream] public System.Int32[] _DataCapture;
      public DataCapture()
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
         // The array is requested at 8192 elements, which is 32768 bytes at 4 bytes per Int32. The
         // Datacapture setter accepts any array, of any length or null, in its place.
         _DataCapture = ArrayHelper.InitArray<System.Int32>((int)(8192));
      }
        
      protected void CheckMarks()
      {
      }


      // Blocks properties
      
      public System.UInt32 Currtime {
         get { return _CurrTime; }
         set { _CurrTime = value; }
      }
      
      public System.UInt16 State {
         get { return _State; }
         set { _State = value; }
      }
      
      public System.UInt16 Snapseqno {
         get { return _SnapSeqNo; }
         set { _SnapSeqNo = value; }
      }
      
      public System.UInt16 Samplecycle {
         get { return _SampleCycle; }
         set { _SampleCycle = value; }
      }
      
      public System.UInt16 Blkcounter {
         get { return _BlkCounter; }
         set { _BlkCounter = value; }
      }
      
      public System.UInt32 Sampleindex {
         get { return _SampleIndex; }
         set { _SampleIndex = value; }
      }
      
      public System.Single Samplefreq {
         get { return _SampleFreq; }
         set { _SampleFreq = value; }
      }
      
      public System.Single Scale {
         get { return _Scale; }
         set { _Scale = value; }
      }
      
      public System.Int32[] Datacapture {
         get { return _DataCapture; }
         set { _DataCapture = value; }
      }
      

   }
}
