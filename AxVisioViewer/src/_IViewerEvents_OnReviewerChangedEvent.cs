/*
 * Delegate and argument object for the reviewer-changed event. It holds the reviewer's index and
 * whether that reviewer is visible, both set by the constructor.
 */
namespace AxVisioViewer
{
    public delegate void _IViewerEvents_OnReviewerChangedEventHandler(object sender, _IViewerEvents_OnReviewerChangedEvent e);

    public class _IViewerEvents_OnReviewerChangedEvent
    {
        public int reviewerIndex;
        public bool reviewerVisible;

        public _IViewerEvents_OnReviewerChangedEvent(int reviewerIndex, bool reviewerVisible)
        {
            this.reviewerIndex = reviewerIndex;
            this.reviewerVisible = reviewerVisible;
        }
    }
}
