/*
 * Delegate and argument object for the selection-changed event; shapeIndex holds the shape index
 * reported, as a public field.
 */
namespace AxVisioViewer
{
    public delegate void _IViewerEvents_OnSelectionChangedEventHandler(object sender, _IViewerEvents_OnSelectionChangedEvent e);

    public class _IViewerEvents_OnSelectionChangedEvent
    {
        public int shapeIndex;

        public _IViewerEvents_OnSelectionChangedEvent(int shapeIndex)
        {
            this.shapeIndex = shapeIndex;
        }
    }
}
