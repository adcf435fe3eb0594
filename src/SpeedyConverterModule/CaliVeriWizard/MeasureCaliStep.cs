/*
 * Takes the output voltage at nine air gaps around a center point, either typed in or measured
 * from the device. When the center gap in ToolInfo differs from the stored fallback, the
 * constructor rebuilds the voltage table and replaces MeasuredCenterPoint with a gap solved for
 * -10 V; going back restores the fallback. ValidateCell and VoltageTextChanged check typed values,
 * and Next is enabled only while every row lies between -25 V and 0 V. MeasureValue fills a row by
 * sampling on a timer until readings settle or 30 s pass. NextPage hands the same Header and
 * ToolInfo to FinishCaliVeriStep for evaluation.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterfaces.Device;
using DevExpress.Xpf.Grid;
using Prism.Commands;
using SpeedyConverterModule.Profile;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using log4net;
using System.Windows.Input;
using CommonUIInterface.Wizard;

namespace SpeedyConverterModule.CaliVeriWizard
{
    public class MeasureCaliStep : AbstractWizardPage
    {
        public static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Upper bound for WaitForStableVoltage in ms; on timeout a reading is still taken.
        /// </summary>
        const int ADJUSTMENT_MAX_WAITTIME = 30000; // 30 seconds
        private CaliVeriTools _toolInfo;

        public CaliVeriHeaderInformation Header { get; set; }

        public CaliVeriTools ToolInfo
        {
            get => _toolInfo;
            set
            {
                _toolInfo = value;
                RaisePropertyChanged("ToolInfo");
            }
        }

        public ICalibratableDevice CalibratableDevice { get; }
        /// <summary>
        /// Set once from the constructor; UseVoltmeterPointDetection is its negation.
        /// </summary>
        public bool UseMachineStudioPointDetection { get; }
        
        public bool UseVoltmeterPointDetection
        {
            get => !UseMachineStudioPointDetection;
        } 

        /// <summary>
        /// Reference time for the x values in Gradients; WaitForStableVoltage resets it before each
        /// sampling run.
        /// </summary>
        TimeSpan oldTs = new TimeSpan(DateTime.Now.Ticks);
        /// <summary>
        /// Samples of (elapsed ms, voltage), newest first; SaveVoltage writes them from the timer
        /// callback and each wait clears them at its start.
        /// </summary>
        GradientList Gradients { get; set; } = new GradientList();

        public MeasureCaliStep(ICalibratableDevice calibratableDevice,
                                CaliVeriHeaderInformation header,
                                CaliVeriTools toolInfo,
                                double voltageWithTolerance,
                                bool useMachineStudioPointDetection)
            	: base("SpeedyConverterModule", "lblCaliVeriMeasureTitle")
        {
            this.Header = header;
            this.ToolInfo = toolInfo;
            CalibratableDevice = calibratableDevice;

            this.UseMachineStudioPointDetection = useMachineStudioPointDetection;

            this.OnPageBack += MeasureCaliStep_OnPageBack;

            MeasureValueCmd = new DelegateCommand<object>(MeasureValue);
            TextChangedCmd = new DelegateCommand<object>(VoltageTextChanged);
            ValidateCellCmd = new DelegateCommand<object>(ValidateCell);

            // The table is rebuilt only when the entered center gap differs from the one stored
            // last time, so returning without a change keeps the voltages already entered or
            // measured.
            if (ToolInfo.MeasuredCenterPointFallback != ToolInfo.MeasuredCenterPoint)
            {
				//Build up voltage table
                ToolInfo.MeasuredCenterPointFallback = ToolInfo.MeasuredCenterPoint;
                ToolInfo.MeasuredVoltages = new ObservableCollection<VoltageValue>();
                // Odd count, so index 4 (9 / 2 in integer division) is the center row.
                const int measureValueCount = 9;

                //The below transformation can be used for finding the center voltage:
                double centerVoltage = ToolInfo.MeasuredCenterPoint;
                // A start voltage of -10 V needs no correction; any other value moves the center
                // to the gap where a straight line through two points reaches -10 V.
                if (voltageWithTolerance != -10)
                {
                    var calipointVoltage = ToolInfo.MeasuredCenterPoint;
                    var voltage2 = voltageWithTolerance;
                    // The second point lies 5 grid steps out when the start voltage is below -10
                    // V, otherwise 3.
                    int diffCenterToVoltage2 = (voltageWithTolerance < -10) ? 5 : 3;
                    // Second gap: ExpectedInitialAirGap plus that many steps of range / 8, e.g.
                    // 1.0 + 3 * 2 / 8 = 1.75.
                    double point2 = Header.ExpectedInitialAirGap + diffCenterToVoltage2 * Header.MeasuringRange / (measureValueCount - 1);
                    // Voltage at the second point: -8 V for 3 steps or -12 V for 5, equal to the
                    // nominal table value -2 - 2 * i at that index.
                    double yPoint2 = -2 * (diffCenterToVoltage2 + 1);
                    // Slope and intercept of the line through (center gap, start voltage) and
                    // (point2, yPoint2); e.g. 1.0 at -9.5 V and 1.75 at -8 V give a = 2 and b =
                    // -11.5, and solving a * x + b = -10 gives x = 0.75.
                    double a = ((voltage2 - yPoint2) / (calipointVoltage - point2));
                    double b = voltage2 - a * calipointVoltage;
                    //Adjust center so y = -10 for measurement
                    centerVoltage = (-10 - b) / a;
                }

                // Lowest gap, half a range below the center, so the nine gaps span the range:
                // center 1.0 and range 2 give 0, 0.25 ... 2.0.
                var minAirGap = (ToolInfo.MeasuredCenterPoint - Header.MeasuringRange / 2);
				
				double minVolt;
				double voltStep;
				// Nominal voltage per row is minVolt + i * voltStep; both scales put the center
				// row at -10 V (-2 - 4 * 2 and -2.13 - 4 * 1.9675) and end at -18 V or -17.87 V.
				if(Header.UseApiOutputSensitivity)
				{
					minVolt = -2.13;
					voltStep = -1.9675;
				} else {
					minVolt = -2;
					voltStep = -2;
				}
                for (int i = 0; i < measureValueCount; i++)
                {
                    // Rounded to 3 decimals; all rows but the center start without a voltage.
                    double airGap = Math.Round(minAirGap + (i * Header.MeasuringRange / (measureValueCount - 1)), 3);
                    double? uOutValue = null;
					bool isCalipoint = false;
                    //Set calibration point voltage
                    if (i == measureValueCount / 2)
                    {
						// The center row is flagged, starts with the supplied voltage and takes
						// the center gap itself.
						isCalipoint = true;
                        uOutValue = voltageWithTolerance; //set as starting point
                        airGap = Math.Round(ToolInfo.MeasuredCenterPoint, 3);
                    }
                    ToolInfo.MeasuredVoltages.Add(new VoltageValue(airGap, uOutValue, minVolt + (i * voltStep), isCalipoint));
                }
                // Stored after the table is built, so the rows use the entered center gap;
                // MeasureCaliStep_OnPageBack restores the entered value from the fallback.
                ToolInfo.MeasuredCenterPoint = centerVoltage;
            }
            HasNext = true;
            // Empty rows compare as false in CheckAllInputs, so a freshly built table keeps Next
            // disabled until every row has a value.
            NextIsActive = CheckAllInputs();
            BackIsActive = true;
            CancelIsActive = true;
        }

        private void ValidateCell(object obj)
        {
            GridCellValidationEventArgs eArgs = (GridCellValidationEventArgs)obj;
            // Only the MeasuredVoltage column is checked.
            if (eArgs.Cell.Property != "RowData.Row.MeasuredVoltage")
                return;

            if (eArgs.CellValue != null)
            {
                // Parsed with the current culture; a null cell passes here, and CheckAllInputs
                // still keeps Next disabled for it.
                var dblValue = double.Parse(eArgs.CellValue.ToString());
                // Accepted range is -25 V to 0 V inclusive, the same bounds CheckAllInputs and
                // VoltageTextChanged use.
                if (dblValue > 0 || dblValue < -25)
                {
                    eArgs.IsValid = false;
                    eArgs.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    eArgs.ErrorContent = string.Format(PropertyHelper.GetLocalizedString("lblRangeWarningProp", "SpeedyConverterModule"), -25, 0, "[V]");
                }
            }
        }

        private void VoltageTextChanged(object obj)
        {
            // Receives either key events or other routed events from the grid; the listed keys are
            // handled in this block, everything else falls through to the text check.
            System.Windows.Input.KeyEventArgs keyEvent = obj as KeyEventArgs;
            // Ignore Tab, moving the cursor and Pasting text with the shortcut! (Pass it to the function after the if-statement)
            if (keyEvent != null)
            {
                if (keyEvent.Key == System.Windows.Input.Key.Tab || keyEvent.Key == System.Windows.Input.Key.Down ||
                    keyEvent.Key == System.Windows.Input.Key.Up || keyEvent.Key == System.Windows.Input.Key.OemMinus ||
                    keyEvent.Key == System.Windows.Input.Key.Subtract)
                {
                    // Minus in a plain TextBox whose text has no sign yet prepends one, wherever
                    // the caret is; otherwise the key continues to the navigation code.
                    if (keyEvent.Key == System.Windows.Input.Key.OemMinus || keyEvent.Key == System.Windows.Input.Key.Subtract)
                        if (keyEvent.OriginalSource is System.Windows.Controls.TextBox && !(keyEvent.OriginalSource as System.Windows.Controls.TextBox).Text.StartsWith("-"))
                        {
                            (keyEvent.OriginalSource as System.Windows.Controls.TextBox).Text = "-" + (keyEvent.OriginalSource as System.Windows.Controls.TextBox).Text;
                            return;
                        }

                    // Row data comes from the editor's DataContext; events from other sources
                    // leave the key alone.
                    EditGridCellData cellData = null;
                    if (keyEvent.OriginalSource is DevExpress.Xpf.Editors.SpinEdit)
                    {
                        //If the movement has been done in the TextBox, see if the row is editable or not, if not skip the cell.
                        cellData = (keyEvent.OriginalSource as DevExpress.Xpf.Editors.SpinEdit).DataContext as EditGridCellData;
                    }
                    else if (keyEvent.OriginalSource is DevExpress.Xpf.Grid.LightweightCellEditor)
                    {
                        cellData = (keyEvent.OriginalSource as DevExpress.Xpf.Grid.LightweightCellEditor).DataContext as EditGridCellData;
                    }
                    else
                        return; //Don't do anything if we are not inside the dropdown list
                    var vv = cellData.Row as VoltageValue;
                    // Non-editable rows are skipped: Up or Shift+Tab moves to the previous cell,
                    // any other listed key to the next, then the editor opens there.
                    if (vv != null && !vv.Editable)
                    {
                        if (keyEvent.Key == System.Windows.Input.Key.Up ||
                            (keyEvent.Key == System.Windows.Input.Key.Tab && Keyboard.Modifiers == ModifierKeys.Shift))
                        {
                            cellData.View.MovePrevCell();
                        } else
                        {
                            cellData.View.MoveNextCell();
                        }
                        
                        cellData.View.ShowEditor(); 

                    }
                    // Listed keys never reach the parsing below.
                    return;
                }
            }

            // Text comes from a TextBox or a SpinEdit; in a culture named de, dots become commas
            // so the current-culture parse reads them as decimal separators.
            RoutedEventArgs eArgs = (RoutedEventArgs)obj;
            string text;
            if (eArgs.OriginalSource is System.Windows.Controls.TextBox)
            {
                text = ((System.Windows.Controls.TextBox)eArgs.OriginalSource).Text;
            }
            else if (eArgs.OriginalSource is DevExpress.Xpf.Editors.SpinEdit)
            {
                text = ((DevExpress.Xpf.Editors.SpinEdit)(eArgs.OriginalSource)).Text;
                if (System.Globalization.CultureInfo.CurrentCulture.Name == "de")
                    text = text.Replace(".", ",");
            }
            else
            {
                // Grid-level events re-check the stored rows without parsing any text.
                if (eArgs.OriginalSource is DevExpress.Xpf.Grid.TableView)
                {
                    NextIsActive = CheckAllInputs();
                    return;
                }
                return; //Don't do anything if we are not inside the dropdown list
            }

            // Empty or unparsable text disables Next.
            if (text == "")
            {
                NextIsActive = false;
                return;
            }
            if (!Double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out var voltageValue))
            {
                NextIsActive = false;
                return;
            }

            // Typed text is checked alongside the stored rows, so Next turns on only when both are
            // in range.
            NextIsActive = voltageValue >= -25 && voltageValue <= 0 &&
                                CheckAllInputs();
        }

        /// <summary>
        /// Nullable comparisons are false for null, so a row without a voltage counts as invalid.
        /// </summary>
        private bool CheckAllInputs()
        {
            return ToolInfo.MeasuredVoltages.All(y => y.MeasuredVoltage >= -25 && y.MeasuredVoltage <= 0);
        }


        private void MeasureValue(object obj)
        {
            // Runs on the caller's thread and blocks it until the voltage settles or the wait
            // times out, showing a wait cursor meanwhile; any open cell edit is committed before
            // the row's voltage is replaced.
            Mouse.OverrideCursor = Cursors.Wait;
            var rd = obj as RowData;
            rd.View.CommitEditing();
            (rd.Row as VoltageValue).MeasuredVoltage = WaitForStableVoltage();
            Mouse.OverrideCursor = null;
            NextIsActive = CheckAllInputs();
        }

        private double GetCurrentVoltage()
        {
            // Device reading rounded to 3 decimals, used both for sampling and for the final
            // value.
            return Math.Round(CalibratableDevice.MeasureValue(), 3);
        }

        /// <summary>
        /// Timer callback on a thread-pool thread; state carries the event that releases
        /// WaitForStableVoltage.
        /// </summary>
        private void SaveVoltage(object state)
        {
            var value = GetCurrentVoltage();            

            WaitForVoltageObject wfvo = (WaitForVoltageObject)state;
            var ts = new TimeSpan(DateTime.Now.Ticks);
            // x is milliseconds since the run started and y is the reading; the newest sample goes
            // to the front.
            Gradients.Insert(0, new GradientValues((float)(ts.TotalMilliseconds - oldTs.TotalMilliseconds), (float)value));
            // When GetLastDiffYBelowLimit(3, 0.01f) returns true the wait is released; sampling
            // continues until the timer is disposed.
            if (Gradients.GetLastDiffYBelowLimit(3, 0.01f))
            {
                // A callback can still run after the waiting method has disposed the event, and
                // Set then throws; the error is logged instead of escaping the timer thread.
                try
                {
                    wfvo.StopTimerResetEvent.Set();
                }                
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
        }
        
        private double WaitForStableVoltage()
        {
            // A fresh event, list and start time per run, so samples from an earlier measurement
            // do not count.
            var stopTimerResetEvent = new AutoResetEvent(false);
            Gradients.Clear();
            var state = new WaitForVoltageObject
            {
                StopTimerResetEvent = stopTimerResetEvent,
                AdjustmentType = AdjustmentType.UNDEFINED
            };
            oldTs = new TimeSpan(DateTime.Now.Ticks);
            // First sample after 500 ms, then every 750 ms; within 30000 ms that allows at most 40
            // samples (500 + 39 * 750 = 29750).
            var saveTimer = new Timer(SaveVoltage, state, 500, 750);
            try
            {
                // Either outcome is only logged, and both go on to take one more reading.
                if (stopTimerResetEvent.WaitOne(ADJUSTMENT_MAX_WAITTIME))
                {
                    if (Log.IsDebugEnabled) Log.Debug("OK: got a smoothened voltage value!");
                }
                else
                {
                    if (Log.IsDebugEnabled) Log.Debug("FAILED: wait for smoothened voltage value timed out!");
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Disposing the timer and the event ends sampling; an error here is logged so the
                // reading below is still taken.
                try
                {
                    saveTimer.Dispose();
                    stopTimerResetEvent.Dispose();
                }
                catch (Exception e)
                {
                    Log.Error(e, e);
                }
            }
            // The returned value is a new reading taken after the wait, not one of the samples.
            var currentVoltage = GetCurrentVoltage();            
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0}(currentVoltage: {1})", MethodBase.GetCurrentMethod().Name, currentVoltage);
            }
            return currentVoltage;
        }



        /// <summary>
        /// Undoes the constructor's center replacement, so the earlier page sees the gap as entered
        /// and an unchanged value keeps the table on return.
        /// </summary>
        private void MeasureCaliStep_OnPageBack(object sender, EventArgs e)
        {
            ToolInfo.MeasuredCenterPoint = ToolInfo.MeasuredCenterPointFallback;
        }

        public DelegateCommand<object> TextChangedCmd { get; set; }
        public DelegateCommand<object> ValidateCellCmd { get; set; }
        public DelegateCommand<object> MeasureValueCmd { get; set; }

        /// <summary>
        /// Each call builds a new FinishCaliVeriStep, whose constructor writes DSL values into
        /// these same VoltageValue rows.
        /// </summary>
        public override IWizardPage NextPage()
        {
            return new FinishCaliVeriStep(Header, ToolInfo);
        }

        protected override object CreateContent()
        {
            return new MeasureCaliView { DataContext = this };
        }
    }
}
