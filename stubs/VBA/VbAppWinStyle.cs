// Stand-in for VBA.VbAppWinStyle of the VB runtime's type library (VBA): the window style of a
// started program (Shell), with the runtime's values.
namespace VBA
{
    public enum VbAppWinStyle
    {
        vbHide = 0,
        vbNormalFocus = 1,
        vbMinimizedFocus = 2,
        vbMaximizedFocus = 3,
        vbNormalNoFocus = 4,
        vbMinimizedNoFocus = 6,
    }
}
