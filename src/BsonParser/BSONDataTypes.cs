/*
 * Byte tags naming each element type; every element class passes its tag to the base constructor.
 * Codes 0x01 to 0x12 sit in the low range, and 128 to 140 form a separate custom block. Several
 * tags, such as DOCUMENT, ARRAY and TIME, have no element class among these files.
 */
using System;

namespace BsonParser
{
    // source: http://bsonspec.org/spec.html
    public class BSONDataTypes
    {
        public const Byte DOUBLE = 0x01;
        public const Byte STRING = 0x02;
        public const Byte DOCUMENT = 0x03;
        public const Byte ARRAY = 0x04;
        public const Byte BINARY = 0x05;
        public const Byte BOOL = 0x08;
        public const Byte DATETIME = 0x09;
        public const Byte NULL = 0x0A;
        public const Byte INT32 = 0x10;
        public const Byte INT64 = 0x12;

        /// <summary>
        /// Custom tags continue from 128 upward, so any new tag needs a value not already used
        /// here.
        /// </summary>
        public const Byte UINT8 = 128;
        public const Byte UINT16 = 129;
        public const Byte UINT32 = 130;
        public const Byte UINT64 = 131;
        public const Byte INT8 = 132;
        public const Byte INT16 = 133;
        public const Byte FLOAT = 134;

        public const Byte IP_V4_ADDR = 135;

        public const Byte BLOCK_VALUE_SCR = 136;
        public const Byte BLOCK_VALUE_SCR_LEN = 137;
        public const Byte BLOCK_VALUE_SCR_LEN_BITMASK = 138;

        public const Byte TIME_DATA = 139;
        public const Byte TIME = 140;
    }
}
