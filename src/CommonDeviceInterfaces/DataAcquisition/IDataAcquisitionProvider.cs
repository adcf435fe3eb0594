namespace CommonDeviceInterfaces.DataAcquisition
{
    /// <summary>
    /// Used by the IDataAcquisitionManager to call UpdateData to update the values shown in the view
    /// </summary>
    public interface IDataAcquisitionProvider
    {
        /// <summary>
        /// Called repeatedly by the manager, so it must tolerate being invoked while views are
        /// still updating.
        /// </summary>
        void UpdateData();
    }
}
