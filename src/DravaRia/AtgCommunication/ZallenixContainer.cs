/*
 * In-memory container of blocks keyed by a 16-bit address, with the component in the high byte and
 * the index in the low byte. Callers fetch typed blocks through GetBlock, which creates and
 * registers a missing block on first access, or place blocks with SetBlock, which writes the
 * address into the block. GetBytes writes a ContainerHeader whose Length covers the concatenated
 * block bytes. FromBytes reverses this: it splits off the header and hands the rest to
 * AbstractBlock.GetBlockFrom. Clone makes its copy through that same byte round trip rather than
 * by copying the dictionary.
 */
using ByteSerializer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DravaRia.AtgCommunication
{
  public class AtgContainer : ICloneable
  {
    /// <summary>
    /// Reused by every GetBytes call; its Length is overwritten each time before serialization.
    /// </summary>
    private readonly ContainerHeader header = new ContainerHeader();
    /// <summary>
    /// Key is (component &lt;&lt; 8) + index cast to short. Example: component 0x12 and index 0x34
    /// give 0x1234. Components of 0x80 and above give negative keys.
    /// </summary>
    private readonly Dictionary<short, AbstractBlock> _blocks = new Dictionary<short, AbstractBlock>();

    /// <summary>
    /// Projects the dictionary lazily. Adding a block, which GetBlock can do, while this is being
    /// enumerated throws, as with any Dictionary enumeration.
    /// </summary>
    public IEnumerable<Tuple<short, AbstractBlock>> AllBlocks
    {
      get
      {
        return _blocks.Select(x => Tuple.Create(x.Key, x.Value));
      }
    }

    /// <summary>
    /// Creates a missing block with its parameterless constructor and takes Index from the key's
    /// low byte and ComponentAddr from its high byte. If a block of another type already sits at
    /// the address, the as cast returns null instead of throwing.
    /// </summary>
    private TBlock GetBlock<TBlock>(short addr) where TBlock : AbstractBlock, new()
    {
      if (_blocks.ContainsKey(addr) == false)
      {
        _blocks[addr] = new TBlock();
        _blocks[addr].Index = (byte)(addr & 0xFF);
        _blocks[addr].ComponentAddr = (byte)(addr >> 8);
      }

      return _blocks[addr] as TBlock;
    }

    /// <summary>
    /// Replaces any block at the key without touching the block's own address fields; the public
    /// overloads set those first.
    /// </summary>
    private void SetBlock<TBlock>(short addr, TBlock value) where TBlock : AbstractBlock
    {
      _blocks[addr] = value;
    }

    /// <summary>
    /// Both address overloads forward to the byte overload with the address's Component and Index.
    /// </summary>
    public TBlock GetBlock<TBlock>(BlockAddress<TBlock> addr) where TBlock : AbstractBlock, new()
    {
      return GetBlock<TBlock>(addr.Component, addr.Index);
    }

    public TBlock GetBlock<TBlock>(BlockAddress addr) where TBlock : AbstractBlock, new()
    {
      return GetBlock<TBlock>(addr.Component, addr.Index);
    }
    
    public TBlock GetBlock<TBlock>(byte componentAddr, byte index) where TBlock : AbstractBlock, new()
    {
      // Example: component 3 and index 7 give (3 << 8) + 7 = 775, that is 0x0307.
      short addr = (short)((componentAddr << 8) + index);

      return GetBlock<TBlock>(addr);
    }

    /// <summary>
    /// An address with no block throws KeyNotFoundException, which the catch turns into null.
    /// </summary>
    public ushort? GetBlockRevisionByAddress(short addr)
    {
      try
      {
        return _blocks[addr].Revision;
      }
      catch
      {
        return null;
      }
    }

    public void SetBlock<TBlock>(BlockAddress addr, TBlock value) where TBlock : AbstractBlock
    {
      SetBlock(addr.Component, addr.Index, value);
    }

    /// <summary>
    /// Rewrites the block's ComponentAddr and Index to match its slot, so the block's own address
    /// always agrees with its key.
    /// </summary>
    public void SetBlock<TBlock>(byte componentAddr, byte index, TBlock value) where TBlock : AbstractBlock
    {
      value.ComponentAddr = componentAddr;
      value.Index = index;

      short addr = (short)((componentAddr << 8) + index);
      SetBlock(addr, value);
    }

    /// <summary>
    /// The buffer must hold at least a full serialized ContainerHeader. Everything after the header
    /// is parsed as blocks; the header's Length is not used to limit this.
    /// </summary>
    public static AtgContainer FromBytes(byte[] buffer)
    {
      AtgContainer ret = new AtgContainer();

      byte[] header = new byte[ByteSerializer.ByteSerializer.ByteLength(ret.header)];
      // A buffer shorter than the header makes this length negative, and the array allocation
      // throws.
      byte[] rest = new byte[buffer.Length - ByteSerializer.ByteSerializer.ByteLength(ret.header)];

      Array.Copy(buffer, 0, header, 0, header.Length);            
      ByteSerializer.ByteSerializer.FillFields(ret.header, header);

      Array.Copy(buffer, header.Length, rest, 0, rest.Length);

      // A repeated address replaces the earlier block, because SetBlock stores by key.
      var blocks = AbstractBlock.GetBlockFrom(rest).ToList();
      foreach (var block in blocks)
      {
        ret.SetBlock(block.ComponentAddr, block.Index, block);
      }
      
      return ret;
    }


    /// <summary>
    /// Writes blocks in dictionary enumeration order, then sets header.Length to their total before
    /// the header is serialized. This changes this container's header. Example: blocks of 20 and 12
    /// bytes give Length 32.
    /// </summary>
    public byte[] GetBytes()
    {
      MemoryStream stream = new MemoryStream();
      
      foreach (var kvPair in _blocks)
      {
        byte[] currBytes = kvPair.Value.GetBlockBytes();
        stream.Write(currBytes, 0, currBytes.Length);
      }

      var bytes = stream.ToArray();
      header.Length = bytes.Length;

      return ByteSerializer.ByteSerializer.ToByte(header).Concat(bytes).ToArray();
    }

    /// <summary>
    /// Stored in the container header, so it survives a GetBytes and FromBytes round trip.
    /// </summary>
    public ushort Index
    {
      get { return header.ContainerIndex; }
      set { header.ContainerIndex = value; }
    }

    /// <summary>
    /// Adds one to each block's ushort Revision; in an unchecked context 65535 wraps to 0.
    /// </summary>
    public void IncrementAllBlockRevision()
    {
      foreach (var entry in AllBlocks)
      {
        entry.Item2.Revision++;
      }
    }

    /// <summary>
    /// Copies revisions from this container onto the matching blocks of the given container, not
    /// the other way round. Blocks of the given container that have no counterpart here keep their
    /// revision.
    /// </summary>
    public void MergeBlockRevision(AtgContainer container)
    {
      foreach (var entry in container.AllBlocks)
      {
        var addr = entry.Item1;
        if (_blocks.ContainsKey(addr))
        {
          entry.Item2.Revision = _blocks[addr].Revision;
        }
      }
    }
    /// <summary>
    /// Removing an address that holds no block does nothing.
    /// </summary>
    public void DeleteBlock(short addr)
    {
      _blocks.Remove(addr);
    }

    /// <summary>
    /// The copy holds whatever GetBlockFrom rebuilds from the bytes. Serializing also rewrites this
    /// container's header Length.
    /// </summary>
    public object Clone()
    {
      return AtgContainer.FromBytes(this.GetBytes());
    }
  }
}
