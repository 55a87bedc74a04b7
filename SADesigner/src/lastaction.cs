/*
 * The last clipboard action, which tells a paste after a cut from a paste after a copy.
 */
namespace SADesigner
{
    public enum lastaction
    {
        cut,
        copy
    }
}
