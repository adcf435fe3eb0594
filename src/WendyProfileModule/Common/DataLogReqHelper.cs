/*
 * Writes and verifies the fixed data-log request used by profiles. SetDataLogReq fills every field
 * from constants plus the given source. CheckDataLogReq compares the same five fields against
 * those values and throws ProfileConstandException naming the first field that differs.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;

namespace WendyProfileModule.Common
{
	public class DataLogReqHelper
	{
		/// <summary>
		/// Writes the fixed logging setup: tacho log, single mode, 32 bit unsigned, 1024 samples,
		/// from the given source.
		/// </summary>
		public static void SetDataLogReq(DataLogReq dataLogReq, BlockAddress dataSource)
		{
			dataLogReq.Datasource = dataSource;
			dataLogReq.Type = DataLogType.TACH;
			dataLogReq.Mode = DataLogMode.SINGLE;
			dataLogReq.Resolution = DataLogResolution.U32;
			dataLogReq.Nofsamples = 1024U;
		}

		/// <summary>
		/// Checks source, type, mode, resolution and sample count in that order, so only the first
		/// mismatch is reported; a request filled by SetDataLogReq with the same source passes.
		/// </summary>
		public static void CheckDataLogReq(DataLogReq dataLogReq, BlockAddress dataSource)
		{
			// When ProfileHelper.checkInactive() reports true, the method returns without checking
			// any field.
			if (ProfileHelper.checkInactive()) { return; }

			// Compared with !=, so whether an equal but separate address instance passes depends
			// on how BlockAddress defines equality.
			if (dataLogReq.Datasource != dataSource)
			{
				throw new ProfileConstandException("DataLogReq.Datasource", "d:\\AzureAgent\\1\\s\\src\\WendyProfileModule\\Common\\DataLogReqHelper.cs", "CheckDataLogReq", 27);
			}
			if (dataLogReq.Type != DataLogType.TACH)
			{
				throw new ProfileConstandException("DataLogReq.Type", "d:\\AzureAgent\\1\\s\\src\\WendyProfileModule\\Common\\DataLogReqHelper.cs", "CheckDataLogReq", 28);
			}
			if (dataLogReq.Mode != DataLogMode.SINGLE)
			{
				throw new ProfileConstandException("DataLogReq.Mode", "d:\\AzureAgent\\1\\s\\src\\WendyProfileModule\\Common\\DataLogReqHelper.cs", "CheckDataLogReq", 29);
			}
			if (dataLogReq.Resolution != DataLogResolution.U32)
			{
				throw new ProfileConstandException("DataLogReq.Resolution", "d:\\AzureAgent\\1\\s\\src\\WendyProfileModule\\Common\\DataLogReqHelper.cs", "CheckDataLogReq", 30);
			}
			if (dataLogReq.Nofsamples != 1024U)
			{
				throw new ProfileConstandException("DataLogReq.Nofsamples", "d:\\AzureAgent\\1\\s\\src\\WendyProfileModule\\Common\\DataLogReqHelper.cs", "CheckDataLogReq", 31);
			}
		}
	}
}
