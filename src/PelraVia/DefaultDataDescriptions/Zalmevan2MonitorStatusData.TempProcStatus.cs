/*
 * Hands the document and prefix to setTempProcStatusDataHelper eight times, once for each number 1
 * through 8, passed as a byte.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using ByteSerializer;

namespace PelraVia.DefaultDataDescriptions
{
    public partial class Zalmevan2MonitorStatusData
    {        
        public static void AddTempProcStatusData(BsonDocument doc, string pathPrefix = "")
        {
            for (byte procNo = 1; procNo <= 8; procNo++)
            {
                setTempProcStatusDataHelper(doc, procNo, pathPrefix);
            }       
        }
    }
}
