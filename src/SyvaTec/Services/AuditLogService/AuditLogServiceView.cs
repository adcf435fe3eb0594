using System.Windows.Controls;

namespace SyvaTec.Services.AuditLogService
{
    /// <summary>
    /// View of the audit log service; the code only names it.
    /// </summary>
    public class AuditLogServiceView : UserControl
    {
    }
}
