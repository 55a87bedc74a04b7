/*
 * Declares the COM dual interface for a set of file-system helpers: it builds and checks folder
 * paths, converts between long and short paths, and creates temporary files and folders. It also
 * shows a folder browser, copies and deletes folders, splits a path into folder and name, and
 * writes to a log file. Each member is an InternalCall stub that the runtime forwards to the COM
 * object, so no managed logic runs here. SA_File_Utils shares the GUID and names
 * SA_File_UtilsClass as its CoClass, so C# can construct it with new.
 */
namespace SAVBUtils
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // The type library's IID of _SA_File_Utils is not in the repository: this GUID is new.
    [ComImport]
    [Guid("9BD0D45C-940F-4960-ACCB-572B976D1C62")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface _SA_File_Utils
    {
        /// <summary>
        /// The order of the attributes varies from member to member and has no effect, but the
        /// order of the declarations sets the vtable slots, so members must keep this sequence to
        /// match the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60030000)]
        bool SA_File_ConstructFolderPath([MarshalAs(UnmanagedType.BStr), In] string v_strFolderName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x60030001)]
        string SA_File_GetFolderLocation([In] int v_hwnd, [In] enuSASpecialFolders v_enuSpecialFolder, [In] bool v_blnShortPath = false);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60030002)]
        string SA_File_GetTempFile([MarshalAs(UnmanagedType.BStr), In] string v_strPath, [In, MarshalAs(UnmanagedType.BStr)] string v_strPrefix, [In] int v_lngUnique, [In] bool v_blnShortPath = false, [In] bool v_blnAutoDelete = false);
        /// <summary>
        /// v_strFolderName is the only required argument; the path defaults to an empty string and
        /// both flags default to false.
        /// </summary>
        [DispId(0x60030003)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string SA_File_CreateTempFolder([MarshalAs(UnmanagedType.BStr), In] string v_strFolderName, [MarshalAs(UnmanagedType.BStr), In] string v_strPath = "", [In] bool v_blnEnsureUnique = false, [In] bool v_blnAutoDelete = false);
        /// <summary>
        /// FileName, like folder in the next two methods, is a BSTR passed by reference in both
        /// directions, so callers must pass a variable and the COM side may overwrite it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60030004)]
        bool SA_File_Exists([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FileName);
        [DispId(0x60030005)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SA_File_ValidFileName([In, MarshalAs(UnmanagedType.BStr)] string v_strFile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60030006)]
        bool SA_File_ValidFolderName([In, MarshalAs(UnmanagedType.BStr), Out] ref string folder);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60030007)]
        bool SA_File_FolderExists([In, MarshalAs(UnmanagedType.BStr), Out] ref string folder);
        [DispId(0x60030008)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string SA_File_GetLongPath([In, MarshalAs(UnmanagedType.BStr)] string ShortPath);
        /// <summary>
        /// The DispIds skip 0x6003000a, 0x6003000b and 0x6003000d around here, and more values
        /// later; late-bound IDispatch callers resolve members by these exact numbers, so they must
        /// not be renumbered.
        /// </summary>
        [DispId(0x60030009)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_File_GetShortPath([In, MarshalAs(UnmanagedType.BStr)] string LongPath);
        /// <summary>
        /// All six parameters after the window handle are ref, but because this is a COM interface
        /// C# lets callers omit the ref keyword and leave out the Optional ones. An omitted
        /// v_enuFlangs sends the four shdirtv flags OR-ed together, not zero.
        /// </summary>
        [DispId(0x6003000c)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string SA_File_FolderBrowser([In] int v_lngHWndOwner, [MarshalAs(UnmanagedType.BStr), Out, In] ref string odtvMsg, [MarshalAs(UnmanagedType.BStr), In, Out] ref string odtvTitle, [MarshalAs(UnmanagedType.BStr), Out, In, Optional, DefaultParameterValue("")] ref string odtvDefaultPath, [In, MarshalAs(UnmanagedType.Interface), Optional, Out] ref stdole.StdPicture odtvIcon, [In, Out, Optional, DefaultParameterValue(enuSA_ShDirTVFlags.shdirtvNewText | enuSA_ShDirTVFlags.shdirtvEditBox | enuSA_ShDirTVFlags.shdirtvReturnOnlyFSDirs | enuSA_ShDirTVFlags.shdirtvBrowseForComputer)] ref enuSA_ShDirTVFlags v_enuFlangs);
        /// <summary>
        /// This method differs from SA_File_GetTempFile only by the trailing
        /// v_blnDelayAutoDeleteUntilModuleExit, which defaults to true. The Ext variants below add
        /// a v_strExtension string after v_lngUnique, and SA_File_CreateTempFolder2 extends
        /// SA_File_CreateTempFolder in the same way.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x6003000e)]
        string SA_File_GetTempFile2([In, MarshalAs(UnmanagedType.BStr)] string v_strPath, [MarshalAs(UnmanagedType.BStr), In] string v_strPrefix, [In] int v_lngUnique, [In] bool v_blnShortPath = false, [In] bool v_blnAutoDelete = false, [In] bool v_blnDelayAutoDeleteUntilModuleExit = true);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x6003000f)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_File_GetTempFileExt([In, MarshalAs(UnmanagedType.BStr)] string v_strPath, [In, MarshalAs(UnmanagedType.BStr)] string v_strPrefix, [In] int v_lngUnique, [MarshalAs(UnmanagedType.BStr), In] string v_strExtension, [In] bool v_blnShortPath = false, [In] bool v_blnAutoDelete = false);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60030010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_File_GetTempFileExt2([MarshalAs(UnmanagedType.BStr), In] string v_strPath, [MarshalAs(UnmanagedType.BStr), In] string v_strPrefix, [In] int v_lngUnique, [MarshalAs(UnmanagedType.BStr), In] string v_strExtension, [In] bool v_blnShortPath = false, [In] bool v_blnAutoDelete = false, [In] bool v_blnDelayAutoDeleteUntilModuleExit = true);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x60030011)]
        string SA_File_CreateTempFolder2([MarshalAs(UnmanagedType.BStr), In] string v_strFolderName, [MarshalAs(UnmanagedType.BStr), In] string v_strPath = "", [In] bool v_blnEnsureUnique = false, [In] bool v_blnAutoDelete = false, [In] bool v_blnDelayAutoDeleteUntilModuleExit = true);
        /// <summary>
        /// SA_File_FolderCopy, SA_File_FolderDelete, SA_File_Path and SA_File_Name return an object
        /// unmarshaled from a VARIANT, so callers must check its runtime type before using it as a
        /// string or number.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0x60030015)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object SA_File_FolderCopy([In, MarshalAs(UnmanagedType.BStr)] string v_strSource, [MarshalAs(UnmanagedType.BStr), In] string v_strTarget, [In] bool v_blnOverwrite);
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0x60030016)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object SA_File_FolderDelete([MarshalAs(UnmanagedType.BStr), In] string v_strFolder, [In] bool v_blnForce);
        /// <summary>
        /// When v_enuDateStampType is omitted, enuDateStamp.DS_Modified is passed.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60030017)]
        string SA_File_DateStamp([In, MarshalAs(UnmanagedType.BStr)] string v_strFile, [In] enuDateStamp v_enuDateStampType = enuDateStamp.DS_Modified);
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0x60030018)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object SA_File_Path([In, MarshalAs(UnmanagedType.BStr)] string v_strFilePathName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60030019)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SA_File_Name([MarshalAs(UnmanagedType.BStr), In] string v_strFilePathName);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x6003001a)]
        string SA_File_AddSlashIfNeeded([In, MarshalAs(UnmanagedType.BStr)] string v_strPath);
        /// <summary>
        /// Both parameters have defaults, so this method can be called with no arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x6003001f)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_File_ActiveX_RegisteredPath([MarshalAs(UnmanagedType.BStr), In] string v_strObjectName = "sa2001.application", [In] bool v_blnShortPath = false);
        [DispId(0x60030024)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SA_File_IsReservedFile([MarshalAs(UnmanagedType.BStr), In] string v_strFileName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x60030025)]
        string SA_File_ReservedFilesAsXML();
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x60030026)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string SA_File_GetExtension([MarshalAs(UnmanagedType.BStr), In] string strPath);
        /// <summary>
        /// The log file name and the message are two separate BSTRs; SA_File_GetSaLogFile below
        /// takes no arguments and returns a string.
        /// </summary>
        [DispId(0x60030027)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SA_File_WriteLog([MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [MarshalAs(UnmanagedType.BStr), In] string v_strMsg);
        [DispId(0x60030028)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string SA_File_GetSaLogFile();
    }

    /// <summary>
    /// This coclass interface adds no members and carries the same GUID as _SA_File_Utils; the
    /// CoClass attribute makes new SA_File_Utils() create an SA_File_UtilsClass and return it as
    /// this interface.
    /// </summary>
    [ComImport]
    [Guid("9BD0D45C-940F-4960-ACCB-572B976D1C62")]
    [CoClass(typeof(SA_File_UtilsClass))]
    public interface SA_File_Utils : _SA_File_Utils
    {
    }
}
