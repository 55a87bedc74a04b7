// Stand-in for VBA.Collection of the VB runtime's type library (VBA): the collection that
// SAVBUtils' declarations pass. Declaration only; the IID is the library's _Collection.
namespace VBA
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("A4C46780-499F-101B-BB78-00AA00383CBB")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface Collection
    {
    }
}
