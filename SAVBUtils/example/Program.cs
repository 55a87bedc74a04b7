namespace SAVBUtilsExample
{
    using System;
    using SAVBUtils;

    // Calls the VB utility library through its interop classes: a new GUID, a file name quoted
    // when it needs it, and whether that file exists. Needs the library registered (COM).
    internal static class Program
    {
        private static void Main(string[] args)
        {
            SAUtilitiesClass utilities = new SAUtilitiesClass();
            Console.WriteLine(utilities.SAGuidGen());

            string fileName = args.Length > 0 ? args[0] : @"C:\Program Files\SA\sa.log";
            string text = fileName;
            bool quoteBlank = false;
            Console.WriteLine(utilities.SAQuoteIfNeeded(ref text, ref quoteBlank));

            SA_File_UtilsClass files = new SA_File_UtilsClass();
            Console.WriteLine(files.SA_File_Exists(ref fileName));
        }
    }
}
