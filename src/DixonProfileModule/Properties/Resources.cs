/*
 * Defines string constants whose values are their own identifiers, used as lookup keys into a
 * translation dictionary, and keeps that dictionary's module id nested under ResourceKeys.Dll.
 */
namespace DixonProfileModule.Properties
{
    /// <summary>
    /// Keys of the module's strings that the code names (nameof); the texts come from the
    /// "DixonProfileModule" i18n dictionary under the same keys.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// nameof gives the identifier's text, so each value matches its name exactly, spelling
        /// included (lblDigitalOutpus, lblSources_Or_). Renaming a constant changes the key that is
        /// looked up, so the dictionary entry must be renamed with it.
        /// </summary>
        internal const string lbl0MustBeGreaterThan1 = nameof(lbl0MustBeGreaterThan1);
        internal const string lbl0MustBeGreaterThan1Including2 = nameof(lbl0MustBeGreaterThan1Including2);
        internal const string lbl0MustBeLessThan1Including2 = nameof(lbl0MustBeLessThan1Including2);
        internal const string lblCircuitMode = nameof(lblCircuitMode);
        internal const string lblDescription = nameof(lblDescription);
        internal const string lblDigitalOutpus = nameof(lblDigitalOutpus);
        internal const string lblNoDigitalInForKey1Selected = nameof(lblNoDigitalInForKey1Selected);
        internal const string lblNoDigitalInForKey2Selected = nameof(lblNoDigitalInForKey2Selected);
        internal const string lblNotRecommendedTimeWindow = nameof(lblNotRecommendedTimeWindow);
        internal const string lblSelectEvaluation = nameof(lblSelectEvaluation);
        internal const string lblSelectNewValue = nameof(lblSelectNewValue);
        internal const string lblSmaxAcceleration0P = nameof(lblSmaxAcceleration0P);
        internal const string lblSmaxAccelerationPP = nameof(lblSmaxAccelerationPP);
        internal const string lblSmaxDisplacement0P = nameof(lblSmaxDisplacement0P);
        internal const string lblSmaxDisplacementPP = nameof(lblSmaxDisplacementPP);
        internal const string lblSmaxVelocity0P = nameof(lblSmaxVelocity0P);
        internal const string lblSmaxVelocityPP = nameof(lblSmaxVelocityPP);
        internal const string lblSmaxVoltageInput0P = nameof(lblSmaxVoltageInput0P);
        internal const string lblSmaxVoltageInputPP = nameof(lblSmaxVoltageInputPP);
        internal const string lblSources_Or_ = nameof(lblSources_Or_);
        internal const string lblType = nameof(lblType);

        /// <summary>
        /// The nested static classes only group constants, so callers reach the id through the full
        /// path ResourceKeys.Dll.Name.
        /// </summary>
        internal static class ResourceKeys
        {
            internal static class Dll
            {
                /// <summary>
                /// Module id of the i18n dictionary.
                /// </summary>
                internal const string Name = "DixonProfileModule";
            }
        }
    }
}
