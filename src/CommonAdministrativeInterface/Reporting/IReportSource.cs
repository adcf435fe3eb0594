/*
 * Report metadata: a user string plus settable header and subheader title keys.
 */
namespace CommonAdministrativeInterface.Reporting
{
    public interface IReportSource
    {
        string InvokingUser { get; set; }
        string HeaderTitleKey { get; set; }
        string SubHeaderTitleKey { get; set; }
    }
}
