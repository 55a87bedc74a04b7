// Stands in for Extensibility.IDTExtensibility2, the interface through which an Office host (Visio) loads a COM
// add-in and tells it of its start and end. The host calls these members; the add-in implements them.
using System;

namespace Extensibility
{
    public enum ext_ConnectMode
    {
        ext_cm_AfterStartup = 0,
        ext_cm_Startup = 1,
        ext_cm_External = 2,
        ext_cm_CommandLine = 3,
    }

    public enum ext_DisconnectMode
    {
        ext_dm_HostShutdown = 0,
        ext_dm_UserClosed = 1,
    }

    public interface IDTExtensibility2
    {
        /// <summary>The host has loaded the add-in: Application is the host's application object.</summary>
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        /// <summary>The host has finished starting (sent only to add-ins loaded at the host's start).</summary>
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}
