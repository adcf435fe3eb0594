/*
 * Class attribute that tags a block class with a numeric block type id, the same kind of uint
 * value that BlockHeader carries as its block type.
 */
using System;

namespace DravaRia.AtgCommunication
{
  [AttributeUsage(AttributeTargets.Class)]
  public class BlockTypeAttribute : Attribute
  {
    uint _blockType;

    public uint BlockTypeId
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

    public BlockTypeAttribute(uint blockTypeID) 
    {
      BlockTypeId = blockTypeID;
    }    
  }
}
