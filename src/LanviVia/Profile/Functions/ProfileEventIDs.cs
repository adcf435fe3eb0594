namespace LanviVia.Profile.Functions
{
    /// <summary>
    /// Event numbers of the state events of the digital outputs' limit gauges 1 to 6 (split by
    /// EventIdHelper into the event id and the DataCaptureEvt slot), as the Dixon temperature/process
    /// card writes them.
    /// </summary>
    public enum ProfileEventIDs : uint
    {
        St_Analog01 = 0x0A01,
        St_Analog02 = 0x0A02,
        St_Analog03 = 0x0A03,
        St_Analog04 = 0x0A04,
        St_Analog05 = 0x0A05,
        St_Analog06 = 0x0A06
    }
}
