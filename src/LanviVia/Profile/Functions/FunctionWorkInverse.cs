/*
 * Builds a binary function that outputs the logical inverse of a scalar source, using one
 * single-input logic block with its inversion mask set. WriteToContainer allocates the block,
 * stamps it with a tag derived from the function number, wires the source into its only input and
 * returns an address taken from the block. ReadFromContainer finds the block again by that same
 * tag, checks its wiring with CheckInverterLogic and returns the same address. Write and read must
 * therefore be given the same number and source for the lookup and the checks to succeed.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace LanviVia.Profile.Functions {
    public class FunctionWorkInverse : AbstractTempProcBinaryFunction {
        public FunctionWorkInverse() : base("Inverse", "LanviVia", "lblWorkInverse", "lblWorkInverse", (int)TempProcFunctionIds.WORK_INVERSE) { }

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
        /// Only number and scalarSource affect the result; the limits, hysteresis, alarm delay,
        /// output pin and limit suppression are ignored because an inverter has no thresholds.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, 
            double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result) {
            ushort tag = GetTag(number);
            // The tag is set inside the allocation initializer so that ReadFromContainer can later
            // pick out this exact block by matching the tag.
            LogicBlock _logicBlock = ProfileHelper.AllocBlocks<LogicBlock>(configContainer, BlockAddress.COMPONENT_LOGIC, 1, lb => {
                lb.Tag = tag;
            })[0];

            // Passing true sets the inversion mask to 1, which is what distinguishes this block
            // from a plain pass-through.
            SetInverterLogic(_logicBlock, scalarSource.Source, true);

            result = ((AbstractBlock)_logicBlock).Address.GetValueAddr(1);
        }

        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, 
            bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result) {
            ushort tag = GetTag(number);
            var _logicBlock = ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer, BlockAddress.COMPONENT_LOGIC, lb =>
                lb.Tag == tag
            )[0];

            CheckInverterLogic(_logicBlock, scalarSource.Source, true);

            // These out values are zeroed because the function stores no limits, so nothing is
            // read back for them.
            limitA = 0;
            limitB = 0;
            hysteresis = 0;
            alarmDelay = 0;
            result = ((AbstractBlock)_logicBlock).Address.GetValueAddr(1);
        }

        /// <summary>
        /// Intentionally empty: this function writes no status metadata.
        /// </summary>
        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource,
            byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring) {
        }

        /// <summary>
        /// With the default invert of false the mask becomes 0; the input count is fixed at 1 to
        /// match what CheckInverterLogic expects.
        /// </summary>
        protected void SetInverterLogic(LogicBlock logicBlock, BlockAddress dataSource, bool invert = false) {
            logicBlock._NofUsedInputs = 1;
            logicBlock._Input[0] = dataSource;

            logicBlock._InversionMask = invert ? 1U : 0U;
        }

        /// <summary>
        /// Checks the input count, then the source, then the mask, and throws on the first
        /// mismatch, naming the offending field in the exception.
        /// </summary>
        public void CheckInverterLogic(LogicBlock logicBlock, BlockAddress dataSource, bool invert) {
            // When checkInactive returns true, all validation is skipped and a misconfigured block
            // passes silently.
            if (ProfileHelper.checkInactive()) return;

            if (logicBlock.Nofusedinputs != 1) {
                throw new ProfileConstandException("LogicBlock.Nofusedinputs");
            }
            if (logicBlock.Input[0] != dataSource) {
                throw new ProfileConstandException("LogicBlock.Datasource");
            }
            if (logicBlock.Inversionmask != (invert ? 1U : 0U)) {
                throw new ProfileConstandException("LogicBlock.Inversionmask");
            }
        }
    }
}
