using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon
{
    public abstract partial class AbstractAnalysisViewModel : BindableBase, IResetCustomSetting
    {
        /// <summary>
        /// Parser code depends on profile kind: combined profiles use 11, plain ones 1.
        /// </summary>
        protected virtual ushort OrderAnalyseModbusParserConst => _isCombinedProfile ? (ushort)11 : (ushort)1;
    }
}
