/*
 * Access levels for the system log, from Developer at 10 to Customer at 30.
 */
namespace SyvaTec.Services.SystemLog;

public enum SysLogAccessLevel {
    Developer = 10,
    Maintenance = 20,
    Customer = 30
}
