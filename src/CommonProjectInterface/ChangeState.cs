namespace CommonProjectInterface
{
    /// <summary>
    /// Kinds of configuration changes a profile reports to its configuration-database manager; the
    /// numbers are the priorities the changes are filed under (a change of the key that selects the
    /// configuration template, a message to the user).
    /// </summary>
    public static class ChangeState
    {
        public enum ConfigurationChangeStateArt
        {
            ChangeTemplate = 1,
            Message = 2
        }
    }
}
