/*
 * Configures a mean-difference block, block type 1406, with 8 data sources, 8 status sources, a
 * channel bitmask and a MeanDiffMode. initVars allocates both address arrays and sets the mode to
 * OFF before any InitCustomCode hook runs, so a new block starts in OFF until Mode is changed. The
 * nested ValueIds enum lists the value ids this block type names.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;
using System.ComponentModel;

namespace PelraVia.GeneratedCode
{
    [BlockType(1406)]
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class MeanDiff : AbstractBlock, ByteSerializable
    {
		[IncludeInStream]
        public BlockAddress[] _DataSource;
        [IncludeInStream]
        public BlockAddress[] _StatusSource;
        [IncludeInStream]
        public ushort _MeanChannelMask;
        [IncludeInStream]
        public MeanDiffMode _Mode;
        public MeanDiff()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        private void initVars()
        {
            _DataSource = ArrayHelper.InitArray<BlockAddress>(8);
            // _StatusSource gets the same count as _DataSource, 8 each. _MeanChannelMask is left
            // at 0, so no bit is set after construction, and nothing here limits which of its 16
            // bits may be set.
            _StatusSource = ArrayHelper.InitArray<BlockAddress>(8);
            _Mode = MeanDiffMode.OFF;
		}
        
        protected void CheckMarks() {
        }

            
        public BlockAddress[] Datasource
        {
            get { return _DataSource; }
            set { _DataSource = value; }
        }

        public BlockAddress[] Statussource
        {
            get { return _StatusSource; }
            set { _StatusSource = value; }
        }

        [Description("lblBit07definechannelformeancalculation")]
        public ushort Meanchannelmask
        {
            get { return _MeanChannelMask; }
            set { _MeanChannelMask = value; }
        }

        public MeanDiffMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

	    /// <summary>
	    /// The ids carry explicit values starting at 1, so adding or reordering members does not
	    /// renumber them. Each Description text equals the member name.
	    /// </summary>
	    public enum ValueIds : short
	    {
	        [Description("MEAN_DIFF_VALUE")]
	        MEAN_DIFF_VALUE = 1,
	        [Description("MEAN_DIFF_COK")]
	        MEAN_DIFF_COK = 2,
	        [Description("MEAN_DIFF_NCOK")]
	        MEAN_DIFF_NCOK = 3
	    }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
