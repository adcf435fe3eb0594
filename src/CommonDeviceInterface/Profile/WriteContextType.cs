namespace CommonDeviceInterface.Profile
{
    /// <summary>
    /// Enum to define the usage context of the write of the config file
    /// </summary>
    public enum WriteContextType
    {
        /// <summary>
        /// DEFAULT is 0 and is the value of an unset context.
        /// </summary>
        DEFAULT = 0,            //If the context is unkown or nothing is set (send via right mouse click)
        SEND_FROM_EDITOR = 1,   //Send from editor
        EXPORT_TO_FILE = 2,     //Config is exported to the file system via export action
        SEND_FROM_OVERVIEW = 3, //Send from Cockpits Overview TAB
        SEND_FROM_WIZZARD = 4,  //Send form any wizzard
        DRAG_AND_DROP = 5       //Send by drag and drop action from file to cockpit
    }
}
