namespace AtgCommonModule.AtgComInterface
{
    // Protocol ids of the transport layer packages. The echo command (ping) goes over the command
    // message protocol, the protocol the com card's sign-in uses too.
    public enum ProtocolIds : ushort
    {
        CmdProtocolPing = 5
    }
}
