/*
 * The Visio command ids whose undo scopes the add-in asks Application.IsInScope about: cut
 * (visCmdUFEditCut), delete (visCmdUFEditClear) and group (visCmdObjectGroup).
 */
namespace SADesigner
{
    public enum visExtendedScope
    {
        visScopeCut = 1020,
        visScopeDelete = 1023,
        visScopeGroup = 1051
    }
}
