using DravaRia.AtgCommunication;


namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Block addresses of device functions; the second argument counts up per function with the
    /// first and third fixed.
    /// </summary>
    public class ProfileFunctions
    {

        #region BobFunctions
        /// <summary>
        /// Reset Latch 
        /// </summary>
        public static BlockAddress Ba_ResetLatchCh1Fct = new BlockAddress(14, 01, 0001);
        /// <summary>
        /// Reset Latch 
        /// </summary>
        public static BlockAddress Ba_ResetLatchCh2Fct = new BlockAddress(14, 02, 0001);
        /// <summary>
        /// Reset Latch 
        /// </summary>
        public static BlockAddress Ba_ResetLatchCh4Fct = new BlockAddress(14, 03, 0001);
        /// <summary>
        /// Reset Latch 
        /// </summary>
        public static BlockAddress Ba_ResetLatchCh5Fct = new BlockAddress(14, 04, 0001);
        /// <summary>
        /// AUTHENTICITY
        /// </summary>
        public static BlockAddress Ba_AuthentFct = new BlockAddress(14, 05, 0001);
        /// <summary>
        /// Extern Blocking
        /// </summary>
        public static BlockAddress Ba_ExternBlockingFct = new BlockAddress(14, 06, 0001);
        /// <summary>
        /// Gw Meldungsunterdrückung
        /// </summary>
        public static BlockAddress Ba_GwmFct = new BlockAddress(14, 07, 0001);
        /// <summary>
        /// Extern Bypass Cok 1
        /// </summary>
        public static BlockAddress Ba_ExternBlockingFctCh1 = new BlockAddress(14, 08, 0001);
        /// <summary>
        /// Extern Bypass Cok 2
        /// </summary>
        public static BlockAddress Ba_ExternBlockingFctCh2 = new BlockAddress(14, 09, 0001);
        #endregion

    }
}
