namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Command ids of the ComCard Pro's user and audit-log commands (command execution protocol).
    /// ModifyUser (1713) and ChangeUserPassword (1719) are fixed by the cards' command tests; the
    /// other ids are inferred from their place in the same block.
    /// </summary>
    public enum BobCmd : ushort
    {
        LoginViaCredentials = 1710,
        GetConnectionInfoCmdId = 1711,
        AddUser = 1712,
        ModifyUser = 1713,
        DeleteUser = 1714,
        GetUser = 1715,
        SetUserLockedState = 1716,
        ChangeOwnPassword = 1718,
        ChangeUserPassword = 1719,
        AuditLogControl = 1720,
        SendSyslogTestMessage = 1721,
    }
}
