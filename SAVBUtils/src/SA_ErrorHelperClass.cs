/*
 * Declares a COM error-helper object for managed callers. The class and the two hidden interfaces
 * list the same methods with the same dispatch IDs, and every method is an extern stub whose work
 * is done by the COM object behind it. Strings cross as BSTRs, object parameters as VARIANTs and
 * the error object as an interface pointer. Most methods take an SA_Error_Switch, and an omitted
 * switch argument sends SA_Error_Full. The GUIDs and the declared order of methods must match the
 * registered type library, so neither can be edited freely.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SAVBUtils
{
    /// <summary>
    /// The class is ComImport with a Guid, so constructing it asks COM to create the object
    /// registered under that class ID; FCanCreate marks it as creatable. ClassInterfaceType.None
    /// means no extra class interface is generated, so callers reach the methods through the
    /// interfaces it lists.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3AFA2A26-CBE7-4B36-8BB8-A215C30114C6")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class SA_ErrorHelperClass : _SA_ErrorHelper, SA_ErrorHelper
    {
        /// <summary>
        /// Each method here is virtual extern with InternalCall and has no managed body: the
        /// runtime routes the call to the COM object. The DispId lets late-bound callers reach the
        /// same method by number, and the bool result is whatever the COM side returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809349)]
        public virtual extern bool IsStoredError([In, MarshalAs(UnmanagedType.BStr)] string v_strDescription);

        /// <summary>
        /// The ErrObject is passed by reference as an interface pointer, in and out. The COM side
        /// receives the caller's object and may hand back a different one through the same
        /// variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809350)]
        public virtual extern bool LoadStoredError([In, Out, MarshalAs(UnmanagedType.Interface)] ref VBA.ErrObject r_objErr);

        /// <summary>
        /// Store has the same by-reference, interface-pointer signature as LoadStoredError, so the
        /// caller's ErrObject variable may hold a different object after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809351)]
        public virtual extern bool Store([In, Out, MarshalAs(UnmanagedType.Interface)] ref VBA.ErrObject r_objErr);

        /// <summary>
        /// The two trailing parameters are optional: a caller that omits them sends an empty BSTR
        /// and a boxed 16-bit zero. The help context travels as a VARIANT, so any value passed
        /// there goes in its VARIANT form rather than being forced to one integer type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809352)]
        public virtual extern bool WrapStoredError([In] int v_lngNewNumber, [In, MarshalAs(UnmanagedType.BStr)] string v_strNewSource, [In, MarshalAs(UnmanagedType.BStr)] string v_strNewDescription, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string v_strNewHelpFile, [In, Optional, DefaultParameterValue((short)0), MarshalAs(UnmanagedType.Struct)] object v_varNewHelpContextID);

        /// <summary>
        /// With In and Out on the by-ref argument, changes the COM side makes to it are visible to
        /// the caller after return.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809353)]
        public virtual extern bool WrapStoredErrorWithSAErrInfo([In, Out] ref SAErrInfo r_objErrInfo);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809354)]
        public virtual extern void Initialize();

        /// <summary>
        /// The default, SA_Error_Full, is the enum's zero value. Omitting the switch and passing
        /// default(SA_Error_Switch) therefore send the same value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809355)]
        public virtual extern void ReRaise([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809356)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ToXML([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        /// <summary>
        /// Every parameter of this overload is optional. A no-argument ToString() on a variable of
        /// this class type therefore binds here with SA_Error_Full and true, because C# drops
        /// base-class candidates when a method of the derived type applies. Through an object-typed
        /// reference, the same call goes to Object.ToString instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809357)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ToString([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full, [In] bool v_blnIncludeHelpInformation = true);

        /// <summary>
        /// The owner is marshaled as a VARIANT. A null argument reaches the COM side as an empty
        /// VARIANT, and any other value is converted by the interop marshaler.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809358)]
        public virtual extern void Display([In, MarshalAs(UnmanagedType.Struct)] object v_frmOwner, [In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        /// <summary>
        /// Number, Source, Description, HelpFile and HelpFileContextID each return a 32-bit int
        /// whatever the name suggests. The string forms of source and description come from
        /// SourceAsString and DescriptionAsString further down.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809359)]
        public virtual extern int Number([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809360)]
        public virtual extern int Source([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809361)]
        public virtual extern int Description([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809362)]
        public virtual extern int HelpFile([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809363)]
        public virtual extern int HelpFileContextID([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809364)]
        public virtual extern void Clear();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809365)]
        public virtual extern bool IsNotEmpty();

        /// <summary>
        /// The dispatch IDs jump here and again at DisplayWithoutIcon, so they cannot be treated as
        /// a running count. Each must stay equal to the ID the COM object registers for that
        /// method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809371)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SourceAsString([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809372)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string DescriptionAsString([In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);

        /// <summary>
        /// The owner is marshaled as in Display, with the same default switch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809379)]
        public virtual extern void DisplayWithoutIcon([In, MarshalAs(UnmanagedType.Struct)] object v_frmOwner, [In] SA_Error_Switch v_enuSwitch = SA_Error_Switch.SA_Error_Full);
    }

    /// <summary>
    /// FHidden hides this interface from type-library browsers; it repeats the class's methods and
    /// dispatch IDs under its own GUID. With no InterfaceType attribute it is treated as dual, so
    /// the order of declarations sets the vtable slots. Moving or inserting a member would send
    /// early-bound calls to the wrong method.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [Guid("EEDC7014-833B-4621-8ED1-37475EEF69C6")]
    public interface SA_ErrorHelper___v0
    {
        /// <summary>
        /// These dispatch IDs mirror those on the class one for one. A change on one side must be
        /// made on the others too, or late-bound and early-bound calls reach different methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809349)]
        bool IsStoredError([In, MarshalAs(UnmanagedType.BStr)] string v_strDescription);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809350)]
        bool LoadStoredError([In, Out, MarshalAs(UnmanagedType.Interface)] ref VBA.ErrObject r_objErr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809351)]
        bool Store([In, Out, MarshalAs(UnmanagedType.Interface)] ref VBA.ErrObject r_objErr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809352)]
        bool WrapStoredError([In] int v_lngNewNumber, [In, MarshalAs(UnmanagedType.BStr)] string v_strNewSource, [In, MarshalAs(UnmanagedType.BStr)] string v_strNewDescription, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string v_strNewHelpFile, [In, Optional, DefaultParameterValue((short)0), MarshalAs(UnmanagedType.Struct)] object v_varNewHelpContextID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809353)]
        bool WrapStoredErrorWithSAErrInfo([In, Out] ref SAErrInfo r_objErrInfo);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809354)]
        void Initialize();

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
    /// A second hidden interface with a different GUID but the same members, order and dispatch IDs
    /// as SA_ErrorHelper___v0. Code written against either sees identical signatures, so both must
    /// be kept in step with the class.
    /// </summary>
    [ComImport]
    [Guid("5CDC5B38-5007-48FB-B244-9B31723EC90B")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface SA_ErrorHelper___v1
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809349)]
        bool IsStoredError([In, MarshalAs(UnmanagedType.BStr)] string v_strDescription);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809350)]
        bool LoadStoredError([In, Out, MarshalAs(UnmanagedType.Interface)] ref VBA.ErrObject r_objErr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809351)]
        bool Store([In, Out, MarshalAs(UnmanagedType.Interface)] ref VBA.ErrObject r_objErr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809352)]
        bool WrapStoredError([In] int v_lngNewNumber, [In, MarshalAs(UnmanagedType.BStr)] string v_strNewSource, [In, MarshalAs(UnmanagedType.BStr)] string v_strNewDescription, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string v_strNewHelpFile, [In, Optional, DefaultParameterValue((short)0), MarshalAs(UnmanagedType.Struct)] object v_varNewHelpContextID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809353)]
        bool WrapStoredErrorWithSAErrInfo([In, Out] ref SAErrInfo r_objErrInfo);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809354)]
        void Initialize();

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
    /// The Guid gives the enum its identity in the type library. Values cross COM as plain 32-bit
    /// integers, so renumbering a member changes what the COM object receives.
    /// </summary>
    [Guid("756C414D-F178-4CFB-B57A-3FF00916F47E")]
    public enum SA_Error_Switch : int
    {
        /// <summary>
        /// Because this value is zero, it is both the declared default of every switch parameter in
        /// this file and the value of an unset SA_Error_Switch.
        /// </summary>
        SA_Error_Full = 0,
        /// <summary>
        /// This member is passed as 1 and SA_Error_Final as 2. The managed side does no range
        /// check, so an int outside 0 to 2 cast to this enum crosses unchanged.
        /// </summary>
        SA_Error_Initial = 1,
        SA_Error_Final = 2,
    }
}
