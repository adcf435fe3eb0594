/*
 * Declares a drag-and-drop contract over untyped drop data and targets.
 */
namespace JalbeVex.View
{
    public interface IDragDropHandler
    {
        bool FitsDrop(object dropData, object dropTarget);

        void Drop(object dropData, object dropTarget);

        object Drag(object dropTarget);
    }
}
