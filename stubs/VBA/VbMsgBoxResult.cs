// Stand-in for VBA.VbMsgBoxResult of the VB runtime's type library (VBA): the button a MsgBox
// was closed with, with the runtime's values.
namespace VBA
{
    public enum VbMsgBoxResult
    {
        vbOK = 1,
        vbCancel = 2,
        vbAbort = 3,
        vbRetry = 4,
        vbIgnore = 5,
        vbYes = 6,
        vbNo = 7,
    }
}
