namespace CommonDeviceInterface.Device
{
    public interface ISimulatedDevice
    {
        /// <summary>
        /// Returns true if simulation is active on this machine studio
        /// </summary>
        bool IsSimulationActiveByThisMachineStudio();

        /// <summary>
        /// Returns true if simulation is active somewhere
        /// </summary>
        bool IsSimulationActiveByAnyMachineStudio();

        /// <summary>
        /// Still in preparations
        /// </summary>
        bool IsDialogActive { get; }

        /// <summary>
        /// Terminates Device Simulation 
        /// </summary>
        bool CloseSimulation();
    }
}
