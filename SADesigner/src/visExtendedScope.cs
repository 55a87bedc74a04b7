/*
 * The Visio command ids whose undo scopes the add-in asks Application.IsInScope about or follows
 * through EnterScope: cut (visCmdUFEditCut), copy, paste, delete (visCmdUFEditClear) and group (visCmdObjectGroup).
 */
namespace SADesigner
{
    public enum visExtendedScope
    {
        visScopeCut = 1020,
        visScopeCopy = 1021,
        visScopePaste = 1022,
        visScopeDelete = 1023,
        visScopeGroup = 1051
    }
}
