namespace SAVBUtils
{
    using System.Runtime.InteropServices;

    // The VB type (a UDT) that SASaveErrInfo fills from an error's number, source, description,
    // help file and help context; its fields follow those arguments.
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SAErrInfo
    {
        public int Number;
        [MarshalAs(UnmanagedType.BStr)]
        public string Source;
        [MarshalAs(UnmanagedType.BStr)]
        public string Description;
        [MarshalAs(UnmanagedType.BStr)]
        public string HelpFile;
        [MarshalAs(UnmanagedType.Struct)]
        public object HelpContextID;
    }
}
