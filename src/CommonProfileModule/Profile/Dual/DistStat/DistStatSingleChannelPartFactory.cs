/*
 * Exported through MEF as a factory for static distance channel parts. It creates the part,
 * accepts Zalmevan or Wendy monitor devices, and recognizes saved configs by name and version. It
 * keeps a localized, comma-separated list of supported evaluations, rebuilt whenever the UI
 * culture changes.
 */
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using System;
using System.ComponentModel.Composition;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System.Windows;
using System.Collections.Generic;
using WendyBaseInterface;

namespace CommonProfileModule.Profile.Dual.DistStat
{
	[Export(typeof(AbstractCommonSingleChannelPartFactory))]
	public class DistStatSingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
	{
		[ImportingConstructor]
		public DistStatSingleChannelPartFactory(IEventAggregator eventAggregator)
			: base("CommonProfileModule", "lblDistStat", "WendyDistanceStatic", "0.0")
		{
			// Subscribing on the UI thread keeps the resource lookup in SetSupportedEvaluations on
			// that thread after a culture change.
			eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
			SetSupportedEvaluations();
		}

		private void OnCurrentCultureChanged(string culture)
		{
			SetSupportedEvaluations();
		}

		public override WendyBaseInterface.WendyProfil.AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
		{
			return new DistStatSingleChannelPart(channelNo, _feederDi);
		}

		public override bool SupportsDevice(IWendyDevice device)
		{
			// A null device passes a null type to both checks; the Wendy check is only made when
			// the Zalmevan check fails.
			if (!new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType))
			{
				return new WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
			}
			return true;
		}

		public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
		{
			// A missing BasisInfo block at (10, 1) means the config never fits.
			BasisInfo block = configContainer.GetBlock<BasisInfo>((byte)10, (byte)1);
			// Version must be "0.0" and the name either the class name or the part name.
			if (block != null && block.GetValue<string>($"ProfilePart{channelNo.ToString()}Version") == "0.0" && (block.GetValue<string>($"ProfilePart{channelNo.ToString()}Name") == "DistStatSingleChannelPart" || block.GetValue<string>($"ProfilePart{channelNo.ToString()}Name") == "WendyDistanceStatic"))
			{
				return true;
			}
			return false;
		}

		public void SetSupportedEvaluations()
		{
			ResourceDictionary resourceDictionary = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().GetResourceDictionary("CommonProfileModule");
			List<string> list = new List<string>();
			list.Add(resourceDictionary["lblDistance"] as string);
			list.Add(resourceDictionary["lblRoddrop"] as string);
			list.Add(resourceDictionary["lblRodgap"] as string);
			string supportedEvaluations = "";
			foreach (string item in list)
			{
				// Each label is followed by ", ", e.g. "A, B, C, " before trimming.
				supportedEvaluations = supportedEvaluations + item + ", ";
			}
			// Drops the final ", ", leaving "A, B, C".
			supportedEvaluations = supportedEvaluations.Substring(0, supportedEvaluations.Length - 2);
			SupportedEvaluations = supportedEvaluations;
		}
	}
}
