/*
 * Declares the managed side of a COM coclass whose method bodies all live in the COM server. Each
 * method is extern with InternalCall, so the runtime forwards the call to the COM object it
 * created from the class Guid. Strings cross as BSTRs and object parameters as VARIANTs.
 * Parameters marked [In, Out] ref are copied back after the call, so anything the COM side writes
 * into them reaches the caller's variable. No method sets PreserveSig, so a failing HRESULT is
 * raised as an exception instead of being returned, and the class declares no fields.
 */
namespace SAVBUtils
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the CLSID handed to COM when code runs new SAUtilitiesClass(), or new
    /// SAUtilities() through that interface's CoClass attribute. The type-library flags mark the
    /// class as an application object, as creatable and as having a predeclared instance.
    /// ClassInterfaceType.None stops a class interface from being generated, so COM clients reach
    /// these methods only through the interfaces the class lists.
    /// </summary>
    [ComImport(), Guid("550BDC1A-94F0-42C6-A99F-3CFCF11349FA"), TypeLibType(TypeLibTypeFlags.FAppObject | TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FPreDeclId), ClassInterface(ClassInterfaceType.None)]
    public class SAUtilitiesClass : _SAUtilities, SAUtilities
    {
        /// <summary>
        /// The DispIds here share the high word 0x6003: 1610809344 is 0x60030000, and SAMin's
        /// 1610809345 is 0x60030001. Both values go as VARIANTs by reference, so C# boxes whatever
        /// is passed. Because this is a COM-imported type, C# also lets callers leave out ref; it
        /// then passes temporaries, and their write-backs are dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809344)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object SAMax([In, Out, MarshalAs(UnmanagedType.Struct)] ref object vValue1, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object vValue2);
        /// <summary>
        /// Has exactly the signature of SAMax, so either can replace the other at a call site
        /// without touching the arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809345)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object SAMin([In, Out, MarshalAs(UnmanagedType.Struct)] ref object vValue1, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object vValue2);
        /// <summary>
        /// The device context is a 32-bit int passed by reference, like the font name and size;
        /// SARemoveFont takes the DC in the same form, so the same int variable can be given to
        /// both.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809346)]
        public virtual extern void SASetFont([In, Out] ref int lngDC, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string strFontName, [In, Out] ref short intFontSize);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809347)]
        public virtual extern void SARemoveFont([In, Out] ref int lngDC);
        /// <summary>
        /// The optional ref parameters carry their defaults as attributes because C# allows no =
        /// value on a ref parameter. Left out, strFontName arrives as "" and intFontSize as -1,
        /// while lngBackColour and blnOpaque, which have no DefaultParameterValue, arrive as 0 and
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809348)]
        public virtual extern void SADrawText([In, Out, MarshalAs(UnmanagedType.BStr)] ref string strText, [In, Out] ref short intX, [In, Out] ref short intY, [In, Out] ref int lngDC, [In, Out] ref int lngColour, [In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string strFontName, [In, Out, Optional, DefaultParameterValue((short)-1)] ref short intFontSize, [In, Out, Optional] ref int lngBackColour, [In, Out, Optional] ref bool blnOpaque);
        /// <summary>
        /// Takes no input; each call brings back a BSTR that the marshaller turns into a new
        /// managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809349)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SAGuidGen();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809350)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SAGetWindowsUserName();
        /// <summary>
        /// When the argument is left out, SA_NF_NameSamCompatible is sent; a C# default value is
        /// copied into each calling assembly when it is built, so changing it here only reaches
        /// callers that are rebuilt.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809351)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SAGetWindowsUserNameEx([In] enuSA_Extended_Name_Format v_enuExtendedFormat = enuSA_Extended_Name_Format.SA_NF_NameSamCompatible);
        /// <summary>
        /// SectionName defaults to "Wizard", the same default SASetSetting uses, so calls that omit
        /// it on both sides pass the same section name. Value and lenValue are both in/out, so
        /// after the call they hold whatever the COM side left in them, alongside the bool result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809352)]
        public virtual extern bool SAGetSetting([In, Out, MarshalAs(UnmanagedType.BStr)] ref string itemName, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Value, [In, Out] ref int lenValue, [In, Out, Optional, DefaultParameterValue("Wizard"), MarshalAs(UnmanagedType.BStr)] ref string SectionName);
        /// <summary>
        /// Has no length argument, unlike SAGetSetting, and passes every argument by reference,
        /// including the value being stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809353)]
        public virtual extern bool SASetSetting([In, Out, MarshalAs(UnmanagedType.BStr)] ref string settingName, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Value, [In, Out, Optional, DefaultParameterValue("Wizard"), MarshalAs(UnmanagedType.BStr)] ref string SectionName);
        /// <summary>
        /// The input is an in-only string passed by value, so the caller's variable cannot be
        /// replaced; the converted text comes back only as the return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809354)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SACStringToVBString([In, MarshalAs(UnmanagedType.BStr)] string cstring);
        /// <summary>
        /// Str and bQuoteBlank are both in/out, so besides the returned string the COM side can
        /// write to the caller's variables; bQuoteBlank is false when omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809355)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SAQuoteIfNeeded([In, Out, MarshalAs(UnmanagedType.BStr)] ref string Str, [In, Out, Optional, DefaultParameterValue(false)] ref bool bQuoteBlank);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809356)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SAUnQuote([In, Out, MarshalAs(UnmanagedType.BStr)] ref string Str);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809358)]
        public virtual extern void SAShowToolTip([In] int v_lngHwnd, [In, MarshalAs(UnmanagedType.BStr)] string v_strTipText, [In] bool v_blnShow);
        /// <summary>
        /// obj crosses as an IDispatch pointer rather than a VARIANT, so it has to be an object
        /// that exposes IDispatch; being by reference, the COM side can also put a different object
        /// into the caller's variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809359)]
        public virtual extern void SAFormLanguageSetUp([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object obj);
        /// <summary>
        /// The separator, "." unless given, is in-only like the two version strings, and the result
        /// is an enuSA_VersionCompare value rather than a plain number.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809360)]
        public virtual extern enuSA_VersionCompare SACompareVersionStrings([In, MarshalAs(UnmanagedType.BStr)] string v_strVersionA, [In, MarshalAs(UnmanagedType.BStr)] string v_strVersionB, [In, MarshalAs(UnmanagedType.BStr)] string v_strSeperator = ".");
        /// <summary>
        /// The three trim methods share one shape: a BSTR in by value and a new BSTR out, so the
        /// argument itself is never altered.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809362)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SATrimLeftWhiteSpace([In, MarshalAs(UnmanagedType.BStr)] string s);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809363)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SATrimRightWhiteSpace([In, MarshalAs(UnmanagedType.BStr)] string s);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809364)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SATrimWhiteSpace([In, MarshalAs(UnmanagedType.BStr)] string s);
        /// <summary>
        /// The COM call returns an SAErrInfo by value, whose fields follow these arguments in
        /// order. Both optional arguments default to "", so an omitted help context is sent as a
        /// string VARIANT, not as an empty one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809365)]
        public virtual extern SAErrInfo SASaveErrInfo([In] int v_lngNumber, [In, MarshalAs(UnmanagedType.BStr)] string v_strSource, [In, MarshalAs(UnmanagedType.BStr)] string v_strDescription, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string v_strHelpFile, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.Struct)] object v_varHelpContextID);
        /// <summary>
        /// Takes a VBA ErrObject interface in place of the five separate values and returns the
        /// same SAErrInfo shape as SASaveErrInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809366)]
        public virtual extern SAErrInfo SASaveErrInfoFromErr([In, MarshalAs(UnmanagedType.Interface)] VBA.ErrObject v_objErr);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809367)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SAGetLocalValueForMSOffice([In, MarshalAs(UnmanagedType.BStr)] string v_strDefaultEnglishSettingValue);
        /// <summary>
        /// Every parameter is optional: the two handles default to 0, the three name filters to ""
        /// and v_lngWindowUserData to -1, so a bare call sends 0, 0, "", "", "", -1. The result is
        /// a VARIANT, so callers receive an object and must cast it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809368)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object SA_FindWindowByPrefixPostFix([In] int v_lngParenthWnd = 0, [In] int v_lngChildHwnd = 0, [In, MarshalAs(UnmanagedType.BStr)] string v_strClassNamePrefix = "", [In, MarshalAs(UnmanagedType.BStr)] string v_strClassNamePostFix = "", [In, MarshalAs(UnmanagedType.BStr)] string v_strWindowNamePrefix = "", [In] int v_lngWindowUserData = -1);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809369)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SA_ReadWindowText([In] int window_hwnd);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809370)]
        public virtual extern int SA_WriteWindowText([In] int v_lngHwnd, [In, MarshalAs(UnmanagedType.BStr)] string v_strText);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809371)]
        public virtual extern void SA_SetWindowUserData([In] int v_lngHwnd, [In] int v_lngValue);
        /// <summary>
        /// Takes the handle as a VARIANT, while SA_SetWindowUserData takes it as an int, so here C#
        /// boxes the argument and the COM side receives its VARIANT type along with its value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809372)]
        public virtual extern int SA_GetWindowUserData([In, MarshalAs(UnmanagedType.Struct)] object v_lngHwnd);
        /// <summary>
        /// sShell and sError are in/out, so text the COM side writes into sError reaches the
        /// caller; eWindowStyle is vbNormalFocus and lTimeOut is the literal 0x77359400 when they
        /// are left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809373)]
        public virtual extern bool SA_ShellAndWaitForTermination([In, Out, MarshalAs(UnmanagedType.BStr)] ref string sShell, [In, Optional, DefaultParameterValue(VBA.VbAppWinStyle.vbNormalFocus)] VBA.VbAppWinStyle eWindowStyle, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string sError, [In] int lTimeOut = 0x77359400);
        /// <summary>
        /// Title and hWnd are VARIANTs with no default, so leaving them out sends Type.Missing,
        /// which the COM side sees as an absent argument rather than a value; Buttons falls back to
        /// vbOKOnly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809377)]
        public virtual extern VBA.VbMsgBoxResult SA_MsgBox([In, Out, MarshalAs(UnmanagedType.BStr)] ref string Prompt, [In, Out, Optional, DefaultParameterValue(VBA.VbMsgBoxStyle.vbOKOnly)] ref VBA.VbMsgBoxStyle Buttons, [In, Out, Optional, MarshalAs(UnmanagedType.Struct)] ref object Title, [In, Out, Optional, MarshalAs(UnmanagedType.Struct)] ref object hWnd);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809378)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SAGetTextForSize([In] int v_hdc, [In, MarshalAs(UnmanagedType.BStr)] string v_strText, [In] int v_lngMaxLen, [In] bool v_blnEllipsisSuffix);
        /// <summary>
        /// The window handle is by reference here but by value in SA_RemoveFormSysMenus, so any
        /// change the COM side makes to it comes back only from this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809381)]
        public virtual extern void SA_RemoveFormStyleButtons([In, Out] ref int v_lngHwnd, [In] bool v_blnRemoveMinButton, [In] bool v_blnRemoveMaxButton, [In] bool v_blnRemoveSysMenu);
        /// <summary>
        /// Seven required flags, one per named item, with no defaults, so every call has to spell
        /// out each choice in this order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809382)]
        public virtual extern void SA_RemoveFormSysMenus([In] int v_lngHwnd, [In] bool v_blnRemoveRestore, [In] bool v_blnRemoveMove, [In] bool v_blnRemoveSize, [In] bool v_blnRemoveMinimize, [In] bool v_blnRemoveMaximize, [In] bool v_blnRemoveSeperator, [In] bool v_blnRemoveClose);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809385)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SA_Util_FixAuditID([In, MarshalAs(UnmanagedType.BStr)] string v_strAuditID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809386)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SA_Util_AutidIDFromString([In, MarshalAs(UnmanagedType.BStr)] string v_strString);
        /// <summary>
        /// Takes its ID as a VARIANT while its two neighbours take BSTRs, so a non-string value
        /// reaches the COM side without a conversion on the managed side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809387)]
        public virtual extern bool SA_Util_IsPermittedAuditId([In, MarshalAs(UnmanagedType.Struct)] object strAuditID);
        /// <summary>
        /// The two keys are 16-bit shorts, so an int key needs an explicit cast, and an unchecked
        /// cast of a value outside -32768..32767 wraps; for example, 40000 becomes -25536.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809388)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SA_Util_GetLabelForPropertyInType([In] short v_intMajor, [In] short v_intMinor, [In, MarshalAs(UnmanagedType.BStr)] string v_strProperty);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809391)]
        public virtual extern int SA_Util_GetMaximumItemNameLength();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809392)]
        public virtual extern bool SA_Util_IsValidItemName([In, MarshalAs(UnmanagedType.BStr)] string v_strName);
        /// <summary>
        /// The three character-class checks share one shape: a BSTR in by value and a bool back,
        /// with nothing written to the argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809393)]
        public virtual extern bool SA_Util_IsAlphaBetical([In, MarshalAs(UnmanagedType.BStr)] string v_strString);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809394)]
        public virtual extern bool SA_Util_IsAlphaNumeric([In, MarshalAs(UnmanagedType.BStr)] string v_strString);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809395)]
        public virtual extern bool SA_Util_IsNumericOnly([In, MarshalAs(UnmanagedType.BStr)] string v_strString);
        /// <summary>
        /// Takes the bytes as an in/out Array and returns an OLE IPicture interface;
        /// SA_Util_PictureToByteArray goes the other way, taking an IPicture and a by-reference
        /// Array and returning an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809398)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern stdole.IPicture SA_Util_PictureFromByteArray([In, Out] ref Array b);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809399)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SA_Util_EncodeBase64([In, Out] ref Array arrData);
        /// <summary>
        /// Decoding returns its Array as the result, while SA_Util_EncodeBase64 takes its Array by
        /// reference and returns a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809400)]
        public virtual extern Array SA_Util_DecodeBase64([In, MarshalAs(UnmanagedType.BStr)] string strData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809401)]
        public virtual extern int SA_Util_PictureToByteArray([In, Out] ref Array bBitmap, [In, MarshalAs(UnmanagedType.Interface)] stdole.IPicture pic);
        /// <summary>
        /// Width and height are optional in/out ints, and v_lngMaxPixelWidth is 0x400, that is
        /// 1024, when left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809409)]
        public virtual extern int SA_DiagramToBitmap([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 0x400);
        /// <summary>
        /// Differs from SA_DiagramToBitmap only in adding v_blnGenHotspotmap, which is true unless
        /// the caller passes false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809410)]
        public virtual extern int SA_DiagramToBitmap2([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 0x400, [In] bool v_blnGenHotspotmap = true);
        /// <summary>
        /// Extends SA_DiagramToBitmap2 with four optional in/out bounds and an in/out double scale;
        /// its width and hotspot defaults, written as attributes, are the same 0x400 and true as in
        /// the shorter variants.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809411)]
        public virtual extern int SA_DiagramToBitmap3([In] int v_lngDDID, 
            [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, 
            [In, Out, Optional] ref int r_lngWidth, 
            [In, Out, Optional] ref int r_lngHeight, 
            [In, Optional, DefaultParameterValue(0x400)] int v_lngMaxPixelWidth, 
            [In, Optional, DefaultParameterValue(true)] bool v_blnGenHotspotmap, 
            [In, Out, Optional] ref int r_lngLeft, 
            [In, Out, Optional] ref int r_lngTop, 
            [In, Out, Optional] ref int r_lngRight, 
            [In, Out, Optional] ref int r_lngBottom, 
            [In, Out, Optional] ref double r_dblScale);
        /// <summary>
        /// Unlike SA_DiagramToJPEG, width and height are required here and no error string is
        /// passed; the PNG pair below is split the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809412)]
        public virtual extern int SA_DiagramToJPEGNoErrStr([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out] ref int r_lngWidth, [In, Out] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 0x400);
        /// <summary>
        /// r_strErrorMsg is an optional in/out BSTR, so a message the COM side writes into it
        /// reaches the caller's variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809413)]
        public virtual extern int SA_DiagramToJPEG([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In, Optional, DefaultParameterValue(0x400)] int v_lngMaxPixelWidth, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string r_strErrorMsg);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809414)]
        public virtual extern int SA_DiagramToPNGNoErrStr([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out] ref int r_lngWidth, [In, Out] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 0x400);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809415)]
        public virtual extern int SA_DiagramToPNG([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In, Optional, DefaultParameterValue(0x400)] int v_lngMaxPixelWidth, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string r_strErrorMsg);
        /// <summary>
        /// The SVG pair takes no size or width arguments, only the diagram ID and file name, with
        /// SA_DiagramToSVG adding the optional in/out error string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809416)]
        public virtual extern int SA_DiagramToSVGNoErrStr([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809417)]
        public virtual extern int SA_DiagramToSVG([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string r_strErrorMsg);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809427)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SA_GetConnectStringFromSA([In, MarshalAs(UnmanagedType.BStr)] string strCon);
        /// <summary>
        /// All three arguments are in/out, including booUserSuppliedExplorerIconsExist, so the
        /// caller's variables hold whatever the COM side leaves in them; the picture returns as a
        /// StdPicture interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809428)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern stdole.StdPicture SA_GetUserSuppliedIconForExplorer([In, Out] ref int lngMajorKey, [In, Out] ref int lngMinorKey, [In, Out] ref bool booUserSuppliedExplorerIconsExist);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809429)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object SA_ResetExplorerIconsForNewEncy();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809430)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object SA_GetLastIconForExplorerErrorMsg([In, Out, MarshalAs(UnmanagedType.BStr)] ref string strLastIconForExplorerErrorMsg);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809433)]
        public virtual extern bool SAUtil_IsSAActive();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809434)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object SAUtil_CheckForNull([In, Out, MarshalAs(UnmanagedType.Struct)] ref object oObj);
        /// <summary>
        /// r_lngPos, r_strProperty and r_strValue are in/out while strMemo is in-only, so the
        /// position left in r_lngPos after one call can be passed to the next, and the bool result
        /// comes back alongside.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809435)]
        public virtual extern bool SAUtil_GetNextProperty([In, MarshalAs(UnmanagedType.BStr)] string strMemo, [In, Out] ref int r_lngPos, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string r_strProperty, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string r_strValue);
        /// <summary>
        /// The list goes in as a VBA Collection by reference, both mode flags default to false, and
        /// the chosen value comes back as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809436)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ShowListSelector([In, MarshalAs(UnmanagedType.BStr)] string v_strCaption, [In, Out, MarshalAs(UnmanagedType.Interface)] ref VBA.Collection r_colList, [In, MarshalAs(UnmanagedType.BStr)] string v_strInitialSelectedValue, [In] bool v_blnMultipleRowSelect = false, [In] bool v_blnPositionNextToMouse = false);
        /// <summary>
        /// All three arguments are optional ref values: when omitted they are Help_Mode_TOC, "" and
        /// 0, given in attribute form because ref parameters cannot take C# defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809448)]
        public virtual extern bool SA_Util_Help([In, Out, Optional, DefaultParameterValue(eHelpModes.Help_Mode_TOC)] ref eHelpModes eHelpMode, [In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string szHelpID, [In, Out, Optional, DefaultParameterValue(0)] ref int lParentWnd);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809449)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object SA_Util_CloseHelp();
    }
}
