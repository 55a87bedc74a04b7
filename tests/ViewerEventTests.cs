/*
 * Checks that AxViewerEventMulticaster, called through _IViewerEvents, raises the matching
 * AxViewer event for each sink call. The viewer must be the sender, and the arguments must arrive
 * unchanged. Handlers append text to a shared list, so the assertions check both the content and
 * the order of delivery. The second test checks that the parameterless document-loaded call
 * reaches only its own handler.
 */
namespace Tests
{
    using System.Collections.Generic;
    using AxVisioViewer;
    using VisioViewer;
    using Xunit;

    // The viewer's connection point calls the multicaster through _IViewerEvents; AxViewer's own events must hear it.
    public class ViewerEventTests
    {
        [Fact]
        public void EventsCarryTheirArgumentsToAxViewerHandlers()
        {
            var viewer = new AxViewer();
            var heard = new List<string>();
            // Each entry starts with whether the sender is the viewer itself, which prints as
            // "True", followed by the event's argument fields.
            viewer.OnPageChanged += (s, e) => heard.Add((s == viewer) + " page " + e.pageIndex);
            viewer.OnSelectionChanged += (s, e) => heard.Add((s == viewer) + " shape " + e.shapeIndex);
            viewer.OnViewChanged += (s, e) => heard.Add((s == viewer) + " view " + e.pageXAtViewCenter + " " + e.pageYAtViewCenter + " " + e.zoomFactor);
            viewer.OnLayerChanged += (s, e) => heard.Add((s == viewer) + " layer " + e.layerIndex + " " + e.visible + " " + e.colorOverride + " " + e.color + " " + e.colorTrans);
            viewer.OnMarkupOverlaysVisibleChanged += (s, e) => heard.Add((s == viewer) + " markup " + e.markupOverlaysVisible);
            viewer.OnReviewerChanged += (s, e) => heard.Add((s == viewer) + " reviewer " + e.reviewerIndex + " " + e.reviewerVisible);

            _IViewerEvents sink = new AxViewerEventMulticaster(viewer);
            sink.OnPageChanged(2);
            sink.OnSelectionChanged(7);
            sink.OnViewChanged(1.5, 2.5, 0.75);
            // 0xFF00FF is 16711935 in decimal, which is how the color appears in the expected
            // layer string.
            sink.OnLayerChanged(3, true, false, 0xFF00FF, 0.25);
            sink.OnMarkupOverlaysVisibleChanged(true);
            sink.OnReviewerChanged(4, false);

            // The sequence comparison is element by element, so each sink call must raise exactly
            // one handler synchronously, in call order.
            Assert.Equal(new[]
            {
                "True page 2",
                "True shape 7",
                "True view 1.5 2.5 0.75",
                "True layer 3 True False 16711935 0.25",
                "True markup True",
                "True reviewer 4 False",
            }, heard);
        }

        [Fact]
        public void DocumentLoadedReachesItsHandlerOnly()
        {
            var viewer = new AxViewer();
            var heard = new List<string>();
            viewer.OnDocumentLoaded += (s, e) => heard.Add((s == viewer) + " loaded");
            // These handlers should stay silent; any entry from them would mean the loaded call
            // leaked into other events.
            viewer.OnDocumentUnloaded += (s, e) => heard.Add("unloaded");
            viewer.OnToolbarCustomized += (s, e) => heard.Add("toolbar");

            ((_IViewerEvents)new AxViewerEventMulticaster(viewer)).OnDocumentLoaded();

            Assert.Equal(new[] { "True loaded" }, heard);
        }
    }
}
