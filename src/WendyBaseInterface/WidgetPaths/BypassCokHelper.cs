namespace WendyBaseInterface.WidgetPaths
{
    /// <summary>
    /// Helper class for getting paths to Bypass / COk channel widget data values.
    /// </summary>
    public static class BypassCokHelper
    {
        /// <summary>
        /// Get the path to the bypass affects channel Ok bson value (Data.Channel%d.BypassAffectsCOk.C)
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <returns></returns>
        public static string GetBypassAffectsChannelOkBsonPath(int channelNumber)
        {
            // Builds the path by plain concatenation with no range check. For example, channel 3
            // gives "Data.Channel3.BypassAffectsCOk.C".
            return "Data.Channel" + channelNumber.ToString() + ".BypassAffectsCOk.C";
        }
    }
}
