/*
 * Plain data holders that pair an obsolete component with the components that replace it. Each
 * side is identified by a Guid and a message key, with only settable properties and no behaviour.
 */
namespace CommonDeviceInterface.ComponentsDatabase.UpdateSet
{
    using System;
    using System.Collections.Generic;

    public class ObsoleteComponents
    {
        public ObsoleteComponent ObsoleteObject { get; set; }
        public IEnumerable<ReplacementComponent> ReplacementObjects { get; set; }
    }

    public class ObsoleteComponent
    {
        public Guid ObsoleteGuid { get; set; }
        public string MsgKey { get; set; }
    }

    public class ReplacementComponent
    {
        public Guid ReplacementGuid { get; set; }
        public string ReplacementMsgKey { get; set; }
    }
}
