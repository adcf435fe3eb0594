using ByteSerializer;
using log4net;

using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DravaRia.AtgCommunication
{
    /// <summary>
    /// This class is the abstract superclass of all implemented blocks.
    /// </summary>
    public abstract class AbstractBlock : ByteSerializable
    {
        private ushort revision;
        private static IBlockManager _blockManager;

        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractBlock));

        private BlockAddress _address = new BlockAddress();

        protected AbstractBlock()
        {
        }

        /// <summary>
        /// Gets or sets the component address.
        /// </summary>
        /// <value>The component address.</value>
        public byte ComponentAddr
        {
            get { return _address.Component; }
            set
            {
                _address.Component = value;
            }
        }

        /// <summary>
        /// Gets or sets the block index.
        /// </summary>
        /// <value>The index.</value>
        public byte Index
        {
            get { return _address.Index; }
            set
            {
                _address.Index = value;
            }
        }
        /// <summary>
        /// Gets or sets the revision number.
        /// </summary>
        /// <value>The revision.</value>
        public ushort Revision
        {
            get
            {
                return revision;
            }
            set
            {
                revision = value;
            }
        }

        /// <summary>
        /// Gets or sets the block address.
        /// </summary>
        /// <value>The address.</value>
        public BlockAddress Address
        {
            get { return _address; }
            set
            {
                _address = value;
            }
        }

        /// <summary>
        /// Gets the block bytes.
        /// </summary>
        /// <returns>System.Byte[].</returns>
        public virtual byte[] GetBlockBytes()
        {

            // The result is the serialized header followed by the block body. Len is the body
            // length only and does not include the header.
            BlockHeader header = new BlockHeader();
            byte[] blockBytes = ByteSerializer.ByteSerializer.ToByte(this);
            header.Component = this.ComponentAddr;
            header.Index = this.Index;
            header.Len = (uint)blockBytes.Length;
            header.Revision = this.Revision;
            // The type id comes from the block manager resolved through the service locator, which
            // must be registered first.
            header.Blocktype = BlockManager.GetTypeId(this);
            var headerByte = ByteSerializer.ByteSerializer.ToByte(header);
            return headerByte.Concat(blockBytes).ToArray();
        }

        private static IBlockManager BlockManager
        {
            get
            {
                // Resolved on first use and cached for the rest of the process.
                if (_blockManager == null)
                {
                    _blockManager = ServiceLocator.Current.GetInstance<IBlockManager>();
                }
                return _blockManager;
            }
        }

        public static IEnumerable<AbstractBlock> GetBlockFrom(byte[] buffer)
        {
            return BlockManager.CreateBlocksFromBytes(buffer);
        }

        /// <summary>
        /// Intentionally empty hook; it raises nothing.
        /// </summary>
        protected void RaisePropertyChanged(Func<object> fct)
        {
        }

    }
}
