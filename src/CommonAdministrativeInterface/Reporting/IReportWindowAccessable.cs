namespace CommonAdministrativeInterface.Reporting
{
    /// <summary>
    /// To support other than the default report to be integrated, the report module will be able to use other report window types.
    /// </summary>
    public interface IReportWindowAccessable<in T> where T : IReportSource
    {
        /// <summary>
        /// When showReport is false, the report is only built, for example for a later preview.
        /// </summary>
        void CreateReport(T reportSource, bool showReport);
        object GetDocumentPreviewControl();
    }
}
