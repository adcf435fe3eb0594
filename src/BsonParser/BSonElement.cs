using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;

namespace BsonParser
{
	/// <summary>
	/// Generalized Bson Element
	/// </summary>
	public abstract class BSonElement
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		byte _bsonTypeId = 0;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected byte BsonTypeId { get => _bsonTypeId; set => _bsonTypeId = value; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string _elementName = null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string ElementName { get => _elementName; set => _elementName = value; }

		/// <summary>
		/// fills the element with the data from a byte array
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="pos"></param>
		/// <param name="Alignment">Alignment or -1 if not applicable</param>
		protected abstract void ReadValue(byte[] buffer, ref int pos, int Alignment);

		protected abstract IEnumerable<byte> GetValueBytes(ref int pos, int Alignment);

		public BSonElement(byte bsonTypeId)
		{
			_bsonTypeId = bsonTypeId;
		}

		/// <summary>
		/// Read an element from the bson buffer and advances the position.
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="pos"></param>
		/// <returns></returns>
		public static BSonElement Read(byte[] buffer, ref int pos, int defaultAlignment = BsonDocument.DEFAULT_ALIGNMENT)
		{
			if (buffer.Length <= pos)
			{
				return null;
			}

			var typeId = buffer[pos];
			var basepos = pos;
			pos++;

			if (typeId == 0)
			{
				// end of element
				return null;
			}

			var elementName = ReadCString(buffer, ref pos);

			BSonElement element = null;
			int alignment = 1;
			switch ((BsonTypeIds)typeId)
			{
				// (old) Int8 
				case BsonTypeIds.Int8:
					element = new BsonInt8Element();
					break;
				// (old) UInt8 
				case BsonTypeIds.UInt8:
					element = new BsonUInt8Element();
					break;

				// (old) Int16
				case BsonTypeIds.Int16:
					element = new BsonInt16Element();
					alignment = defaultAlignment > 2 ? 2 : defaultAlignment;
					break;
				// (old) UInt16
				case BsonTypeIds.UInt16:
					element = new BsonUInt16Element();
					alignment = defaultAlignment > 2 ? 2 : defaultAlignment;
					break;

				// (old) Int32
				case BsonTypeIds.Int32:
					element = new BsonInt32Element();
					alignment = defaultAlignment > 4 ? 4 : defaultAlignment;
					break;
				// (old) UInt32
				case BsonTypeIds.UInt32:
					element = new BsonUInt32Element();
					alignment = defaultAlignment > 4 ? 4 : defaultAlignment;
					break;

				// (old) Int64
				case BsonTypeIds.Int64:
					element = new BsonInt64Element();
					alignment = defaultAlignment > 8 ? 8 : defaultAlignment;
					break;
				// (old) UInt64
				case BsonTypeIds.UInt64:
					element = new BsonUInt64Element();
					alignment = defaultAlignment > 8 ? 8 : defaultAlignment;
					break;

				// (old) Float
				case BsonTypeIds.Float:
					element = new BsonFloatElement();
					alignment = defaultAlignment > 4 ? 4 : defaultAlignment;
					break;
				// Double
				case BsonTypeIds.Double:
					element = new BsonDoubleElement();
					alignment = defaultAlignment > 8 ? 8 : defaultAlignment;
					break;

				// DateTime
				case BsonTypeIds.DateTime:
					element = new BsonDateTimeElement();
					alignment = defaultAlignment > 8 ? 8 : defaultAlignment;
					break;

				// Bool
				case BsonTypeIds.Bool:
					element = new BsonBoolElement();
					break;

				// String
				case BsonTypeIds.String:
					element = new BsonStringElement();
					break;

				// Document
				case BsonTypeIds.Document:
					element = new BsonNode();
					break;

				// IPv4 Address
				case BsonTypeIds.IpV4Address:
					element = new BsonIpV4AddressElement();
					break;

				// BlockDataSource Types
				case BsonTypeIds.BlockDataSource:
				case BsonTypeIds.DataBlockSourceRestricted:
				case BsonTypeIds.DataSelectorBlockDataSource:
					element = new BsonBlockDataSourceElement();
					element.BsonTypeId = typeId;
					break;

				// TimeStamp
				case BsonTypeIds.Timestamp:
					element = new BsonDateTimeElement();
					element.BsonTypeId = typeId;
					break;

				// invalid or empty typeId, stop processing
				case 0:
					return null;
				default:
					throw new InvalidTypeIdException(typeId, basepos, elementName);
			}

			element.ElementName = elementName;

			// if an alignment is chosen (default is 1)
			if (defaultAlignment != 1)
			{
				int posOffset = GetPosOffset(pos, alignment);
				pos += posOffset;

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("defaultAlignment: {0}, alignment: {1}, new pos: {2}", defaultAlignment, alignment, pos);
				}
			}
			element.ReadValue(buffer, ref pos, defaultAlignment);

			return element;
		}

		//When we get an offset, we need to add from 0 (n-1) Bytes to achieve the new position
		public virtual IEnumerable<byte> GetBytes(ref int pos, int Alignment = BsonDocument.DEFAULT_ALIGNMENT)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(pos: {1}, Alignment: {2}, ElementName: {3})", MethodBase.GetCurrentMethod().Name, pos, Alignment, ElementName);
			}
			// Bson type identifier
			IEnumerable<byte> outdata = new[] { BsonTypeId };
			pos++;

			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("typeId --> new pos: {0}", pos);
			}
			var stringbytes = GetCStringBytes(ElementName);
			var stringLength = stringbytes.Count();
			pos += stringLength;

			IEnumerable<byte> valueBytes = GetValueBytes(ref pos, Alignment);

			var typeLength = valueBytes.Count();

			Alignment = GetTypeSpecificAlignment(typeLength, Alignment);

			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("stringLength ({1}) --> new pos: {0}", pos, stringLength);
			}
			var offsetbytes = GetPosOffset(pos, Alignment);
			pos += offsetbytes;
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("offsetbytes ({1}) --> new pos: {0}", pos, offsetbytes);
			}
			while (offsetbytes > 0)
			{
				stringbytes = stringbytes.Concat(new byte[] { 0 });
				offsetbytes--;
			}

			outdata = outdata.Concat(stringbytes);
			outdata = outdata.Concat(valueBytes);

			pos += typeLength;

			if (Log.IsDebugEnabled)
			{
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
			}
			return outdata;
		}
		private static int GetPosOffset(int pos, int alignment)
		{
			if (pos % alignment != 0)
			{
				int cur = pos / alignment + 1;
				int n = cur * alignment;

				int offset = n - pos;
				return offset;
			}
			else
			{
				return 0;
			}
		}

		private int GetTypeSpecificAlignment(int typeLength, int defaultAlignment)
		{
			// No Alignment usage
			if (defaultAlignment == 1)
			{
				return defaultAlignment;
			}
			switch ((BsonTypeIds)BsonTypeId)
			{
				// double float datetime uint64 int64 uint32 int32 uint16 int16 uint8 int8
				// double: 8
				case BsonTypeIds.Double:
				// DateTime: 8
				case BsonTypeIds.DateTime:
				// Int64: 8
				case BsonTypeIds.Int64:
				// UInt64: 8
				case BsonTypeIds.UInt64:
				// UInt32: 4
				case BsonTypeIds.UInt32:
				// Int32: 4
				case BsonTypeIds.Int32:
				// UInt16: 2
				case BsonTypeIds.UInt16:
				// Int16: 2
				case BsonTypeIds.Int16:
				// UInt8/1: standard
				case BsonTypeIds.UInt8:
				// int8: 1
				case BsonTypeIds.Int8:
				// float: 4
				case BsonTypeIds.Float:
					if (typeLength > defaultAlignment)
					{
						return defaultAlignment;
					}
					else
					{
						return typeLength;
					}
				default:
					return 1;
			}
		}
		public static IEnumerable<byte> GetCStringBytes(string str)
		{
			return Encoding.UTF8.GetBytes(str ?? "").Concat(new byte[] { 0 });
		}

		public static string ReadCString(byte[] buffer, ref int pos)
		{
			byte[] target = new byte[128];
			int length = 0;

			// iterate until \0
			while (buffer[pos + length] != 0)
			{
				if (length >= target.Length)
				{
					// resize array when needed 
					Array.Resize(ref target, target.Length * 2);
				}
				target[length] = buffer[pos + length];
				length++;
			}
			// set new pos, take \0 into account
			pos += length + 1;
			return Encoding.UTF8.GetString(target, 0, length);
		}
	}
}
