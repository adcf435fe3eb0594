/*
 * A ribbon button in the review group that starts a calibration verification report wizard for the
 * focused calibratable device. The command exists only when an exported report works over
 * CaliVeriReportSource. Focus changes then switch the button's visibility and re-query
 * CanCreateCaliReport, which also loads Header from the device. CreateCaliReport relies on that
 * Header to find a tolerance set that matches the converter, sensor, ranges, cable lengths,
 * detune, material and calibration type. It copies the set's tolerances into Header and ToolInfo,
 * then opens the wizard.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.Ribbon;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.UiMessages;
using Prism.Commands;
using Prism.Events;
using SpeedyBaseInterface.Tolerances;
using SpeedyConverterModule.CaliVeriWizard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace SpeedyConverterModule.Ribbon
{
	[RibbonExport(typeof(RibbonItem), "ReviewRibbonGroup", 100)]
	public class ReportCaliVeriRibbonBtn : AbstractCalibratableDeviceRibbonBtn
	{
		private readonly DelegateCommand _cmd;
		/// <summary>
		/// Lazy defers the service-locator lookup until the first report is actually created.
		/// </summary>
		private readonly Lazy<IWizardProvider> _wizard = new Lazy<IWizardProvider>(() => ServiceLocator.Current.GetInstance<IWizardProvider>());
		private readonly CommonUIInterfaces.I18n.I18NResourceDictionary _i18nStrings;
		private readonly CommonUIInterface.GlobalResources.GlobalResourceDictionary grd = new CommonUIInterface.GlobalResources.GlobalResourceDictionary();

		[System.ComponentModel.Composition.ImportingConstructor]
		public ReportCaliVeriRibbonBtn([System.ComponentModel.Composition.Import] IEnumerable<CommonAdministrativeInterface.Reporting.IReport> allReports)
			: base(AppInfo.ModuleId, "lblHeaderCalibrationVerficationReport")
		{
			LargeImage = grd["ico_report_modbus"] as ImageSource;
			_i18nStrings = new CommonUIInterfaces.I18n.I18NResourceDictionary { ModuleId = AppInfo.ModuleId };

			// Without such a report, _cmd stays null and Command is never set. The ?. calls in the
			// change handlers then do nothing.
			if (allReports.Any(r => r is AbstractReport<CaliVeriReportSource>))
			{
				_cmd = new DelegateCommand(CreateCaliReport, CanCreateCaliReport);
				Command = _cmd;
				System.ComponentModel.PropertyChangedEventManager.AddHandler(ServiceLocator.Current.GetInstance<IObjectFocusManager>(), OnFocusDeviceChanged, "FocusedObject");
				// Called once directly so that visibility and command state match the focus at
				// construction time.
				OnFocusDeviceChanged(null, null);
			}
		}

		public CaliVeriHeaderInformation Header
		{
			get;
			set;
		}

		public CaliVeriTools ToolInfo
		{
			get;
			set;
		}

		private void CreateCaliReport()
		{
			ICalibratableDevice device = CalibratableDevice;
			if (device == null)
			{
				return;
			}

			// A new ToolInfo is made on each run, so tolerances and voltages from an earlier
			// wizard do not carry over.
			ToolInfo = new CaliVeriTools();

			// Header is filled by CanCreateCaliReport. A null here means the device returned no
			// header when the command state was last queried.
			if (Header == null)
			{
				ServiceLocator.Current.GetInstance<IMsgProvider>().ShowModalMsg(_i18nStrings["lblError"] as string,
				   _i18nStrings["msgCouldNotReceiveConverterData"] as string, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
				return;
			}

			// Float fields are compared with CompareAlmostEqual instead of ==, and the first
			// matching set wins. No match gives null, which SetToleranceValues reports to the
			// user.
			var toleranceSet = ServiceLocator.Current.GetInstance<IToleranceSets>().FirstOrDefault(x => x.Converter == Header.ConverterType &&
			x.SensorType == Header.SensorName && x.MRange.CompareAlmostEqual((float)Header.MeasuringRange) && x.CableLength.CompareAlmostEqual((float)Header.CableLength) &&
			x.CableExtLength.CompareAlmostEqual((float)Header.CableExtLength) && ((float)x.Detune).CompareAlmostEqual((float)Header.Detune) && x.IsForMaterial42CrMo4 == IsUsedMaterial42CrMo4() && x.CalibrationType == (int)GetUsedCalibrationType());
			if (!SetToleranceValues(toleranceSet))
			{
				return;
			}

			// The callback returns true unless the header is neither exported nor printed and some
			// editable measured voltage has a value. In that case it returns whether the user
			// answered Yes to the unsaved-changes question.
			_wizard.Value.ShowWizard<bool>(
			 new StartCaliVeriStep(device, ToolInfo, Header),
			 (_i18nStrings["lblHeaderCalibrationVerficationReport"] as string),
			 grd["ico_report_modbus"] as ImageSource,
			 () =>
			 {
				 if (ToolInfo.MeasuredVoltages != null)
				 {
					 if (ToolInfo.MeasuredVoltages.Any(x => x.Editable && x.MeasuredVoltage.HasValue) &&
						 !Header.CurrentVersionIsExported && !Header.CurrentVersionIsPrinted)
					 {
						 return ServiceLocator.Current.GetInstance<IMsgProvider>()
							 .ShowModalMsg(_i18nStrings["capUnsavedChanges"] as string, _i18nStrings["msgUnsavedCaliVeri"] as string,
							 ButtonSetEnum.YesNo, ErrorLevelEnum.Question) == ResultEnum.Yes;
					 }
				 }
				 return true;
			 });
		}

		private bool IsUsedMaterial42CrMo4()
		{
			// Only this one fixed material GUID counts; any other target material gives false.
			if (Header.TargetMaterialGuid.Equals(Guid.Parse("CBFC33CA-F74D-4305-89D8-CEC5A62DA519")))
			{
				return true;
			}
			return false;
		}

		private Profile.CalibrationTypes GetUsedCalibrationType()
		{
			// Maps the stored calibration procedure byte to a tolerance calibration type. Fine,
			// production and coarse calibration all map to Automatic. Any other byte gives
			// NotAvailable, so only a tolerance set with that type can match.
			switch (Header.CalState)
			{
				case (byte)SpeedyComControl.SpeedyCalibrationCommand.PROCEDURE_MANUAL_CALIBRATION:
				return Profile.CalibrationTypes.Manual;

				case (byte)SpeedyComControl.SpeedyCalibrationCommand.PROCEDURE_FINE_CALIBRATION:
				case (byte)SpeedyComControl.SpeedyCalibrationCommand.PROCEDURE_PRODUCTION_CALIBRATION:
				case (byte)SpeedyComControl.SpeedyCalibrationCommand.PROCEDURE_COARSE_CALIBRATION:
				return Profile.CalibrationTypes.Automatic;

				case (byte)SpeedyComControl.SpeedyCalibrationCommand.PROCEDURE_MULTIPOINT_CALIBRATION:
				return Profile.CalibrationTypes.Multipoint;

				default:
				return Profile.CalibrationTypes.NotAvailable;
			}
		}

		private bool SetToleranceValues(ToleranceSet toleranceSet)
		{
			if (toleranceSet == null)
			{
				ShowModalDialogNoToleranceInfo();
				return false;
			}

			Header.ExpectedInitialAirGap = toleranceSet.Gap;
			ToolInfo.PositiveLinearityTolerance = toleranceSet.PositiveLinTolerance;
			ToolInfo.NegativeLinearityTolerance = toleranceSet.NegativeLinTolerance;
			ToolInfo.PositiveCenterPointTolerance = toleranceSet.PositiveCenterPointTolerance;
			ToolInfo.NegativeCenterPointTolerance = toleranceSet.NegativeCenterPointTolerance;
			ToolInfo.IsfTolerance = toleranceSet.IsfTolerance;

			// The mode is 0 when differential linearity is not valid, 1 for a range of 100 and 2
			// for 62.5. Any other range aborts like a missing set, after the tolerances above have
			// already been copied.
			if (!toleranceSet.DiffLinValid)
			{
				Header.IsfValidationMode = 0;
			}
			else if (100f.CompareAlmostEqual(toleranceSet.DiffLinRange))
			{
				Header.IsfValidationMode = 1;
			}
			else if (62.5f.CompareAlmostEqual(toleranceSet.DiffLinRange))
			{
				Header.IsfValidationMode = 2;
			}
			else
			{
				ShowModalDialogNoToleranceInfo();
				return false;
			}

			return true;
		}

		private void ShowModalDialogNoToleranceInfo()
		{
			ServiceLocator.Current.GetInstance<IMsgProvider>().ShowModalMsg(_i18nStrings["lblError"] as string,
			   _i18nStrings["msgNoToleranceInformationForSensor"] as string, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
		}

		private bool CanCreateCaliReport()
		{
			// Only a device that is online in the OnlineValid or OnlineDateValid state can produce
			// a report.
			if (CalibratableDevice == null || (CalibratableDevice.OnlineState != OnlineStateEnum.OnlineValid &&
				CalibratableDevice.OnlineState != OnlineStateEnum.OnlineDateValid))
			{
				return false;
			}

			// The header is fetched again on every command-state query. CreateCaliReport uses the
			// value cached here.
			Header = CalibratableDevice.GetHeader();

			if (Header == null)
			{
				return false;
			}

			//don't allow report creation if the selected converter was never calibrated before
			return Header.CalState != ((byte)SpeedyComControl.SpeedyCalibrationCommand.PROCEDURE_NONE);
		}

		private void OnFocusDeviceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs evt)
		{
			if (CalibratableDevice == null)
			{
				// With no calibratable device in focus, the button is hidden and its command state
				// is not re-queried.
				Visibility = Visibility.Collapsed;
			}
			else
			{
				Visibility = Visibility.Visible;
				_cmd?.RaiseCanExecuteChanged();
				
			}
		}

		protected override void OnCalibratableDeviceChanged()
		{
			// Re-queries CanCreateCaliReport, which also refreshes Header for the new device.
			_cmd?.RaiseCanExecuteChanged();
		}

		protected override void OnCalStateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs evt)
		{
			// A changed calibration state can make an uncalibrated device reportable, or the
			// reverse, so the command state is queried again.
			_cmd?.RaiseCanExecuteChanged();
		}
	}
}
