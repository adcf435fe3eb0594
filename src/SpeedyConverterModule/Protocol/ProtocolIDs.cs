/*
 * Ushort identifiers for the two protocol kinds: request-response and notification.
 */
namespace SpeedyConverterModule.Protocol
{
    public enum ProtocolIDs : ushort
    {
        RequestResponse = 1,
        Notification = 2
    }
}
