/*
 * Declares an internal helper class whose only member is an empty constructor.
 */
namespace DixonProfileModule.ProfileDixon
{
    internal class DataCaptureEvtHelper
    {
        public DataCaptureEvtHelper()
        {
        }
    }
}
