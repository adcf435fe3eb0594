namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// describes the different possible direction in one of xyz axis
    /// </summary>
    [CommonDAVFramework.Attributes.EnumItemDisplayNameAttribute(MountingDirection.Horizontal, "lblHorizontal_90", 0)]
    [CommonDAVFramework.Attributes.EnumItemDisplayNameAttribute(MountingDirection.Vertical, "lblVertical", 0)]
    [CommonDAVFramework.Attributes.EnumItemDisplayNameAttribute(MountingDirection.Angle45Dec, "lbl45dec", 0)]
    [CommonDAVFramework.Attributes.EnumItemDisplayNameAttribute(MountingDirection.Omnidirectional, "lblOmnidirectional", 0)]
    public enum MountingDirection
    {
        /// <summary>
        /// Values take the compiler defaults 0 to 3 in declaration order, so inserting a member
        /// above Omnidirectional shifts every later number stored or compared as an integer.
        /// </summary>
        Horizontal,

        Vertical,

        /// <summary>
        /// +45° bzw. -45°
        /// </summary>
        Angle45Dec,
        /// <summary>
        /// Only this member has no display attribute entry gap; all four are listed with order 0.
        /// </summary>
        Omnidirectional
    }
}
