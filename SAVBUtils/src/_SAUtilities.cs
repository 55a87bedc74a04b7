#pragma warning disable 1591

namespace SAVBUtils
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// The FDual and FDispatchable flags let callers bind early through the vtable or late through
    /// IDispatch. Vtable binding follows declaration order, so these methods must keep their order
    /// and signatures. The GUID must also match the component's interface ID; otherwise calls land
    /// on the wrong slot or the cast fails. FHidden and FNonExtensible are type-library flags that
    /// hide the interface from browsers and declare no members beyond those listed.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("8DAE72B7-7DA9-4F13-9763-F9DD5C53B746")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface _SAUtilities {
        
        /// <summary>
        /// Both arguments and the result marshal as VARIANTs, and the arguments are passed by
        /// reference. Any VARIANT-compatible value can therefore be supplied, and the callee is
        /// able to write back into either caller variable.
        /// </summary>
        [DispId(1610809344)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        object SAMax(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.Struct)] ref object vValue1, 
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.Struct)] ref object vValue2);
        
        /// <summary>
        /// Same VARIANT-by-reference shape as SAMax. Because this is a ComImport interface, C#
        /// callers may omit ref here; the compiler then passes temporaries, and any value written
        /// back is discarded.
        /// </summary>
        [DispId(1610809345)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        object SAMin(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.Struct)] ref object vValue1, 
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.Struct)] ref object vValue2);
        
        /// <summary>
        /// The handle travels as a 32-bit int and the size as a 16-bit short (a VB Integer), so the
        /// size must lie between -32768 and 32767. All three arguments are by reference.
        /// </summary>
        [DispId(1610809346)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SASetFont(
                    [In] [Out] ref int lngDC, 
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string strFontName, 
                    [In] [Out] ref short intFontSize);
        
        /// <summary>
        /// Takes the same by-reference int handle type as SASetFont's first argument.
        /// </summary>
        [DispId(1610809347)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SARemoveFont(
                    [In] [Out] ref int lngDC);
        
        /// <summary>
        /// The last four parameters are optional. A C# caller that omits them sends an empty font
        /// name and a size of -1, the declared defaults. The background colour and opaque flag have
        /// no declared default, so they arrive as 0 and false.
        /// </summary>
        [DispId(1610809348)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SADrawText(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string strText, 
                    [In] [Out] ref short intX, 
                    [In] [Out] ref short intY, 
                    [In] [Out] ref int lngDC, 
                    [In] [Out] ref int lngColour, 
                    [In] [Out] [OptionalAttribute()] [DefaultParameterValue("")] [MarshalAsAttribute(UnmanagedType.BStr)] ref string strFontName, 
                    [In] [Out] [OptionalAttribute()] [DefaultParameterValue((short)(-1))] ref short intFontSize, 
                    [In] [Out] [OptionalAttribute()] ref int lngBackColour, 
                    [In] [Out] [OptionalAttribute()] ref bool blnOpaque);
        
        /// <summary>
        /// Takes no arguments; the returned BSTR's format is decided entirely by the component.
        /// </summary>
        [DispId(1610809349)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SAGuidGen();
        
        /// <summary>
        /// Has no inputs, unlike SAGetWindowsUserNameEx, which accepts a format selector.
        /// </summary>
        [DispId(1610809350)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SAGetWindowsUserName();
        
        /// <summary>
        /// Omitting the argument passes enuSA_Extended_Name_Format.SA_NF_NameSamCompatible, which
        /// crosses the boundary as the enum's underlying integer.
        /// </summary>
        [DispId(1610809351)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SAGetWindowsUserNameEx(
                    [In] enuSA_Extended_Name_Format v_enuExtendedFormat = enuSA_Extended_Name_Format.SA_NF_NameSamCompatible);
        
        /// <summary>
        /// Value and lenValue are by reference, so the callee can write to them as well as return
        /// the bool. Bool parameters and returns on a COM interface marshal as VARIANT_BOOL by
        /// default, so true is seen as -1 on the COM side. SectionName defaults to "Wizard".
        /// </summary>
        [DispId(1610809352)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SAGetSetting(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string itemName, 
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string Value, 
                    [In] [Out] ref int lenValue, 
                    [In] [Out] [OptionalAttribute()] [DefaultParameterValue("Wizard")] [MarshalAsAttribute(UnmanagedType.BStr)] ref string SectionName);
        
        /// <summary>
        /// SectionName also defaults to "Wizard", the same as in SAGetSetting. The two calls
        /// therefore address the same section unless a caller overrides one of them.
        /// </summary>
        [DispId(1610809353)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SASetSetting(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string settingName, 
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string Value, 
                    [In] [Out] [OptionalAttribute()] [DefaultParameterValue("Wizard")] [MarshalAsAttribute(UnmanagedType.BStr)] ref string SectionName);
        
        /// <summary>
        /// The input is passed by value as a BSTR, so, unlike the ref string parameters elsewhere
        /// in this interface, the caller's variable cannot be changed.
        /// </summary>
        [DispId(1610809354)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SACStringToVBString(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string cstring);
        
        /// <summary>
        /// bQuoteBlank defaults to false. Both arguments are by reference, so the input string
        /// itself may be altered in addition to the returned BSTR.
        /// </summary>
        [DispId(1610809355)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SAQuoteIfNeeded(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string Str, 
                    [In] [Out] [OptionalAttribute()] [DefaultParameterValue(false)] ref bool bQuoteBlank);
        
        /// <summary>
        /// Str is by reference, so the caller's variable is exposed to change as well as the return
        /// value.
        /// </summary>
        [DispId(1610809356)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SAUnQuote(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string Str);
        
        /// <summary>
        /// All three arguments are by value: a window handle as an int, the tip text as a BSTR, and
        /// a flag.
        /// </summary>
        [DispId(1610809358)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SAShowToolTip(
                    [In] int v_lngHwnd, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strTipText, 
                    [In] bool v_blnShow);
        
        /// <summary>
        /// The argument marshals as an IDispatch pointer passed by reference, so the component
        /// receives a late-bound interface and may replace the caller's reference.
        /// </summary>
        [DispId(1610809359)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SAFormLanguageSetUp(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.IDispatch)] ref object obj);
        
        /// <summary>
        /// v_strSeperator defaults to ".", so callers comparing dot-separated strings can omit the
        /// third argument. The result is an enuSA_VersionCompare value, not a number to be
        /// interpreted by sign.
        /// </summary>
        [DispId(1610809360)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        enuSA_VersionCompare SACompareVersionStrings(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strVersionA, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strVersionB, 
                    [In] [Optional] [DefaultParameterValue(".")] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strSeperator);
        
        /// <summary>
        /// Each of the three trim routines takes and returns a BSTR by value, so the caller's
        /// original string is never modified.
        /// </summary>
        [DispId(1610809362)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SATrimLeftWhiteSpace(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string s);
        
        [DispId(1610809363)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SATrimRightWhiteSpace(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string s);
        
        [DispId(1610809364)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SATrimWhiteSpace(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string s);
        
        /// <summary>
        /// Returns an SAErrInfo interface. The help file defaults to an empty string. The help
        /// context is a VARIANT whose declared default is also an empty string rather than a
        /// number, so an omitted context arrives as a string-typed VARIANT.
        /// </summary>
        [DispId(1610809365)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        SAErrInfo SASaveErrInfo(
                    [In] int v_lngNumber, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strSource, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strDescription, 
                    [In] [Optional] [DefaultParameterValue("")] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strHelpFile, 
                    [In] [Optional] [DefaultParameterValue("")] [MarshalAsAttribute(UnmanagedType.Struct)] object v_varHelpContextID);
        
        /// <summary>
        /// Returns the same SAErrInfo type as SASaveErrInfo, but takes the VBA runtime's ErrObject
        /// as an interface pointer instead of separate fields.
        /// </summary>
        [DispId(1610809366)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        SAErrInfo SASaveErrInfoFromErr(
                    [In] [MarshalAsAttribute(UnmanagedType.Interface)] VBA.ErrObject v_objErr);
        
        /// <summary>
        /// A by-value BSTR goes in and a BSTR comes out; the input variable is untouched.
        /// </summary>
        [DispId(1610809367)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SAGetLocalValueForMSOffice(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strDefaultEnglishSettingValue);
        
        /// <summary>
        /// Every parameter has a C# default (zero handles, empty strings and a user-data value of
        /// -1), so a call with no arguments sends exactly those values. The result is a VARIANT, so
        /// callers receive object and must convert it themselves.
        /// </summary>
        [DispId(1610809368)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        object SA_FindWindowByPrefixPostFix(
                    [In] int v_lngParenthWnd = 0, 
                    [In] int v_lngChildHwnd = 0, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strClassNamePrefix = "", 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strClassNamePostFix = "", 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strWindowNamePrefix = "", 
                    [In] int v_lngWindowUserData = -1);
        
        /// <summary>
        /// The window handle is passed as a 32-bit int by value.
        /// </summary>
        [DispId(1610809369)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SA_ReadWindowText(
                    [In] int window_hwnd);
        
        [DispId(1610809370)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_WriteWindowText(
                    [In] int v_lngHwnd, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strText);
        
        /// <summary>
        /// The setter takes the handle as an int, whereas SA_GetWindowUserData takes it as a
        /// VARIANT. The getter therefore accepts any value that VARIANT conversion allows.
        /// </summary>
        [DispId(1610809371)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SA_SetWindowUserData(
                    [In] int v_lngHwnd, 
                    [In] int v_lngValue);
        
        [DispId(1610809372)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_GetWindowUserData(
                    [In] [MarshalAsAttribute(UnmanagedType.Struct)] object v_lngHwnd);
        
        /// <summary>
        /// eWindowStyle defaults to VBA.VbAppWinStyle.vbNormalFocus and lTimeOut to 2000000000.
        /// lTimeOut follows the optional parameters, so C# callers setting only the timeout need a
        /// named argument. An omitted sError leaves the caller nothing to read back.
        /// </summary>
        [DispId(1610809373)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SA_ShellAndWaitForTermination(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string sShell, 
                    [In] [Optional] [DefaultParameterValue(VBA.VbAppWinStyle.vbNormalFocus)] VBA.VbAppWinStyle eWindowStyle, 
                    [In] [Out] [Optional] [MarshalAsAttribute(UnmanagedType.BStr)] ref string sError, 
                    [In] int lTimeOut = 2000000000);
        
        /// <summary>
        /// Buttons defaults to vbOKOnly. Title and hWnd are VARIANTs with no declared default; when
        /// omitted from C#, they are sent as Type.Missing, which COM receives as a missing optional
        /// argument.
        /// </summary>
        [DispId(1610809377)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        VBA.VbMsgBoxResult SA_MsgBox(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string Prompt, 
                    [In] [Out] [Optional] [DefaultParameterValue(VBA.VbMsgBoxStyle.vbOKOnly)] ref VBA.VbMsgBoxStyle Buttons, 
                    [In] [Out] [Optional] [MarshalAsAttribute(UnmanagedType.Struct)] ref object Title, 
                    [In] [Out] [Optional] [MarshalAsAttribute(UnmanagedType.Struct)] ref object hWnd);
        
        /// <summary>
        /// All four arguments are by value: a device-context handle, the text, a maximum length as
        /// an int, and an ellipsis flag. The result comes back only as the returned BSTR.
        /// </summary>
        [DispId(1610809378)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SAGetTextForSize(
                    [In] int v_hdc, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strText, 
                    [In] int v_lngMaxLen, 
                    [In] bool v_blnEllipsisSuffix);
        
        /// <summary>
        /// Here the handle is passed by reference, unlike SA_RemoveFormSysMenus, which takes it by
        /// value; the three flags are by value.
        /// </summary>
        [DispId(1610809381)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SA_RemoveFormStyleButtons(
                    [In] [Out] ref int v_lngHwnd, 
                    [In] bool v_blnRemoveMinButton, 
                    [In] bool v_blnRemoveMaxButton, 
                    [In] bool v_blnRemoveSysMenu);
        
        /// <summary>
        /// Seven independent flags follow the handle. Positional calls must keep this exact order,
        /// and named arguments make it harder to set the wrong flag.
        /// </summary>
        [DispId(1610809382)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SA_RemoveFormSysMenus(
                    [In] int v_lngHwnd, 
                    [In] bool v_blnRemoveRestore, 
                    [In] bool v_blnRemoveMove, 
                    [In] bool v_blnRemoveSize, 
                    [In] bool v_blnRemoveMinimize, 
                    [In] bool v_blnRemoveMaximize, 
                    [In] bool v_blnRemoveSeperator, 
                    [In] bool v_blnRemoveClose);
        
        /// <summary>
        /// Takes a BSTR by value and returns a new BSTR.
        /// </summary>
        [DispId(1610809385)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SA_Util_FixAuditID(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strAuditID);
        
        [DispId(1610809386)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SA_Util_AutidIDFromString(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strString);
        
        /// <summary>
        /// strAuditID marshals as a VARIANT, unlike the BSTR inputs of the two preceding methods. A
        /// null or non-string value can therefore be passed, and a C# null reaches the component as
        /// an empty VARIANT.
        /// </summary>
        [DispId(1610809387)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SA_Util_IsPermittedAuditId(
                    [In] [MarshalAsAttribute(UnmanagedType.Struct)] object strAuditID);
        
        /// <summary>
        /// Major and minor are 16-bit shorts, so each must lie between -32768 and 32767; a larger
        /// int needs an explicit cast that can overflow.
        /// </summary>
        [DispId(1610809388)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SA_Util_GetLabelForPropertyInType(
                    [In] short v_intMajor, 
                    [In] short v_intMinor, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strProperty);
        
        /// <summary>
        /// Returns an int and takes no arguments.
        /// </summary>
        [DispId(1610809391)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_Util_GetMaximumItemNameLength();
        
        /// <summary>
        /// Takes a BSTR by value; the bool comes back as VARIANT_BOOL converted to a C# bool.
        /// </summary>
        [DispId(1610809392)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SA_Util_IsValidItemName(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strName);
        
        [DispId(1610809393)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SA_Util_IsAlphaBetical(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strString);
        
        [DispId(1610809394)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SA_Util_IsAlphaNumeric(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strString);
        
        [DispId(1610809395)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SA_Util_IsNumericOnly(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strString);
        
        /// <summary>
        /// System.Array marshals as a SAFEARRAY by default in COM interop, here passed by
        /// reference. The result is an stdole.IPicture interface pointer.
        /// </summary>
        [DispId(1610809398)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        stdole.IPicture SA_Util_PictureFromByteArray(
                    [In] [Out] ref Array b);
        
        /// <summary>
        /// Takes a SAFEARRAY by reference and returns a BSTR.
        /// </summary>
        [DispId(1610809399)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SA_Util_EncodeBase64(
                    [In] [Out] ref Array arrData);
        
        /// <summary>
        /// Returns a SAFEARRAY surfaced as System.Array, whose element type is set by the
        /// component, so callers cast it to the expected array type.
        /// </summary>
        [DispId(1610809400)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        Array SA_Util_DecodeBase64(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string strData);
        
        /// <summary>
        /// The array is by reference, so the component can replace it with a new SAFEARRAY; the
        /// picture goes in as an IPicture pointer.
        /// </summary>
        [DispId(1610809401)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_Util_PictureToByteArray(
                    [In] [Out] ref Array bBitmap, 
                    [In] [MarshalAsAttribute(UnmanagedType.Interface)] stdole.IPicture pic);
        
        /// <summary>
        /// v_lngMaxPixelWidth defaults to 1024. Width and height are optional refs; if they are
        /// omitted in C#, temporaries holding 0 are passed, and any size written back is lost.
        /// </summary>
        [DispId(1610809409)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_DiagramToBitmap(
                    [In] int v_lngDDID, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strFileName, 
                    [In] [Out] [Optional] ref int r_lngWidth, 
                    [In] [Out] [Optional] ref int r_lngHeight, 
                    [In] int v_lngMaxPixelWidth = 1024);
        
        /// <summary>
        /// Adds a hotspot-map flag that defaults to true. These C# default values compile to the
        /// same metadata as the DefaultParameterValue attributes used by the next method.
        /// </summary>
        [DispId(1610809410)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_DiagramToBitmap2(
                    [In] int v_lngDDID, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strFileName, 
                    [In] [Out] [Optional] ref int r_lngWidth, 
                    [In] [Out] [Optional] ref int r_lngHeight, 
                    [In] int v_lngMaxPixelWidth = 1024, 
                    [In] bool v_blnGenHotspotmap = true);
        
        /// <summary>
        /// The bounds and scale outputs are optional refs with no declared default, so omitted ones
        /// go in as 0 or 0.0, and their results are discarded. v_lngMaxPixelWidth and
        /// v_blnGenHotspotmap keep the 1024 and true defaults.
        /// </summary>
        [DispId(1610809411)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_DiagramToBitmap3(
                    [In] int v_lngDDID, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strFileName, 
                    [In] [Out] [Optional] ref int r_lngWidth, 
                    [In] [Out] [Optional] ref int r_lngHeight, 
                    [In] [Optional] [DefaultParameterValue(1024)] int v_lngMaxPixelWidth, 
                    [In] [Optional] [DefaultParameterValue(true)] bool v_blnGenHotspotmap, 
                    [In] [Out] [Optional] ref int r_lngLeft, 
                    [In] [Out] [Optional] ref int r_lngTop, 
                    [In] [Out] [Optional] ref int r_lngRight, 
                    [In] [Out] [Optional] ref int r_lngBottom, 
                    [In] [Out] [Optional] ref double r_dblScale);
        
        /// <summary>
        /// Unlike SA_DiagramToJPEG, width and height are required refs here, so the caller must
        /// supply variables to receive them.
        /// </summary>
        [DispId(1610809412)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_DiagramToJPEGNoErrStr(
                    [In] int v_lngDDID, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strFileName, 
                    [In] [Out] ref int r_lngWidth, 
                    [In] [Out] ref int r_lngHeight, 
                    [In] int v_lngMaxPixelWidth = 1024);
        
        /// <summary>
        /// r_strErrorMsg is an optional by-reference BSTR; it must be passed explicitly for any
        /// text written into it to be read.
        /// </summary>
        [DispId(1610809413)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_DiagramToJPEG(
                    [In] int v_lngDDID, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strFileName, 
                    [In] [Out] [Optional] ref int r_lngWidth, 
                    [In] [Out] [Optional] ref int r_lngHeight, 
                    [In] [Optional] [DefaultParameterValue(1024)] int v_lngMaxPixelWidth, 
                    [In] [Out] [Optional] [MarshalAsAttribute(UnmanagedType.BStr)] ref string r_strErrorMsg);
        
        /// <summary>
        /// Same required width and height refs and the same 1024 default as the JPEG variant
        /// without the error string.
        /// </summary>
        [DispId(1610809414)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_DiagramToPNGNoErrStr(
                    [In] int v_lngDDID, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strFileName, 
                    [In] [Out] ref int r_lngWidth, 
                    [In] [Out] ref int r_lngHeight, 
                    [In] int v_lngMaxPixelWidth = 1024);
        
        /// <summary>
        /// Same optional parameter layout as SA_DiagramToJPEG.
        /// </summary>
        [DispId(1610809415)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_DiagramToPNG(
                    [In] int v_lngDDID, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strFileName, 
                    [In] [Out] [Optional] ref int r_lngWidth, 
                    [In] [Out] [Optional] ref int r_lngHeight, 
                    [In] [Optional] [DefaultParameterValue(1024)] int v_lngMaxPixelWidth, 
                    [In] [Out] [Optional] [MarshalAsAttribute(UnmanagedType.BStr)] ref string r_strErrorMsg);
        
        /// <summary>
        /// Takes only a diagram id and a file name, with no size outputs or width limit.
        /// </summary>
        [DispId(1610809416)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_DiagramToSVGNoErrStr(
                    [In] int v_lngDDID, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strFileName);
        
        /// <summary>
        /// Adds an optional by-reference error-message BSTR to the SVG call.
        /// </summary>
        [DispId(1610809417)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int SA_DiagramToSVG(
                    [In] int v_lngDDID, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strFileName, 
                    [In] [Out] [Optional] [MarshalAsAttribute(UnmanagedType.BStr)] ref string r_strErrorMsg);
        
        /// <summary>
        /// Takes a BSTR by value and returns a BSTR.
        /// </summary>
        [DispId(1610809427)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string SA_GetConnectStringFromSA(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string strCon);
        
        /// <summary>
        /// All three parameters are by reference, including the bool, so the component can update
        /// the caller's flag. The result is an stdole.StdPicture interface.
        /// </summary>
        [DispId(1610809428)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        stdole.StdPicture SA_GetUserSuppliedIconForExplorer(
                    [In] [Out] ref int lngMajorKey, 
                    [In] [Out] ref int lngMinorKey, 
                    [In] [Out] ref bool booUserSuppliedExplorerIconsExist);
        
        /// <summary>
        /// Takes no arguments and returns a VARIANT, which callers receive as object.
        /// </summary>
        [DispId(1610809429)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        object SA_ResetExplorerIconsForNewEncy();
        
        /// <summary>
        /// The message string is by reference, so text can be written into the caller's variable
        /// alongside the VARIANT result.
        /// </summary>
        [DispId(1610809430)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        object SA_GetLastIconForExplorerErrorMsg(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string strLastIconForExplorerErrorMsg);
        
        /// <summary>
        /// Takes no arguments and returns a VARIANT_BOOL converted to bool.
        /// </summary>
        [DispId(1610809433)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SAUtil_IsSAActive();
        
        /// <summary>
        /// The argument is a VARIANT by reference, and the result is a separate VARIANT.
        /// </summary>
        [DispId(1610809434)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        object SAUtil_CheckForNull(
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.Struct)] ref object oObj);
        
        /// <summary>
        /// strMemo is by value, while r_lngPos, r_strProperty and r_strValue are by reference. The
        /// same position variable can therefore be passed again on a later call after the component
        /// updates it.
        /// </summary>
        [DispId(1610809435)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SAUtil_GetNextProperty(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string strMemo, 
                    [In] [Out] ref int r_lngPos, 
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string r_strProperty, 
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.BStr)] ref string r_strValue);
        
        /// <summary>
        /// r_colList is a VBA.Collection interface passed by reference. Both trailing flags default
        /// to false.
        /// </summary>
        [DispId(1610809436)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string ShowListSelector(
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strCaption, 
                    [In] [Out] [MarshalAsAttribute(UnmanagedType.Interface)] ref VBA.Collection r_colList, 
                    [In] [MarshalAsAttribute(UnmanagedType.BStr)] string v_strInitialSelectedValue, 
                    [In] bool v_blnMultipleRowSelect = false, 
                    [In] bool v_blnPositionNextToMouse = false);
        
        /// <summary>
        /// All three parameters are optional refs with declared defaults (Help_Mode_TOC, an empty
        /// string and 0), so a bare call sends those values.
        /// </summary>
        [DispId(1610809448)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SA_Util_Help(
                    [In] [Out] [Optional] [DefaultParameterValue(eHelpModes.Help_Mode_TOC)] ref eHelpModes eHelpMode, 
                    [In] [Out] [Optional] [DefaultParameterValue("")] [MarshalAsAttribute(UnmanagedType.BStr)] ref string szHelpID, 
                    [In] [Out] [Optional] [DefaultParameterValue(0)] ref int lParentWnd);
        
        /// <summary>
        /// Takes no arguments and returns a VARIANT.
        /// </summary>
        [DispId(1610809449)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        object SA_Util_CloseHelp();
    }
}
#pragma warning restore 1591
