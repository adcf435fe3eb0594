/*
 * A list of BaseDac items, exported through MEF under the IBaseDacSet contract.
 */
namespace SpeedyConverterModule.Profile.ConfigurationSettings
{
	using SpeedyBaseInterface.BaseData;
	using SpeedyBaseInterface.Linearization;
	using System.ComponentModel.Composition;

	[Export(typeof(IBaseDacSet))]
	public partial class BaseDacSet : FilteredList<BaseDac>, IBaseDacSet
	{
		/// <summary>
		/// The parameterless constructor lets MEF composition create the exported instance.
		/// </summary>
		public BaseDacSet()
		{ }
	}
}
