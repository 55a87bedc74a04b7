/*
 * Declares the enumerations the library exposes to COM callers, covering name formats, size
 * limits, registry roots and value types, folder-browse flags, version-compare results and SQL
 * security kinds; each Guid attribute fixes that enum's identifier in the exported type library.
 */
namespace SAVBUtils
{
    using System;
    using System.Runtime.InteropServices;
    
    
    public enum eHelpModes
    {
        Help_Mode_TOC = 0,
    }

    public enum enuDateStamp
    {
        DS_Modified = 0,
    }

    // The members of enuSASpecialFolders are named nowhere in the repository.
    public enum enuSASpecialFolders
    {
    }

    [Guid("9C5A03B9-9E65-4FAD-AA5C-93C1D09B61E7")]
    public enum enuSA_Extended_Name_Format
    {
        /// <summary>
        /// Numbered like the Windows EXTENDED_NAME_FORMAT values, so 4 and 5 have no member.
        /// </summary>
        SA_NF_NameUnknown = 0,
        SA_NF_NameFullyQualifiedDN = 1,
        SA_NF_NameSamCompatible = 2,
        SA_NF_NameDisplay = 3,
        SA_NF_NameUniqueId = 6,
        SA_NF_NameCanonical = 7,
        SA_NF_NameUserPrincipal = 8,
        SA_NF_NameCanonicalEx = 9,
        SA_NF_NameServicePrincipal = 10,
    }

    [Guid("813CEEED-BC84-4ACB-B726-CEA159BC3D23")]
    public enum enuSA_NumericConstants
    {
        /// <summary>
        /// Several members share 32, so turning 32 back into a name cannot tell which one was
        /// meant.
        /// </summary>
        SA_MAX_USERNAME = 32,
        SA_MAX_SERVERNANE = 32,
        SA_MAX_SERVERNAME = 512,
        SA_MAX_ENCYNAME = 32,
        SA_MAX_MACHINENAME = 32,
        SA_MAXPATH = 500,
        SA_MAX_USERNAME_EXTENDED = 512,
        SA_MAX_DOMAINNAME = 128,
        SA_MAX_MACHINENAME128 = 128,
        SA_OK = 0,
        SA_MAX_AUDITID = 7,
    }
    
    [Guid("FA42B95E-839D-4BF3-8367-58B27CF87031")]
    public enum enuSA_Registry_HKeys
    {
        /// <summary>
        /// These are the Windows predefined root keys read as signed 32-bit: 0x80000001 is
        /// 2147483649, minus 2^32 gives -2147483647.
        /// </summary>
        SA_HKEY_CURRENT_USER = -2147483647,
        SA_HKEY_LOCAL_MACHINE = -2147483646,
    }
    
    [Guid("7D35CBF6-4BA8-4F7B-B618-4ECA72D9DA1B")]
    public enum enuSA_Registry_Types
    {
        /// <summary>
        /// Same numbers as the Windows REG_SZ and REG_DWORD value types.
        /// </summary>
        SA_Reg_String = 1,
        SA_Reg_DWord = 4,
    }
    
    [Guid("CFADD76B-5B3F-41DA-B474-AC9EE556C2A6")]
    public enum enuSA_Setting_Array_Indices
    {
        /// <summary>
        /// Positions within a three-element setting array: type first, then name, then value.
        /// </summary>
        SA_Setting_Array_Index_Type = 0,
        SA_Setting_Array_Index_Name = 1,
        SA_Setting_Array_Index_Value = 2,
    }
    
    [Guid("091F6265-6838-45DA-975C-652046445F81")]
    public enum enuSA_ShDirTVFlags
    {
        SA_BIF_RETURNONLYFSDIRS = 1,
        SA_BIF_DONTGOBELOWDOMAIN = 2,
        SA_BIF_STATUSTEXT = 4,
        SA_BIF_RETURNFSANCESTORS = 8,
        SA_BIF_EDITBOX = 16,
        SA_BIF_VALIDATE = 32,
        SA_BIF_NEWDIALOGSTYLE = 64,
        SA_BIF_BROWSEFORCOMPUTER = 4096,
        SA_BIF_BROWSEFORPRINTER = 8192,
        SA_BIF_BROWSEINCLUDEFILES = 16384,
        /// <summary>
        /// These aliases reuse the SA_BIF values (1, 4, 16, 4096), so flags combine by OR and
        /// either name may be printed for a value.
        /// </summary>
        shdirtvReturnOnlyFSDirs = 1,
        shdirtvNewText = 4,
        shdirtvEditBox = 16,
        shdirtvBrowseForComputer = 4096,
    }
    
    [Guid("B539AA99-A635-4FCC-A3CB-1D508E84E9C5")]
    public enum enuSA_VersionCompare
    {
        SA_VC_Equal = 0,
        SA_VC_Version_A_Higher = 1,
        SA_VC_Version_B_Higher = 2,
    }
    
    [Guid("311F75B8-1AA3-4EE7-8246-02D7D4E3F15E")]
    public enum enuSQLSecurityType
    {
        SAST_SEC_WIN = 0,
        SAST_SEC_USR = 1,
    }
}
