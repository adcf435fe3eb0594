/*
 * Abstract base for a summary shown for one configuration group. It is placed by column and
 * channel and holds the list of simple summary properties passed in; Order is left to subclasses.
 */
namespace CommonDeviceInterface.Profile
{
    using System.Collections.Generic;
    using Prism.Mvvm;

    public abstract class GroupSummary : BindableBase
    {
        private OverviewColumn _column;

        private ChannelEnum _channel;

        private List<SimpleSummaryProp> propList = new List<SimpleSummaryProp>();

        /// <summary>
        /// Keeps the caller's list by reference, replacing the field's initial empty list.
        /// </summary>
        public GroupSummary(List<SimpleSummaryProp> propList)
        {
            this.propList = propList;
        }

        public abstract ushort Order { get; }

        public OverviewColumn Column
        {
            get
            {
                return this._column;
            }

            // Unlike Channel, setting Column raises no change notification.
            set
            {
                this._column = value;
            }
        }

        public ChannelEnum Channel
        {
            get
            {
                return this._channel;
            }

            set
            {
                this._channel = value;
                this.RaisePropertyChanged(nameof(Channel));
            }
        }

        public List<SimpleSummaryProp> PropList
        {
            get
            {
                return propList;
            }
        }
    }
}
