/*
 * Block that keeps an error message together with a stored block type id and a raw payload. When
 * serialized, it rebuilds a BlockHeader from its own address, the stored type and the payload
 * length, and then appends the payload unchanged.
 */
using ByteSerializer;
using System.Linq;

namespace DravaRia.AtgCommunication
{
  public class MalformedBlock : AbstractBlock
  {
    string _exceptionMsg;
    private uint _blockType;
    private byte[] _blockBytes;

    public MalformedBlock(string exceptionMsg)
    {
      _exceptionMsg = exceptionMsg;
    }

    public string ExceptionMsg
    {
      get
      {
        return _exceptionMsg;
      }
    }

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

    /// <summary>
    /// BlockBytes must be set before this call, because its length becomes Len. Revision is not
    /// copied, so the header carries the default 0. Example: a 6-byte payload gives Len 6, then the
    /// header bytes, then those 6 bytes.
    /// </summary>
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
