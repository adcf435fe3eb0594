/*
 * Registry between numeric block type ids and block classes, filled from an assembly; it converts
 * in both directions and creates blocks from ids or bytes.
 */
using DravaRia.AtgCommunication;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DravaRia
{
  public interface IBlockManager
  {
    void RegisterBlocks(Assembly assembly);

    Type GetType(uint typeId);
    AbstractBlock CreateBlock(uint typeId);

    UInt32 GetTypeId(AbstractBlock block);
    uint GetTypeId(Type blockType);

    IEnumerable<AbstractBlock> CreateBlocksFromBytes(byte[] buffer);
  }
}
