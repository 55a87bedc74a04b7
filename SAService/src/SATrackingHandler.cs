/*
 * Writes one console line for each remoting object the service marshals, unmarshals or
 * disconnects, once it is registered with the remoting tracking services.
 */
namespace SAService
{
    using System;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Services;

    /// <summary>
    /// Writes the remoting objects the service marshals, unmarshals and disconnects to the service's output
    /// </summary>
    public class SATrackingHandler : ITrackingHandler
    {
        public void MarshaledObject(object obj, ObjRef or)
        {
            Log("Marshaled", obj, or);
        }

        public void UnmarshaledObject(object obj, ObjRef or)
        {
            Log("Unmarshaled", obj, or);
        }

        public void DisconnectedObject(object obj)
        {
            Log("Disconnected", obj, null);
        }

        private static void Log(string strEvent, object obj, ObjRef or)
        {
            // The line holds a sortable timestamp, the event, the object's full type name and, for
            // marshal events only, the ObjRef URI.
            Console.WriteLine(DateTime.Now.ToString("s") + " " + strEvent + " " + obj.GetType().FullName + (or != null ? " " + or.URI : ""));
        }
    }
}
