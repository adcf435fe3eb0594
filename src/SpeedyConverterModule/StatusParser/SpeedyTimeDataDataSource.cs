/*
 * Downsamples time-data notification telegrams into TimeData blocks. Byte pairs from successive
 * telegrams accumulate in dataCollect until 2000 bytes are collected, and then a block is emitted.
 */
using BsonParser;
using GenericUIModule.ViewModels;
using SpeedyConverterModule.Protocol.Telegrams;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpeedyConverterModule.StatusParser
{
    internal class SpeedyTimeDataDataSource : ITimeDataDataSource
    {
        private string pathToValue;

        /// <summary>
        /// The list persists across calls, so a block can span many telegrams.
        /// </summary>
        private List<Byte> dataCollect;

        public SpeedyTimeDataDataSource(string pathToValue)
        {
            this.pathToValue = pathToValue;
            this.dataCollect = new List<Byte>();
        }

        public DataStateEnum HandleStatusUpdata(out TimeData value, object newState)
        {
            value = null;

            if (newState is NotificationTimeDataTelegram telegram)
            {
                for (int i = 0; i < telegram.Data.Length; i += 2)
                {
                    // With the step of 2, only pairs starting at indexes 0, 20, 40 and so on are
                    // kept, which is one pair in ten. A 40-byte telegram contributes the bytes at
                    // 0, 1, 20 and 21.
                    if (i % 20 == 0)
                    {
                        dataCollect.Add(telegram.Data[i]);
                        dataCollect.Add(telegram.Data[i + 1]);
                    }
                    if (dataCollect.Count >= 2000)
                    {
                        // The count passed here is the number of kept pairs, so 2000 bytes gives
                        // 1000.
                        value = new TimeData(62500, 0, (uint)(dataCollect.Count / 2), 1, 4, dataCollect.ToArray());
                        dataCollect = new List<byte>();
                    }
                }

                // Calls that add bytes without completing a block report NoData with a null value.
                if (value != null)
                    return DataStateEnum.NewData;
            }

            return DataStateEnum.NoData;
        }
    }
}
