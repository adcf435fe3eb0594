using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using CommonDeviceInterfaces.ComponentsDatabase;
using log4net;
using SpeedyBaseInterface.ConfigurationDatabase;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile.LinearizationDatabase;

namespace SpeedyConverterModule.Profile.ConfigurationDatabase
{
    /// <summary>
    /// Collects the configuration changes of one profile. A change of the key is checked against the
    /// configuration database: a key for which no DAC, linearization or calibration data can be
    /// found is filed with the error; a message is filed as it is. A newer change of a property
    /// replaces the older one.
    /// </summary>
    public class ConfigurationDatabaseManager : IConfigurationDatabaseManager
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ISpeedyCfgDatabase _speedyCfgDatabase;
        private readonly ResourceDictionary _strings;
        private readonly List<ConfigurationChangeSet> _changes = new List<ConfigurationChangeSet>();

        public event EventHandler<ConfigurationChangeSet> OnNewConfigurationEvent;

        public ConfigurationDatabaseManager(ISpeedyCfgDatabase speedyCfgDatabase, ResourceDictionary strings, IDatabase componentDatabase)
        {
            _speedyCfgDatabase = speedyCfgDatabase;
            _strings = strings;
        }

        public void AddConfigurationChange(ISpeedyCfgDataKey key, string property, int prio = 1)
        {
            var changeSet = new ConfigurationChangeSet(key.Clone(), property, prio);
            try
            {
                _speedyCfgDatabase.GetBaseDac(key);
                if (_speedyCfgDatabase.GetLinearizationData(key) == null)
                {
                    throw new LinearizationException(string.Format(_strings["msgErrorMissingDataForInterpolating_X"] as string ?? "{0}", _strings["lblLinearization"]));
                }
                _speedyCfgDatabase.GetEasyCalibrationData(key);
            }
            catch (Exception e)
            {
                Log.Warn(e.Message);
                changeSet.Exception = e;
            }
            Add(changeSet, changeSet.Exception != null);
        }

        public void AddConfigurationChange(ISpeedyCfgDataKey key, string property, string message, int prio = 1)
        {
            Add(new ConfigurationChangeSet(key.Clone(), property, message, prio), true);
        }

        private void Add(ConfigurationChangeSet changeSet, bool keep)
        {
            lock (_changes)
            {
                _changes.RemoveAll(c => c.Property == changeSet.Property);
                if (keep)
                {
                    _changes.Add(changeSet);
                }
            }
            OnNewConfigurationEvent?.Invoke(this, changeSet);
        }

        public IEnumerable<ConfigurationChangeSet> GetConfigChanges(int prio = 1)
        {
            lock (_changes)
            {
                return _changes.Where(c => c.Priority == prio).ToList();
            }
        }

        public void ClearChanges()
        {
            lock (_changes)
            {
                _changes.Clear();
            }
        }
    }
}
