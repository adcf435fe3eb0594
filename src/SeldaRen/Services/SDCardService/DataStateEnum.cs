using CommonDAVFramework.Attributes;


namespace SeldaRen.Services.SDCardService
{
    /// <summary>
    /// Enum to evaluate the state of the data in the selected file node.
    /// </summary>
    public enum DataStateEnum
    {
        /// <summary>
        /// NoData and DataComplete share the icoNA LED, so the LED alone does not tell empty from
        /// complete. Both failure states show icoAlarm.
        /// </summary>
        [LedColor("icoNA")]NoData,             //empty    
        [LedColor("icoPending")]GatheringData, //Data is in generation
        [LedColor("icoNA")]DataComplete,       // ok
        [LedColor("icoAlarm")]CheckSumFailure, //red check sum fail
        [LedColor("icoAlarm")]DataFailure      //red corupt data

    }
}
