namespace CommonDeviceInterface.DeviceFunctions
{
    /// <summary>
    /// Credentials of a login with a user name and a password (the ComCard Pro system login).
    /// </summary>
    public class NamePasswordCredentials : ICredentials
    {
        public NamePasswordCredentials(string loginName, string password)
        {
            LoginName = loginName;
            Password = password;
        }

        public string LoginName { get; }

        public string Password { get; }
    }
}
