/*
 * Holds string keys whose values equal their own identifiers through nameof, so lblEvaluation has
 * the value "lblEvaluation". Renaming a constant therefore changes the key itself, and any
 * resource looked up by that key has to be renamed with it.
 */
namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Keys of the module's strings that the analysis attributes name; each key is its own name.
    /// </summary>
    internal static class Errors
    {
        /// <summary>
        /// Unlike the other keys, this one has neither the lbl nor the tt prefix.
        /// </summary>
        internal const string OrderAnalysis = nameof(OrderAnalysis);
        internal const string lbl0MustBeGreaterThan1 = nameof(lbl0MustBeGreaterThan1);
        internal const string lblAccelerationMode = nameof(lblAccelerationMode);
        internal const string lblBand5OrderMax = nameof(lblBand5OrderMax);
        internal const string lblBand5OrderMin = nameof(lblBand5OrderMin);
        internal const string lblBand6OrderMax = nameof(lblBand6OrderMax);
        internal const string lblBand6OrderMin = nameof(lblBand6OrderMin);
        internal const string lblBand7OrderMax = nameof(lblBand7OrderMax);
        internal const string lblBand7OrderMin = nameof(lblBand7OrderMin);
        internal const string lblBand8OrderMax = nameof(lblBand8OrderMax);
        internal const string lblBand8OrderMin = nameof(lblBand8OrderMin);
        /// <summary>
        /// The key carries placeholders 0 and 1 in its name, so callers presumably supply two
        /// values for it.
        /// </summary>
        internal const string lblDisableBothOrNoneOf_0_and_1 = nameof(lblDisableBothOrNoneOf_0_and_1);
        internal const string lblEvaluation = nameof(lblEvaluation);
        internal const string lblInvalidSpeedOrderFreqCombination = nameof(lblInvalidSpeedOrderFreqCombination);
        internal const string lblMeasuringRange = nameof(lblMeasuringRange);
        internal const string lblMustBeGreaterThanOrEqualTo = nameof(lblMustBeGreaterThanOrEqualTo);
        internal const string lblSelectedPeakVueFilter = nameof(lblSelectedPeakVueFilter);
        internal const string lblUsePeakVueWaveform = nameof(lblUsePeakVueWaveform);
        /// <summary>
        /// The tt keys pair with lbl keys of the same suffix: MeasuringRange, SelectedPeakVueFilter
        /// and UsePeakVueWaveform.
        /// </summary>
        internal const string ttMeasuringRange = nameof(ttMeasuringRange);
        internal const string ttSelectedPeakVueFilter = nameof(ttSelectedPeakVueFilter);
        internal const string ttUsePeakVueWaveform = nameof(ttUsePeakVueWaveform);
    }
}
