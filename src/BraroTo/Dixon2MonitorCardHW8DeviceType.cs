/*
 * Defines the HW8 variant of the A6500-UM-D2 monitor card, with the same type numbers, UM base
 * type and third base string as the plain card but different first two strings and UI order.
 */
using CommonDeviceInterface.Device;
using DixonBaseInterface;



namespace BraroTo
	{
	/// <summary>
	/// The monitor card HW8 config class
	/// </summary>
	public class Dixon2MonitorCardHW8DeviceType : DixonDeviceType
		{
		public Dixon2MonitorCardHW8DeviceType() :
			base( "A6500-UM-D2-HW8", "lblATG_UM_VELNERIA2_HW8", "lblUniversalMeasurementCard_A6500_UM_D" )
			{
			TypeNo = DixonDeviceTypes.MonitorCard;
			SubTypeNo = 0;
			}


		public override decimal UIOrder
			{
			// One above the plain card's 1200003.
			get { return 1200004; }
			}


		public override CommonDeviceInterface.Device.BaseDeviceTypeEnum BaseType
			{
			get { return BaseDeviceTypeEnum.DEVICETYPE_UM; }
			}
		}
	}
