namespace IxveRa
{
    /// <summary>
    /// Indices of the com card's blocks in its status component (BlockAddress.COMPONENT_STATUSMANAGER):
    /// the SD card state of the card (WendyStatus, read at 4.2 by the system's log service) and
    /// the license state (4.3, as the profile's OPC data reads it).
    /// </summary>
    public enum StandardComponentIndex : byte
    {
        WendyStatus = 2,
        LicenseStatus = 3
    }
}
