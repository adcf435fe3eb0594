/*
 * Builds a Dixon absolute shaft vibration configuration from a Zalmevan2 profile. It copies the
 * basic model, both inputs, the digital inputs, the measurement and the current outputs through
 * the shared helper. Then it moves both digital outputs into the shared DigitalOutputMapping,
 * using parts 1 and 2. It also carries each output's BypassAffectsCok flag onto the input with the
 * same number. At the end the profile is written into a fresh default config.
 */
using CommonDeviceInterface.Profile;
using CommonProfileModule.ProfileZalmevan2;
using CommonProfileModule.ProfileZalmevan2.AbsoluteShaftVibration;
using FenbeRio;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.AbsoluteShaftVibration
{
	[Export(typeof(ITransferDefinition))]
	public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<DixonMonitorDevice,
		Zalmevan2AbsoluteShaftVibrationProfile>
	{
		public AbsoluteShaftVibrationTransferDefinition()
			: base(35)
		{
		}

		protected override CommonDeviceInterfaces.Device.IDeviceConfig TransferImpl(
			DixonMonitorDevice targetDevice,
			Zalmevan2AbsoluteShaftVibrationProfile source)
		{
			var target = new AbsoluteShaftVibrationProfile()
			{
				EditorDeviceContext = targetDevice
			};

			// Can be null if the source digital input is not the Zalmevan2 type; it is passed on to
			// both transfers as it is.
			var zalmevan2DigitalIn = source.DigitalInPins as Zalmevan2DigitalInViewModel;
			Zalmevan2ToDixonTransferHelper.Transfer(source.BasicModel,
				zalmevan2DigitalIn, target.BasicModel);
			Zalmevan2ToDixonTransferHelper.Transfer(source.Input1, target.Input1);
			Zalmevan2ToDixonTransferHelper.Transfer(source.Input2, target.Input2);
			Zalmevan2ToDixonTransferHelper.Transfer(zalmevan2DigitalIn, target.DigitalInPins);
			Zalmevan2ToDixonTransferHelper.Transfer(source.Measurement, target.Measurement);
			Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut1, target.CurrentOut1);
			Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut2, target.CurrentOut2);

			// Hard casts throw on a non-Zalmevan2 output, before any digital output has been
			// transferred.
			var do1 = (Zalmevan2DigitalOutputViewModel)source.DigitalOut1;
			var do2 = (Zalmevan2DigitalOutputViewModel)source.DigitalOut2;
			// Part 1 and part 2 pick separate slots in the one DigitalOutputMapping shared by both
			// outputs.
			Zalmevan2ToDixonTransferHelper.Transfer(do1, target.DigitalOut1, target.DigitalOutputMapping, 1);
			Zalmevan2ToDixonTransferHelper.Transfer(do2, target.DigitalOut2, target.DigitalOutputMapping, 2);
			// The bypass flag of output 1 goes to input 1, and the flag of output 2 goes to input
			// 2, paired by the same part number.
			Zalmevan2ToDixonTransferHelper.TransferBypassAffectsCok(do1.BypassAffectsCok, target.Input1, 1);
			Zalmevan2ToDixonTransferHelper.TransferBypassAffectsCok(do2.BypassAffectsCok, target.Input2, 2);

			var config = target.CreateNewDefaultConfig();
			target.WriteToContainer(config);

			return config;
		}
	}
}
