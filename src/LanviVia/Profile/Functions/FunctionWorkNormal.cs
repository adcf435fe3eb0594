/*
 * Implements the "normal" binary function as a pure pass-through. It writes nothing to the
 * container and hands back the scalar source's own address as its result. Because nothing is
 * stored, reading needs no lookup and simply returns that same source again.
 */
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace LanviVia.Profile.Functions {
    public class FunctionWorkNormal : AbstractTempProcBinaryFunction {
        public FunctionWorkNormal() : base("Normal", "LanviVia", "lblWorkNormal", "lblWorkNormal", (int)TempProcFunctionIds.WORK_NORMAL) { }

        public override bool Latch_Active {
            get {
                return false;
            }
        }

        public override bool Function_Not_Off {
            get {
                return true;
            }
        }

        /// <summary>
        /// Every parameter except scalarSource is ignored; no block is allocated.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
            double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result) {
            result = scalarSource.Source;
        }

        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource,
            bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result) {
            // The limits are zero because this function keeps no thresholds.
            limitA = 0;
            limitB = 0;
            hysteresis = 0;
            alarmDelay = 0;
            result = scalarSource.Source;
        }

        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource,
            byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring) {
        }
    }
}
