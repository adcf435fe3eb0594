/*
 * Holds the settable start URL string for this web content.
 */
namespace CommonUIInterface.WebContent
{
    public interface ILogicStudio
    {
        string StartUrl { get; set; }
    }
}
