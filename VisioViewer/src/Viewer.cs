/*
 * Combines IViewer and _IViewerEvents_Event into one COM interface; new Viewer() creates
 * ViewerClass.
 */
namespace VisioViewer
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("F7F76FFB-E829-4360-9E57-F69C27FBA08A"), CoClass(typeof(ViewerClass))]
    public interface Viewer : IViewer, _IViewerEvents_Event
    {
    }
}
