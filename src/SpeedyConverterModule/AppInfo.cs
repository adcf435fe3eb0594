namespace SpeedyConverterModule
{
    /// <summary>
    /// Module id under which the module's texts are registered (SpeedyConverterModule.ModuleKey).
    /// </summary>
    public static class AppInfo
    {
        public const string ModuleId = SpeedyConverterModule.ModuleKey;
    }
}
