// Stands in for Visio, the host program: the constants the add-in passes to it, with Visio's values.
namespace Microsoft.Office.Interop.Visio
{
    public enum VisUniqueIDArgs { visGetOrMakeGUID = 1 }
    public enum VisExistsFlags { visExistsAnywhere = 0 }
    public enum VisSelectArgs { visSelect = 2 }
    public enum VisUnitCodes { visInches = 65 }
    public enum VisOpenSaveArgs { visOpenRO = 2, visOpenDocked = 4, visSaveAsWS = 2 }
    public enum VisHitTestResults { visHitOnBoundary = 1, visHitInside = 2 }
    public enum VisWinTypes { visAnchorBarAddon = 10 }
    /// <summary>Window state flags; the add-in casts whole numbers to it and names no member.</summary>
    public enum VisWindowStates { }
    public enum VisSectionIndices { visSectionUser = 242, visSectionProp = 243 }
    public enum VisBoundingBoxArgs { visBBoxExtents = 4 }
    public enum VisSpatialRelationCodes { visSpatialOverlap = 1, visSpatialContain = 2, visSpatialContainedIn = 4, visSpatialTouching = 8 }
    public enum VisSpatialRelationFlags { visSpatialIgnoreVisible = 0x20 }
}
