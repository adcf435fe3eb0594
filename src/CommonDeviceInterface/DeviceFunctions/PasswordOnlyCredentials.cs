namespace CommonDeviceInterface.DeviceFunctions
{
    /// <summary>
    /// Credentials of a login that asks for a password only (the classic com card's system login).
    /// </summary>
    public class PasswordOnlyCredentials : ICredentials
    {
        public PasswordOnlyCredentials(string password)
        {
            Password = password;
        }

        public string Password { get; }
    }
}
