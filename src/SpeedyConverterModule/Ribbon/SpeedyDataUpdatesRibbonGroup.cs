/*
 * A home-tab ribbon group that holds the exported toggle items whose parent is the developer
 * group, sorted by ascending Order. It starts collapsed and becomes visible only while developer
 * mode is active, following each DeveloperModeChangedEvent. Items meant for other parents are
 * ignored.
 */
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.AppHandling;
using CommonUIInterface.Ribbon;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SpeedyConverterModule.Ribbon
{
	[RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 200)]
	public class SpeedyDataUpdatesRibbonGroup : I18nRibbonGroup
	{
		[System.ComponentModel.Composition.ImportingConstructor]
		public SpeedyDataUpdatesRibbonGroup([System.ComponentModel.Composition.Import] IEnumerable<Tuple<I18nRibbonToggleItem, IRibbonParent>> items)
			: base(AppInfo.ModuleId, "lblDataUpdates")
		{
			ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);
			Visibility = Visibility.Collapsed;

			// OrderBy is a stable sort, so toggles with equal Order keep their import order.
			foreach (var toggle in items.Where(x => x.Item2.ParentName == "RibbonDeveloperGROUP").OrderBy(x => x.Item2.Order).Select(x => x.Item1))
				RibbonItems.Add(toggle);
		}

		private void OnDeveloperModeChanged(bool active)
		{
			Visibility = active ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
