/*
 * Yields the entries a subclass builds once, keeping only those with ValidType 1 unless developer
 * mode, tracked through a Prism event, is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using Prism.Events;

namespace SpeedyBaseInterface.BaseData
{
	public abstract class FilteredList<T> : IEnumerable<T> where T : IDataValid
	{
		protected IEnumerable<T> innerList;
		private Func<T, bool> filter;
		private bool DevModeActive;

		protected abstract IEnumerable<T> CreateEntries();

		public FilteredList()
		{
			// Reads DevModeActive at each enumeration, so a mode change affects later enumerations
			// without rebuilding the list.
			filter = x => x.ValidType == 1 || DevModeActive;

			ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);
			// Runs before any derived constructor body, so CreateEntries cannot rely on fields set
			// there.
			innerList = CreateEntries();
		}

		private void OnDeveloperModeChanged(bool active)
		{
			DevModeActive = active;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return innerList.Where(filter).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return innerList.Where(filter).GetEnumerator();
		}
	}
}
