/*
 * Contract that calls up help for a topic given as a string.
 */
namespace CommonUIInterface.Help
{
    public interface IHelpManager
    {
        void CallHelp(string topic);
    }
}
