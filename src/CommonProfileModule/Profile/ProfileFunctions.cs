/*
 * Holds the addresses of nine Function blocks and requests each of them from a configuration
 * container in one call. Every address is built with first argument 14 and last argument 1, and
 * the middle argument runs from 1 to 9.
 */
namespace CommonProfileModule.Profile {
    using DravaRia.AtgCommunication;

    using PelraVia.GeneratedCode;
    
    public class ProfileFunctions {
        /// <summary>
        /// These fields are public, static and writable, so reassigning one changes which address
        /// DefineAllFunktions requests under that name.
        /// </summary>
        public static BlockAddress Ba_ResetLatchCh1Fct = new BlockAddress(14, 1, 1);
        public static BlockAddress Ba_ResetLatchCh2Fct = new BlockAddress(14, 2, 1);
        public static BlockAddress Ba_ResetLatchCh4Fct = new BlockAddress(14, 3, 1);
        public static BlockAddress Ba_ResetLatchCh5Fct = new BlockAddress(14, 4, 1);
        public static BlockAddress Ba_AuthentFct = new BlockAddress(14, 5, 1);
        public static BlockAddress Ba_ExternBlockingFct = new BlockAddress(14, 6, 1);
        public static BlockAddress Ba_GwmFct = new BlockAddress(14, 7, 1);
        public static BlockAddress Ba_ExternBlockingFctCh1 = new BlockAddress(14, 8, 1);
        public static BlockAddress Ba_ExternBlockingFctCh2 = new BlockAddress(14, 9, 1);

        /// <summary>
        /// Calls GetBlock&lt;Function&gt; once per address, in declaration order. Each result is
        /// discarded, so the calls matter only for their effect on the container.
        /// </summary>
        public static void DefineAllFunktions(AtgContainer cfgContainer) {
            cfgContainer.GetBlock<Function>(ProfileFunctions.Ba_ResetLatchCh1Fct);
            cfgContainer.GetBlock<Function>(ProfileFunctions.Ba_ResetLatchCh2Fct);
            cfgContainer.GetBlock<Function>(ProfileFunctions.Ba_ResetLatchCh4Fct);
            cfgContainer.GetBlock<Function>(ProfileFunctions.Ba_ResetLatchCh5Fct);
            cfgContainer.GetBlock<Function>(ProfileFunctions.Ba_AuthentFct);
            cfgContainer.GetBlock<Function>(ProfileFunctions.Ba_ExternBlockingFct);
            cfgContainer.GetBlock<Function>(ProfileFunctions.Ba_GwmFct);
            cfgContainer.GetBlock<Function>(ProfileFunctions.Ba_ExternBlockingFctCh1);
            cfgContainer.GetBlock<Function>(ProfileFunctions.Ba_ExternBlockingFctCh2);
        }
    }
}
