namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// Status element that holds one value, either a constant from the metadata or the last value
    /// read from its data sources.
    /// </summary>
    /// <typeparam name="T">The type of the value</typeparam>
    public abstract class AbstractStatusValueElement<T> : AbstractStatusElement
    {
        private T _value;
        private readonly bool _onlyIfActive;

        protected AbstractStatusValueElement(string name, ushort? uid, T constant)
            : base(name, uid)
        {
            _value = constant;
        }

        protected AbstractStatusValueElement(string name, ushort? uid, bool onlyIfActive, double? trendingDuration = null, bool? importantValue = null)
            : base(name, uid)
        {
            _onlyIfActive = onlyIfActive;
        }

        public T Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        /// <summary>
        /// The data source is read only while the element is shown.
        /// </summary>
        public bool OnlyIfActive
        {
            get { return _onlyIfActive; }
        }

        /// <summary>
        /// True when the value never changes, i.e. the element has no data source.
        /// </summary>
        public abstract bool IsConstandValue { get; }
    }
}
