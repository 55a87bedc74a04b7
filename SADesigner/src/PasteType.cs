/*
 * How a paste was asked for: from the context menu (at the last mouse-up point) or from the keyboard.
 */
namespace SADesigner
{
    public enum PasteType
    {
        contextmenu,
        keyboard
    }
}
