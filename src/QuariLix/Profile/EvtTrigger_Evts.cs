namespace QuariLix.Profile
{
    /// <summary>
    /// Event numbers of the event triggers of the digital inputs (split by EventIdHelper into the
    /// event id and the DataCaptureEvt slot): 2817 for input 1, 2818 for input 2.
    /// </summary>
    public enum EvtTrigger_Evts
    {
        Digital1 = 2817,
        Digital2 = 2818
    }
}
