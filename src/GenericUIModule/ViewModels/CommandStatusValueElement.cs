using System.Collections.Generic;

namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// A command of the device (CID in the metadata) with the event it raises; it reads no data.
    /// </summary>
    public class CommandStatusValueElement : AbstractStatusElement
    {
        public CommandStatusValueElement(string name, ushort? uid)
            : base(name, uid)
        {
        }

        /// <summary>
        /// Event id (EVT) of the command; null when not given.
        /// </summary>
        public byte? EvtId { get; set; }

        /// <summary>
        /// EVINVI: the event of the command is not shown.
        /// </summary>
        public bool EvtInvisible { get; set; }

        public override void HandleChange(object newStatusObject)
        {
        }

        public override IEnumerable<IDataSource> NeededDataSourcesInactive
        {
            get { return new List<IDataSource>(); }
        }

        public override IEnumerable<IDataSource> NeededDataSourcesActive
        {
            get { return new List<IDataSource>(); }
        }
    }
}
