using System;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using DixonBaseInterface.Interfaces;
using DixonBaseInterface.Profile;
using DixonProfileModule.EvaluationFW.Factories;
using DixonProfileModule.Profile.Custom;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using log4net;

namespace ElroNor.Profile
{
	public class Dixon6MonitorFunctionProperty : DixonMonitorFunctionProperty
	{
		public Dixon6MonitorFunctionProperty(FunctionId funcId, BlockAddress address, string moduleKey, string displayNameId, uint uiOrder, bool bAddSimulation = true)
			: base(funcId, address, moduleKey, displayNameId, uiOrder, bAddSimulation)
		{
		}

		#region creation

		/// <summary>
		/// Maps this function's FunctionId to a simulation channel and builds SimItem from it; an
		/// unmapped id is logged and SimItem is left unset.
		/// </summary>
		protected override void SetSimulationItem(string displayNameId)
		{
			SimChannelType schan;
			switch (FunctionId)
			{
				case FunctionId.MaxMin1NoFilter:
					schan = SimChannelType.MaxMinhwf;
					break;
				case FunctionId.MaxMin2NoFilter:
					schan = SimChannelType.MaxMin1swf;
					break;
				case FunctionId.MaxMinHwfLight:
					schan = SimChannelType.MaxMin2swf;
					break;
				// Both deceleration variants, with and without quality, share one simulation
				// channel.
				case FunctionId.DecelerationMinMax5:
				case FunctionId.DecelerationMinMax5_Qual:
					schan = SimChannelType.Decelhwf;
					break;
				case FunctionId.DecelMax5:
					schan = SimChannelType.DecelMax;
					break;
				case FunctionId.DecelMin5:
					schan = SimChannelType.DecelMin;
					break;
				case FunctionId.MinMax:
					schan = SimChannelType.NoTrend;
					break;
				case FunctionId.KTypeMeasure:
					schan = SimChannelType.Ktype;
					break;
				case FunctionId.A33_CalculationTime:
					schan = SimChannelType.CalculationTime;
					break;
				case FunctionId.A32_Integration2DigitHighSpeed:
					schan = SimChannelType.IntegrationCount;
					break;
				default:
					Log.Error(String.Format("No SimChannel defined for passed FunctionId {0}!", FunctionId));
					return;
			}
			// The channel enum value is narrowed to a byte for the constructor, so it has to fit
			// in 0..255.
			SimItem = new SimulationModeItem((Byte)schan);
			SimItem.Channel = schan;
			SimItem.Evaluation = displayNameId;
		}

		#endregion creation

		#region Private fields

		/// <summary>
		/// Declared at the bottom but static, so it is ready before any instance calls
		/// SetSimulationItem.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#endregion
	}
}
