// Stand-in for VBA.ErrObject of the VB runtime's type library (VBA): the Err object that
// SAVBUtils' declarations pass. Declaration only; the IID is the library's _ErrObject.
namespace VBA
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("A4C466B8-499F-101B-BB78-00AA00383CBB")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ErrObject
    {
    }
}
