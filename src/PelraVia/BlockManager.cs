/*
 * Turns flat byte buffers into typed block objects and maps numeric block type ids to block
 * classes and back. RegisterBlocks must run before any lookup, because every other method reads
 * only the two dictionaries it fills. CreateBlocksFromBytes walks the buffer record by record: it
 * reads a fixed-size header, then as many body bytes as the header names, and picks the class
 * through GetType. Records it cannot fully decode still yield an object (UnknownBlock or
 * MalformedBlock) so the rest of the buffer is parsed. Only truncated input aborts the whole
 * parse.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using ByteSerializer;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel.Composition;

namespace PelraVia
{
	[Export(typeof(IBlockManager))]
	public class BlockManager : IBlockManager
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(BlockManager));
		/// <summary>
		/// Kept in step with _blockTypesReverse: both are written together and only for an id not
		/// yet present.
		/// </summary>
		private Dictionary<uint, Type> _blockTypes = new Dictionary<uint, Type>();
		private Dictionary<Type, uint> _blockTypesReverse = new Dictionary<Type, uint>();
		
		public void RegisterBlocks(Assembly assembly)
		{
			// GetConstructor with an empty type list finds only a public parameterless
			// constructor, which Activator.CreateInstance later needs. Types without a
			// BlockTypeAttribute pass this filter but are skipped below.
			var list = assembly.GetTypes()
				.Where(t => !t.IsAbstract)
				.Where(t => typeof(AbstractBlock).IsAssignableFrom(t))
				.Where(t => t.GetConstructor(new Type[] { }) != null);
			foreach (var item in list)
			{
				BlockTypeAttribute blockTypeAttribute = item.GetCustomAttribute<BlockTypeAttribute>();
				if (blockTypeAttribute != null)
				{
					// A second class with an id already taken throws. Scanning the same assembly
					// twice also throws, since its ids are already present. Entries added earlier
					// in the same call remain registered.
					if (!_blockTypes.ContainsKey(blockTypeAttribute.BlockTypeId))
					{
						_blockTypes[blockTypeAttribute.BlockTypeId] = item;
						_blockTypesReverse[item] = blockTypeAttribute.BlockTypeId;
					}
					else
					{
                        if (log.IsFatalEnabled)
                        {
                            log.Fatal("BlockTypeId Conflict: id:" + blockTypeAttribute.BlockTypeId + " " + item.FullName + "<-->" + _blockTypes[blockTypeAttribute.BlockTypeId].FullName);
                        }
						throw new Exception("BlockTypeId Conflict: id:" + blockTypeAttribute.BlockTypeId + " " + item.FullName + "<-->" + _blockTypes[blockTypeAttribute.BlockTypeId].FullName);
					}
				}
			}
		}

		/// <summary>
		/// Returns null for an unregistered id rather than throwing; CreateBlock and
		/// CreateBlocksFromBytes branch on that null.
		/// </summary>
		public Type GetType(uint typeId)
		{
			if (_blockTypes.ContainsKey(typeId))
			{
				return _blockTypes[typeId];
			}
			return null;
		}

		/// <summary>
		/// Yields null both for an unknown id and for a constructor that throws, so callers cannot
		/// tell these cases apart.
		/// </summary>
		public AbstractBlock CreateBlock(uint typeId)
		{
			Type type = GetType(typeId);
			AbstractBlock result;
			if (type != null)
			{
				try
				{
					result = (Activator.CreateInstance(type) as AbstractBlock);
				}
				catch
				{
					result = null;
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		public uint GetTypeId(AbstractBlock block)
		{
			if (block == null)
			{
				return 0u;
			}
			return GetTypeId(block.GetType());
		}

		/// <summary>
		/// 0 means null or unregistered, so a class registered with id 0 is indistinguishable from
		/// a missing one.
		/// </summary>
		public uint GetTypeId(Type blockType)
		{
			if (blockType == null)
			{
				return 0u;
			}
			if (_blockTypesReverse.ContainsKey(blockType))
			{
				return _blockTypesReverse[blockType];
			}
			return 0u;
		}

		public IEnumerable<AbstractBlock> CreateBlocksFromBytes(byte[] buffer)
		{
			List<AbstractBlock> list = new List<AbstractBlock>();
			// One header object is reused for every record; FillFields overwrites its fields on
			// each pass.
			BlockHeader blockHeader = new BlockHeader();
			uint offset = 0u;
			uint headerLength = (uint)ByteSerializer.ByteSerializer.ByteLength(blockHeader);
			byte[] headerBytes = new byte[headerLength];
			// If ByteLength gave 8 and a header's Len were 4, one pass moves offset from 0 to 12.
			// An empty buffer returns an empty list.
			while (offset < buffer.Length)
			{
				// A partial header at the end aborts the parse, and blocks decoded so far are not
				// returned.
				if (offset + headerLength > buffer.Length)
				{
                    if (log.IsErrorEnabled)
                    {
                        log.Error("Malformed Block: Not enough header Bytes");
                    }
					throw new MalformedBlockException("Malformed Block: Not enough header Bytes");
				}
				Array.Copy(buffer, offset, headerBytes, 0L, headerLength);
				offset += headerLength;
				ByteSerializer.ByteSerializer.FillFields(blockHeader, headerBytes);
				if (offset + blockHeader.Len > buffer.Length)
				{
					string message = string.Format("Malformed Block: Not enough body Bytes for Block (Blocktype: {0} Component: {1} Index: {2})", blockHeader.Blocktype, blockHeader.Component, blockHeader.Index);
                    if (log.IsErrorEnabled)
                    {
                        log.Error(message);
                    }
					throw new MalformedBlockException(message);
				}
				byte[] bodyBytes = new byte[blockHeader.Len];
				Array.Copy(buffer, offset, bodyBytes, 0L, blockHeader.Len);
				offset += blockHeader.Len;
				// Ids with no registered class become UnknownBlock, keeping their raw body bytes.
				Type type = GetType(blockHeader.Blocktype);
				if (type != null)
				{
					// Construction runs outside the try, so a throwing constructor propagates
					// instead of producing a MalformedBlock.
					AbstractBlock abstractBlock = Activator.CreateInstance(type) as AbstractBlock;
					abstractBlock.Index = blockHeader.Index;
					abstractBlock.ComponentAddr = blockHeader.Component;
					abstractBlock.Revision = blockHeader.Revision;
					try
					{
						// This throw is caught just below: a size mismatch is logged but ends up
						// as a MalformedBlock holding the exception text and the raw body.
						if (ByteSerializer.ByteSerializer.ByteLength(abstractBlock) != bodyBytes.Length)
						{
							string message = string.Format("Malformed Block: {0}, Expected Bytes: {1}, Actual Bytes: {2}, Expected Blocktype: {3}", abstractBlock.GetType().Name, ByteSerializer.ByteSerializer.ByteLength(abstractBlock), bodyBytes.Length, type.Name);
                            if (log.IsErrorEnabled)
                            {
                                log.Error(message);
                            }
							throw new MalformedBlockException(message);
						}
						ByteSerializer.ByteSerializer.FillFields(abstractBlock, bodyBytes);
					}
					catch (Exception ex)
					{
						abstractBlock = new MalformedBlock(ex.ToString())
						{
							Index = blockHeader.Index,
							ComponentAddr = blockHeader.Component,
							Revision = blockHeader.Revision,
							BlockType = blockHeader.Blocktype,
							BlockBytes = bodyBytes
						};
					}
					list.Add(abstractBlock);
				}
				else
				{
					UnknownBlock unknownBlock = new UnknownBlock();
					unknownBlock.Index = blockHeader.Index;
					unknownBlock.ComponentAddr = blockHeader.Component;
					unknownBlock.Revision = blockHeader.Revision;
					unknownBlock.BlockType = blockHeader.Blocktype;
					unknownBlock.BlockBytes = bodyBytes;
					list.Add(unknownBlock);
				}
			}
			return list;
		}
	}
}
