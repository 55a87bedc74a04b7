/*
 * Delegate and argument object for the layer-changed event: the layer index, its visibility,
 * whether its colour is overridden, the colour as an unsigned integer and its transparency, all
 * held in public fields.
 */
namespace AxVisioViewer
{
    public delegate void _IViewerEvents_OnLayerChangedEventHandler(object sender, _IViewerEvents_OnLayerChangedEvent e);

    public class _IViewerEvents_OnLayerChangedEvent
    {
        public int layerIndex;
        public bool visible;
        public bool colorOverride;
        public uint color;
        public double colorTrans;

        public _IViewerEvents_OnLayerChangedEvent(int layerIndex, bool visible, bool colorOverride, uint color, double colorTrans)
        {
            this.layerIndex = layerIndex;
            this.visible = visible;
            this.colorOverride = colorOverride;
            this.color = color;
            this.colorTrans = colorTrans;
        }
    }
}
