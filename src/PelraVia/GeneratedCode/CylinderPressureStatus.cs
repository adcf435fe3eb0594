/*
 * Holds one cylinder pressure status record as flat public fields: two Int32 values for time and
 * result validity, then 22 Single values covering two chambers, rod load, rod reversal and two
 * voltages. Each field is marked IncludeInStream and mirrored by a pass-through property whose
 * name differs only in casing. The constructor runs initVars first, then looks up an optional
 * InitCustomCode hook by reflection and calls it. Nothing is computed here; values arrive only
 * through the fields or properties.
 */
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;
using ArrayHelper = CommonDAVFramework.Helper.ArrayHelper;
using ByteSerializer;

namespace PelraVia.GeneratedCode
{
   /// <summary>
   /// Tagged with BlockType 0x580, a value distinct from every other block tag in this set, so each
   /// class keeps its own.
   /// </summary>
   [I18NAttribute("PelraVia")]
   [BlockType(0x580)]
   public class CylinderPressureStatus
      : AbstractBlock, ByteSerializable
   {
      // Block member declarations
      [IncludeInStream] public System.Int32 _CurrTime;
      /// <summary>
      /// _IsResultValid is a plain Int32, not a bool, and this class never reads it, so every value
      /// below is returned whether or not it is set.
      /// </summary>
      [IncludeInStream] public System.Int32 _IsResultValid;
      /// <summary>
      /// From here on every field is a 4-byte Single, so with the two Int32 fields the marked data
      /// is 24 fields of 4 bytes, 96 bytes in all.
      /// </summary>
      [IncludeInStream] public System.Single _TachoFrequency;
      [IncludeInStream] public System.Single _MaxPressureChamber1;
      /// <summary>
      /// Each Pos field pairs with the value field above it, but the two are stored independently
      /// exactly as given.
      /// </summary>
      [IncludeInStream] public System.Single _MaxPressurePosChamber1;
      [IncludeInStream] public System.Single _MinPressureChamber1;
      [IncludeInStream] public System.Single _MinPressurePosChamber1;
      [IncludeInStream] public System.Single _DischargePressureChamber1;
      [IncludeInStream] public System.Single _SuctionPressureChamber1;
      [IncludeInStream] public System.Single _CompressionRatioChamber1;
      /// <summary>
      /// The chamber 2 group repeats the chamber 1 group field for field, seven values in the same
      /// order.
      /// </summary>
      [IncludeInStream] public System.Single _MaxPressureChamber2;
      [IncludeInStream] public System.Single _MaxPressurePosChamber2;
      [IncludeInStream] public System.Single _MinPressureChamber2;
      [IncludeInStream] public System.Single _MinPressurePosChamber2;
      [IncludeInStream] public System.Single _DischargePressureChamber2;
      [IncludeInStream] public System.Single _SuctionPressureChamber2;
      [IncludeInStream] public System.Single _CompressionRatioChamber2;
      [IncludeInStream] public System.Single _MaxRodLoad;
      [IncludeInStream] public System.Single _MaxRodLoadPos;
      [IncludeInStream] public System.Single _MinRodLoad;
      [IncludeInStream] public System.Single _MinRodLoadPos;
      [IncludeInStream] public System.Single _DegreesOfRodReversal;
      [IncludeInStream] public System.Single _Voltage1;
      [IncludeInStream] public System.Single _Voltage2;
      /// <summary>
      /// initVars must run before the hook so that InitCustomCode sees the fields already set up.
      /// GetMethod with an empty type array matches only a public parameterless InitCustomCode,
      /// looked up on the runtime type, so a subclass can supply one. If none exists, the lookup
      /// returns null and every field keeps its default of zero.
      /// </summary>
      public CylinderPressureStatus()
         : base()
      {
            initVars();
         // Run additional init functions
         var initCustomCode = this.GetType().GetMethod("InitCustomCode", new System.Type[0]);
         if (initCustomCode != null)
         {
            // The null argument list fits the parameterless match; an exception thrown inside the
            // hook leaves the constructor wrapped in a TargetInvocationException.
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
      
      public System.Int32 Currtime {
         // These properties only copy values to and from the fields, with no validation and no
         // change notification, so setting one does not alert a bound view.
         get { return _CurrTime; }
         set { _CurrTime = value; }
      }
      
      public System.Int32 Isresultvalid {
         get { return _IsResultValid; }
         set { _IsResultValid = value; }
      }
      
      public System.Single Tachofrequency {
         get { return _TachoFrequency; }
         set { _TachoFrequency = value; }
      }
      
      public System.Single Maxpressurechamber1 {
         get { return _MaxPressureChamber1; }
         set { _MaxPressureChamber1 = value; }
      }
      
      public System.Single Maxpressureposchamber1 {
         get { return _MaxPressurePosChamber1; }
         set { _MaxPressurePosChamber1 = value; }
      }
      
      public System.Single Minpressurechamber1 {
         get { return _MinPressureChamber1; }
         set { _MinPressureChamber1 = value; }
      }
      
      public System.Single Minpressureposchamber1 {
         get { return _MinPressurePosChamber1; }
         set { _MinPressurePosChamber1 = value; }
      }
      
      public System.Single Dischargepressurechamber1 {
         get { return _DischargePressureChamber1; }
         set { _DischargePressureChamber1 = value; }
      }
      
      public System.Single Suctionpressurechamber1 {
         get { return _SuctionPressureChamber1; }
         set { _SuctionPressureChamber1 = value; }
      }
      
      /// <summary>
      /// The compression ratio is stored as received; it is not derived from the discharge and
      /// suction pressures above.
      /// </summary>
      public System.Single Compressionratiochamber1 {
         get { return _CompressionRatioChamber1; }
         set { _CompressionRatioChamber1 = value; }
      }
      
      public System.Single Maxpressurechamber2 {
         get { return _MaxPressureChamber2; }
         set { _MaxPressureChamber2 = value; }
      }
      
      public System.Single Maxpressureposchamber2 {
         get { return _MaxPressurePosChamber2; }
         set { _MaxPressurePosChamber2 = value; }
      }
      
      public System.Single Minpressurechamber2 {
         get { return _MinPressureChamber2; }
         set { _MinPressureChamber2 = value; }
      }
      
      public System.Single Minpressureposchamber2 {
         get { return _MinPressurePosChamber2; }
         set { _MinPressurePosChamber2 = value; }
      }
      
      public System.Single Dischargepressurechamber2 {
         get { return _DischargePressureChamber2; }
         set { _DischargePressureChamber2 = value; }
      }
      
      public System.Single Suctionpressurechamber2 {
         get { return _SuctionPressureChamber2; }
         set { _SuctionPressureChamber2 = value; }
      }
      
      public System.Single Compressionratiochamber2 {
         get { return _CompressionRatioChamber2; }
         set { _CompressionRatioChamber2 = value; }
      }
      
      public System.Single Maxrodload {
         get { return _MaxRodLoad; }
         set { _MaxRodLoad = value; }
      }
      
      public System.Single Maxrodloadpos {
         get { return _MaxRodLoadPos; }
         set { _MaxRodLoadPos = value; }
      }
      
      public System.Single Minrodload {
         get { return _MinRodLoad; }
         set { _MinRodLoad = value; }
      }
      
      public System.Single Minrodloadpos {
         get { return _MinRodLoadPos; }
         set { _MinRodLoadPos = value; }
      }
      
      public System.Single Degreesofrodreversal {
         get { return _DegreesOfRodReversal; }
         set { _DegreesOfRodReversal = value; }
      }
      
      public System.Single Voltage1 {
         get { return _Voltage1; }
         set { _Voltage1 = value; }
      }
      
      public System.Single Voltage2 {
         get { return _Voltage2; }
         set { _Voltage2 = value; }
      }
      

   }
}
