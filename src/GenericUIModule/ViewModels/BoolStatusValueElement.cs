using System.Collections.Generic;
using System.Linq;

namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// Boolean status value, either constant or combined from up to three boolean data sources
    /// (DS, DS2, DS3): each source may be inverted (IS1..IS3), the sources are joined by the logic
    /// function (LF: 0 OR, 1 AND, 2 XOR) and the result may be inverted (I).
    /// </summary>
    public class BoolStatusValueElement : AbstractStatusValueElement<bool>
    {
        public const byte LOGIC_OR = 0;
        public const byte LOGIC_AND = 1;
        public const byte LOGIC_XOR = 2;

        private readonly IBooleanDataSource[] dataSources = new IBooleanDataSource[0];
        private readonly bool[] invertSource = new bool[0];
        private readonly bool[] sourceValues = new bool[0];
        private readonly byte logicFunction;
        private readonly bool invert;

        public BoolStatusValueElement(string name, ushort? uid = null, bool constant = false)
            : base(name, uid, constant)
        {
        }

        public BoolStatusValueElement(string name, ushort? uid, IBooleanDataSource dataSource, IBooleanDataSource secondDataSource, IBooleanDataSource thirdDataSource, byte logicFunction, bool invertSource1, bool invertSource2, bool invertSource3, bool onlyIfActive = false, double? trendingDuration = null, bool invert = false, byte? evtId = null, bool? importantValue = null)
            : base(name, uid, onlyIfActive, trendingDuration, importantValue)
        {
            dataSources = new[] { dataSource, secondDataSource, thirdDataSource };
            invertSource = new[] { invertSource1, invertSource2, invertSource3 };
            sourceValues = new bool[dataSources.Length];
            this.logicFunction = logicFunction;
            this.invert = invert;
            EvtId = evtId;
        }

        public BoolStatusValueElement(string name, ushort? uid, IBooleanDataSource dataSource, IBooleanDataSource secondDataSource, byte logicFunction, bool invertSource1, bool invertSource2, bool onlyIfActive = false, double? trendingDuration = null, bool invert = false, byte? evtId = null, bool? importantValue = null)
            : this(name, uid, dataSource, secondDataSource, null, logicFunction, invertSource1, invertSource2, false, onlyIfActive, trendingDuration, invert, evtId, importantValue)
        {
        }

        /// <summary>
        /// Event id (EVT) of the value; null when not given.
        /// </summary>
        public byte? EvtId { get; set; }

        /// <summary>
        /// Each source keeps its last value (false until read, and after a failed read); on a new
        /// or failed read of any source the value is recomputed from all of them.
        /// </summary>
        public override void HandleChange(object block)
        {
            bool changed = false;
            for (int i = 0; i < dataSources.Length; i++)
            {
                if (dataSources[i] == null)
                {
                    continue;
                }

                bool value;
                switch (dataSources[i].HandleStatusUpdata(out value, block))
                {
                    case DataStateEnum.NewData:
                        sourceValues[i] = value ^ invertSource[i];
                        changed = true;
                        break;
                    case DataStateEnum.InvalidData:
                        sourceValues[i] = false;
                        changed = true;
                        break;
                }
            }

            if (changed)
            {
                Value = Combine(sourceValues.Where((x, i) => dataSources[i] != null)) ^ invert;
            }
        }

        private bool Combine(IEnumerable<bool> values)
        {
            switch (logicFunction)
            {
                case LOGIC_AND:
                    return values.All(x => x);
                case LOGIC_XOR:
                    return values.Count(x => x) % 2 == 1;
                default:
                    return values.Any(x => x);
            }
        }

        public override IEnumerable<IDataSource> NeededDataSourcesInactive
        {
            get { return OnlyIfActive ? new List<IDataSource>() : NeededDataSourcesActive; }
        }

        public override IEnumerable<IDataSource> NeededDataSourcesActive
        {
            get { return dataSources.Where(x => x != null).Cast<IDataSource>().ToList(); }
        }

        public override bool IsConstandValue
        {
            get { return dataSources.All(x => x == null); }
        }
    }
}
