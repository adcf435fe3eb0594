namespace CommonDeviceInterface.DeviceFunctions
{
    /// <summary>
    /// Credentials handed to a login or a command; each authentication strategy casts them to the
    /// kind it expects.
    /// </summary>
    public interface ICredentials
    {
    }
}
