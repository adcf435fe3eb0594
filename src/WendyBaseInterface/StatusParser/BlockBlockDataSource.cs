/*
 * Turns a received block that matches a configured address into an embedded block value, and
 * exposes that value as a status element. BlockBlockDataSource keeps the configured component and
 * index as NeededBlock, and HandleStatusUpdata is offered each incoming block. It answers
 * UnknownData for another address, Failed for malformed or unparsable data, and Success with the
 * parsed block otherwise. BlockStatusValueElement owns one such source, lists it as needed while
 * active, and also while inactive unless OnlyIfActive is set, and in HandleChange maps the three
 * outcomes onto its Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using ByteSerializer;
using WendyBaseInterface;
using BsonParser;
using GenericUIModule.ViewModels;
using DravaRia.AtgCommunication;


namespace WendyBaseInterface.StatusParser
{
    public class BlockBlockDataSource : IDataSource<AbstractBlock>, IBlockDataSource
    {
        
        protected static int HeaderLen = ByteSerializer.ByteSerializer.ByteLength(new BlockHeader());
        private BlockDataSource blkDS;

        /// <summary>
        /// Stays null when built from a null BlockDataSource; NeededBlockHelper leaves out such
        /// sources.
        /// </summary>
        private BlockAddress _neededBlock;
        public BlockAddress NeededBlock
        {
            get {
                return _neededBlock; 
            }
        }

        public BlockBlockDataSource(BlockDataSource blkDS)
        {
            this.blkDS = blkDS;
            if (blkDS != null)
            {
                _neededBlock = new BlockAddress(blkDS.Component, blkDS.Index);
            }
        }

        /// <summary>
        /// newState is expected to be an AbstractBlock. Index and ComponentAddr are compared with
        /// the configured source, so a block meant for another source returns UnknownData and
        /// leaves the caller's value untouched.
        /// </summary>
        public DataStateEnum HandleStatusUpdata(out AbstractBlock value, object newState)
        {
            AbstractBlock internBlk = newState as AbstractBlock;
            if (blkDS != null && blkDS.Index == internBlk.Index && blkDS.Component == internBlk.ComponentAddr)
            {
                if (internBlk is MalformedBlock)
                {
                    value = null;
                    return DataStateEnum.Failed;
                }
                byte[] bytes = internBlk.GetBlockBytes();
                // Only type 0xFF is read as a block; any other type at a matching address ends in
                // Failed below.
                if (blkDS.ScrDataType == 0xFF)
                {
                    try
                    {
                        // The whole block, header included, goes to GetBlockFrom and only the
                        // first parsed block is kept; an empty result gives Success with a null
                        // value.
                        value = AbstractBlock.GetBlockFrom(bytes).FirstOrDefault();
                        return DataStateEnum.Success;
                    }
                    catch (Exception)
                    {
                    }
                }
                // Reached when parsing throws or when the type is not 0xFF; the exception is
                // dropped.
                value = null;
                return DataStateEnum.Failed;
            }
            value = null;
            return DataStateEnum.UnknownData;
        }
    }

    public class BlockStatusValueElement : AbstractStatusValueElement<AbstractBlock>
    {
        private BlockBlockDataSource dataSource;
        public BlockStatusValueElement(string name, ushort? uid, BlockBlockDataSource dataSource, bool onlyIfActive) : base(name, uid, onlyIfActive)
        {
            this.dataSource = dataSource;
        }

        /// <summary>
        /// Inactive sources are listed only when OnlyIfActive is false, so an active-only element
        /// asks for no block while inactive.
        /// </summary>
        public override IEnumerable<IDataSource> NeededDataSourcesInactive
        {
            get
            {
                if (dataSource != null && OnlyIfActive == false)
                {
                    return new List<IDataSource>(new IDataSource[] { dataSource });
                }
                else
                {
                    return new List<IDataSource>();
                }
            }
        }

        /// <summary>
        /// While active, the source is always requested if there is one; a new list is built on
        /// every read.
        /// </summary>
        public override IEnumerable<IDataSource> NeededDataSourcesActive
        {
            get
            {
                if (dataSource != null)
                {
                    return new List<IDataSource>(new IDataSource[] { dataSource });
                }
                else
                {
                    return new List<IDataSource>();
                }
            }
        }

        /// <summary>
        /// Without a source HandleChange never changes Value, so the element counts as constant.
        /// </summary>
        public override bool IsConstandValue
        {
            get { return dataSource == null; }
        }

        public override void HandleChange(object block)
        {
            if (dataSource != null)
            {
                AbstractBlock res = null;
                // UnknownData means the block belongs to another address and keeps the previous
                // Value, while Failed clears it to null.
                switch (dataSource.HandleStatusUpdata(out res, block))
                {
                    case DataStateEnum.Success:
                        Value = res;
                        break;
                    case DataStateEnum.Failed:
                        Value = null;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
