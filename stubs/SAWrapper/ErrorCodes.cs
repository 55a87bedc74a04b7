// Stand-in for the modelling tool wrapper's error codes (global namespace, where SAVisioNetworkWrapper finds them).
// WRAPPER_ERROR_CODES: the wrapper's own codes, stored in Exception.Data["m_ErrorNumber"]; values chosen here, none is 0.
// CMBIMFERRORCODES: the tool's HRESULTs, sign-extended; IMFERR_OBJECTLOCKED's value is chosen here, the others are
// the ones SAVisioNetworkWrapper compares with.
public enum WRAPPER_ERROR_CODES : long
{
    ERROR_STARTING_SA2001 = 1,
    ERROR_SA2001_INITIALIZATION,
    ERROR_DURING_SHUTDOWN,
    ERROR_OPENING_CATALOG,
    ERROR_SAVING_UDL_FILE,
    ERROR_OPENING_ENCY,
    ERROR_CREATING_DEFINITION,
    ERROR_OPEN_LOCKED_OBJECTS,
    ERROR_FINDING_OBJECTS,
    ERROR_OPENING_OBJECTS,
    ERROR_DEFINITIONS_IN_LOCK_COLLECTION,
    ERROR_DEFINITIONS_CHECKED_OUT_OR_FROZEN,
    ERROR_CREATING_DIAGRAM,
    ERROR_DIAGRAMS_CHECKED_OUT_OR_FROZEN,
    ERROR_RETRIEVING_DIAGRAM_OBJECT
}

public enum CMBIMFERRORCODES : long
{
    IMFERR_OBJECTLOCKED = unchecked((int)0x8004100A),
    IMFERR_DUPDIA = unchecked((int)0x80041016),
    IMFERR_DUPDEF = unchecked((int)0x8004103E),
    IMFERR_NOREPORTGENERATED = unchecked((int)0x800410CF),
    IMFERR_REPORTEMPTY = unchecked((int)0x800410D3)
}
