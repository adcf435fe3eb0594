/*
 * Aligns waveforms to a master by comparing sync event times. Each waveform's sync times are
 * paired with the master's, and the mean difference is written to that waveform's TimeOffset. The
 * master's own offset is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace CalculationModule
{
    [Export(typeof(CommonCalculationInterface.IWaveformSynchronizer))]
    public class WaveformSynchronizer : CommonCalculationInterface.IWaveformSynchronizer
    {
        public void Synchronize(CommonCalculationInterface.IWaveformWithSync master, params CommonCalculationInterface.IWaveformWithSync[] waveforms)
        {
            double[] masterSyncTimes = new double[master.NumberOfSync];
            master.GetSycnTimes(masterSyncTimes, 0, 0, master.NumberOfSync);

            foreach (var waveform in waveforms)
            {
                double[] syncTimes = new double[waveform.NumberOfSync];
                // The offset is stored through IWaveform, so every element must also implement
                // that interface.
                waveform.GetSycnTimes(syncTimes, 0, 0, waveform.NumberOfSync);

                ((CommonCalculationInterface.IWaveform)waveform).TimeOffset = CalcOffset(masterSyncTimes, syncTimes);
            }
        }

        /// <summary>
        /// For each time in keyA, the nearest time in keyB is found, with the first one winning on
        /// ties. A keyB entry that is already paired keeps its earlier match unless the new pair is
        /// strictly closer, in which case the old pair is removed. Empty inputs give no pairs and
        /// an offset of 0.
        /// </summary>
        double CalcOffset(double[] keyA, double[] keyB)
        {
            List<Tuple<int, int, double>> buffList = new List<Tuple<int, int, double>>();
            for (int i = 0; i < keyA.Length; i++)
            {
                
                double dist = double.MaxValue;
                Tuple<int, int, double> pair=null;
                for (int j = 0; j < keyB.Length; j++)
                {
                    double d = Math.Abs(keyA[i]-keyB[j]);
                    if (d < dist)
                    {
                        dist = d;
                        pair = Tuple.Create(i, j, dist);
                    }
                }

                //Suche nach minimaler Distanz über alle Paare

                if (pair != null)
                {
                    if (buffList.Any(x => x.Item2 == pair.Item2))
                    {
                        
                        if (buffList.Any(x => x.Item2 == pair.Item2 && x.Item3 > pair.Item3))
                        {
                            //entferne alte Paare
                            buffList.RemoveAll(x => x.Item2 == pair.Item2 && x.Item3 > pair.Item3);
                            buffList.Add(pair);
                        }
                    }
                    else
                    {
                        buffList.Add(pair);
                    }
                }
            }

           
            if (buffList.Count > 0)
            {
                double sum = 0;
                foreach (var item in buffList)
                {
                    sum += keyA[item.Item1] - keyB[item.Item2];
                }

                // Returns the mean of keyB minus keyA. Master syncs at 1.0 and 2.0 against 1.3 and
                // 2.3 give 0.3, so master time t is read at t+0.3 on this waveform.
                return -(sum / buffList.Count);
            }
            else
                return 0;

        }
    }
}
