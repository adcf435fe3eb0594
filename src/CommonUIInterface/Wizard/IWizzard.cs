/*
 * Lets pages move the wizard forward or back.
 */
namespace CommonUIInterface.Wizard
{
    public interface IWizzard
    {
        void Next();
        void Back();
    }
}
