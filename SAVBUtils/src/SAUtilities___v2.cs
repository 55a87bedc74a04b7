/*
 * Declares a hidden COM interface through which managed code calls an external automation
 * component; no managed code implements it, and the runtime forwards each call to the COM object
 * that an instance is cast from. With ComImport and no InterfaceType attribute the interface is
 * treated as dual, so early-bound calls use vtable slots in declaration order and late-bound
 * callers use the DispId values. Reordering, inserting or removing members therefore changes which
 * native method runs. Strings are marshaled as BSTRs and most object parameters as VARIANTs, and
 * In/Out ref parameters copy whatever the component writes back into the caller's variables.
 */
namespace SAVBUtils
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using VBA;

  /// <summary>
  /// Interface SAUtilities___v2
  /// </summary>
  [ComImport]
  [Guid("7ED9643F-00BE-41BE-A1C0-907EA7C063D9")]
  [TypeLibType(TypeLibTypeFlags.FHidden)]
  public interface SAUtilities___v2
  {
    /// <summary>
    /// Both operands are VARIANTs passed by reference with In and Out, so any value the component
    /// stores in them replaces the caller's variables after the call; the result is a separate
    /// VARIANT.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809344)]
    [return:
    MarshalAs(UnmanagedType.Struct)]
    object SAMax([MarshalAs(UnmanagedType.Struct), In, Out] ref object vValue1, [MarshalAs(UnmanagedType.Struct), In, Out] ref object vValue2);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809345)]
    [return:
    MarshalAs(UnmanagedType.Struct)]
    object SAMin([MarshalAs(UnmanagedType.Struct), In, Out] ref object vValue1, [MarshalAs(UnmanagedType.Struct), In, Out] ref object vValue2);

    /// <summary>
    /// The device-context handle travels as a 32-bit int and the size as a 16-bit short, all by
    /// reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809346)]
    void SASetFont([In, Out] ref int lngDC, [MarshalAs(UnmanagedType.BStr), In, Out] ref string strFontName, [In, Out] ref short intFontSize);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809347)]
    void SARemoveFont([In, Out] ref int lngDC);

    /// <summary>
    /// When a C# caller omits the trailing arguments, the compiler passes "" for the font name and
    /// -1 for the size from their DefaultParameterValue attributes. The back colour and opaque flag
    /// are Optional with no default value, so they arrive as 0 and false.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809348)]
    void SADrawText([MarshalAs(UnmanagedType.BStr), In, Out] ref string strText, [In, Out] ref short intX, [In, Out] ref short intY, [In, Out] ref int lngDC, [In, Out] ref int lngColour, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string strFontName, [In, Out, Optional, DefaultParameterValue((short)-1)] ref short intFontSize, [In, Out, Optional] ref int lngBackColour, [In, Out, Optional] ref bool blnOpaque);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809349)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SAGuidGen();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809350)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SAGetWindowsUserName();

    /// <summary>
    /// The enum is passed by value, and omitting it makes the compiler supply
    /// SA_NF_NameSamCompatible.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809351)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SAGetWindowsUserNameEx([In] enuSA_Extended_Name_Format v_enuExtendedFormat = enuSA_Extended_Name_Format.SA_NF_NameSamCompatible);

    /// <summary>
    /// Value and lenValue are In/Out refs, so results come back through them while the bool return
    /// reports the outcome. SectionName defaults to "Wizard".
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809352)]
    bool SAGetSetting([MarshalAs(UnmanagedType.BStr), In, Out] ref string itemName, [MarshalAs(UnmanagedType.BStr), In, Out] ref string Value, [In, Out] ref int lenValue, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("Wizard")] ref string SectionName);

    /// <summary>
    /// Uses the same "Wizard" section default as SAGetSetting, so a set and a get that both omit
    /// the section address the same section.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809353)]
    bool SASetSetting([MarshalAs(UnmanagedType.BStr), In, Out] ref string settingName, [MarshalAs(UnmanagedType.BStr), In, Out] ref string Value, [MarshalAs(UnmanagedType.BStr),In, Out, Optional, DefaultParameterValue("Wizard")] ref string SectionName);

    /// <summary>
    /// The input is passed by value with In only, so unlike most string parameters here the
    /// caller's variable is never updated.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809354)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SACStringToVBString([MarshalAs(UnmanagedType.BStr), In] string cstring);

    /// <summary>
    /// Str is by reference, and bQuoteBlank defaults to false when omitted.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809355)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SAQuoteIfNeeded([MarshalAs(UnmanagedType.BStr), In, Out] ref string Str, [In, Out, Optional, DefaultParameterValue(false)] ref bool bQuoteBlank);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809356)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SAUnQuote([MarshalAs(UnmanagedType.BStr), In, Out] ref string Str);

    /// <summary>
    /// All three arguments are passed by value, so nothing is written back to the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809358)]
    void SAShowToolTip([In] int v_lngHwnd, [MarshalAs(UnmanagedType.BStr), In] string v_strTipText, [In] bool v_blnShow);

    /// <summary>
    /// The argument is marshaled as an IDispatch pointer by reference, so the object supplied must
    /// be reachable through IDispatch, and the component may hand back a different object in the
    /// same variable.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809359)]
    void SAFormLanguageSetUp([MarshalAs(UnmanagedType.IDispatch), In, Out] ref object obj);

    /// <summary>
    /// The separator defaults to "." when omitted, and the result is an enuSA_VersionCompare value
    /// rather than a number.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809360)]
    enuSA_VersionCompare SACompareVersionStrings([In, MarshalAs(UnmanagedType.BStr)] string v_strVersionA, [MarshalAs(UnmanagedType.BStr), In] string v_strVersionB, [MarshalAs(UnmanagedType.BStr), In] string v_strSeperator = ".");

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809362)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SATrimLeftWhiteSpace([MarshalAs(UnmanagedType.BStr), In] string s);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809363)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SATrimRightWhiteSpace([MarshalAs(UnmanagedType.BStr), In] string s);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809364)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SATrimWhiteSpace([MarshalAs(UnmanagedType.BStr), In] string s);

    /// <summary>
    /// The help file defaults to "", and the help context is a VARIANT whose default is also an
    /// empty string rather than a number. The call returns an SAErrInfo interface pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809365)]
    SAErrInfo SASaveErrInfo([In] int v_lngNumber, [MarshalAs(UnmanagedType.BStr), In] string v_strSource, [MarshalAs(UnmanagedType.BStr), In] string v_strDescription, [MarshalAs(UnmanagedType.BStr), In, Optional, DefaultParameterValue("")] string v_strHelpFile, [MarshalAs(UnmanagedType.Struct), In, Optional, DefaultParameterValue("")] object v_varHelpContextID);

    /// <summary>
    /// The VBA ErrObject is passed as an interface pointer, so a caller needs a VBA error object
    /// rather than a managed exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809366)]
    SAErrInfo SASaveErrInfoFromErr([MarshalAs(UnmanagedType.Interface), In] ErrObject v_objErr);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809367)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SAGetLocalValueForMSOffice([MarshalAs(UnmanagedType.BStr), In] string v_strDefaultEnglishSettingValue);

    /// <summary>
    /// Every parameter has a C# default, so a bare call passes 0, 0, "", "", "" and -1 in that
    /// order. The result comes back as a VARIANT, and callers must inspect its runtime type.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809368)]
    [return:
    MarshalAs(UnmanagedType.Struct)]
    object SA_FindWindowByPrefixPostFix([In] int v_lngParenthWnd = 0, [In] int v_lngChildHwnd = 0, [In, MarshalAs(UnmanagedType.BStr)] string v_strClassNamePrefix = "", [MarshalAs(UnmanagedType.BStr), In] string v_strClassNamePostFix = "", [MarshalAs(UnmanagedType.BStr), In] string v_strWindowNamePrefix = "", [In] int v_lngWindowUserData = -1);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809369)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SA_ReadWindowText([In] int window_hwnd);

    /// <summary>
    /// The handle is a 32-bit int passed by value, and the component returns an int result.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809370)]
    int SA_WriteWindowText([In] int v_lngHwnd, [MarshalAs(UnmanagedType.BStr), In] string v_strText);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809371)]
    void SA_SetWindowUserData([In] int v_lngHwnd, [In] int v_lngValue);

    /// <summary>
    /// Unlike SA_SetWindowUserData, which takes the handle as an int, this takes it as a VARIANT,
    /// so a caller can pass any boxed value.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809372)]
    int SA_GetWindowUserData([MarshalAs(UnmanagedType.Struct), In] object v_lngHwnd);

    /// <summary>
    /// Omitting the window style passes vbNormalFocus, and omitting the timeout passes 2000000000.
    /// sShell and sError are In/Out refs, so the component can write text back through them.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809373)]
    bool SA_ShellAndWaitForTermination(
      [MarshalAs(UnmanagedType.BStr), In, Out] ref string sShell,
      [In, Optional, DefaultParameterValue(VbAppWinStyle.vbNormalFocus)] VbAppWinStyle eWindowStyle,
      [MarshalAs(UnmanagedType.BStr), In, Out, Optional] ref string sError,
      [In] int lTimeOut = 2000000000);

    /// <summary>
    /// Buttons defaults to vbOKOnly. Title and hWnd are optional VARIANT refs, so omitting them
    /// sends missing-parameter VARIANTs rather than empty values.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809377)]
    VbMsgBoxResult SA_MsgBox([MarshalAs(UnmanagedType.BStr), In, Out] ref string Prompt, [In, Out, Optional, DefaultParameterValue(VbMsgBoxStyle.vbOKOnly)] ref VbMsgBoxStyle Buttons, [MarshalAs(UnmanagedType.Struct), In, Out, Optional] ref object Title, [MarshalAs(UnmanagedType.Struct), In, Out ,Optional] ref object hWnd);

    /// <summary>
    /// The device context, maximum length and ellipsis flag are all by value, and only the returned
    /// BSTR carries the result.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809378)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SAGetTextForSize([In] int v_hdc, [In, MarshalAs(UnmanagedType.BStr)] string v_strText, [In] int v_lngMaxLen, [In] bool v_blnEllipsisSuffix);

    /// <summary>
    /// Here the window handle is by reference while the three flags are by value;
    /// SA_RemoveFormSysMenus below takes the handle by value.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809381)]
    void SA_RemoveFormStyleButtons([In, Out] ref int v_lngHwnd, [In] bool v_blnRemoveMinButton, [In] bool v_blnRemoveMaxButton, [In] bool v_blnRemoveSysMenu);

    /// <summary>
    /// Seven bool flags follow the handle positionally, so transposing two arguments compiles
    /// cleanly but changes which flag the component receives.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809382)]
    void SA_RemoveFormSysMenus([In] int v_lngHwnd, [In] bool v_blnRemoveRestore, [In] bool v_blnRemoveMove, [In] bool v_blnRemoveSize, [In] bool v_blnRemoveMinimize, [In] bool v_blnRemoveMaximize, [In] bool v_blnRemoveSeperator, [In] bool v_blnRemoveClose);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809385)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SA_Util_FixAuditID([MarshalAs(UnmanagedType.BStr), In] string v_strAuditID);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809386)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SA_Util_AutidIDFromString([MarshalAs(UnmanagedType.BStr), In] string v_strString);

    /// <summary>
    /// The identifier is a VARIANT rather than a BSTR, so a non-string value can be passed without
    /// conversion.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809387)]
    bool SA_Util_IsPermittedAuditId([MarshalAs(UnmanagedType.Struct), In] object strAuditID);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809388)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SA_Util_GetLabelForPropertyInType([In] short v_intMajor, [In] short v_intMinor, [MarshalAs(UnmanagedType.BStr), In] string v_strProperty);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809391)]
    int SA_Util_GetMaximumItemNameLength();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809392)]
    bool SA_Util_IsValidItemName([MarshalAs(UnmanagedType.BStr), In] string v_strName);

    /// <summary>
    /// This and the two checks after it each take a string by value and return only a bool.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809393)]
    bool SA_Util_IsAlphaBetical([MarshalAs(UnmanagedType.BStr), In] string v_strString);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809394)]
    bool SA_Util_IsAlphaNumeric([MarshalAs(UnmanagedType.BStr), In] string v_strString);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809395)]
    bool SA_Util_IsNumericOnly([MarshalAs(UnmanagedType.BStr), In] string v_strString);

    /// <summary>
    /// The array is passed by reference with In and Out, so the component may replace the caller's
    /// array. The picture comes back as a stdole.IPicture interface.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809398)]
    [return:
    MarshalAs(UnmanagedType.Interface)]
    stdole.IPicture SA_Util_PictureFromByteArray([In, Out] ref Array b);

    /// <summary>
    /// The input array is by reference even though only a string is returned, so the caller's
    /// variable must be assignable.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809399)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SA_Util_EncodeBase64([In, Out] ref Array arrData);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809400)]
    Array SA_Util_DecodeBase64([MarshalAs(UnmanagedType.BStr), In] string strData);

    /// <summary>
    /// The array is by reference, so the component can replace the array the caller holds, and the
    /// int return is separate from that data.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809401)]
    int SA_Util_PictureToByteArray([In, Out] ref Array bBitmap, [MarshalAs(UnmanagedType.Interface), In] stdole.IPicture pic);

    /// <summary>
    /// Width and height are optional refs; a C# caller that omits them gets compiler temporaries,
    /// which discard whatever the component writes. The maximum width defaults to 1024.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809409)]
    int SA_DiagramToBitmap([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 1024);

    /// <summary>
    /// Takes the same arguments as SA_DiagramToBitmap, plus a trailing flag that defaults to true.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809410)]
    int SA_DiagramToBitmap2([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 1024, [In] bool v_blnGenHotspotmap = true);

    /// <summary>
    /// Defaults here come from DefaultParameterValue attributes rather than C# initializers, giving
    /// 1024 and true for the two by-value arguments. Four bound values and a double scale follow as
    /// optional refs.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809411)]
    int SA_DiagramToBitmap3([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In, Optional, DefaultParameterValue(1024)] int v_lngMaxPixelWidth, [In, Optional, DefaultParameterValue(true)] bool v_blnGenHotspotmap, [In, Out, Optional] ref int r_lngLeft,
         [In, Out, Optional] ref int r_lngTop, [In, Out, Optional] ref int r_lngRight, [In, Out, Optional] ref int r_lngBottom, [In, Out, Optional] ref double r_dblScale);

    /// <summary>
    /// Unlike SA_DiagramToJPEG, width and height are required refs here, so callers must supply
    /// variables, and there is no error-message parameter.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809412)]
    int SA_DiagramToJPEGNoErrStr([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [In, Out] ref int r_lngWidth, [In, Out] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 1024);

    /// <summary>
    /// The error text comes back through the optional ref string, while the int return is separate.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809413)]
    int SA_DiagramToJPEG([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In, Optional, DefaultParameterValue(1024)] int v_lngMaxPixelWidth, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string r_strErrorMsg);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809414)]
    int SA_DiagramToPNGNoErrStr([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [In, Out] ref int r_lngWidth, [In, Out] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 1024);

    /// <summary>
    /// Takes the same parameters in the same order as SA_DiagramToJPEG, including the 1024 width
    /// default.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809415)]
    int SA_DiagramToPNG([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In, Optional, DefaultParameterValue(1024)] int v_lngMaxPixelWidth, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string r_strErrorMsg);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809416)]
    int SA_DiagramToSVGNoErrStr([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName);

    /// <summary>
    /// Has no size parameters, only the diagram id, the file name and an optional ref for error
    /// text.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809417)]
    int SA_DiagramToSVG([In] int v_lngDDID, [MarshalAs(UnmanagedType.BStr), In] string v_strFileName, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string r_strErrorMsg);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809427)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string SA_GetConnectStringFromSA([MarshalAs(UnmanagedType.BStr), In] string strCon);

    /// <summary>
    /// All three keys and flags are In/Out refs, so the boolean may be changed by the call. The
    /// picture is returned as a stdole.StdPicture interface.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809428)]
    [return:
    MarshalAs(UnmanagedType.Interface)]
    stdole.StdPicture SA_GetUserSuppliedIconForExplorer([In, Out] ref int lngMajorKey, [In, Out] ref int lngMinorKey, [In, Out] ref bool booUserSuppliedExplorerIconsExist);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809429)]
    [return:
    MarshalAs(UnmanagedType.Struct)]
    object SA_ResetExplorerIconsForNewEncy();

    /// <summary>
    /// The message comes back through the ref string, and the VARIANT return is separate from it.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809430)]
    [return:
    MarshalAs(UnmanagedType.Struct)]
    object SA_GetLastIconForExplorerErrorMsg([In, Out, MarshalAs(UnmanagedType.BStr)] ref string strLastIconForExplorerErrorMsg);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809433)]
    bool SAUtil_IsSAActive();

    /// <summary>
    /// The VARIANT is both read and written back, and a second VARIANT is returned, so the argument
    /// and the result can differ.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809434)]
    [return:
    MarshalAs(UnmanagedType.Struct)]
    object SAUtil_CheckForNull([In, Out, MarshalAs(UnmanagedType.Struct)] ref object oObj);

    /// <summary>
    /// The position is In/Out, so a caller can pass the same variable to successive calls. The
    /// property and value strings are written back to the caller on each call.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809435)]
    bool SAUtil_GetNextProperty([MarshalAs(UnmanagedType.BStr), In] string strMemo, [In, Out] ref int r_lngPos, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string r_strProperty, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string r_strValue);

    /// <summary>
    /// The VBA Collection is passed by reference, so the component may replace the caller's
    /// collection. Both trailing flags default to false.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809436)]
    [return:
    MarshalAs(UnmanagedType.BStr)]
    string ShowListSelector([MarshalAs(UnmanagedType.BStr), In] string v_strCaption, [In, Out, MarshalAs(UnmanagedType.Interface)] ref Collection r_colList, [MarshalAs(UnmanagedType.BStr), In] string v_strInitialSelectedValue, [In] bool v_blnMultipleRowSelect = false, [In] bool v_blnPositionNextToMouse = false);

    /// <summary>
    /// All three arguments are optional refs, defaulting to Help_Mode_TOC, "" and 0 when omitted.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809448)]
    bool SA_Util_Help([In, Out, Optional, DefaultParameterValue(eHelpModes.Help_Mode_TOC)] ref eHelpModes eHelpMode, [In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string szHelpID, [In, Out, Optional, DefaultParameterValue(0)] ref int lParentWnd);

    /// <summary>
    /// Takes no arguments and returns a VARIANT, so the caller must check its runtime type before
    /// use.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1610809449)]
    [return:
    MarshalAs(UnmanagedType.Struct)]
    object SA_Util_CloseHelp();
  }
}
