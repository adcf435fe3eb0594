// Stand-in for DevExpress.DataAccess.ObjectBinding (DevExpress data access, not served here): an object
// data source hands a report the rows of the object it is given. A Type (the designer's schema) gives no
// rows; DataMember names the property or method of the object that yields them. No WPF.
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace DevExpress.DataAccess.ObjectBinding
{
    public class ObjectDataSource : Component, ISupportInitialize
    {
        public ObjectDataSource(IContainer container)
        {
            container?.Add(this);
        }

        public string Name { get; set; }

        public object DataSource { get; set; }

        public string DataMember { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>The rows: none for a Type, the items of an enumerable, else the one object.</summary>
        internal IEnumerable GetRows()
        {
            if (DataSource == null || DataSource is Type)
            {
                return Enumerable.Empty<object>();
            }

            var source = DataSource;
            if (!string.IsNullOrEmpty(DataMember))
            {
                var type = source.GetType();
                var property = type.GetProperty(DataMember, BindingFlags.Public | BindingFlags.Instance);
                var method = type.GetMethod(DataMember, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                source = property != null ? property.GetValue(source) : method?.Invoke(source, null);
            }

            if (source is string || !(source is IEnumerable enumerable))
            {
                return source == null ? Enumerable.Empty<object>() : new[] { source };
            }

            return enumerable;
        }
    }
}
