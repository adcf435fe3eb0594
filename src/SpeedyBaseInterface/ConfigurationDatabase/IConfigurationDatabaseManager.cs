/*
 * Contract for collecting configuration changes, reading them by priority, clearing them, plus an
 * event for new changes; the message overload defaults priority to 1, unlike
 * ConfigurationChangeSet's 2.
 */
using SpeedyBaseInterface.Linearization;
using System;
using System.Collections.Generic;

namespace SpeedyBaseInterface.ConfigurationDatabase
{
	public interface IConfigurationDatabaseManager
	{
		void AddConfigurationChange(ISpeedyCfgDataKey key, string property, int prio = 1);

		void AddConfigurationChange(ISpeedyCfgDataKey key, string property, string message, int prio = 1);

		IEnumerable<ConfigurationChangeSet> GetConfigChanges(int prio = 1);

		void ClearChanges();

		event EventHandler<ConfigurationChangeSet> OnNewConfigurationEvent;
	}
}
