/*
 * States of data gathering, each tagged with an LED icon key; both failure states use the alarm
 * icon.
 */
using CommonDAVFramework.Attributes;

namespace SyvaTec.Services.SDCardService;

public enum DataStateEnum {
    [LedColor("icoNA")]
    NoData,
    [LedColor("icoPending")]
    GatheringData,
    [LedColor("icoNA")]
    DataComplete,
    [LedColor("icoAlarm")]
    CheckSumFailure,
    [LedColor("icoAlarm")]
    DataFailure,
}
