namespace SpeedyConverterModule.Profile.CalibrationMethods
{
        /// <summary>
        /// Read-only mode. It never reads or writes the config and never reports changes.
        /// </summary>
        public class EasyCalibrationMethod : AbstractCalibrationMethod
        {
                public override bool HasChanges
                {
                        get { return false; }
                        protected set
                        {
                                //nothing todo here
                        }
                }

                /// <summary>
                /// The texts to be shown on the dialog buttons/labels
                /// </summary>
                public override string CalibrationDisplayNameId
                {
                        get { return "lblEasyCalibration"; }
                }

                /// <summary>
                /// What calibration mode is selected
                /// </summary>
                public override int SelectedCalibration
                {
                        get { return (int)CalibrationModeEnum.EasyCalibrationMode; }
                }

                public override bool Editable => false;

                public override void ReadFromContainer(AbstractSpeedyConfig config)
                {
                        //nothing to do here
                }

                public override void WriteToContainer(AbstractSpeedyConfig config)
                {
                        //nothing to do here
                }

                public EasyCalibrationMethod()
                {
                }
        }


        /// <summary>
        /// Used when no calibration is available. It is read-only and leaves the config untouched,
        /// the same as the easy mode.
        /// </summary>
        public class NotAvailableCalibrationMethod : AbstractCalibrationMethod
        {
                public override bool HasChanges
                {
                        get { return false; }
                        protected set
                        {
                                //nothing todo here
                        }
                }

                /// <summary>
                /// The texts to be shown on the dialog buttons/labels
                /// </summary>
                public override string CalibrationDisplayNameId
                {
                        get { return "lblCalibrationNotAvailable"; }
                }

                /// <summary>
                /// What calibration mode is selected
                /// </summary>
                public override int SelectedCalibration
                {
                        get { return (int)CalibrationModeEnum.NotAvailableCalibrationMode; }
                }

                public override bool Editable => false;

                public override void ReadFromContainer(AbstractSpeedyConfig config)
                {
                        //nothing to do here
                }

                public override void WriteToContainer(AbstractSpeedyConfig config)
                {
                        //nothing to do here
                }
        }
}
