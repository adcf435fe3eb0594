/*
 * Carries an integer extended ID and a list of string parameters that are read back by position.
 */
namespace CommonDeviceInterface.LogEvent;

public class Context
{
    private readonly int extendedID;
    private readonly string[] parameter;

    public Context(int extendedID, params string[] parameter)
    {
        this.extendedID = extendedID;
        this.parameter = parameter;
    }

    public int GetExtendedID()
    {
        return this.extendedID;
    }

    public string GetGlobalParam(byte gpId)
    {
        // Returns an empty string instead of throwing when the array is null or gpId is at or past
        // its end; for example, two parameters with gpId 2 give "".
        return this.parameter?.Length > gpId ? parameter[gpId] : "";
    }
}
