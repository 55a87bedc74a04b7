/*
 * The font style of a symbol as the SASymFontFlags attribute of the diagram XML holds it: bits, with
 * bold, italic and underline as Utilities.FONT_BOLD, FONT_ITALIC and FONT_UNDERLINE.
 */
namespace SADesigner
{
    public enum FontFlag
    {
        Plain = 0,
        Bold = Utilities.FONT_BOLD,
        Italic = Utilities.FONT_ITALIC,
        BoldAndItalic = Utilities.FONT_BOLD | Utilities.FONT_ITALIC,
        Underline = Utilities.FONT_UNDERLINE,
        Strikeout = 16,
        Subscript = 32,
        Superscript = 64
    }
}
