/*
 * How severe an SADesignerError is.
 */
using System;

namespace SADesigner
{
    /// <summary>
    /// None means no error: the rule checks return an error object either way and the callers
    /// keep only those whose severity is not None.
    /// </summary>
    public enum ErrorSeverity
    {
        None
    }
}
