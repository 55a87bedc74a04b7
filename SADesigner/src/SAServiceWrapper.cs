/*
 * Wraps every call to a remote SA object behind one shared instance and turns each raw reply into
 * a plain result such as a bool, a long handle, a string or an ArrayList. Most methods first test
 * the network manager's IsSAAvailable flag and then call a method on RemoteSAObject. They store
 * the reply in RemoteSAErrorInfo and compare its iError with IME_OK before parsing strOutput as a
 * bool, a number or XML. Every call overwrites that one shared RemoteSAErrorInfo, so it only ever
 * describes the latest request. On a RemotingException most methods clear IsSAAvailable, zero
 * SetSATimeSpan and show a session timeout message, so flag-checking calls skip the server until
 * the flag is set again. Failures reported by the server are mostly shown in a MessageBox, and the
 * method returns null, -1 or false.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using SAElements;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.Resources;
using SAGenericListPickerForm;
using System.Xml;

namespace SADesigner
{
    /// <summary>
    /// Class that provide interfaces for communication with SA Interfaces
    /// </summary>
    public class SAServiceWrapper
    {

        #region Private constants

        /// <summary>
        /// Header of the report script sent to RunReport. It turns off Explicit, sets "." as the
        /// decimal separator, "," as the list separator and English measurement, then opens a
        /// Tabular 1 block with "{". The report methods place one SELECT line between this header
        /// and STR_RPT_POSTFIX. For example, GetAllDiagramType sends this header, then
        /// "\t\t\tSELECT Type WHERE \"Class Number\" = #ClassNumber#\r\n", then the postfix.
        /// </summary>
        const string STR_RPT_PREFIX = "Explicit off\r\n" + "SETTING { DECIMALSEPARATOR \".\" }\r\n" + "SETTING { LISTSEPARATOR \",\" }\r\n" + "SETTING { MEASUREMENT English }\r\n" + "Tabular 1\r\n" + "{\r\n";
        /// <summary>
        /// Closes the brace that STR_RPT_PREFIX opens, so the two must be changed together for the
        /// report text to stay balanced.
        /// </summary>
        const string STR_RPT_POSTFIX = "\t\t }\r\n";
        const long EMENCYCLOPEDIA_TYPENUMBER = 1;
        /// <summary>
        /// The success value for iError in every remote reply; any other value sends a method down
        /// its error path.
        /// </summary>
        const int IME_OK = 0;
        /// <summary>
        /// Returned as a handle or status meaning failure by OpenEMEncyclopedia, SaveFile and the
        /// RemotingException path of OpenEMEncyclopedia, and stored in ErrorID by GetAllDiagramType
        /// when the report is empty.
        /// </summary>
        const int IME_ERROR = -1;
        #endregion Private constants

        #region Private Global Variables

        /// <summary>
        /// Holds the remote object, the availability flag, the last reply and the session time
        /// span. Every method in this class reads and writes them through this field, and the
        /// NetworkManager setter can swap it for another instance.
        /// </summary>
        private SANetworkManager _networkManager;
        /// <summary>
        /// The one shared wrapper, created on the first call to Initialize and returned by every
        /// later call.
        /// </summary>
        private static SAServiceWrapper _servicemanager;
        #endregion Private Global Variables

        /// <summary>
        /// Static method to Initialize the SA Service Manager
        /// </summary>
        /// <returns></returns>
        public static SAServiceWrapper Initialize()
        {
            // If the constructor throws, the assignment below never runs and _servicemanager stays
            // null, so the next call to Initialize tries again. The catch rethrows the exception
            // unchanged to the caller.
            try
            {
                if (_servicemanager == null)
                {
                    _servicemanager = new SAServiceWrapper();
                    return _servicemanager;
                }
                else
                    return _servicemanager;
                
            }
            catch(Exception )
            {
                throw;
            }
        }

        /// <summary>
        /// Initializing Network Manager Instance
        /// </summary>
        private SAServiceWrapper()
        {
            // The wrapper owns no connection of its own. It borrows the manager from
            // SANetworkManager.Initialize and sends all remote calls through it.
            _networkManager = SANetworkManager.Initialize();
        }

        #region public Properties
        /// <summary>
        /// Requests the client manager to get a reference to the remotely running SA
        /// </summary>
        public void GetRemoteSA()
        {
            // Any exception from the manager is shown to the user and swallowed, so the caller
            // gets no return value or exception. Afterwards IsSARunning reports the cached flag
            // that the manager keeps.
            try
            {
                _networkManager.GetRemoteSA();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Property for NetworkManager Instance
        /// </summary>
        public SANetworkManager NetworkManager
        { 
            // Gives callers the same manager instance that this wrapper uses, so both sides share
            // its flag and its last error info.
            get { return _networkManager; }
            // Replacing the manager redirects every later call in this class to the new instance,
            // including the IsSAAvailable checks.
            set { _networkManager = value; }
        }
        #endregion public Properties

        #region public Methods

        /// <summary>
        /// Requests the client manager to check if the SA is running
        /// </summary>
        /// <returns></returns>
        public bool CheckSARunning()
        {
            // Unlike IsSARunning, this asks the server. It only does so while the cached flag is
            // true, and it returns false without any remote call when the flag is false.
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.CheckSARunning();
                    // Success needs iError equal to 0 and a non-empty output. The output is then
                    // read with bool.Parse, which accepts "True" or "False" in any case and throws
                    // FormatException on other text. That exception reaches the general catch
                    // below and is rethrown.
                    if (((_networkManager.RemoteSAErrorInfo.iError) == IME_OK) && (_networkManager.RemoteSAErrorInfo.strOutput != ""))
                    {
                        return (bool.Parse(_networkManager.RemoteSAErrorInfo.strOutput));
                    }
                    else
                        _networkManager.IsSAAvailable = false;
                    // Any failed or empty reply clears the cached flag before returning false.
                    // Later flag-checking calls in this class then skip the server.
                    return false;
                }
 
            }
            catch (RemotingException)
            {
                // Unlike the other methods, this handler only zeroes the session time span. It
                // leaves IsSAAvailable unchanged and shows no message.
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                return false;
            }
                
            catch (Exception e)
            {
                throw e;
            }
            // Reached only when IsSAAvailable was false at entry.
            return false;
            
        }

        /// <summary>
        /// Requests the server to get the list of all SQL servers in the local network with SA service running
        /// </summary>
        /// <returns>ArrayList containing list of SQL servers running in the local network</returns>
        public ArrayList BrowseServers()
        {
            // Filled only on success. Callers get null, not an empty list, when the SA is
            // unavailable, when the call fails or when the session has timed out.
            ArrayList SAServerLists = new ArrayList();
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    // The server replies with XML. Every Servername element anywhere in it adds
                    // one string to the list, so
                    // "<S><Servername>A</Servername><Servername>B</Servername></S>" gives
                    // ["A","B"].
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.GetSAConnections();
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        // A successful reply with null output skips this block and reaches the
                        // final return null. An empty string is not screened here, and LoadXml
                        // throws on it; that exception is rethrown by the general catch.
                        if (_networkManager.RemoteSAErrorInfo.strOutput != null)
                        {
                            XmlDocument ServersDoc = new XmlDocument();
                            ServersDoc.LoadXml(_networkManager.RemoteSAErrorInfo.strOutput);
                            XmlNodeList XMlServers = ServersDoc.SelectNodes("//Servername");

                            foreach (XmlNode Servers in XMlServers)
                            {
                                SAServerLists.Add(Servers.InnerText);
                            }
                            return SAServerLists;
                        }
                    }
                    else
                    {
                        // This default text is shown only when the server's own error message is
                        // empty.
                        string Errormessage = "Failed to get the SQL server list running in the network from SA server";
                        if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                        {
                            Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        }
                        MessageBox.Show(Errormessage, "SA Process Integrator",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        return null;
                    }
                }
            }
            catch (RemotingException)
            {
                // Clearing the flag makes every flag-checking method here return its default
                // without calling the remote object. The user is told to reopen the encyclopedia
                // to start a new session.
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }
            return null;
        }

        /// <summary>
        /// Requests the server to get the enterprise encyclopedia list from the input SQL server name passed
        /// </summary>
        /// <param name="EncyType">Encyclopedia type denotes Local(0) or Enterprice(1) encyclopedia</param>
        /// <param name="aSAServer">Input string as the server name to make connection</param>
        /// <returns>ArrayList containing Enterprise encyclopedia list from the server name passed</returns>
        public ArrayList GetEMEncyclopedias(long EncyType, string aSAServer)
        {
            // Unlike BrowseServers, a successful reply returns this list even when it stays empty.
            // Null comes back only on failure, on timeout or when the SA is unavailable.
            ArrayList EMEncyclopediaLists = new ArrayList();
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    string UserName = Environment.UserDomainName + "\\" + Environment.UserName;
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.GetEMEncyclopedias(EncyType, aSAServer, UserName);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        if (_networkManager.RemoteSAErrorInfo.strOutput != null)
                        {
                            // Null or empty output on success skips parsing and returns the empty
                            // list created above, so LoadXml is never given an empty string here.
                            if (_networkManager.RemoteSAErrorInfo.strOutput != "")
                            {
                                XmlDocument EMEncycephedias = new XmlDocument();
                                EMEncycephedias.LoadXml(_networkManager.RemoteSAErrorInfo.strOutput);
                                // Each Ency element anywhere in the reply contributes its inner
                                // text as one encyclopedia name, in document order.
                                XmlNodeList XMlEncyclopedias = EMEncycephedias.SelectNodes("//Ency");

                                foreach (XmlNode Encyclopedias in XMlEncyclopedias)
                                {
                                    EMEncyclopediaLists.Add(Encyclopedias.InnerText);
                                }
                            }
                        }
                        return EMEncyclopediaLists;
                    }
                    else
                    {
                        // The fallback message names the server and the user sent in the request.
                        // Like the other methods, it is replaced by the server's text when that
                        // text is non-empty.
                        string Errormessage = "Failed to retrieve the enterprise encyclopedia list from the SA server " + aSAServer + " for the authorisation user " + UserName;
                        if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                        {
                            Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        }
                        MessageBox.Show(Errormessage, "SA Process Integrator",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        return null;
                    }
                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }
            return null;
        }

        /// <summary>
        /// Requests the server to open the encyclopedia for the given type, server and Encyclopedia name
        /// </summary>
        /// <param name="EncyType">Encyclopedia type denotes Local(0) or Enterprice(1) encyclopedia </param>
        /// <param name="aServer">Server name to get the connection </param>
        /// <param name="aEncyName">Encyclopedia name to be loaded from the given server</param>
        /// <param name="anAuditID">Ref variable AuditID returned from the SA server for the given encyclopedia (empty for non-enterprice encyclopedia)</param>
        /// <returns>Encyclopedia Handle from the SA server</returns>
        public long OpenEMEncyclopedia(long EncyType, string aServer, string aEncyName, ref string anAuditID)
        {
            // Returns 0 when the SA is unavailable or when the server gives an empty audit ID,
            // IME_ERROR (-1) on any reported failure or timeout, and otherwise the handle parsed
            // from the open reply.
            long Handle = 0;
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    string UserName = Environment.UserDomainName + "\\" + Environment.UserName;
                    // Passed to OpenEncyclopediaByArgs, so every encyclopedia opened through this
                    // method is requested read-only.
                    bool AsReadOnly = true;

                    // Two remote steps in fixed order: the audit ID is fetched first because the
                    // open call needs it. The ref parameter is set as soon as this step succeeds,
                    // so the caller keeps the audit ID even if the open step later fails.
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.GetEMAuditId(EncyType, aServer, UserName);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                        anAuditID = _networkManager.RemoteSAErrorInfo.strOutput;
                    else
                    {
                        // If the audit ID request fails, the method returns -1 here, never tries
                        // to open the encyclopedia and leaves anAuditID as the caller passed it.
                        Handle = IME_ERROR;
                        string Errormessage = "Failed to retrieve the audit id for the user " + UserName + " from SA server";
                        if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                        {
                            Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        }
                        MessageBox.Show(Errormessage, "SA Process Integrator",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        return Handle;
                    }
                    // An empty audit ID skips the open call, so Handle stays 0 and no message is
                    // shown.
                    if (anAuditID != "")
                    {
                        // Empty strings are passed for the two arguments after the encyclopedia
                        // name. The read-only flag, user name and audit ID fetched above follow
                        // them.
                        _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.OpenEncyclopediaByArgs(EncyType, aServer, aEncyName, "", "", AsReadOnly, UserName, anAuditID);
                        if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                        {
                            // long.Parse throws FormatException if the output is not a whole
                            // number. The general catch rethrows that exception instead of
                            // returning -1.
                            Handle = long.Parse(_networkManager.RemoteSAErrorInfo.strOutput);
                        }
                        else
                        {
                            Handle = IME_ERROR;
                            string Errormessage = "Loading of Encyclopedia from the SA server failed";
                            if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                            {
                                Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                            }
                            MessageBox.Show(Errormessage, "SA Process Integrator",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                            return Handle;
                        }
                    }
                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                // A timeout in either remote step gives -1, the same value as a reported failure,
                // so the caller cannot tell them apart by the return value.
                return IME_ERROR;
            }
            catch (Exception e)
            {
                throw e;
            }
            return Handle;
        }

        /// <summary>
        /// Requests the client manager to check if SA server is running
        /// </summary>
        /// <returns>returns false if server is not running</returns>
        public bool IsSARunning()
        {
            // Reads only the cached flag without any remote call. The flag changes when a call
            // here hits a RemotingException, when CheckSARunning gets a bad reply or when
            // CloseRemoteSA succeeds.
            return _networkManager.IsSAAvailable;
        }

        /// <summary>
        /// Requests the server to check if the input definition XML is valid and can be loaded in the SA
        /// </summary>
        /// <param name="aDefinitionXML">Input valid definition XML</param>
        /// <returns>returns the modified definition XML is the input XML contains undefined Objects/connections</returns>
        public string CheckDefintionXML(string aDefinitionXML)
        {
            // There is no IsSAAvailable check here, so the remote call is made even after a
            // timeout has cleared the flag. Only RemotingException is handled; any other exception
            // reaches the caller.
            try
            {
                string CheckedXML = null;
                _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.CheckDefintionXML(aDefinitionXML);
                if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                {
                    CheckedXML = _networkManager.RemoteSAErrorInfo.strOutput;
                }
                else
                {
                    // The server's message is shown as given, even when it is empty, and the
                    // method returns null.
                    string Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                    MessageBox.Show(Errormessage, "SA Process Integrator",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return null;
                }
                return CheckedXML;
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
        }

        /// <summary>
        /// Requests the client manager to save a diagram based on the input diagram Id and XML
        /// </summary>
        /// <param name="aDDid">Input DDID for the applicable diagram to be saved</param>
        /// <param name="aDiagramXML">Input diagram definition XML</param>
        /// <returns>Returns a ref Saved position List contains the list of all the position and shape string where the Object has been saved in the SA when associating with the Diagram </returns>
        public string SaveDiagram(long aDDid, string aDiagramXML)
        {
            // Also skips the availability check. Success returns the server's output string as is,
            // which may describe where saved objects were placed; failure and timeout both return
            // null.
            try
            {
                string SavedDiagramDetail = string.Empty;
                _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.SaveDiagram(aDDid, aDiagramXML);
                if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                {
                    SavedDiagramDetail = _networkManager.RemoteSAErrorInfo.strOutput;
                }
                else
                {
                    SADesignerError ErrorObject = new SADesignerError();
                    ErrorObject.ErrorDescription = _networkManager.RemoteSAErrorInfo.strerrormessage;
                    MessageBox.Show(_networkManager.RemoteSAErrorInfo.strerrormessage, "SA Process Integrator",
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                    return null;
                }
                return SavedDiagramDetail;
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Warning);
                return null;
            }
        }

        /// <summary>
        /// Requests the client manager to save byte arry as a file extensions given
        /// </summary>
        /// <param name="aDDid">Input DDID</param>
        /// <param name="extension">Input the extenstion of the file to be saved by the server </param>
        /// <param name="aBytes">Byte Array data passed to the server to save under the Diagram Associated Files</param>
        /// <returns>returns 1 if successfull else returns IME_ERROR (-1)</returns>
        public long SaveFile(long aDDid, string extension, byte[] aBytes)
        {
            try
            {
                // The success code returned to callers. Failure returns IME_ERROR (-1), so callers
                // can test for 1 or -1.
                long ok = 1;
                _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.SaveFile(aDDid, extension, aBytes);
                if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    return ok;
                else
                {
                    // Starts empty and is filled only from the server. The message box can
                    // therefore show a blank warning when the server gives no text.
                    string Errormessage = string.Empty;
                    if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                    {
                        Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                    }
                    MessageBox.Show(Errormessage, "SA Process Integrator",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    
                    return IME_ERROR;
                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return IME_ERROR;
            }
        }

        /// <summary>
        /// Requests the client manager to get the XML of On the defintion name and type passed
        /// </summary>
        /// <param name="name">Input string to determine the Defintion to be loaded from the SA</param>
        /// <param name="type">Input representation of the SA object type</param>
        /// <returns>Returns the XML represnetation of the selected Definition from the SA</returns>
        public string GetDefinitionXMLFromSA(string name, string type, ref string errormessage)
        {
            // Shows no message for a server-reported failure. The server's text goes into the ref
            // parameter only when it is non-empty, so otherwise the caller's earlier value is
            // kept, and null is returned.
            try
            {
                _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.GetDefinitionXMLFromSA(name, type);
                if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                {
                    return _networkManager.RemoteSAErrorInfo.strOutput;
                }
                else
                {
                    if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                    {
                        errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                    }
                    return null;
                }
            }
            catch (RemotingException)
            {
                // Unlike most methods here, the timeout handler rethrows the RemotingException
                // after clearing the flag and showing the message. Callers must handle it
                // themselves.
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                throw;
            }

        }

        /// <summary>
        /// Same flow as the name and type overload, but looks up the definition by DDID. It also
        /// writes errors only into the ref parameter and rethrows RemotingException after the
        /// timeout message.
        /// </summary>
        public string GetDefinitionXMLFromSA(long ddid, ref string errormessage)
        {
            try
            {
                _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.GetDefinitionXMLFromSA(ddid);
                if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                {
                    return _networkManager.RemoteSAErrorInfo.strOutput;
                }
                else
                {
                    if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                    {
                        errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                    }
                    return null;
                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                throw;
            }

        }

        /// <summary>
        /// Check if the diagram to be created is already existing in the encyclopedia
        /// </summary>
        /// <param name="diagramname"></param>
        /// <param name="minortype"></param>
        /// <returns>Diagram ID as string if the diagram name already exists</returns>
        public string CheckDiagramAlreadyExists(string diagramname, int minortype)
        {
            // Tests whether RemoteSAObject is non-null rather than the IsSAAvailable flag, so it
            // still calls the server after a timeout has cleared the flag. Any server-reported
            // failure returns null without a message, the same result as "no such diagram" would
            // give to a caller that only checks for null.
            try
            {
                if (_networkManager.RemoteSAObject != null)
                {
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.CheckDiagramAlreadyExists(diagramname, minortype);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                        return _networkManager.RemoteSAErrorInfo.strOutput;
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
        }
        /// <summary>
        /// Create a new diagram in the SA with the input diagram name & type and Returns diagram ID for the new diagram
        /// </summary>
        /// <param name="diagramname">Input diagram name (string)</param>
        /// <param name="minortype">Minortype represents the SA object type</param>
        /// <returns>Returns diagram ID for the new diagram (long)</returns>
        public long CreateDiagram(string diagramname, int minortype)
        {
            // Stays -1 when the server reports failure or a timeout occurs, and no message is
            // shown for the reported failure. Success returns the output read by long.Parse, which
            // throws FormatException on non-numeric output; that exception reaches the caller.
            long DiagramID = -1;

            try
            {
                _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.CreateDiagram(diagramname, minortype);
                if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    DiagramID = long.Parse(_networkManager.RemoteSAErrorInfo.strOutput);
                else
                    DiagramID = -1;
                return DiagramID;
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return -1;
            }
        }

        /// <summary>
        /// To get all the diagram type names from the SA
        /// </summary>
        /// <param name="ErrorObject">Ref IME Error Object</param>
        /// <returns>Returns all the diagram type names from the SA</returns>
        public ArrayList GetAllDiagramType(ref SADesignerError ErrorObject)
        {
            // AllTypesInformation holds the SAObjectInfo results, and SADiagramTypes holds only
            // their type names so that duplicates can be found by name.
            ArrayList AllTypesInformation = new ArrayList();
            ArrayList SADiagramTypes = new ArrayList();
            // Substituted for #ClassNumber# in the report below; this method queries with class
            // number 1.
            long MajorType = 1;
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    string strReportDef = string.Empty, strSelect = string.Empty, strReport = string.Empty;
                    // The SELECT line keeps a #ClassNumber# placeholder. The server fills it from
                    // the definition string built below, rather than the value being written into
                    // the report text.
                    strSelect = "\t\t\tSELECT Type WHERE \"Class Number\" = #ClassNumber#\r\n";
                    strReport = STR_RPT_PREFIX + strSelect + STR_RPT_POSTFIX;

                    // The definition string pairs each placeholder with its value, separated by
                    // "|". With MajorType 1 it is "#ClassNumber#|1".
                    strReportDef = "#ClassNumber#|" + MajorType.ToString();
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.RunReport(strReport, strReportDef);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        if (_networkManager.RemoteSAErrorInfo.strOutput != null)
                        {
                            XmlDocument ObjectDoc = new XmlDocument();
                            ObjectDoc.LoadXml(_networkManager.RemoteSAErrorInfo.strOutput);
                            // Each SAItem element anywhere in the report output is one row. Its
                            // Type, TypeName and Class attributes are parsed below, with Type and
                            // Class read as integers.
                            XmlNodeList ObjectNodes = ObjectDoc.SelectNodes("//SAItem");

                            foreach (XmlNode ObjectNode in ObjectNodes)
                            {
                                SAObjectInfo ObjInfo = new SAObjectInfo();
                                ObjInfo.Minortype = int.Parse(ObjectNode.Attributes.GetNamedItem("Type").InnerText);
                                ObjInfo.Type = ObjectNode.Attributes.GetNamedItem("TypeName").InnerText;
                                ObjInfo.Class = int.Parse(ObjectNode.Attributes.GetNamedItem("Class").InnerText);
                                // Removes duplicates by type name: the first row is added, and
                                // later rows are added only if their TypeName is not already in
                                // SADiagramTypes, so the first row seen for a name is kept. For
                                // example, rows (10,"Flow"), (11,"Flow") and (12,"Data") give two
                                // entries: Flow with 10 and Data with 12.
                                if (AllTypesInformation.Count == 0)
                                {
                                    SADiagramTypes.Add(ObjInfo.Type);
                                    AllTypesInformation.Add(ObjInfo);
                                }
                                else if (!SADiagramTypes.Contains(ObjInfo.Type))
                                {
                                    SADiagramTypes.Add(ObjInfo.Type);
                                    AllTypesInformation.Add(ObjInfo);
                                }
                            }
                        }
                        return AllTypesInformation;
                    }
                    else
                    {
                        string Errormessage = string.Empty;
                        if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                        {
                            Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        }
                        // The text "Report Empty" is treated as no data. It sets ErrorID to -1 on
                        // the caller's object and shows no message, while other errors are shown.
                        // Both cases return null, so callers check ErrorID to tell an empty result
                        // from a real error.
                        if (Errormessage == "Report Empty")
                            ErrorObject.ErrorID = IME_ERROR;
                        else
                        {
                            MessageBox.Show(Errormessage, "SA Process Integrator",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

                        }
                        return null;
                    }
                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
            catch (Exception)
            {
                throw;
            }
            return null;
        }

        /// <summary>
        /// To get all the diagram minor types from the SA for the minortype passed
        /// </summary>
        /// <param name="minortype">Diagram type (SA Minor type is represented in the SA file SAAPI32.chm file)</param>
        /// <returns>Returns the Array list contains list of all object details like name, type and DDID of the minor type</returns>
        public ArrayList GetAllDiagramForMinorType(int minortype)
        {
            // Returns every diagram of the given minor type found by a report. Each diagram
            // becomes an SAObjectInfo with its DDID, name, type name, class and type number.
            ArrayList listObjectDetails = new ArrayList();
            long MajorType = 1;

            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    string strReportDef = string.Empty, strSelect = string.Empty, strReport = string.Empty;
                    // The report selects SAQualifiedName and has two placeholders, #ClassNumber#
                    // and #TypeNumber#, both filled from the definition string below.
                    strSelect = "\t\t\tSELECT \"SAQualifiedName\" WHERE \"Class Number\" = #ClassNumber# WHERE \"Type Number\" = #TypeNumber#\r\n";
                    strReport = STR_RPT_PREFIX + strSelect + STR_RPT_POSTFIX;

                    // Two placeholder/value pairs in one "|"-separated string. For a minortype of
                    // 12 this gives "#ClassNumber#|1|#TypeNumber#|12".
                    strReportDef = "#ClassNumber#|" + MajorType.ToString() + "|#TypeNumber#|" + minortype.ToString();
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.RunReport(strReport, strReportDef);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        if (_networkManager.RemoteSAErrorInfo.strOutput != null)
                        {
                            XmlDocument ObjectDoc = new XmlDocument();
                            ObjectDoc.LoadXml(_networkManager.RemoteSAErrorInfo.strOutput);
                            XmlNodeList ObjectNodes = ObjectDoc.SelectNodes("//SAItem");

                            foreach (XmlNode ObjectNode in ObjectNodes)
                            {
                                SAObjectInfo ObjInfo = new SAObjectInfo();
                                // DDID is parsed with int.Parse before being stored, so the
                                // reply's DDID text must be a whole number that fits in an int, or
                                // a FormatException or OverflowException is rethrown.
                                ObjInfo.DDID = int.Parse(ObjectNode.Attributes.GetNamedItem("DDID").InnerText);
                                ObjInfo.Name = ObjectNode.Attributes.GetNamedItem("Name").InnerText;
                                ObjInfo.Type = ObjectNode.Attributes.GetNamedItem("TypeName").InnerText;
                                ObjInfo.Class = int.Parse(ObjectNode.Attributes.GetNamedItem("Class").InnerText);
                                ObjInfo.Minortype = int.Parse(ObjectNode.Attributes.GetNamedItem("Type").InnerText);
                                // Each entry is marked "Online" to show where it came from.
                                ObjInfo.Tag = "Online";
                                if (listObjectDetails.Count == 0)
                                {
                                    listObjectDetails.Add(ObjInfo);
                                }
                                else if (!listObjectDetails.Contains(ObjInfo))
                                {
                                    listObjectDetails.Add(ObjInfo);
                                }
                            }
                        }
                        return listObjectDetails;
                    }
                    else
                    {
                        string Errormessage = string.Empty;
                        if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                        {
                            Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        }
                        // An empty report and any other server error both return null. The only
                        // difference is that other errors are also shown to the user.
                        if (Errormessage == "Report Empty")
                        {
                            return null;
                        }
                        else
                        {
                            MessageBox.Show(Errormessage, "SA Process Integrator",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                            return null;
                        }
                    }
                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
            catch (Exception)
            {
                throw;
            }
            return null;
        }

        /// <summary>
        /// To get all the filter definitions for the input diagram type
        /// </summary>
        /// <param name="definitionname">Filter definition name</param>
        /// <param name="minortype">Diagram type (SA Minor type is represented in the SA file SAAPI32.chm file)</param>
        /// <returns>Returns the Array list contains list of all the filter definitions for input diagram type</returns>
        public ArrayList GetFilterDefForMinorType(string definitionname, int minortype)
        {
            // Returns every filter definition of the given minor type found by a report. The
            // definitionname argument is not used in the query.
            ArrayList listObjectDetails = new ArrayList();
            // This query uses class number 3 in place of #ClassNumber#, while the two diagram
            // queries above use 1.
            long MajorType = 3;
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    string strReportDef = string.Empty, strSelect = string.Empty, strReport = string.Empty;
                    strSelect = "\t\t\tSELECT \"SAQualifiedName\" WHERE \"Class Number\" = #ClassNumber# WHERE \"Type Number\" = #TypeNumber#\r\n";
                    strReport = STR_RPT_PREFIX + strSelect + STR_RPT_POSTFIX;

                    // For a minortype of 5 the definition string is
                    // "#ClassNumber#|3|#TypeNumber#|5".
                    strReportDef = "#ClassNumber#|" + MajorType.ToString() + "|#TypeNumber#|" + minortype.ToString();
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.RunReport(strReport, strReportDef);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        if (_networkManager.RemoteSAErrorInfo.strOutput != null)
                        {
                            XmlDocument ObjectDoc = new XmlDocument();
                            ObjectDoc.LoadXml(_networkManager.RemoteSAErrorInfo.strOutput);
                            XmlNodeList ObjectNodes = ObjectDoc.SelectNodes("//SAItem");

                            foreach (XmlNode ObjectNode in ObjectNodes)
                            {
                                SAObjectInfo ObjInfo = new SAObjectInfo();
                                ObjInfo.DDID = int.Parse(ObjectNode.Attributes.GetNamedItem("DDID").InnerText);
                                ObjInfo.Name = ObjectNode.Attributes.GetNamedItem("Name").InnerText;
                                // The minor type is copied from the argument rather than read from
                                // the reply. Rows are added without any duplicate check, unlike
                                // the two diagram queries.
                                ObjInfo.Minortype = minortype;
                                listObjectDetails.Add(ObjInfo);
                            }
                        }
                        return listObjectDetails;
                    }
                    else
                    {
                        string Errormessage = string.Empty;
                        if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                        {
                            Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        }

                        // "Report Empty" returns null silently. Any other error is shown and then
                        // also returns null.
                        if (Errormessage == "Report Empty")
                            return null;
                        else
                        {
                            MessageBox.Show(Errormessage, "SA Process Integrator",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                        return null;
                    }
                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }
            return null;
        }

        /// <summary>
        /// To get the Meta file from System Architect for the input ddid
        /// </summary>
        /// <param name="aDigID">Diagram DDID</param>
        /// <returns>Returns Meta file of Diagram File is proper else returns null</returns>
        public byte[] GetMetaFile(long aDigID)
        {
            // Returns the file bytes only when the server reports success and its output parses as
            // true. A reported error, false output or unavailable SA all give null without a
            // message.
            bool retstatus = true;
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    // The array is passed by ref, so the remote call can hand back a different
                    // array. The method returns whatever array the reference holds after the call.
                    byte[] metafile= new byte[10000];
                    // Requests the file of type MAINTENANCE.WMFType for this DDID. The status
                    // comes back in RemoteSAErrorInfo and the bytes through the ref array.
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.GetFile(aDigID, MAINTENANCE.WMFType, ref metafile);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        // bool.Parse throws FormatException on output other than "True" or "False"
                        // in any case. The general catch rethrows it.
                        retstatus = bool.Parse(_networkManager.RemoteSAErrorInfo.strOutput);
                        if (retstatus)
                        {
                            return metafile;
                        }
                        else
                            return null;
                    }
                 }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }
            return null;
        }

        /// <summary>
        /// To Retrieve the SVG file from System Architect for the input ddid
        /// </summary>
        /// <param name="aDigID">Diagram DDID</param>
        /// <returns>Returns SVG file of Diagram File is proper else returns null</returns>
        public byte[] GetSVGFile(long aDigID)
        {
            // Same flow as GetMetaFile but through GetSVG: the bytes come back through the ref
            // array, and they are returned only when the output parses as true.
            bool retstatus = true;
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    byte[] svgfile = new byte[10000];
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.GetSVG(aDigID,ref svgfile);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        retstatus = bool.Parse(_networkManager.RemoteSAErrorInfo.strOutput);
                        if (retstatus)
                        {
                            return svgfile;
                        }
                        else
                            return null;
                    }
                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }
            return null;
        }

        /// <summary>
        /// To get the diagram in XML format for the input DDID
        /// </summary>
        /// <param name="aDigID">Diagram DDID</param>
        /// <returns>returns the diagram XML</returns>
        public string GetDiagramByID(long aDigID)
        {
            // Returns the diagram XML from the server as is, without parsing it. A reported
            // failure shows a message and returns null, and an unavailable SA returns null
            // silently.
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.GetDiagramXML(aDigID);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        return _networkManager.RemoteSAErrorInfo.strOutput;
                    }
                    else
                    {
                        string Errormessage = "Failed to read the diagram from the System Architect encyclopedia.";
                        if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                            Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        MessageBox.Show(Errormessage, "SA Process Integrator",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                        return null;
                    }
                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }
            return null;
        }

        /// <summary>
        /// To check out the diagram for the input ddid
        /// </summary>
        /// <param name="aDigID">Diagram DDID</param>
        /// <returns>returns true if server checks in the diagram is checked out</returns>
        public bool CheckOutDiagram(long aDigID)
        {
            // Returns false when the SA is unavailable, on a reported error or on timeout.
            // Otherwise it returns the server's bool output, which can also be false.
            bool retstatus = false;
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.CheckOut(aDigID);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        retstatus = bool.Parse(_networkManager.RemoteSAErrorInfo.strOutput);
                        return retstatus;
                    }
                    else
                    {
                        // The fallback message for a failed check-out uses the same read-failure
                        // text as GetDiagramByID. It is shown only when the server gives no
                        // message of its own.
                        string Errormessage = "Failed to read the diagram from the System Architect encyclopedia.";
                        if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                            Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        MessageBox.Show(Errormessage, "SA Process Integrator",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                        return retstatus;
                    }
                }
                else
                {
                    return retstatus;
                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return retstatus;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// To check in the diagram for the input ddid
        /// </summary>
        /// <param name="aDigID">Diagram DDID</param>
        /// <returns>returns true if server checks in the diagram is checked in</returns>
        public bool CheckInDiagram(long aDigID)
        {
            // Mirrors CheckOutDiagram but calls CheckIn. It returns false in every failure case
            // and otherwise the server's parsed bool.
            bool retstatus = false;
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.CheckIn(aDigID);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        retstatus = bool.Parse(_networkManager.RemoteSAErrorInfo.strOutput);
                        return retstatus;
                    }
                    else
                    {
                        // The fallback message here is also the diagram read-failure text, shown
                        // only when the server's message is empty.
                        string Errormessage = "Failed to read the diagram from the System Architect encyclopedia.";
                        if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                            Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        MessageBox.Show(Errormessage, "SA Process Integrator",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        return retstatus;
                    }
                }
                else
                    return retstatus;
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return retstatus;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// To close the System Architect process
        /// </summary>
        public void CloseRemoteSA()
        {
            // Unregisters this client from the remote SA. Every exception, including
            // RemotingException, is swallowed without a message, so the caller is not told if the
            // close failed.
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    // Local state is reset only after the server confirms the unregister. After a
                    // reported failure IsSAAvailable stays true and HANDLE is kept.
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.UnRegisterClient();
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        if (_networkManager.HANDLE != null)
                        {
                            _networkManager.HANDLE = null;
                        }
                        // Clearing the flag makes the flag-checking methods here skip the remote
                        // object until it is set again.
                        _networkManager.IsSAAvailable = false;
                        _networkManager.SetSATimeSpan = TimeSpan.Zero;
                    }
                    else
                    {
                        // The fallback text has the manager's ServerName appended directly after
                        // the period. It is replaced by the server's message when that message is
                        // non-empty.
                        string Errormessage = "System Architect cannot be closed on the SA server." + _networkManager.ServerName;
                        if (_networkManager.RemoteSAErrorInfo.strerrormessage != "")
                            Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        MessageBox.Show(Errormessage, "SA Process Integrator",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Asks the server whether it can reach the given server for the given database type and
        /// returns the parsed bool. A reported failure returns false without showing the server's
        /// message, while a timeout still shows the session message.
        /// </summary>
        public bool VerifyServerConnection(long v_lngDataBaseType, string v_strServer)
        {
            bool retstatus = false;
            try
            {
                if (_networkManager.IsSAAvailable)
                {
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.VerifyServerConnection(v_lngDataBaseType,v_strServer);
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK)
                    {
                        // bool.Parse throws on output other than "True" or "False", and the
                        // general catch below rethrows that exception to the caller.
                        retstatus = bool.Parse(_networkManager.RemoteSAErrorInfo.strOutput);
                        return retstatus;
                    }
                    else
                    {
                        string Errormessage = _networkManager.RemoteSAErrorInfo.strerrormessage;
                        return retstatus;
                    }
                }
                else
                    return retstatus;
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return retstatus;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion public Methods
    }
}
