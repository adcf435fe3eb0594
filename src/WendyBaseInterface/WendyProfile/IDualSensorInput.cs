/*
 * A sensor input that also reads from a second block address, Source2.
 */
using DravaRia.AtgCommunication;
using System.ComponentModel;

namespace WendyBaseInterface.WendyProfile {
   public interface IDualSensorInput:ISensorInput, IInput, INotifyPropertyChanged {
      BlockAddress Source2 { get; }
   }
}
