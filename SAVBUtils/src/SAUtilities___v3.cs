#pragma warning disable CS1591

namespace SAVBUtils
{
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Interface SAUtilities___v3
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [Guid("656DD11B-9EC3-43DB-A7D5-61122BAC1C7F")]
    public interface SAUtilities___v3
    {
        
        /// <summary>
        /// Dispids for method SAMax
        /// </summary>
        [DispId(1610809344)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SAMax([In, Out, MarshalAs(UnmanagedType.Struct)] ref object vValue1, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object vValue2);
        
        /// <summary>
        /// Dispids for method SAMin
        /// </summary>
        [DispId(1610809345)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SAMin([In, Out, MarshalAs(UnmanagedType.Struct)] ref object vValue1, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object vValue2);
        
        /// <summary>
        /// Dispids for method SASetFont
        /// </summary>
        [DispId(1610809346)]
        void SASetFont([In, Out] ref int lngDC, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string strFontName, [In, Out] ref short intFontSize);
        
        /// <summary>
        /// Dispids for method SARemoveFont
        /// </summary>
        [DispId(1610809347)]
        void SARemoveFont([In, Out] ref int lngDC);
        
        /// <summary>
        /// Dispids for method SADrawText
        /// </summary>
        [DispId(1610809348)]
        void SADrawText([In, Out, MarshalAs(UnmanagedType.BStr)] ref string strText, [In, Out] ref short intX, [In, Out] ref short intY, [In, Out] ref int lngDC, [In, Out] ref int lngColour, [In, Out, Optional, DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] ref string strFontName, [In, Out, Optional, DefaultParameterValue((short)-1)] ref short intFontSize, [In, Out, Optional] ref int lngBackColour, [In, Out, Optional] ref bool blnOpaque);
        
        /// <summary>
        /// Dispids for method SAGuidGen
        /// </summary>
        [DispId(1610809349)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAGuidGen();
        
        /// <summary>
        /// Dispids for method SAGetWindowsUserName
        /// </summary>
        [DispId(1610809350)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAGetWindowsUserName();
        
        /// <summary>
        /// Dispids for method SAGetWindowsUserNameEx
        /// </summary>
        [DispId(1610809351)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAGetWindowsUserNameEx([In] enuSA_Extended_Name_Format v_enuExtendedFormat = enuSA_Extended_Name_Format.SA_NF_NameSamCompatible);
        
        /// <summary>
        /// Dispids for method SAGetSetting
        /// </summary>
        [DispId(1610809352)]
        bool SAGetSetting([In, Out, MarshalAs(UnmanagedType.BStr)] ref string itemName, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Value, [In, Out] ref int lenValue, [In, Out, Optional, DefaultParameterValue("Wizard")] [MarshalAs(UnmanagedType.BStr)] ref string SectionName);
        
        /// <summary>
        /// Dispids for method SASetSetting
        /// </summary>
        [DispId(1610809353)]
        bool SASetSetting([In, Out, MarshalAs(UnmanagedType.BStr)] ref string settingName, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Value, [In, Out, Optional, DefaultParameterValue("Wizard")] [MarshalAs(UnmanagedType.BStr)] ref string SectionName);
        
        /// <summary>
        /// Dispids for method SACStringToVBString
        /// </summary>
        [DispId(1610809354)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SACStringToVBString([In, MarshalAs(UnmanagedType.BStr)] string cstring);
        
        /// <summary>
        /// Dispids for method SAQuoteIfNeeded
        /// </summary>
        [DispId(1610809355)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAQuoteIfNeeded([In, Out, MarshalAs(UnmanagedType.BStr)] ref string Str, [In, Out, Optional, DefaultParameterValue(false)] ref bool bQuoteBlank);
        
        /// <summary>
        /// Dispids for method SAUnQuote
        /// </summary>
        [DispId(1610809356)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAUnQuote([In, Out, MarshalAs(UnmanagedType.BStr)] ref string Str);
        
        /// <summary>
        /// Dispids for method SAShowToolTip
        /// </summary>
        [DispId(1610809358)]
        void SAShowToolTip([In] int v_lngHwnd, [In, MarshalAs(UnmanagedType.BStr)] string v_strTipText, [In] bool v_blnShow);
        
        /// <summary>
        /// Dispids for method SAFormLanguageSetUp
        /// </summary>
        [DispId(1610809359)]
        void SAFormLanguageSetUp([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object obj);
        
        /// <summary>
        /// Dispids for method SACompareVersionStrings
        /// </summary>
        [DispId(1610809360)]
        enuSA_VersionCompare SACompareVersionStrings([In, MarshalAs(UnmanagedType.BStr)] string v_strVersionA, [In, MarshalAs(UnmanagedType.BStr)] string v_strVersionB, [In, Optional, DefaultParameterValue(".")] [MarshalAs(UnmanagedType.BStr)] string v_strSeperator);
        
        /// <summary>
        /// Dispids for method SATrimLeftWhiteSpace
        /// </summary>
        [DispId(1610809362)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SATrimLeftWhiteSpace([In, MarshalAs(UnmanagedType.BStr)] string s);
        
        /// <summary>
        /// Dispids for method SATrimRightWhiteSpace
        /// </summary>
        [DispId(1610809363)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SATrimRightWhiteSpace([In, MarshalAs(UnmanagedType.BStr)] string s);
        
        /// <summary>
        /// Dispids for method SATrimWhiteSpace
        /// </summary>
        [DispId(1610809364)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SATrimWhiteSpace([In, MarshalAs(UnmanagedType.BStr)] string s);
        
        /// <summary>
        /// Dispids for method SASaveErrInfo
        /// </summary>
        [DispId(1610809365)]
        SAErrInfo SASaveErrInfo([In] int v_lngNumber, [In, MarshalAs(UnmanagedType.BStr)] string v_strSource, [In, MarshalAs(UnmanagedType.BStr)] string v_strDescription, [In, Optional, DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] string v_strHelpFile, [In, Optional, DefaultParameterValue("")] [MarshalAs(UnmanagedType.Struct)] object v_varHelpContextID);
        
        /// <summary>
        /// Dispids for method SASaveErrInfoFromErr
        /// </summary>
        [DispId(1610809366)]
        SAErrInfo SASaveErrInfoFromErr([In, MarshalAs(UnmanagedType.Interface)] VBA.ErrObject v_objErr);
        
        /// <summary>
        /// Dispids for method SAGetLocalValueForMSOffice
        /// </summary>
        [DispId(1610809367)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAGetLocalValueForMSOffice([In, MarshalAs(UnmanagedType.BStr)] string v_strDefaultEnglishSettingValue);
        
        /// <summary>
        /// Dispids for method SA_FindWindowByPrefixPostFix
        /// </summary>
        [DispId(1610809368)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SA_FindWindowByPrefixPostFix([In, Optional, DefaultParameterValue(0)] int v_lngParenthWnd, [In, Optional, DefaultParameterValue(0)] int v_lngChildHwnd, [In, Optional, DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] string v_strClassNamePrefix, [In, Optional, DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] string v_strClassNamePostFix, [In, Optional, DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] string v_strWindowNamePrefix, [In, Optional, DefaultParameterValue(-1)] int v_lngWindowUserData);
        
        /// <summary>
        /// Dispids for method SA_ReadWindowText
        /// </summary>
        [DispId(1610809369)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_ReadWindowText([In] int window_hwnd);
        
        /// <summary>
        /// Dispids for method SA_WriteWindowText
        /// </summary>
        [DispId(1610809370)]
        int SA_WriteWindowText([In] int v_lngHwnd, [In, MarshalAs(UnmanagedType.BStr)] string v_strText);
        
        /// <summary>
        /// Dispids for method SA_SetWindowUserData
        /// </summary>
        [DispId(1610809371)]
        void SA_SetWindowUserData([In] int v_lngHwnd, [In] int v_lngValue);
        
        /// <summary>
        /// Dispids for method SA_GetWindowUserData
        /// </summary>
        [DispId(1610809372)]
        int SA_GetWindowUserData([In, MarshalAs(UnmanagedType.Struct)] object v_lngHwnd);
        
        /// <summary>
        /// Dispids for method SA_ShellAndWaitForTermination
        /// </summary>
        [DispId(1610809373)]
        bool SA_ShellAndWaitForTermination([In, Out, MarshalAs(UnmanagedType.BStr)] ref string sShell, [In, Optional, DefaultParameterValue(VBA.VbAppWinStyle.vbNormalFocus)] VBA.VbAppWinStyle eWindowStyle, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string sError, [In] int lTimeOut = 2000000000);
        
        /// <summary>
        /// Dispids for method SA_MsgBox
        /// </summary>
        [DispId(1610809377)]
        VBA.VbMsgBoxResult SA_MsgBox([In, Out, MarshalAs(UnmanagedType.BStr)] ref string Prompt, [In, Out, Optional, DefaultParameterValue(VBA.VbMsgBoxStyle.vbOKOnly)] ref VBA.VbMsgBoxStyle Buttons, [In, Out, Optional, MarshalAs(UnmanagedType.Struct)] ref object Title, [In, Out, Optional, MarshalAs(UnmanagedType.Struct)] ref object hWnd);
        
        /// <summary>
        /// Dispids for method SAGetTextForSize
        /// </summary>
        [DispId(1610809378)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SAGetTextForSize([In] int v_hdc, [In, MarshalAs(UnmanagedType.BStr)] string v_strText, [In] int v_lngMaxLen, [In] bool v_blnEllipsisSuffix);
        
        /// <summary>
        /// Dispids for method SA_RemoveFormStyleButtons
        /// </summary>
        [DispId(1610809381)]
        void SA_RemoveFormStyleButtons([In, Out] ref int v_lngHwnd, [In] bool v_blnRemoveMinButton, [In] bool v_blnRemoveMaxButton, [In] bool v_blnRemoveSysMenu);
        
        /// <summary>
        /// Dispids for method SA_RemoveFormSysMenus
        /// </summary>
        [DispId(1610809382)]
        void SA_RemoveFormSysMenus([In] int v_lngHwnd, [In] bool v_blnRemoveRestore, [In] bool v_blnRemoveMove, [In] bool v_blnRemoveSize, [In] bool v_blnRemoveMinimize, [In] bool v_blnRemoveMaximize, [In] bool v_blnRemoveSeperator, [In] bool v_blnRemoveClose);
        
        /// <summary>
        /// Dispids for method SA_Util_FixAuditID
        /// </summary>
        [DispId(1610809385)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_Util_FixAuditID([In, MarshalAs(UnmanagedType.BStr)] string v_strAuditID);
        
        /// <summary>
        /// Dispids for method SA_Util_AutidIDFromString
        /// </summary>
        [DispId(1610809386)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_Util_AutidIDFromString([In, MarshalAs(UnmanagedType.BStr)] string v_strString);
        
        /// <summary>
        /// Dispids for method SA_Util_IsPermittedAuditId
        /// </summary>
        [DispId(1610809387)]
        bool SA_Util_IsPermittedAuditId([In, MarshalAs(UnmanagedType.Struct)] object strAuditID);
        
        /// <summary>
        /// Dispids for method SA_Util_GetLabelForPropertyInType
        /// </summary>
        [DispId(1610809388)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_Util_GetLabelForPropertyInType([In] short v_intMajor, [In] short v_intMinor, [In, MarshalAs(UnmanagedType.BStr)] string v_strProperty);
        
        /// <summary>
        /// Dispids for method SA_Util_GetMaximumItemNameLength
        /// </summary>
        [DispId(1610809391)]
        int SA_Util_GetMaximumItemNameLength();
        
        /// <summary>
        /// Dispids for method SA_Util_IsValidItemName
        /// </summary>
        [DispId(1610809392)]
        bool SA_Util_IsValidItemName([In, MarshalAs(UnmanagedType.BStr)] string v_strName);
        
        /// <summary>
        /// Dispids for method SA_Util_IsAlphaBetical
        /// </summary>
        [DispId(1610809393)]
        bool SA_Util_IsAlphaBetical([In, MarshalAs(UnmanagedType.BStr)] string v_strString);
        
        /// <summary>
        /// Dispids for method SA_Util_IsAlphaNumeric
        /// </summary>
        [DispId(1610809394)]
        bool SA_Util_IsAlphaNumeric([In, MarshalAs(UnmanagedType.BStr)] string v_strString);
        
        /// <summary>
        /// Dispids for method SA_Util_IsNumericOnly
        /// </summary>
        [DispId(1610809395)]
        bool SA_Util_IsNumericOnly([In, MarshalAs(UnmanagedType.BStr)] string v_strString);
        
        /// <summary>
        /// Dispids for method SA_Util_PictureFromByteArray
        /// </summary>
        [DispId(1610809398)]
        [return: MarshalAs(UnmanagedType.Interface)]
        stdole.IPicture SA_Util_PictureFromByteArray([In, Out] ref System.Array b);
        
        /// <summary>
        /// Dispids for method SA_Util_EncodeBase64
        /// </summary>
        [DispId(1610809399)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_Util_EncodeBase64([In, Out] ref System.Array arrData);
        
        /// <summary>
        /// Dispids for method SA_Util_DecodeBase64
        /// </summary>
        [DispId(1610809400)]
        System.Array SA_Util_DecodeBase64([In, MarshalAs(UnmanagedType.BStr)] string strData);
        
        /// <summary>
        /// Dispids for method SA_Util_PictureToByteArray
        /// </summary>
        [DispId(1610809401)]
        int SA_Util_PictureToByteArray([In, Out] ref System.Array bBitmap, [In, MarshalAs(UnmanagedType.Interface)] stdole.IPicture pic);
        
        /// <summary>
        /// Dispids for method SA_DiagramToBitmap
        /// </summary>
        [DispId(1610809409)]
        int SA_DiagramToBitmap([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 1024);
        
        /// <summary>
        /// Dispids for method SA_DiagramToBitmap2
        /// </summary>
        [DispId(1610809410)]
        int SA_DiagramToBitmap2([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 1024, [In] bool v_blnGenHotspotmap = true);
        
        /// <summary>
        /// Dispids for method SA_DiagramToBitmap3
        /// </summary>
        [DispId(1610809411)]
        int SA_DiagramToBitmap3([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In, Optional, DefaultParameterValue(1024)] int v_lngMaxPixelWidth, [In, Optional, DefaultParameterValue(true)] bool v_blnGenHotspotmap, [In, Out, Optional] ref int r_lngLeft, [In, Out, Optional] ref int r_lngTop, [In, Out, Optional] ref int r_lngRight, [In, Out, Optional] ref int r_lngBottom, [In, Out, Optional] ref double r_dblScale);
        
        /// <summary>
        /// Dispids for method SA_DiagramToJPEGNoErrStr
        /// </summary>
        [DispId(1610809412)]
        int SA_DiagramToJPEGNoErrStr([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out] ref int r_lngWidth, [In, Out] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 1024);
        
        /// <summary>
        /// Dispids for method SA_DiagramToJPEG
        /// </summary>
        [DispId(1610809413)]
        int SA_DiagramToJPEG([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In, Optional, DefaultParameterValue(1024)] int v_lngMaxPixelWidth, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string r_strErrorMsg);
        
        /// <summary>
        /// Dispids for method SA_DiagramToPNGNoErrStr
        /// </summary>
        [DispId(1610809414)]
        int SA_DiagramToPNGNoErrStr([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out] ref int r_lngWidth, [In, Out] ref int r_lngHeight, [In] int v_lngMaxPixelWidth = 1024);
        
        /// <summary>
        /// Dispids for method SA_DiagramToPNG
        /// </summary>
        [DispId(1610809415)]
        int SA_DiagramToPNG([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional] ref int r_lngWidth, [In, Out, Optional] ref int r_lngHeight, [In, Optional, DefaultParameterValue(1024)] int v_lngMaxPixelWidth, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string r_strErrorMsg);
        
        /// <summary>
        /// Dispids for method SA_DiagramToSVGNoErrStr
        /// </summary>
        [DispId(1610809416)]
        int SA_DiagramToSVGNoErrStr([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName);
        
        /// <summary>
        /// Dispids for method SA_DiagramToSVG
        /// </summary>
        [DispId(1610809417)]
        int SA_DiagramToSVG([In] int v_lngDDID, [In, MarshalAs(UnmanagedType.BStr)] string v_strFileName, [In, Out, Optional, MarshalAs(UnmanagedType.BStr)] ref string r_strErrorMsg);
        
        /// <summary>
        /// Dispids for method SA_GetConnectStringFromSA
        /// </summary>
        [DispId(1610809427)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SA_GetConnectStringFromSA([In, MarshalAs(UnmanagedType.BStr)] string strCon);
        
        /// <summary>
        /// Dispids for method SA_GetUserSuppliedIconForExplorer
        /// </summary>
        [DispId(1610809428)]
        [return: MarshalAs(UnmanagedType.Interface)]
        stdole.StdPicture SA_GetUserSuppliedIconForExplorer([In, Out] ref int lngMajorKey, [In, Out] ref int lngMinorKey, [In, Out] ref bool booUserSuppliedExplorerIconsExist);
        
        /// <summary>
        /// Dispids for method SA_ResetExplorerIconsForNewEncy
        /// </summary>
        [DispId(1610809429)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SA_ResetExplorerIconsForNewEncy();
        
        /// <summary>
        /// Dispids for method SA_GetLastIconForExplorerErrorMsg
        /// </summary>
        [DispId(1610809430)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SA_GetLastIconForExplorerErrorMsg([In, Out, MarshalAs(UnmanagedType.BStr)] ref string strLastIconForExplorerErrorMsg);
        
        /// <summary>
        /// Dispids for method SAUtil_IsSAActive
        /// </summary>
        [DispId(1610809433)]
        bool SAUtil_IsSAActive();
        
        /// <summary>
        /// Dispids for method SAUtil_CheckForNull
        /// </summary>
        [DispId(1610809434)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SAUtil_CheckForNull([In, Out, MarshalAs(UnmanagedType.Struct)] ref object oObj);
        
        /// <summary>
        /// Dispids for method SAUtil_GetNextProperty
        /// </summary>
        [DispId(1610809435)]
        bool SAUtil_GetNextProperty([In, MarshalAs(UnmanagedType.BStr)] string strMemo, [In, Out] ref int r_lngPos, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string r_strProperty, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string r_strValue);
        
        /// <summary>
        /// Dispids for method ShowListSelector
        /// </summary>
        [DispId(1610809436)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ShowListSelector([In, MarshalAs(UnmanagedType.BStr)] string v_strCaption, [In, Out, MarshalAs(UnmanagedType.Interface)] ref VBA.Collection r_colList, [In, MarshalAs(UnmanagedType.BStr)] string v_strInitialSelectedValue, [In] bool v_blnMultipleRowSelect = false, [In] bool v_blnPositionNextToMouse = false);
        
        /// <summary>
        /// Dispids for method SA_Util_Help
        /// </summary>
        [DispId(1610809448)]
        bool SA_Util_Help([In, Out, Optional, DefaultParameterValue(eHelpModes.Help_Mode_TOC)] ref eHelpModes eHelpMode, [In, Out, Optional, DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] ref string szHelpID, [In, Out, Optional, DefaultParameterValue(0)] ref int lParentWnd);
        
        /// <summary>
        /// Dispids for method SA_Util_CloseHelp
        /// </summary>
        [DispId(1610809449)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SA_Util_CloseHelp();
    }
}
