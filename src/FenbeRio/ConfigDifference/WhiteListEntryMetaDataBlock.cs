/*
 * Decides whether two configuration blocks of one metadata kind count as unchanged by comparing
 * their BSON content as strings. Each concrete entry claims one generated metadata block type
 * through CanCheck. The shared base does the comparison with a metadata helper that the service
 * locator supplies once per closed generic type. CheckTunableChanges never calls CanCheck itself,
 * so matching the block type is left to whoever picks the entry.
 */
using DravaRia.AtgCommunication;
using DravaRia.TunableParameters;
using BsonParser;
using WendyBaseInterface.MetaDataHelper;

namespace FenbeRio.ConfigDifference
{
    public abstract class WhiteListEntryMetaDataBlock<T> : IWhiteListEntry
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each T holds its own
        /// copy of this helper and resolves it separately.
        /// </summary>
        private static IWendyMetaDataHelper _metaDataHelper;

        /// <summary>
        /// Runs once per closed type, before its first instance or static access. If resolving the
        /// helper throws, the error surfaces as a TypeInitializationException and that entry type
        /// stays unusable for the rest of the process.
        /// </summary>
        static WhiteListEntryMetaDataBlock()
        {
            _metaDataHelper = CommonServiceLocator.ServiceLocator.Current.GetInstance<IWendyMetaDataHelper>();
        }

        public abstract bool CanCheck(AbstractBlock blk);

        /// <summary>
        /// Converts both blocks to BSON documents through the shared helper and compares their
        /// string forms, so two distinct block instances with identical content count as unchanged.
        /// Being virtual, it can be overridden with a different rule.
        /// </summary>
        public virtual TunableCheckResult CheckTunableChanges(AbstractBlock con1, AbstractBlock con2)
        {
            BsonDocument doc1 = _metaDataHelper.GetBSonDocumentFromBlock(con1);
            BsonDocument doc2 = _metaDataHelper.GetBSonDocumentFromBlock(con2);

            // If the helper returns null for either block, the result is NOT_OK, even when both
            // are null. For example, equal content strings give OK, and strings that differ in one
            // field give NOT_OK.
            if (doc1 != null && doc2 != null && doc1.GetContentAsString() == doc2.GetContentAsString())
                return TunableCheckResult.OK;

            return TunableCheckResult.NOT_OK;
        }
    }

    public class WhiteListEntryMetaData0k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaData0k>
    {
        /// <summary>
        /// `is` is true for the named type and any type derived from it, and false for a null
        /// block.
        /// </summary>
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaData0k;
        }
    }

    public class WhiteListEntryMetaData2k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaData2k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaData2k;
        }
    }

    public class WhiteListEntryMetaData4k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaData4k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaData4k;
        }
    }

    public class WhiteListEntryMetaData8k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaData8k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaData8k;
        }
    }

    public class WhiteListEntryMetaData12k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaData12k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaData12k;
        }
    }

    public class WhiteListEntryMetaData16k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaData16k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaData16k;
        }
    }

    public class WhiteListEntryMetaDataZip2k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaDataZip2k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaDataZip2k;
        }
    }

    public class WhiteListEntryMetaDataZip4k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaDataZip4k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaDataZip4k;
        }
    }

    public class WhiteListEntryMetaDataZip8k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaDataZip8k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaDataZip8k;
        }
    }

    public class WhiteListEntryMetaDataZip12k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaDataZip12k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaDataZip12k;
        }
    }

    public class WhiteListEntryMetaDataZip16k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaDataZip16k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaDataZip16k;
        }
    }

    public class WhiteListEntryMetaDataZip20k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaDataZip20k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaDataZip20k;
        }
    }

    public class WhiteListEntryMetaDataZip24k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaDataZip24k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaDataZip24k;
        }
    }

    public class WhiteListEntryMetaDataZip28k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaDataZip28k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaDataZip28k;
        }
    }

    /// <summary>
    /// This class follows the same pattern as the ones above: only the block type tested in
    /// CanCheck changes, and the comparison is inherited.
    /// </summary>
    public class WhiteListEntryMetaDataZip32k : WhiteListEntryMetaDataBlock<PelraVia.GeneratedCode.MetaDataZip32k>
    {
        public override bool CanCheck(AbstractBlock blk)
        {
            return blk is PelraVia.GeneratedCode.MetaDataZip32k;
        }
    }
}
