using System;
using System.Windows;

namespace CommonUIInterface.DragAndDrop
{
    // Interface für Objekte, die Drag and Drop unterstützen
    // Sie entschiedet: Grundsätzlich ob was draufkommen kann, wo was dropable ist und ob es überhaupt draufpasst
    // und im Zusammenspiel mit DragDropHandle ob das DroppObjekt übernommen werden darf oder nicht und eventuell zurückgewiesen wird
    public interface IDropable
    {
        // Liefert TRUE für Drag And Drop Object von diesem Objekt unterstützt wird.
        bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects);

        // droppObi ist bereits validiert und wird übernommen
        // ggf. will das Objekt nicht ?
        void Drop(object dropObj);
    }
}
