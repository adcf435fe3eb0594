using System;
using System.Windows;


namespace CommonUIInterface.DragAndDrop
{
    // Interface für Objekte, die mit Drag and Drop bewegt werden können
    // Sie entscheidet, ob ein Objekt aufgreifbar ist (möglicherweise abhängig vom Objekt on dem gedragt wird)
    // und liefert im zusammenspiel mit dem DragDropHandle die Dragable Objekte und den Preview
    public interface IDragable
    {
        // Supported Drag Methods: not all supported
        // use => if (((DragDropEffects)DragSupport & effects) == effects) {}
        DragDropEffects DragSupport { get; } // Move|Copy

        // Liefert den Objekttyp (zusatzinfo) für das Drag Objekt
        Type DragType { get; }

        // Preview Object sollte wenn möglich View nahe sein
        // effekt hängt von den Target Settings ab
        object GetDragObjectPreview(DragDropEffects effects);

        // Liefert das dragable Objekt für Move/Copy
        // bei Move wird das Objekt vorher gelöscht.
        // effekt hängt von den Target Settings ab
        // Die abhängikeit vom Target ist not tested - sollte eventuell weg
        object GetDragObject(DragDropEffects effects);
    }
}
