namespace LanviVia.Profile.Functions
{
    using System;
    using System.Linq;
    using System.Reflection;

    using DravaRia.AtgCommunication;

    using PelraVia.GeneratedCode;

    using log4net;
    using WendyBaseInterface.WendyProfile;
    using WendyProfileModule;
    using WendyProfileModule.Interfaces;

    public class FunctionLessThan : AbstractTempProcNumericFunction
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public FunctionLessThan()
            : base("<= Limit", "LanviVia", "lblLessOrEqualLimit", "lblLessOrEqualLimit", 2)
        {
        }

        /// <summary>
        /// a.k.a. process alarm function 3
        /// </summary>
        protected FunctionLessThan(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
            : base(name, moduleKey, displayNameId, descriptionId, funcId)
        {
        }

        /// <summary>
        /// a.k.a.: I2
        /// </summary>
        public override bool LimitA_Active => true;
        /// <summary>
        /// a.k.a: I3
        /// </summary>
        public override bool LimitB_Active => false;
        /// <summary>
        /// a.k.a.: I4
        /// </summary>
        public override bool Hysteresis_Active => true;
        /// <summary>
        /// a.k.a.: I7
        /// In this case no latch.
        /// </summary>
        public override bool Latch_Active => false;
        /// <summary>
        /// a.k.a.: I6
        /// </summary>
        public override bool Function_Not_Off => true;

        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            if ((Log.IsDebugEnabled))
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name + "(limitA: " + limitA + ", limitB: " + limitB + ", hysteresis: " + hysteresis + ")");
            }

            var tag = this.GetTag(number);
            var latchFctAddr = GetFunctionAddress(number);

            var monitor = WendyProfileModule.ProfileHelper.AllocBlocks<Monitoring>(configContainer, BlockAddress.COMPONENT_MONITORING, 1, x => { x.Tag = tag; })[0];
            monitor._DataSource = scalarSource.Source;
            monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
            monitor.Enablelimitsuppr = limitSuppression;

            monitor.Threshold.Lowerlimitvalue = ConvertToFloat(limitA, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            monitor.Threshold.Lowerhysteresisvalue = ConvertToFloat(hysteresis, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);

            monitor.Threshold.Upperlimitvalue = Int32.MaxValue;
            monitor.Threshold.Upperhysteresisvalue = 0;

            monitor.Threshold._ProcessValueMax = Int32.MaxValue;

            monitor.Enablelatching = this.Latch_Active;
            monitor.Resetlatchfct = this.Latch_Active ? latchFctAddr : new BlockAddress(0, 0, 0);


            result = monitor.Address.GetValueAddr(1);

            if (limitSuppression)
            {
                WriteLimitSuppression(configContainer, scalarMeasurement, scalarSource, monitor);
            }

            if ((Log.IsDebugEnabled))
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            if ((Log.IsDebugEnabled))
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            var tag = this.GetTag(number);
            var latchFctAddr = GetFunctionAddress(number);


            var monitors = ProfileHelper.GetAllocBlocks<Monitoring>(configContainer, BlockAddress.COMPONENT_MONITORING, x => x.Tag == tag);
            if (!monitors.Any())
            {
                limitA = 0;
                limitB = 0;
                hysteresis = 0;
                alarmDelay = 0;
                result = new BlockAddress(0, 0, 0);
                return;
            }
            var monitor = monitors[0];

            if (monitors.Any() && !ProfileHelper.checkInactive())
            {
                // sanity checks of read from container configuration:
                if (monitor.Datasource != scalarSource.Source)
                {
                    throw new ProfileConstandException("monitor.DataSource");
                }
                if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
                {
                    throw new ProfileConstandException("monitor.Statussource");
                }
                if (monitor.Enablelimitsuppr != limitSuppression)
                {
                    throw new ProfileConstandException("monitor.Enablelimitsuppr");
                }
                if (monitor.Threshold.Upperlimitvalue != Int32.MaxValue)
                {
                    throw new ProfileConstandException("monitor.Threshold.Upperlimitvalue");
                }
                if (monitor.Threshold.Upperhysteresisvalue != 0)
                {
                    throw new ProfileConstandException("monitor.Threshold.Upperhysteresisvalue");
                }
                if (monitor.Threshold.Processvaluemax != Int32.MaxValue)
                {
                    throw new ProfileConstandException("monitor.Threshold.Processvaluemax");
                }

                if (monitor.Enablelatching != this.Latch_Active)
                {
                    throw new ProfileConstandException("monitor.Enablelatching");
                }
                if (monitor.Resetlatchfct != (this.Latch_Active ? latchFctAddr : new BlockAddress(0, 0, 0)))
                {
                    throw new ProfileConstandException("monitor.Resetlatchfct");
                }
            }

            // restore profile data:
            limitA = (monitor.Threshold.Lowerlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            limitB = 0;
            hysteresis = (monitor.Threshold.Lowerhysteresisvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            alarmDelay = 0; // don't care

            result = monitor.Address.GetValueAddr(1);


            if ((Log.IsDebugEnabled))
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name + "(limitA: " + limitA + ", limitB: " + limitB + ", hysteresis: " + hysteresis + ")");
            }
        }
    }
}
