/*
 * A sensor input's volt-to-SI factor, valid DC and AC ranges, voltage offset, unit ID, point ID,
 * selected sensor type and source block address. RangesAndCoChanged is raised without arguments,
 * and property changes go through INotifyPropertyChanged.
 */
using DravaRia.AtgCommunication;
using System;
namespace WendyBaseInterface.WendyProfile {
   public interface ISensorInput : IInput, System.ComponentModel.INotifyPropertyChanged {
      double Volt2SIFactor { get; }
      double ValidDCRangeMin { get; }
      double ValidDCRangeMax { get; }

      double ValidACRangeMin { get; }
      double ValidACRangeMax { get; }
      float VoltageOffset { get; }

      string UnitId { get; }

      string PointId { get; }
      Type SelectedSensorType { get; }

      BlockAddress Source { get; }

      event Action RangesAndCoChanged;
   }
}
