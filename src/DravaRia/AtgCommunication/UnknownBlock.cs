/*
 * Block with a stored type id and raw payload, built with the parameterless constructor. It
 * serializes as a BlockHeader with its address, type and payload length, followed by the payload;
 * Revision stays 0 in that header. BlockBytes must be set before GetBlockBytes is called.
 */
using ByteSerializer;
using System.Linq;

namespace DravaRia.AtgCommunication
{
  public class UnknownBlock : AbstractBlock
  {
    private uint _blockType;
    private byte[] _blockBytes;

    public uint BlockType
    {
      get
      {
        return _blockType;
      }

      set
      {
        _blockType = value;
      }
    }

    public byte[] BlockBytes
    {
      get
      {
        return _blockBytes;
      }

      set
      {
        _blockBytes = value;
      }
    }

    public override byte[] GetBlockBytes()
    {
      return (ByteSerializer.ByteSerializer.ToByte(new BlockHeader()
      {
        Component = ComponentAddr,
        Index = Index,
        Len = (uint)BlockBytes.Length,
        Blocktype = BlockType,
      })).Concat(BlockBytes).ToArray();
    }
  }
}
