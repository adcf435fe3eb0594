/*
 * Carries a type id byte, the position it was read at and an element name, and Message formats
 * these three into one line.
 */
using System;
using BsonParser.Properties;

namespace BsonParser
{
    /// <summary>
    ///  Exception parsing a BSon message
    /// </summary>
    public class InvalidTypeIdException : System.Exception
    {
        public InvalidTypeIdException(byte _bsonTypeId, int _typeIdPos, string _elementName)
        { 
            bsonTypeId = _bsonTypeId;
            typeIdPos = _typeIdPos;
            elementName = _elementName;
        }

        public override string Message
        {
            get
            {
                // For example, id 255 at position 42 shows as 255 (0xFF) at pos 00042, and a null
                // name shows as < Unknown >.
                return $"Unknown TypeId: {bsonTypeId} (0x{bsonTypeId:X2}) at pos {typeIdPos:00000}, ElementName: {elementName ?? " < Unknown > "} ";
            }
        }
        byte bsonTypeId;
        int typeIdPos;
        string elementName;
    }
}
