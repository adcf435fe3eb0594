/*
 * Result and error types for listing and reading files on a card. They cover paged file listings
 * with per-file entries and file data blocks. The exceptions carry either the failing page and
 * path or the file name, position and size.
 */
using System;
using ByteSerializer;

namespace WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol
{
    public class ListFilesException : EnhancedDataExchangeException
    {
        #region fields

        /// <summary>
        /// For example, page 2 and path "/log" give "ListFiles (page:2 path:/log) is invalid".
        /// </summary>
        private const string ErrorFormat = "ListFiles (page:{0} path:{1}) is invalid";
        private ushort _pageNo;
        private string _path;

        public ListFilesException(ushort pageNo, string path, Exception innerException = null)
            : base(string.Format(ErrorFormat, pageNo, path), innerException)
        {
            _pageNo = pageNo;
            _path = path;
        }
        public ushort PageNo
        {
            get { return _pageNo; }
        }

        public string Path
        {
            get { return _path; }
        }

        #endregion
    }

    public class GetFileDataException : EnhancedDataExchangeException
    {
        #region fields

        /// <summary>
        /// The three arguments fill in file name, position and size, in that order.
        /// </summary>
        private const string ErrorFormat = " GetFileData (fn:{0} pos:{1} size{2}) is invalid";
        private uint _position;
        private uint _size;
        private string _fileName;

        public GetFileDataException(string fileName, uint position, uint size, Exception innerException = null)
            : base(string.Format(ErrorFormat, fileName, position, size), innerException)
        {
            _position = position;
            _size = size;
            _fileName = fileName;
        }
        public uint Position
        {
            get { return _position; }
        }
        public uint Size
        {
            get { return _size; }
        }
        public string FileName
        {
            get { return _fileName; }
        }

        #endregion
    }

    public class ListFilesResult : ByteSerializable
    {
        /// <summary>
        /// An instance field, not a constant, that sets the length of the FileItems array at 50.
        /// </summary>
        private readonly short MAX_LISTFILES = 50;
        [IncludeInStream]
        private ushort _numberOfFiles;
        [IncludeInStream]
        private byte _moreAvailable;
        /// <summary>
        /// Serialized as zero unless deserialization changes it; no property exposes it.
        /// </summary>
        [IncludeInStream]
        private byte _option = 0;

        [IncludeInStream]
        private SdListFileInfo[] _fileItems;
        public ushort NumberOfFiles
        {
            get { return _numberOfFiles; }
            set { _numberOfFiles = value; }
        }

        public SdListFileInfo[] FileItems
        {
            get { return _fileItems; }
            set { _fileItems = value; }
        }

        public byte MoreAvailable
        {
            get { return _moreAvailable; }
        }

        public ListFilesResult()
        {
            // Each of the 50 slots starts as null, and the array length does not follow
            // NumberOfFiles.
            FileItems = new SdListFileInfo[MAX_LISTFILES];
        }
    }

    public class SdListFileInfo : ByteSerializable
    {
        [IncludeInStream]
        private uint _size;

        [IncludeInStream]
        private ushort _attributes;

        [IncludeInStream]
        private UInt16 _year;

        [IncludeInStream]
        private byte _month;

        [IncludeInStream]
        private byte _day;

        [IncludeInStream]
        private byte _hour;

        [IncludeInStream]
        private byte _minute;

        [IncludeInStream]
        private byte _second;

        [IncludeInStream]
        private byte _option1;

        [IncludeInStream]
        private UInt16 _option2;

        /// <summary>
        /// The name is serialized with a fixed string length of 256, as set in the attribute.
        /// </summary>
        [IncludeInStream(StringLength = 256)]
        private String _name;


        public String Name
        {
            get{return _name;}
            set { _name = value; }
        }

        public uint Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public ushort Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        public DateTime LastAccessTime
        {
            // Built on every read from the stored parts as a UTC time. Parts that form no valid
            // date, such as the zero month of a fresh instance, make the DateTime constructor
            // throw ArgumentOutOfRangeException.
            get { return new DateTime(_year, _month, _day, _hour, _minute, _second, DateTimeKind.Utc); }
        }
    }

    public class FileDataResult : ByteSerializable
    {
        /// <summary>
        /// 51200 bytes is 50 × 1024, the size of the data buffer each FileDataResult allocates.
        /// </summary>
        public static readonly UInt16 MAX_READBLOCKSIZE = 51200;

        [IncludeInStream]
        private uint _size;

        [IncludeInStream]
        private byte[] _fileData;

        public uint Size
        {
            get { return _size; }
        }

        public byte[] FileData
        {
            get { return _fileData; }
        }

        public FileDataResult()
        {
            // Size is stored separately from this buffer, whose length at construction is
            // MAX_READBLOCKSIZE.
            this._fileData = new byte[MAX_READBLOCKSIZE];
        }
    }

}
