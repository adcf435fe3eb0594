/*
 * Analog output view model that labels its widget with a fixed text key plus the output number,
 * derives its measure channel from that number, and starts at the selected source's display
 * minimum.
 */
using System;
using BsonParser;
using DixonProfileModule.Output;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile
{
	public class TempProcAnalogOutputViewModel : AnalogOutputViewModel
	{
		public TempProcAnalogOutputViewModel(int currentOutNumber, params IScalarMeasurement[] availableFeeder) :
			base(currentOutNumber, availableFeeder)
		{
		}

		protected override void SetCurrentOutWidgetHeader(IScalarMeasurement _selectedFeeder, String prefix, BsonDocument bson)
		{
			bson.SetElement(prefix + ".Name.TT", "lblAnalogOutput_0");
			bson.SetElement(prefix + ".Name.TTP0", CurrentOutNumber.ToString());
		}

		public override CommonDeviceInterface.Profile.ChannelEnum MeasureChannel
		{
			// The output number is cast directly, so output n becomes ChannelEnum value n.
			get { return (CommonDeviceInterface.Profile.ChannelEnum) CurrentOutNumber; }
		}

		protected override double GetStartValue()
		{
			return SelectedSource.DisplayRangeMin;
		}
	}
}
