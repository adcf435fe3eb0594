/*
 * Header placed before a container's concatenated block bytes. AtgContainer.GetBytes sets Length
 * to that byte count just before serializing, and FromBytes fills it back from the buffer.
 */
using ByteSerializer;
using System;

namespace DravaRia.AtgCommunication
{
  public class ContainerHeader : ByteSerializable
  {
    [IncludeInStream]
    private UInt16 _containerIndex;

    /// <summary>
    /// Nothing here sets this field, so it is zero unless it was read from bytes.
    /// </summary>
    [IncludeInStream]
    private UInt16 _reserved;

    [IncludeInStream]
    private int _length;

    public ushort ContainerIndex
    {
      get
      {
        return _containerIndex;
      }

      set
      {
        _containerIndex = value;
      }
    }

    public int Length { get => _length; set => _length = value; }
  }
}
