/*
 * Event arguments for one configuration change: the key it concerns, the property name, a priority
 * and optionally an Exception wrapping an error message.
 */
using SpeedyBaseInterface.Linearization;
using System;

namespace SpeedyBaseInterface.ConfigurationDatabase
{
	public class ConfigurationChangeSet : EventArgs
	{
		public ConfigurationChangeSet(ISpeedyCfgDataKey _key, string _property, int _prio = 1)
		{
			Key = _key;
			Property = _property;
			Priority = _prio;

		}

		public ConfigurationChangeSet(ISpeedyCfgDataKey _key, string _property, string message, int _prio = 2)
			:this(_key,_property,_prio)
		{
			// A null or empty message leaves Exception null, while priority still defaults to 2
			// rather than 1.
			if(!string.IsNullOrEmpty(message))
			{
				Exception = new System.Exception(message);
			}
		}

		public ISpeedyCfgDataKey Key { get; set; }

		public string Property { get; private set; }

		public Exception Exception { get; set; }

		public int Priority { get; private set; }

		public override string ToString()
		{
			return string.Format("Property: {0}, Key: {1}, Exception: {2}, Priority: {3}", Property, Key, Exception, Priority);
		}
	}
}
