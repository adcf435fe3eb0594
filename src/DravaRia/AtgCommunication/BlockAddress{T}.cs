/*
 * Typed block address whose type parameter lets AtgContainer.GetBlock infer which block class to
 * create.
 */
namespace DravaRia.AtgCommunication
{
  public class BlockAddress<T> : BlockAddress where T : AbstractBlock
  {
    public BlockAddress()
    {
    }

    public BlockAddress(byte comp, byte idx=0, short value=0)
        : base(comp, idx, value)
    {
    }
  }
}
