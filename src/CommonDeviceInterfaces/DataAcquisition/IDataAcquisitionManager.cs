namespace CommonDeviceInterfaces.DataAcquisition
{
    using System;

    /// <summary>
    /// Drives periodic refresh of view values by calling a provider's update on a timer of
    /// UpdateRate.
    /// </summary>
    public interface IDataAcquisitionManager
    {
        /// <summary>
        /// UpdateRate defines the rate with which the UpdateData-Methode from the IDataAcquisitionProvider should be called. Setting a new value doesn't change the current running update process
        /// </summary>
        TimeSpan UpdateRate { get; set; }

        /// <summary>
        /// Stop and Start are separate so a changed UpdateRate can take effect after a restart.
        /// </summary>
        void Stop();
        void Start();
    }
}
