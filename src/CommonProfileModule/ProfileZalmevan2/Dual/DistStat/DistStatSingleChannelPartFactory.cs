/*
 * Exported through MEF as the factory for static distance channel parts. It decides which devices
 * and stored configurations this part fits, creates the part for a channel, and holds a localized,
 * comma-separated summary of the part's evaluations. The summary is built in the constructor and
 * rebuilt on the UI thread each time the culture-changed event fires, so it follows the current
 * language.
 */
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;

namespace CommonProfileModule.ProfileZalmevan2.Dual.DistStat
{
	[Export(typeof(AbstractCommonSingleChannelPartFactory))]
	public class DistStatSingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
	{
		/// <summary>
		/// The same name/version pair ("Zalmevan2DistanceStatic", "0.0") is checked in FitsToConfig
		/// and written by the part. All three must stay in step.
		/// </summary>
		[ImportingConstructor]
		public DistStatSingleChannelPartFactory(IEventAggregator eventAggregator)
			: base("CommonProfileModule", "lblDistStat", "Zalmevan2DistanceStatic", "0.0")
		{
			eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
			SetSupportedEvaluations();
		}

		private void OnCurrentCultureChanged(string culture)
		{
			SetSupportedEvaluations();
		}

		public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI)
		{
			// The feeder digital input is passed through to the part, which hands it to its
			// digital output.
			return new DistStatSingleChannelPart(channelNo, _feederDI);
		}

		/// <summary>
		/// Only the two Zalmevan2 monitor device types are accepted. A null device passes null to
		/// both checks.
		/// </summary>
		public override bool SupportsDevice(IWendyDevice device)
		{
			if (!new Zalmevan2MonitorDeviceType().DeviceTypeEqual(device?.DeviceType))
			{
				return new Zalmevan2HW8MonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
			}
			return true;
		}

		public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
		{
			// Reads block (10, 1) and needs both stamps for this channel. For example, channel 2
			// checks that ProfilePart2Version is "0.0" and ProfilePart2Name is
			// "Zalmevan2DistanceStatic". A missing block gives false. Unlike the part's
			// ReadFromContainer, this check does not accept the older class-name form.
			BasisInfo block = configContainer.GetBlock<BasisInfo>((byte)10, (byte)1);
			if (block != null && block.GetValue<string>("ProfilePart" + channelNo + "Version") == "0.0" && block.GetValue<string>("ProfilePart" + channelNo + "Name") == "Zalmevan2DistanceStatic")
			{
				return true;
			}
			return false;
		}

		public void SetSupportedEvaluations()
		{
			System.Windows.ResourceDictionary resourceDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
			list.Add(resourceDictionary["lblDistance"] as string);
			list.Add(resourceDictionary["lblRoddrop"] as string);
			list.Add(resourceDictionary["lblRodgap"] as string);
			list.Add(resourceDictionary["lblRoddropTriggerMode"] as string);
			// Each entry gets ", " appended, then the last two characters are cut off. For
			// example, "A, B, C, D, " becomes "A, B, C, D". A resource key that isn't a string
			// yields null, which adds an empty entry.
			string supportedEvaluations = "";
			foreach (string item in list)
			{
				supportedEvaluations = supportedEvaluations + item + ", ";
			}
			supportedEvaluations = supportedEvaluations.Substring(0, supportedEvaluations.Length - 2);
			base.SupportedEvaluations = supportedEvaluations;
		}
	}
}
