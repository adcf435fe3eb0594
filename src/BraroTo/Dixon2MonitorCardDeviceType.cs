/*
 * Defines the A6500-UM-D2 monitor card as a Dixon device type with fixed type numbers, a constant
 * UI order and the UM base type.
 */
using CommonDeviceInterface.Device;
using DixonBaseInterface;


namespace BraroTo
	{
	/// <summary>
	/// The monitor card config class
	/// </summary>
	public class Dixon2MonitorCardDeviceType : DixonDeviceType
		{
		public Dixon2MonitorCardDeviceType() :
			base( "A6500-UM-D2", "lblATG_UM_VELNERIA2", "lblUniversalMeasurementCard_A6500_UM_D" )
			{
			// Same TypeNo and SubTypeNo as the HW8 variant.
			TypeNo = DixonDeviceTypes.MonitorCard;
			SubTypeNo = 0;
			}


		public override decimal UIOrder
			{
			get { return 1200003; }
			}

		public override CommonDeviceInterface.Device.BaseDeviceTypeEnum BaseType
			{
			get { return BaseDeviceTypeEnum.DEVICETYPE_UM; }
			}
		}
	}
