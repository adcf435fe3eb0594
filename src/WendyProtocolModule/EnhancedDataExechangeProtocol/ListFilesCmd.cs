/*
 * Requests one page of a file listing for a path and parses the reply into a ListFilesResult.
 * GetCommandPayload packs the page number and path into a fixed 260-byte frame. HandleResponse
 * parses only on error code 0 and sets ErrorCode and Done. It then reports success or a mapped
 * exception through ErrorException and the Callback.
 */
using System;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Lists one page of the files under a path. Payload is 260 bytes: the page number in bytes
  /// 0-1, bytes 2-3 zero, the path as 256 zero-padded ASCII bytes; the answer is a ListFilesResult.
  /// </summary>
  public class ListFilesCmd : AbstractDataExchangeCmdWithResult<ListFilesResult>
  {
    private readonly UInt16 pageNo;
    private readonly string path;

    public ListFilesCmd(UInt16 pageNo, string path, UInt16 seqNo)
      : base(seqNo, (UInt16)ExchangeCmd.Fi_ListFiles)
    {
      this.pageNo = pageNo;
      this.path = path;
    }

    public override byte[] GetCommandPayload()
    {
      byte[] a = new byte[260];
      // Page 3 gives 03 00 in bytes 0-1 on a little-endian machine; the new array leaves bytes 2-3
      // zero.
      Array.Copy(BitConverter.GetBytes(pageNo), 0, a, 0, 2);
      // The path starts at byte 4, after the two zero bytes, and fills the remaining 256 bytes; a
      // source shorter than 256 bytes would make Array.Copy throw.
      Array.Copy(ByteSerializer.ByteSerializer.ToByteArray(path, 256, Encoding.ASCII, true), 0, a, 4, 256);
      return a;
    }

    public override void HandleResponse(UInt32 errorCode, Byte[] responsePayload)
    {
      try
      {
        if (errorCode == 0u)
          Result = FillRecord<ListFilesResult>(responsePayload);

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

        case 7u: // AuthorisationRequired
          ErrorException = new AuthorisationRequiredException("");
          if (Callback != null) Callback(new AuthorisationRequiredException(""), null);
          break;

        default:
          // Failures other than authorisation carry the page number and path, and wrap the card's
          // error code.
          ErrorException = new ListFilesException(pageNo, path, new EnhancedDataExchangeException(ErrorCode, ""));
          if (Callback != null) Callback(new ListFilesException(pageNo, path, new EnhancedDataExchangeException(ErrorCode, "")), null);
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
