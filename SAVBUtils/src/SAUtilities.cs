/*
 * Lets C# code write new SAUtilities() to create a SAUtilitiesClass COM object.
 */
namespace SAVBUtils
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("8DAE72B7-7DA9-4F13-9763-F9DD5C53B746")]
    [CoClass(typeof(SAUtilitiesClass))]
    public interface SAUtilities : _SAUtilities
    {
    }
}
