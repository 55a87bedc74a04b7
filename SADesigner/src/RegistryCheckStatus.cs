/*
 * Outcome of ValidateRegAndSyn.ValidRegistryCheck: SUCCESS when the install-home value is usable,
 * FAILURE when it is blank in both the per-user and the machine-wide key.
 */
using System;

namespace SADesigner
{
    public enum RegistryCheckStatus
    {
        SUCCESS,
        FAILURE
    }
}
