/*
 * Header written before each block's payload: component and index give the block's address, and
 * Len carries the payload byte count. ByteSerializer reads and writes the public fields marked
 * IncludeInStream, and the properties only wrap them.
 */
using ByteSerializer;
using System;

namespace DravaRia.AtgCommunication
{
  public class BlockHeader : ByteSerializable
  {
    [IncludeInStream]
    public byte _Component;

    [IncludeInStream]
    public byte _Index;

    [IncludeInStream]
    public ushort _Revision;

    [IncludeInStream]
    public UInt32 _BlockType;

    /// <summary>
    /// Payload length only, without the header itself; MalformedBlock and UnknownBlock set it from
    /// BlockBytes.Length.
    /// </summary>
    [IncludeInStream]
    public UInt32 _Len;

    public BlockHeader()
    {

    }


    public byte Component
    {
      get { return _Component; }
      set { _Component = value; }
    }

    public byte Index
    {
      get { return _Index; }
      set { _Index = value; }
    }

    public ushort Revision
    {
      get { return _Revision; }
      set { _Revision = value; }
    }

    public UInt32 Blocktype
    {
      get { return _BlockType; }
      set { _BlockType = value; }
    }

    public UInt32 Len
    {
      get { return _Len; }
      set { _Len = value; }
    }

  }
}
