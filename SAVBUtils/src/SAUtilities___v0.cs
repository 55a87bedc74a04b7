/*
 * Declares a hidden COM interface listing the same methods, in the same order, as
 * SAUtilitiesClass. Its DispIds share their low word with the class's, while the high word is
 * 0x6008 instead of 0x6003. As a ComImport interface with no InterfaceType attribute it is treated
 * as dual, so early-bound calls go through vtable slots fixed by declaration order and late-bound
 * calls go by DispId. The FHidden flag keeps it out of type-library browsers, and SAUtilitiesClass
 * does not list it among the interfaces it implements.
 */
namespace SAVBUtils
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declaration order is binding: moving, adding or removing a method shifts every later vtable
    /// slot, so early-bound calls through this interface would reach the wrong COM method.
    /// </summary>
    [ComImport, Guid("D2163D5E-9A0C-4CA1-994A-7551B5AD0FA5"), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface SAUtilities___v0
    {
        /// <summary>
        /// 0x60080000 is 1611137024, exactly 327680 (0x50000) above the 1610809344 on
        /// SAUtilitiesClass.SAMax; each method here differs from its namesake in the class by that
        /// same amount.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080000)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SAMax([MarshalAs(UnmanagedType.Struct)] [In, Out] ref object vValue1, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object vValue2);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080001)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SAMin([MarshalAs(UnmanagedType.Struct)] [In, Out] ref object vValue1, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object vValue2);
        /// <summary>
        /// The attribute order differs from the class ([MarshalAs] before [In, Out]), but attribute
        /// order has no effect, so the marshalling is the same.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080002)]
        void SASetFont([In, Out] ref int lngDC, [MarshalAs(UnmanagedType.BStr)] [In, Out] ref string strFontName, [In, Out] ref short intFontSize);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080003)]
        void SARemoveFont([In, Out] ref int lngDC);
        /// <summary>
        /// 0x60080004 matches the class's 1610809348 in its low word, 4. As there, the optional ref
        /// parameters keep their defaults in DefaultParameterValue, since C# cannot write = value
        /// on a ref parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080004)]
        void SADrawText([MarshalAs(UnmanagedType.BStr)] [In, Out] ref string strText, [In, Out] ref short intX, [In, Out] ref short intY, [In, Out] ref int lngDC, [In, Out] ref int lngColour, [Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr), In, Out] ref string strFontName, [Optional, DefaultParameterValue((short) -1), In, Out] ref short intFontSize, [Optional, In, Out] ref int lngBackColour, [Optional, In, Out] ref bool blnOpaque);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080005)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAGuidGen();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080006)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAGetWindowsUserName();
        /// <summary>
        /// 0x60080007 is offset 7, the eighth slot; the default SA_NF_NameSamCompatible is copied
        /// into each caller when it is built, so a caller keeps the value it was built with.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080007)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAGetWindowsUserNameEx([In] enuSA_Extended_Name_Format v_enuExtendedFormat = enuSA_Extended_Name_Format.SA_NF_NameSamCompatible);
        /// <summary>
        /// Both this and SASetSetting default SectionName to "Wizard"; if one default changed
        /// alone, calls that omit the section would read and write under different names.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080008)]
        bool SAGetSetting([MarshalAs(UnmanagedType.BStr), In, Out] ref string itemName, [MarshalAs(UnmanagedType.BStr), In, Out] ref string Value, [In, Out] ref int lenValue, [Optional, DefaultParameterValue("Wizard"), MarshalAs(UnmanagedType.BStr), In, Out] ref string SectionName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080009)]
        bool SASetSetting([MarshalAs(UnmanagedType.BStr), In, Out] ref string settingName, [MarshalAs(UnmanagedType.BStr), In, Out] ref string Value, [Optional, DefaultParameterValue("Wizard"), MarshalAs(UnmanagedType.BStr), In, Out] ref string SectionName);
        /// <summary>
        /// The string parameter is [In] and by value, so unlike its by-reference neighbours nothing
        /// the COM side does can change the caller's variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008000a)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SACStringToVBString([MarshalAs(UnmanagedType.BStr), In] string cstring);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008000b)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAQuoteIfNeeded([MarshalAs(UnmanagedType.BStr), In, Out] ref string Str, [Optional, DefaultParameterValue(false), In, Out] ref bool bQuoteBlank);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008000c)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAUnQuote([MarshalAs(UnmanagedType.BStr), In, Out] ref string Str);
        /// <summary>
        /// 0x6008000e is offset 14, the same as the class's 1610809358, and the next method follows
        /// at 15.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008000e)]
        void SAShowToolTip([In] int v_lngHwnd, [MarshalAs(UnmanagedType.BStr), In] string v_strTipText, [In] bool v_blnShow);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008000f)]
        void SAFormLanguageSetUp([MarshalAs(UnmanagedType.IDispatch), In, Out] ref object obj);
        /// <summary>
        /// The default "." for v_strSeperator is a plain C# default, so only the separator can be
        /// omitted; both version strings are required.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080010)]
        enuSA_VersionCompare SACompareVersionStrings([MarshalAs(UnmanagedType.BStr), In] string v_strVersionA, [MarshalAs(UnmanagedType.BStr), In] string v_strVersionB, [MarshalAs(UnmanagedType.BStr), In] string v_strSeperator = ".");
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080012)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SATrimLeftWhiteSpace([MarshalAs(UnmanagedType.BStr), In] string s);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080013)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SATrimRightWhiteSpace([MarshalAs(UnmanagedType.BStr), In] string s);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080014)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SATrimWhiteSpace([MarshalAs(UnmanagedType.BStr), In] string s);
        /// <summary>
        /// The returned SAErrInfo is marshalled by value, its BStr fields becoming managed strings
        /// and HelpContextID a boxed VARIANT value; an omitted help context goes as the string "".
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080015)]
        SAErrInfo SASaveErrInfo([In] int v_lngNumber, [MarshalAs(UnmanagedType.BStr), In] string v_strSource, [MarshalAs(UnmanagedType.BStr), In] string v_strDescription, [Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr), In] string v_strHelpFile, [Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.Struct), In] object v_varHelpContextID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080016)]
        SAErrInfo SASaveErrInfoFromErr([MarshalAs(UnmanagedType.Interface), In] VBA.ErrObject v_objErr);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080017)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAGetLocalValueForMSOffice([MarshalAs(UnmanagedType.BStr), In] string v_strDefaultEnglishSettingValue);
        /// <summary>
        /// Every parameter has a plain C# default (0, 0, "", "", "", -1), so any trailing ones can
        /// be dropped; the VARIANT result arrives as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SA_FindWindowByPrefixPostFix([In] int v_lngParenthWnd = 0, [In] int v_lngChildHwnd = 0, [MarshalAs(UnmanagedType.BStr), In] string v_strClassNamePrefix = "", [MarshalAs(UnmanagedType.BStr), In] string v_strClassNamePostFix = "", [MarshalAs(UnmanagedType.BStr), In] string v_strWindowNamePrefix = "", [In] int v_lngWindowUserData = -1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080019)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_ReadWindowText([In] int window_hwnd);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008001a)]
        int SA_WriteWindowText([In] int v_lngHwnd, [MarshalAs(UnmanagedType.BStr), In] string v_strText);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008001b)]
        void SA_SetWindowUserData([In] int v_lngHwnd, [In] int v_lngValue);
        /// <summary>
        /// The handle parameter is a VARIANT here but an int in SA_SetWindowUserData at 0x6008001b,
        /// so the two members of the pair are called with different argument types.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008001c)]
        int SA_GetWindowUserData([MarshalAs(UnmanagedType.Struct), In] object v_lngHwnd);
        /// <summary>
        /// lTimeOut's default 0x77359400 is filled in at each call site that omits it, and
        /// eWindowStyle's default vbNormalFocus, given in attribute form, is filled in the same
        /// way.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008001d)]
        bool SA_ShellAndWaitForTermination([MarshalAs(UnmanagedType.BStr), In, Out] ref string sShell, [Optional, DefaultParameterValue(VBA.VbAppWinStyle.vbNormalFocus), In] VBA.VbAppWinStyle eWindowStyle, [Optional, MarshalAs(UnmanagedType.BStr), In, Out] ref string sError, [In] int lTimeOut = 0x77359400);
        /// <summary>
        /// 0x60080021 is offset 33, matching the class's 1610809377; omitted Title and hWnd go as
        /// missing-argument VARIANTs, and Buttons as vbOKOnly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080021)]
        VBA.VbMsgBoxResult SA_MsgBox([MarshalAs(UnmanagedType.BStr), In, Out] ref string Prompt, [Optional, DefaultParameterValue(VBA.VbMsgBoxStyle.vbOKOnly), In, Out] ref VBA.VbMsgBoxStyle Buttons, [Optional, MarshalAs(UnmanagedType.Struct), In, Out] ref object Title, [Optional, MarshalAs(UnmanagedType.Struct), In, Out] ref object hWnd);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080022)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAGetTextForSize([In] int v_hdc, [MarshalAs(UnmanagedType.BStr), In] string v_strText, [In] int v_lngMaxLen, [In] bool v_blnEllipsisSuffix);
        /// <summary>
        /// The handle here is [In, Out] ref, so early-bound callers pass the address of their
        /// variable and see any change the COM side writes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080025)]
        void SA_RemoveFormStyleButtons([In, Out] ref int v_lngHwnd, [In] bool v_blnRemoveMinButton, [In] bool v_blnRemoveMaxButton, [In] bool v_blnRemoveSysMenu);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080026)]
        void SA_RemoveFormSysMenus([In] int v_lngHwnd, [In] bool v_blnRemoveRestore, [In] bool v_blnRemoveMove, [In] bool v_blnRemoveSize, [In] bool v_blnRemoveMinimize, [In] bool v_blnRemoveMaximize, [In] bool v_blnRemoveSeperator, [In] bool v_blnRemoveClose);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080029)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_Util_FixAuditID([MarshalAs(UnmanagedType.BStr), In] string v_strAuditID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008002a)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_Util_AutidIDFromString([MarshalAs(UnmanagedType.BStr), In] string v_strString);
        /// <summary>
        /// The audit ID is a VARIANT, unlike the BStr parameters of the two methods before it at
        /// 0x60080029 and 0x6008002a.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008002b)]
        bool SA_Util_IsPermittedAuditId([MarshalAs(UnmanagedType.Struct), In] object strAuditID);
        /// <summary>
        /// The two keys are 16-bit shorts on this interface as on the class, so an int value needs
        /// an explicit cast at the call site.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008002c)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_Util_GetLabelForPropertyInType([In] short v_intMajor, [In] short v_intMinor, [MarshalAs(UnmanagedType.BStr), In] string v_strProperty);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008002f)]
        int SA_Util_GetMaximumItemNameLength();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080030)]
        bool SA_Util_IsValidItemName([MarshalAs(UnmanagedType.BStr), In] string v_strName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080031)]
        bool SA_Util_IsAlphaBetical([MarshalAs(UnmanagedType.BStr), In] string v_strString);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080032)]
        bool SA_Util_IsAlphaNumeric([MarshalAs(UnmanagedType.BStr), In] string v_strString);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080033)]
        bool SA_Util_IsNumericOnly([MarshalAs(UnmanagedType.BStr), In] string v_strString);
        /// <summary>
        /// The picture comes back as an IPicture interface pointer, and the byte Array goes in and
        /// out by reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080036)]
        [return: MarshalAs(UnmanagedType.Interface)]
        stdole.IPicture SA_Util_PictureFromByteArray([In, Out] ref Array b);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080037)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_Util_EncodeBase64([In, Out] ref Array arrData);
        /// <summary>
        /// Here the Array is the return value, whereas SA_Util_EncodeBase64 just above takes its
        /// Array by reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080038)]
        Array SA_Util_DecodeBase64([MarshalAs(UnmanagedType.BStr), In] string strData);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080039)]
        int SA_Util_PictureToByteArray([In, Out] ref Array bBitmap, [MarshalAs(UnmanagedType.Interface), In] stdole.IPicture pic);
        /// <summary>
        /// 0x60080041 is offset 65; the optional width and height come back by reference, and
        /// v_lngMaxPixelWidth defaults to 0x400, or 1024.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080041)]
        int SA_DiagramToBitmap([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [Optional, In, Out] ref int r_lngWidth, [Optional, In, Out] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 0x400);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080042)]
        int SA_DiagramToBitmap2([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [Optional, In, Out] ref int r_lngWidth, [Optional, In, Out] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 0x400, [In] bool v_blnGenHotspotmap = true);
        /// <summary>
        /// Here the width and hotspot defaults use the attribute form, while SA_DiagramToBitmap2
        /// writes them as = 0x400 and = true; both forms give the same default values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080043)]
        int SA_DiagramToBitmap3([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [Optional, In, Out] ref int r_lngWidth, [Optional, In, Out] ref int r_lngHeight, [Optional, DefaultParameterValue(0x400), In] int v_lngMaxPixelWidth, [Optional, DefaultParameterValue(true), In] bool v_blnGenHotspotmap, [Optional, In, Out] ref int r_lngLeft, [Optional, In, Out] ref int r_lngTop, [Optional, In, Out] ref int r_lngRight, [Optional, In, Out] ref int r_lngBottom, [Optional, In, Out] ref double r_dblScale);
        /// <summary>
        /// Width and height have no [Optional] here, so every caller must supply them;
        /// SA_DiagramToJPEG at 0x60080045 makes them optional and adds an error string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080044)]
        int SA_DiagramToJPEGNoErrStr([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [In, Out] ref int r_lngWidth, [In, Out] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 0x400);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080045)]
        int SA_DiagramToJPEG([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [Optional, In, Out] ref int r_lngWidth, [Optional, In, Out] ref int r_lngHeight, [Optional, DefaultParameterValue(0x400), In] int v_lngMaxPixelWidth, [Optional, MarshalAs(UnmanagedType.BStr), In, Out] ref string r_strErrorMsg);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080046)]
        int SA_DiagramToPNGNoErrStr([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [In, Out] ref int r_lngWidth, [In, Out] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 0x400);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080047)]
        int SA_DiagramToPNG([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [Optional, In, Out] ref int r_lngWidth, [Optional, In, Out] ref int r_lngHeight, [Optional, DefaultParameterValue(0x400), In] int v_lngMaxPixelWidth, [Optional, MarshalAs(UnmanagedType.BStr), In, Out] ref string r_strErrorMsg);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080048)]
        int SA_DiagramToSVGNoErrStr([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName);
        /// <summary>
        /// r_strErrorMsg is the only in/out parameter; the ID and file name are in-only.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080049)]
        int SA_DiagramToSVG([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [Optional, MarshalAs(UnmanagedType.BStr), In, Out] ref string r_strErrorMsg);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080053)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_GetConnectStringFromSA([MarshalAs(UnmanagedType.BStr), In] string strCon);
        /// <summary>
        /// Three in/out arguments, so the flag and both keys may come back changed after the call;
        /// the icon returns as a StdPicture interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080054)]
        [return: MarshalAs(UnmanagedType.Interface)]
        stdole.StdPicture SA_GetUserSuppliedIconForExplorer([In, Out] ref int lngMajorKey, [In, Out] ref int lngMinorKey, [In, Out] ref bool booUserSuppliedExplorerIconsExist);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080055)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SA_ResetExplorerIconsForNewEncy();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080056)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SA_GetLastIconForExplorerErrorMsg([MarshalAs(UnmanagedType.BStr), In, Out] ref string strLastIconForExplorerErrorMsg);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080059)]
        bool SAUtil_IsSAActive();
        /// <summary>
        /// The argument and the result are both VARIANTs, and the argument is in/out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008005a)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SAUtil_CheckForNull([MarshalAs(UnmanagedType.Struct), In, Out] ref object oObj);
        /// <summary>
        /// The position goes in and can come back changed through r_lngPos, and the property and
        /// value strings can be written back through their ref parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008005b)]
        bool SAUtil_GetNextProperty([MarshalAs(UnmanagedType.BStr), In] string strMemo, [In, Out] ref int r_lngPos, [MarshalAs(UnmanagedType.BStr), In, Out] ref string r_strProperty, [MarshalAs(UnmanagedType.BStr), In, Out] ref string r_strValue);
        /// <summary>
        /// r_colList is an interface pointer to a VBA Collection passed by reference; the two bool
        /// flags default to false when left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6008005c)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ShowListSelector([MarshalAs(UnmanagedType.BStr), In] string v_strCaption, [MarshalAs(UnmanagedType.Interface), In, Out] ref VBA.Collection r_colList, [MarshalAs(UnmanagedType.BStr), In] string v_strInitialSelectedValue, [In] bool v_blnMultipleRowSelect = false, [In] bool v_blnPositionNextToMouse = false);
        /// <summary>
        /// 0x60080068 is offset 104, matching the class's 1610809448; omitted arguments become
        /// Help_Mode_TOC, "" and 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080068)]
        bool SA_Util_Help([Optional, DefaultParameterValue(eHelpModes.Help_Mode_TOC), In, Out] ref eHelpModes eHelpMode, [Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr), In, Out] ref string szHelpID, [Optional, DefaultParameterValue(0), In, Out] ref int lParentWnd);
        /// <summary>
        /// The last slot of this interface, at offset 105 (0x60080069 here, 1610809449 in the
        /// class); it takes nothing and returns a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60080069)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SA_Util_CloseHelp();
    }
}
