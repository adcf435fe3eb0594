/*
 * Groups child configuration view models under one tab-labelled profile group. HasChanges is true
 * if this section is flagged or any child reports changes, and child change notifications are
 * relayed upward. The group object is built lazily on first access and collects the children's
 * groups through a delegate. ReadFromContainer and WriteToContainer pass the container to each
 * child in sequence.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Profile;
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DravaRia.Profile
{
    public class ConfigSectionViewModel : BindableBase, IConfigViewModel
    {
        private readonly string _tabLabelKey;
        /// <summary>
        /// Enumerated again by the constructor, HasChanges, both container methods and the group
        /// delegate. A lazily evaluated sequence would therefore be re-run each time.
        /// </summary>
        protected IEnumerable<IConfigViewModel> Children { get; }

        private readonly Lazy<ProfileConfigGroup> _configGroup;
        public ProfileConfigGroup ConfigGroup
        {
            get { return _configGroup.Value; }
        }

        private readonly Lazy<IEnumerable<ProfileConfigGroup>> _configGroups;
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get { return _configGroups.Value; }
        }

        private bool _hasChanges;
        public bool HasChanges
        {
            // Setting this to false clears only the section's own flag. Any child that still has
            // changes keeps the result true.
            get { return _hasChanges || Children.Any(x => x.HasChanges); }
            set
            {
                _hasChanges = value;
                RaisePropertyChanged();
            }
        }

        public ConfigSectionViewModel(string tabLabelKey, IEnumerable<IConfigViewModel> children,
            string moduleId, GroupSummary groupSummary)
        {
            _tabLabelKey = tabLabelKey;
            Children = children;

            foreach (var child in Children)
            {
                // Uses the weak-event manager, so this section does not keep children alive. Each
                // child must implement INotifyPropertyChanged, otherwise the cast throws.
                PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)child, HasChanges_PropertyChanged, "HasChanges");
            }

            // The children's groups are passed as a delegate rather than a list.
            _configGroup = new Lazy<ProfileConfigGroup>(() =>
                new I18nProfileConfigGroup(
                    moduleId, _tabLabelKey, groupSummary,
                    _ => new List<ReportItem>(),
                    () => Children.SelectMany(x => x.ConfigGroups)
                ));

            // Wraps the single lazily built ConfigGroup, so both properties expose the same group
            // instance.
            _configGroups = new Lazy<IEnumerable<ProfileConfigGroup>>(() =>
            {
                return new List<ProfileConfigGroup> { ConfigGroup };
            });
        }

        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HasChanges));
        }

        public void ReadFromContainer(AtgCommunication.AtgContainer container)
        {
            foreach (IConfigViewModel child in Children)
            {
                child.ReadFromContainer(container);
            }
        }

        public void WriteToContainer(AtgCommunication.AtgContainer container)
        {
            foreach (IConfigViewModel child in Children)
            {
                child.WriteToContainer(container);
            }
        }
    }
}
