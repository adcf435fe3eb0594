namespace SpeedyBaseInterface.ConfigurationDatabase
{
	/// <summary>
	/// Priorities under which IConfigurationDatabaseManager files the changes a view model checks:
	/// the messages to the user (measurement) and the data conflicts of a selection (input).
	/// </summary>
	public static class TaskId
	{
		public const int SET_INPUTFREQ_TASK = 1;

		public const int MEASURE_TASK = 2;
	}
}
