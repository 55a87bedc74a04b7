/*
 * The kinds of item an offline encyclopedia file lists; VisioFolderManager takes 1 for a diagram and
 * any other value for a definition.
 */
namespace SADesigner
{
    public static class DiagramItems
    {
        public const short Diagram = 1;
    }
}
