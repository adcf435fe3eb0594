using CommonDeviceInterface.Device;
using VelneriaBaseInterface;



namespace BraroTo
	{
	/// <summary>
	/// The monitor card HW8 config class
	/// </summary>
	public class Velneria2MonitorCardHW8DeviceType : VelneriaDeviceType
		{
		/// <summary>
		/// Same type and subtype numbers as the plain D2 card; only the model name and label key
		/// differ.
		/// </summary>
		public Velneria2MonitorCardHW8DeviceType() :
			base( "A6500-UM-D2-HW8", "lblATG_UM_VELNERIA2_HW8", "lblUniversalMeasurementCard_A6500_UM_D" )
			{
			TypeNo = 114;
			SubTypeNo = 0;
			}


		public override decimal UIOrder
			{
			// One above the plain D2 card, so this variant is listed right after it.
			get { return (decimal) 1200004; }
			}


		public override CommonDeviceInterface.Device.BaseDeviceTypeEnum BaseType
			{
			get { return BaseDeviceTypeEnum.deviceTypeDiagnosticMonitorCard; }
			}
		}
	}
