namespace CommonAdministrativeInterface.Remoting
{
    /// <summary>
    /// Shared remoting names.
    /// </summary>
    public class RemotingConstants
    {
        /// <summary>
        /// The name of the Remoting specific Culture
        /// </summary>
        public const string CULTURE_NAME = "Remoting";
    }
}
