/*
 * Re-raises property changes of an INotifyPropertyChanged object and of its nested notifying
 * properties, joining names with dots. Each watcher subscribes weakly to its object through
 * PropertyChangedEventManager. It builds one child watcher per property whose type notifies
 * changes and is not enumerable. Events from child watchers are re-raised with this watcher's own
 * property name as a prefix. When such a property is reassigned, its child watcher is replaced so
 * the new nested object is observed.
 */
using Prism.Mvvm;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CommonDAVFramework.Helper
{
    /// <summary>
    /// Cascades substructures, so that PropertyChanged is signled with DeepChangeWatcher.PropertyChanged.PropertyName.SubPRopertyName.SubsubPropertyName...
    /// </summary>
    public class DeepChangeWatcher : BindableBase
    {
        private INotifyPropertyChanged obj;
        private string propertyName;
        Dictionary<string, DeepChangeWatcher> sub = new Dictionary<string, DeepChangeWatcher>();

        public DeepChangeWatcher(INotifyPropertyChanged obj, string propertyName=null)
        {
            this.propertyName = propertyName;
            this.obj = obj;
            if (obj != null)
            {
                PropertyChangedEventManager.AddHandler(this.obj, obj_PropertyChanged,string.Empty);
                // Only properties whose type implements INotifyPropertyChanged get a child, and
                // collections are skipped even when they notify.
                foreach (var pi in this.obj.GetType().GetProperties().Where(x => typeof(INotifyPropertyChanged).IsAssignableFrom(x.PropertyType) && !typeof(IEnumerable).IsAssignableFrom(x.PropertyType)))
                {
                    // A null property value still gets a child. Its constructor subscribes to
                    // nothing, so it stays silent until the property is reassigned.
                    this.sub[pi.Name]= new DeepChangeWatcher((INotifyPropertyChanged)pi.GetValue(this.obj),pi.Name);
                    this.sub[pi.Name].PropertyChanged += DeepChangeWatcher_PropertyChanged;
                }

            }
        }

        /// <summary>
        /// Prefixes this watcher's own property name. A root watcher has none, so it forwards the
        /// name unchanged; a child registered as "B" turns "X" into "B.X".
        /// </summary>
        private void DeepChangeWatcher_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.propertyName != null)
            {
                this.RaisePropertyChanged(this.propertyName + "." + e.PropertyName);
            }
            else
            {
                this.RaisePropertyChanged(e.PropertyName);
            }

        }

        /// <summary>
        /// Raises the plain name first. If the changed property has a child watcher, it unhooks the
        /// old child and builds a new one for the current value, so the subtree follows the
        /// reassigned object.
        /// </summary>
        private void obj_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged(e.PropertyName);
            if (e.PropertyName != null && this.sub.ContainsKey(e.PropertyName))
            {
                this.sub[e.PropertyName].PropertyChanged -= DeepChangeWatcher_PropertyChanged;
                this.sub[e.PropertyName] = new DeepChangeWatcher((INotifyPropertyChanged)this.obj.GetType().GetProperty(e.PropertyName).GetValue(this.obj), e.PropertyName);
                this.sub[e.PropertyName].PropertyChanged += DeepChangeWatcher_PropertyChanged;
            }

        }
    }
}
