/*
 * Requests a slice of a named file from the card and parses the reply into a FileDataResult. The
 * constructor fixes the name, position and size, and GetCommandPayload lays them out in a fixed
 * 264-byte frame. HandleResponse parses the reply only on error code 0, then sets ErrorCode and
 * Done. It then maps the card's code to an exception for ErrorException and the Callback. TimedOut
 * reports a TimeoutException the same way.
 */
using System;
using System.IO;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Reads a part of a file. Payload is 264 bytes: the position in bytes 0-3, the size in bytes
  /// 4-7, the file name as 256 zero-padded ASCII bytes; the answer is a FileDataResult.
  /// </summary>
  public class GetFileDataCmd : AbstractDataExchangeCmdWithResult<FileDataResult>
  {
    private readonly string fileName;
    private readonly UInt32 position;
    private readonly UInt32 size;

    public GetFileDataCmd(string fileName, UInt32 position, UInt32 size, UInt16 seqNo)
      : base(seqNo, (UInt16)ExchangeCmd.Fi_GetFileData)
    {
      this.fileName = fileName;
      this.position = position;
      this.size = size;
    }

    public override byte[] GetCommandPayload()
    {
      byte[] a = new byte[264];
      // BitConverter writes in the machine's byte order, which is little-endian on the usual
      // platforms: position 256 becomes 00 01 00 00 in bytes 0-3.
      Array.Copy(BitConverter.GetBytes(position), 0, a, 0, 4);
      Array.Copy(BitConverter.GetBytes(size), 0, a, 4, 4);
      // The name fills bytes 8 to 263, exactly the rest of the 264-byte array, so ToByteArray must
      // return at least 256 bytes or Array.Copy throws.
      Array.Copy(ByteSerializer.ByteSerializer.ToByteArray(fileName, 256, Encoding.ASCII, true), 0, a, 8, 256);
      return a;
    }

    public override void HandleResponse(UInt32 errorCode, Byte[] responsePayload)
    {
      try
      {
        if (errorCode == 0u)
          Result = FillRecord<FileDataResult>(responsePayload);

        ErrorCode = errorCode;
        Done = true;
      }
      catch (Exception ex)
      {
        ErrorException = ex;
        if (Callback != null) Callback(ex, null);
        throw;
      }

      switch (errorCode)
      {
        case 0u: // OK
          if (Callback != null) Callback(null, Result);
          break;

        // Code 1 becomes a FileNotFoundException carrying the file name.
        case 1u: // No such file
          ErrorException = new FileNotFoundException("File '" + fileName + "' is not on the card.", fileName);
          if (Callback != null) Callback(new FileNotFoundException("File '" + fileName + "' is not on the card.", fileName), null);
          break;

        case 7u: // AuthorisationRequired
          ErrorException = new AuthorisationRequiredException("");
          if (Callback != null) Callback(new AuthorisationRequiredException(""), null);
          break;

        // Any other nonzero code is wrapped together with the name, position and size of the
        // request, so the failing slice can be identified.
        default:
          ErrorException = new GetFileDataException(fileName, position, size, new EnhancedDataExchangeException(ErrorCode, ""));
          if (Callback != null) Callback(new GetFileDataException(fileName, position, size, new EnhancedDataExchangeException(ErrorCode, "")), null);
          break;
      }
    }

    public override void TimedOut()
    {
      ErrorException = new TimeoutException();
      if (Callback != null) Callback(new TimeoutException(), null);
    }
  }
}
