using System.Collections.Generic;

namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// Several status tree nodes taken together, as a drag of more than one node hands them on.
    /// </summary>
    public class StatusNodeContainer : List<StatusNodeTree>
    {
    }
}
