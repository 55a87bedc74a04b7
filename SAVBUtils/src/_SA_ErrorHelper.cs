/*
 * Declares the COM dual interface for an error-helper object, through which .NET code stores a
 * VBA.ErrObject, checks, reloads or wraps the stored error, and reports it as numbers, text, XML,
 * a dialog or a re-raised error. Every member is an InternalCall stub, so the runtime forwards
 * each call to the COM object and no managed logic runs here. SA_ErrorHelper reuses the same GUID
 * and names SA_ErrorHelperClass as its CoClass, which lets C# code create the object with new.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SAVBUtils
{
    // The type library's IID of _SA_ErrorHelper is not in the repository: this GUID is new.
    [ComImport]
    [Guid("6A033758-3240-4E86-8473-D1A132D4AC0F")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface _SA_ErrorHelper
    {
        /// <summary>
        /// The declaration order of these members fixes the vtable slot each early-bound call uses,
        /// so members must not be reordered, inserted or removed unless the COM interface changes
        /// the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809349)]
        bool IsStoredError([In, MarshalAs(UnmanagedType.BStr)] string v_strDescription);

        /// <summary>
        /// The ErrObject travels by reference as an interface pointer in both directions, so the
        /// COM side may put a different object into the caller's variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809350)]
        bool LoadStoredError([In, Out, MarshalAs(UnmanagedType.Interface)] ref VBA.ErrObject r_objErr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809351)]
        bool Store([In, Out, MarshalAs(UnmanagedType.Interface)] ref VBA.ErrObject r_objErr);

        /// <summary>
        /// The last two parameters are optional: if they are omitted, C# passes an empty string and
        /// a boxed short 0, which UnmanagedType.Struct sends as a VARIANT rather than a plain
        /// integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809352)]
        bool WrapStoredError([In] int v_lngNewNumber, [In, MarshalAs(UnmanagedType.BStr)] string v_strNewSource, [In, MarshalAs(UnmanagedType.BStr)] string v_strNewDescription, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string v_strNewHelpFile, [In, Optional, DefaultParameterValue((short)0), MarshalAs(UnmanagedType.Struct)] object v_varNewHelpContextID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809353)]
        bool WrapStoredErrorWithSAErrInfo([In, Out] ref SAErrInfo r_objErrInfo);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809354)]
        void Initialize();

        /// <summary>
        /// Every method from here on that takes an SA_Error_Switch defaults it to SA_Error_Full, so
        /// callers that omit it all get the same selection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809355)]
        void ReRaise([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809356)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ToXML([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809357)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ToString([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full, [In] bool v_blnIncludeHelpInformation = true);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809358)]
        void Display([In, MarshalAs(UnmanagedType.Struct)] object v_frmOwner, [In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        /// <summary>
        /// Number, Source, Description, HelpFile and HelpFileContextID all return int; the text
        /// forms of Source and Description come from SourceAsString and DescriptionAsString further
        /// down.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809359)]
        int Number([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809360)]
        int Source([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809361)]
        int Description([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809362)]
        int HelpFile([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809363)]
        int HelpFileContextID([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809364)]
        void Clear();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809365)]
        bool IsNotEmpty();

        /// <summary>
        /// The DispIds jump from 1610809365 to 1610809371 here and to 1610809379 below, so they do
        /// not follow the declaration order; late-bound callers rely on these exact values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809371)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SourceAsString([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809372)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string DescriptionAsString([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809379)]
        void DisplayWithoutIcon([In, MarshalAs(UnmanagedType.Struct)] object v_frmOwner, [In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);
    }

    /// <summary>
    /// This coclass interface adds no members and carries the same GUID as _SA_ErrorHelper; the
    /// CoClass attribute makes new SA_ErrorHelper() create an SA_ErrorHelperClass and return it as
    /// this interface.
    /// </summary>
    [ComImport]
    [Guid("6A033758-3240-4E86-8473-D1A132D4AC0F")]
    [CoClass(typeof(SA_ErrorHelperClass))]
    public interface SA_ErrorHelper : _SA_ErrorHelper
    {
    }
}
