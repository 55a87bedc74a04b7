// Stand-in for SAElements, the modelling tool's constants that the add-in uses.
// ProcessDFD is the business-process diagram type the code works with; WMFType is the extension that
// replaces ".DGX" in a diagram's file name.
namespace SAElements
{
    public static class MINORTYPE
    {
        public const int ProcessDFD = 142;
    }

    public static class MAINTENANCE
    {
        public const string WMFType = ".wmf";
    }
}
