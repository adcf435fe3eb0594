/*
 * Resolves a message key to text by asking each imported message table in turn. The first non-null
 * answer wins, and a key no table knows is returned unchanged.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;

using WendyBaseInterface.LogMessages;

namespace SeldaRen.Services.SystemLog.SystemLogExtension.LogMessageManager
{
    [Export(typeof(ILogMessageManager))]
    public class LogMessageManagerImpl : ILogMessageManager
    {
        [Import(typeof(ILogMessageTable))]
        IEnumerable<ILogMessageTable> tables;

        public string GetMessage(string msg)
        {
            foreach (var table in tables)
            {
                var message = table.GetMessage(msg);
                if (message != null)
                {
                    return message;
                }
            }

            return msg;
        }
    }
}
