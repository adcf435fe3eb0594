/*
 * Stores another block's address, revision and serialized bytes, taken once when this block is
 * constructed.
 */
namespace DravaRia.AtgCommunication
{
  public class RawByteBlock : AbstractBlock
  {
    byte[] _blockBytes;

    public RawByteBlock(AbstractBlock src)
    {
      this.ComponentAddr = src.ComponentAddr;
      this.Index = src.Index;
      this.Revision = src.Revision;
      _blockBytes = src.GetBlockBytes();
    }

    /// <summary>
    /// Returns the stored array itself, not a copy, so a caller that modifies it changes this
    /// block's bytes.
    /// </summary>
    public override byte[] GetBlockBytes()
    {
      return _blockBytes;
    }
  }
}
