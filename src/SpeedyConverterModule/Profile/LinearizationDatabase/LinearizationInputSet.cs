namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
	using System.ComponentModel.Composition;
	using System.Diagnostics.CodeAnalysis;
	using SpeedyBaseInterface.BaseData;
	using SpeedyBaseInterface.Linearization;

	/// <summary>
	/// This class is responsible for storing a set of linearization input entries.
	/// </summary>
	public partial class LinearizationInputSet : FilteredList<LinearizationInputEntry>, ILinearizationInputSet
	{
	}
}
