/*
 * Describes the capture settings of one channel: a duty cycle, a resolution and a capture
 * frequency. Unlike the block classes, it derives from Prism's BindableBase and carries no
 * BlockType. DataCaptureReq embeds two instances of it.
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
   public class DataCaptureChanReq
      : BindableBase, ByteSerializable
   {
      // Block member declarations
      [IncludeInStream] public System.Int32 _DutyCycle;
      [IncludeInStream] public System.Int32 _Resolution;
      [IncludeInStream] public System.Single _CaptureFreq;
      public DataCaptureChanReq()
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
      
      public System.Int32 Dutycycle {
         get { return _DutyCycle; }
         // RaisePropertyChanged fires on every set, even when the value is unchanged. The string
         // must match the property name exactly, so renaming a property means updating this
         // literal too.
         set { _DutyCycle = value; RaisePropertyChanged("Dutycycle");}
      }
      
      public System.Int32 Resolution {
         get { return _Resolution; }
         set { _Resolution = value; RaisePropertyChanged("Resolution");}
      }
      
      public System.Single Capturefreq {
         get { return _CaptureFreq; }
         set { _CaptureFreq = value; RaisePropertyChanged("Capturefreq");}
      }
      

   }
}
