/*
 * Configures the outside-window variant by reusing the inside-window logic with limit A and limit
 * B swapped, so the monitor's lower limit comes from limitB and its upper limit from limitA.
 * Reading swaps them back through the out parameters, so the caller gets the values it wrote.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.Speed.Functions;
using System;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    public class FunctionWindowOutside : FunctionWindowInside
    {
        protected FunctionWindowOutside(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
            :base(name, moduleKey,  displayNameId,  descriptionId, funcId)
        {
        }
        public FunctionWindowOutside() 
            : base("Window", "DixonProfileModule", "lblWindowoutside", "lblWindowoutside", (ushort)14)
        {
        }

        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, Boolean limitSuppression, Double limitA, Double limitB, Double hysteresis, Single alarmDelay, out BlockAddress result)
        {
            // Because the arguments are swapped, Limit.C holds limitB and Limit2.C holds limitA.
            // For example, limitA 100 and limitB 200 store a lower limit of 200 and an upper limit
            // of 100.
            base.WriteToContainer(configContainer, outputPin, number, scalarMeasurement, scalarSource, limitSuppression, limitB, limitA, hysteresis, alarmDelay, out result);

            var metaData = ProfileHelper.GetStatusMetaData(configContainer);
            String prefix = $"Data.Alarm{outputPin}.";
            // This overwrites the inside-window function code the base just stored, so it must
            // come after the base call.
            metaData.SetElement(prefix + "Function.C", (UInt16)(this.Latch_Active ? eFunctions.Dixon_Window_Outside_Hys_Latch : eFunctions.Dixon_Window_Outside_Hys));
            ProfileHelper.SetStatusMetaData(configContainer, metaData);

            WriteStatusMetaData(configContainer, scalarMeasurement, scalarSource, number, outputPin, result);
        }

        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, Boolean limitSuppression, out Double limitA, out Double limitB, out Double hysteresis, out Single alarmDelay, out BlockAddress result)
        {
            // The base fills its limitA from the lower limit, which holds this class's limitB, so
            // the out arguments are swapped to undo the write.
            base.ReadFromContainer(configContainer, number, scalarMeasurement, scalarSource, limitSuppression, out limitB, out limitA, out hysteresis, out alarmDelay, out result);
        }
    }
}
