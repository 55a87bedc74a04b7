/*
 * How severe an SADesignerError is.
 */
using System;

namespace SADesigner
{
    /// <summary>
    /// None means no error: the rule checks return an error object either way and the callers
    /// keep only those whose severity is not None. The values are the codes Prop.ErrorSeverity
    /// holds (Utilities.SA_ERRORSEVERITY_*).
    /// </summary>
    public enum ErrorSeverity
    {
        None = 0,
        Warning = 1,
        Error = 2
    }
}
