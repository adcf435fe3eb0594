using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;

namespace DeviceUtility.Verification
{
    /// <summary>
    /// Gate of the plugin files: a module file passes only when it carries the strong-name public
    /// key of the program itself. The key is read from the file's metadata, so the check loads no
    /// module into the process. A program without a key lets no module file pass.
    /// </summary>
    public static class ModuleVerificationHelper
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Throws a SecurityException for the first file that fails, before any file is loaded.
        /// </summary>
        public static void VerifyModuleFiles(IEnumerable<string> moduleFileNames)
        {
            var programKey = typeof(ModuleVerificationHelper).Assembly.GetName().GetPublicKey();

            foreach (var moduleFileName in moduleFileNames)
            {
                if (!HasKey(moduleFileName, programKey))
                {
                    logger.Error("Module file failed verification: " + moduleFileName);
                    throw new SecurityException("Module file failed verification: " + moduleFileName);
                }
            }

            logger.Info("All module files are verified.");
        }

        private static bool HasKey(string moduleFileName, byte[] programKey)
        {
            if (programKey == null || programKey.Length == 0)
                return false;

            try
            {
                var moduleKey = AssemblyName.GetAssemblyName(moduleFileName).GetPublicKey();
                return moduleKey != null && moduleKey.SequenceEqual(programKey);
            }
            catch (Exception exception) when (exception is BadImageFormatException || exception is IOException || exception is ArgumentException)
            {
                // Not an assembly, or unreadable.
                logger.Error("Module file could not be read: " + moduleFileName, exception);
                return false;
            }
        }
    }
}
