/*
 * Exposes an encyclopedia application object to remote clients as a MarshalByRefObject, one call
 * per operation. Every public method starts an SAServiceResult with iError IME_OK and empty
 * strings, forwards to aClientCred.SAAppObject, puts the answer as text in strOutput and turns a
 * caught exception into IME_ERROR with a message from GetExceptionMessage or the resource file.
 * RegisterClient must come first: it creates the application object and checks out a license, and
 * UnRegisterClient checks it in and drops aClientCred. Item reads and writes go lock, act,
 * release; SaveDiagram stores the diagram, then SaveDefintion creates or updates each definition
 * and rewrites its id.
 */
using System;
using System.ComponentModel;
using System.Runtime.Remoting.Lifetime;
using System.Collections;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Security;
using System.IO;

////------------------------------------------------------------------------
/// <summary>
///  Interface between the Service and Client Machines, The following functions 
///  return a SAException if there was an issue
/// </summary>
////------------------------------------------------------------------------
namespace SAService
{
    public class SAVisioNetworkWrapper : MarshalByRefObject
    {
        #region Constant Strings
        /// <summary>
        /// Attribute and element names looked up in the XML that clients send. Each SADefinition
        /// element must carry SAObjId, SAObjMinorTypeNum and SAObjName, because Attributes[name]
        /// gives null for an absent attribute and reading its Value then throws.
        /// </summary>
        private const string STR_XML_DDID = "SAObjId";
        private const string STR_XML_MinorType = "SAObjMinorTypeNum";
        private const string STR_XML_DefintionName = "SAObjName";
        private const string STR_XML_Name = "Name";
        private const string STR_XML_DefintionTag = "SADefinition";
        private const string STR_XML_EditTag = "SAEdit";
        private const string STR_XML_MajorType = "SAObjMajorTypeNum";
        private const string STR_XML_DiagramTag = "SADiagram";
        /// <summary>
        /// These two wrap concatenated XML fragments in a single root element. The closing tag
        /// begins with a space, so an empty body gives "&lt;Class&gt; &lt;/Class&gt;" and a body
        /// "&lt;A/&gt;" gives "&lt;Class&gt;&lt;A/&gt; &lt;/Class&gt;".
        /// </summary>
        private const string STR_XML_CLASS_BEGIN = "<Class>";
        private const string STR_XML_CLASS_END = " </Class>";
        /// <summary>
        /// CheckDefintionXML sets this attribute to "-1" on elements it marks; only an attribute
        /// already present can be set this way, so the client must send it on every SADefinition
        /// element.
        /// </summary>
        private const string STR_XML_DEF_CHECK = "SAObjDefCheck";
        /// <summary>
        /// The only two values iError takes: 0 when the call went through, -1 when an exception was
        /// caught or a check failed.
        /// </summary>
        private const int IME_OK = 0;
        private const int IME_ERROR = -1;
        #endregion

        #region Constant Error Codes
        /// <summary>
        /// These are compared with the wrapper exception's code after a cast to ulong. The cast
        /// keeps the bits of a negative 64-bit code, so for example -2147217346 becomes
        /// 0xFFFFFFFF8004103E and equals the first constant; a code held as a positive value never
        /// matches.
        /// </summary>
        private const ulong IMFERR_DUPDEF = 0xFFFFFFFF8004103EUL; // Definition already exists
        private const ulong IMFERR_NOPERMISSION = 0xFFFFFFFF8004106BUL; // Don't have permission to proceed
        private const ulong IMFERR_DEFCREATEFAILED = 0xFFFFFFFF8004103FUL; // Failed to create definition
        private const ulong IMFERR_DUPDIA = 0xFFFFFFFF80041016UL; // Diagram Already Exists
        private const ulong IMFERR_DIACREATEFAILED = 0xFFFFFFFF80041017UL; // Failed to create diagram
        #endregion

        /// <summary>
        /// The only state of an instance: it holds the application object created by
        /// RegisterClient. After UnRegisterClient it is null, and the forwarding methods then skip
        /// the call and return their default output with IME_OK, such as "", "-1" or "False".
        /// </summary>
        private SAClientCredentials aClientCred;

        ////------------------------------------------------------------------------
        /// <summary>
        /// Constructor for SAVisioNetworkWrapper
        /// </summary>
        ////------------------------------------------------------------------------
        public SAVisioNetworkWrapper()
        {
            // SAAppObject starts null, which RegisterClient reads as not yet registered.
            aClientCred = new SAClientCredentials();
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Private Method To get the Remoting LifeTime
        /// </summary>
        /// <returns> actual remoting object timespan</returns>
        ////------------------------------------------------------------------------
        private TimeSpan GetRemotingLifeTimeService()
        {
            // Returns the remaining lease time only while the lease is Active; a null lease or a
            // lease in any other state gives TimeSpan.Zero.
            ILease lease = null;
            lease = (ILease)GetLifetimeService();
            if ((lease != null) && (lease.CurrentState == LeaseState.Active))
            {
                return lease.CurrentLeaseTime;
            }
            else
            {
                return TimeSpan.Zero;
            }
        }

        ////-----------------------------------------------------------------------------
        /// <summary>
        /// Visio client calls this to register with the service,
        /// Every client checks out a SA License
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////-----------------------------------------------------------------------------

        public SAServiceResult RegisterClient()
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            long retValue = 0;
            // The default every method starts from: IME_OK and empty strings. Error paths in the
            // methods below overwrite iError and strerrormessage and return before strOutput is
            // filled, so it stays empty on failure.
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";

            // If already registered as a client return and remotingservices ping with the service
            if (aClientCred != null && aClientCred.SAAppObject != null)
            {
                // A repeat call on an instance that already holds an application object reports
                // "True" (bool.ToString gives "True") without creating a second object or checking
                // out another license.
                saserviceresult.strOutput = true.ToString();
                return saserviceresult;
            }
            
            SAWrapper.SAapplication anObject = null;
            try
            {
                // The application object is created as invoked by the service. If construction
                // throws, the message goes back in the result and aClientCred keeps its earlier
                // state.
                SAWrapper.InvocationCall InvokedBy = SAWrapper.InvocationCall.SASERVICE_INVOCATION;
                anObject = new SAWrapper.SAapplication(InvokedBy);
               
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                // GetExceptionMessage turns the exception into text, using a resource string when
                // the exception carries a wrapper error number.
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
               
                return saserviceresult;
            }

            // aClientCred is null after UnRegisterClient, so a fresh holder is made before the new
            // object is stored in it.
            if (aClientCred == null)
            {
                aClientCred = new SAClientCredentials();
            }
            aClientCred.SAAppObject = anObject;
            // On starting SA Service the Wrapper will start a SA2001 Instance the first client will check out a VISIO License

            try
            {
                if (aClientCred.SAAppObject != null)
                {
                    // The object is stored before checkout so that the failure paths below can
                    // call ExitApp on it.
                    retValue = aClientCred.SAAppObject.lCheckOutVISIOLicense();
                }
            }

            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                // A checkout that throws makes the new application object exit before the error is
                // returned.
                aClientCred.SAAppObject.ExitApp();
               
                return saserviceresult;
            }

            // A checkout result of 0 means no license was granted: the application exits and the
            // message comes from the resource file. Any other value counts as success and the
            // result reports "True".
            if (retValue.Equals(0))
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = strGetResourceString("visio_unabletocheckoutlicense");
                aClientCred.SAAppObject.ExitApp();
                return saserviceresult; //License not available return false
            }
            saserviceresult.strOutput = true.ToString();
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Method to unregister a client which is shutting down
        /// Every client returns back its SA License
        /// The Service stays and waits for the next Client
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult UnRegisterClient()
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                // Check-in returns a long; ExitApp runs only when that value is 0, and any other
                // value leaves ExitApp uncalled.
                if (aClientCred != null)
                {
                    long retValue = 0;
                    if (aClientCred.SAAppObject != null)
                    {
                        retValue = aClientCred.SAAppObject.lCheckInVISIOLicense();
                        if (retValue.Equals(0))
                        {
                            aClientCred.SAAppObject.ExitApp();
                        }
                    }
                }
                // Cleared even when no application object was held, so the next RegisterClient
                // starts from scratch. If check-in or ExitApp throws, this line is skipped and
                // aClientCred keeps its object.
                aClientCred = null;
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = true.ToString();
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Get the SA Database server connections
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult GetSAConnections()
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            string strConnections = "";
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    // The server list comes back from the application object as one string and is
                    // passed to the client unchanged.
                    strConnections = aClientCred.SAAppObject.GetSQLServerList();
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = strConnections;
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Get the SA Encyclopedias on a server
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult GetEMEncyclopedias(long aEncyType,string aServer,string aAuthUser)
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            string strEMEncys = "";
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    // The fourth argument is the resource string IDSVersionForLog, looked up in
                    // this assembly's resources on every call.
                    strEMEncys = aClientCred.SAAppObject.GetEMEncys(aEncyType,aServer,aAuthUser, strGetResourceString("IDSVersionForLog"));
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = strEMEncys;
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Get the audit id for a server and user
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult GetEMAuditId(long EncyType,string aServername, string anAuthUser) 
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            string strAuditId = "";
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    // The audit id for the given encyclopedia type, server and user is returned as
                    // text exactly as the application object gives it.
                    strAuditId = aClientCred.SAAppObject.GetEMAuditId(EncyType, aServername, anAuthUser);
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = strAuditId;
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Open an SA Encyclopedia with the given arguments
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult OpenEncyclopediaByArgs(long aEncyType, 
                                        string aServer, string aEncy, 
                                        string aUserName, string aPassword, 
                                        Boolean aWindowsSecurity, string aAuthuser, 
                                        string aAuditID) 
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            // -1 stays as the output when aClientCred is null; otherwise strOutput holds the
            // returned long in decimal.
            long retval = -1;
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    // All eight arguments are passed through in the same order; this method checks
                    // none of them itself.
                    retval= aClientCred.SAAppObject.OpenEncyclopediaByArgs(aEncyType,
                                                    aServer,  aEncy,
                                                    aUserName ,  aPassword,
                                                    aWindowsSecurity, aAuthuser,
                                                     aAuditID);
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = retval.ToString();
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Get all the Diagrams from an Authenticated SA Encyclopedia
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult GetAllDiagrams()
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            string strAllDiagrams = "";
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    // The XML listing all diagrams of the open encyclopedia is built by the
                    // application object and returned unchanged.
                    strAllDiagrams = aClientCred.SAAppObject.GetAllDiagramXML();
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = strAllDiagrams;
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Create a diagram in the encyclopedia
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult CreateDiagram(string StrName, long SAType)
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            long DDID = -1;
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    // Argument order is name then type here, while CreateDefinition below passes
                    // type then name to the application object.
                    DDID = aClientCred.SAAppObject.CreateDiagram(StrName, SAType);
                }
            }
            catch (SAException.SAWrapperException pExc)
            {
                saserviceresult.iError = IME_ERROR;
                // Only wrapper exceptions are caught here, so any other exception passes to the
                // remote caller. Known codes pick a specific resource message; any other code gets
                // the generic create-diagram message.
                switch ((ulong)pExc.IMFErrorCode)
                {
                    case IMFERR_DUPDIA:
                        saserviceresult.strerrormessage = strGetResourceString("visio_Diagramalreadyexists");
                        break;
                    case IMFERR_DIACREATEFAILED:
                        saserviceresult.strerrormessage = strGetResourceString("visio_MaynothaveDiagramcreatepermission");
                        break;
                    case IMFERR_NOPERMISSION:
                        saserviceresult.strerrormessage = strGetResourceString("visio_DonothaveDiagramcreatepermission");
                        break;
                    default:
                        saserviceresult.strerrormessage = strGetResourceString("visio_Error_Errorcreatingdiagram");
                        break;
                }
                return saserviceresult;
            }
            // On success strOutput is the new diagram's id as decimal text, or -1 when aClientCred
            // is null.
            saserviceresult.strOutput = DDID.ToString();
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Create a definition in the encyclopedia
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult CreateDefinition(string StrName, long SAType)
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            long DDID = -1;
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
           
            
            try
            {
                if (aClientCred != null)
                {
                    // SaveDefintion calls this method too and reads iError and the id from the
                    // result, so creation failures reach it as results rather than exceptions.
                    DDID = aClientCred.SAAppObject.CreateDefinition(SAType, StrName);
                }
            }
            catch (SAException.SAWrapperException pExc)
            {
                saserviceresult.iError = IME_ERROR;
                // Same mapping as for diagrams, with definition messages; IMFERR_NOPERMISSION
                // appears in both switches and picks a different message in each.
                switch ((ulong)pExc.IMFErrorCode)
                {
                    case IMFERR_DUPDEF:
                        saserviceresult.strerrormessage = strGetResourceString("visio_Definitionalreadyexists");
                        break;
                    case IMFERR_DEFCREATEFAILED:
                        saserviceresult.strerrormessage = strGetResourceString("visio_Maynothavedefinitioncreatepermission");
                        break;
                    case IMFERR_NOPERMISSION:
                        saserviceresult.strerrormessage = strGetResourceString("visio_Donothavedefinitioncreatepermission");
                        break;
                    default:
                        saserviceresult.strerrormessage = strGetResourceString("visio_Error_Errorcreatingdefinition");
                        break;
                }

                return saserviceresult;
            }
            saserviceresult.strOutput = DDID.ToString();
            return saserviceresult;
        }


        ////------------------------------------------------------------------------
        /// <summary>
        /// Check out a diagram
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult CheckOut(long ddId)
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    bool blnCheckOut = false;
                    string NameStamp = String.Empty;

                    // The second and third arguments are both empty strings. The returned flag
                    // becomes "True" or "False", and strOutput stays "" when aClientCred is null.
                    blnCheckOut = aClientCred.SAAppObject.CheckOut(ddId, String.Empty, NameStamp);

                    if (blnCheckOut)
                    {
                        saserviceresult.strOutput = true.ToString();
                    }
                    else
                    {
                        saserviceresult.strOutput = false.ToString();
                    }
                }

            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Check in a diagram
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult CheckIn(long ddId)
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {

                    bool blnCheckIn = false;
                    string NameStamp = String.Empty; 

                    // Unlike CheckOut, CheckIn takes only the id; the returned flag is reported
                    // the same way.
                    blnCheckIn = aClientCred.SAAppObject.CheckIn(ddId);

                    if (blnCheckIn)
                    {
                        saserviceresult.strOutput = true.ToString();
                    }
                    else
                    {
                        saserviceresult.strOutput = false.ToString();
                    }
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Get the diagram XML from the SA
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult GetDiagramXML(long ddId)
        {
            string StrDiagramXML = String.Empty;
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    string NameStamp = String.Empty; 

                    // The diagram lock is taken before the read. The finally block releases it
                    // even when the read throws, but a throw from the lock call itself skips both
                    // read and release.
                    aClientCred.SAAppObject.GetDiagramLockForItem(ddId);
                    try
                    {
                        StrDiagramXML = aClientCred.SAAppObject.GetDiagramXML(ddId);
                    }
                    finally
                    {
                        aClientCred.SAAppObject.ReleaseDiagramObject(ddId);
                    }
                }
            }
            catch (SAException.SAWrapperException pExc)
            {
                saserviceresult.iError = IME_ERROR;
                // A locked-object code gets the diagram-lock message from the resources; any other
                // wrapper code falls back to GetExceptionMessage.
                if (pExc.IMFErrorCode == (long)CMBIMFERRORCODES.IMFERR_OBJECTLOCKED)
                {
                    saserviceresult.strerrormessage =strGetResourceString("visio_Error_diagramlock");
                    return saserviceresult;
                }
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = StrDiagramXML;
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Get the definition(s) XML from the SA
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult GetDefinitionXMLFromSA(string DefinitionName, string DefinitionType)
        {
            string StrDefinitionXML = string.Empty;

            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = ""; 

            try
            {
                if (aClientCred != null)
                {
                    long DDID = -1;
                    // DefinitionType arrives as text and is parsed with int.Parse, so a
                    // non-numeric value ends in the catch below with FormatException's message.
                    DDID = aClientCred.SAAppObject.GetDefinitionIDByKeyedName(DefinitionName, int.Parse(DefinitionType));
                    // GetDataLockForItem locks the item before GetXMLForItem reads it; the lock
                    // call's own return value is replaced by the read, and ReleaseObject follows.
                    StrDefinitionXML = aClientCred.SAAppObject.GetDataLockForItem(DDID);
                    StrDefinitionXML = aClientCred.SAAppObject.GetXMLForItem(DDID);
                    aClientCred.SAAppObject.ReleaseObject(DDID);
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = StrDefinitionXML;
            return saserviceresult;
        }


        public SAServiceResult GetDefinitionXMLFromSA(long ddid)
        {
            string StrDefinitionXML = string.Empty;

            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";

            try
            {
                if (aClientCred != null)
                {
                    // Same lock, read and release sequence as the name-based overload, for a
                    // caller that already holds the id.
                    StrDefinitionXML = aClientCred.SAAppObject.GetDataLockForItem(ddid);
                    StrDefinitionXML = aClientCred.SAAppObject.GetXMLForItem(ddid);
                    aClientCred.SAAppObject.ReleaseObject(ddid);
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = StrDefinitionXML;
            return saserviceresult;
        }

       ////------------------------------------------------------------------------
        /// <summary>
        /// Check Definition in the all definitions xml exists if not the definition 
        /// postion will be marked with -1
        /// </summary>
        /// <param name="strDefinitionCheckXML"></param>
       /// <returns></returns>-
       ///------------------------------------------------------------------------
        public SAServiceResult CheckDefintionXML(string strDefinitionCheckXML)
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";

            // When aClientCred is null nothing is checked and strOutput stays "".
            if (aClientCred != null)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external resources that the XML refers to are not fetched
                // while it loads.
                xmlDoc.XmlResolver = null;
                XmlNodeList definitionNodes = null;
                System.Collections.ArrayList Definition_MissingColl = new System.Collections.ArrayList();

                // LoadXml sits outside any try, so malformed XML throws out of this method instead
                // of becoming an IME_ERROR result.
                xmlDoc.LoadXml(strDefinitionCheckXML);
                definitionNodes = xmlDoc.GetElementsByTagName(STR_XML_DefintionTag);
               
                bool Continue;
                // i numbers the error entries only; it advances once per failed element, so the
                // first failure is always numbered 1 whatever its position.
                int i = 1;
                foreach (XmlNode definitionsNode in definitionNodes)
                {
                    Continue = true;
                    long DDID = -1;
                    int DefintionType = -1;
                    string strDefinitionXML = "";
                    string strDefinitionName = string.Empty;
                    try
                    {
                        string strStampID;
                        string strTypeID;                        
                       

                        // Each SADefinition element needs the id, minor type and name attributes;
                        // a missing one throws and is recorded as an error entry for that element,
                        // while the loop goes on.
                        strStampID = definitionsNode.Attributes[STR_XML_DDID].Value;
                        strTypeID = definitionsNode.Attributes[STR_XML_MinorType].Value;
                        strDefinitionName=definitionsNode.Attributes[STR_XML_DefintionName].Value;

                        // remove '_' from the DDID
                        if (strStampID.StartsWith("_"))
                        {
                            // A leading underscore is dropped, so "_57" parses as 57 and "_-3" as
                            // -3; a value that is still not a number throws into the catch below.
                            strStampID = strStampID.Substring(1);
                        }
                        DDID = long.Parse(strStampID);
                        DefintionType = int.Parse(strTypeID);

                        //Negeative DDID is a new Checked in Definition Need to Verify its name in the database as the names could change 
                        //So we need to check for Type & Name

                        if (DDID < 0)
                        {
                            string strNameStamp = string.Empty;
                            //Ensure that the Object Should be if mathcing type else return false to mark the definition as missing
                            Continue = (aClientCred.SAAppObject.CheckDefinitionAlreadyExists(strDefinitionName, DefintionType));
                          

                        }
                        else
                        {
                            string strNameStamp = string.Empty;

                            //Ensure that the Object Should be if mathcing type else return false to mark the definition as missing
                            bool bDefCheck = true;
                            // For a stored definition the item is locked and its XML read, then
                            // DefinitionCheck compares the Type of its SAEdit root with the
                            // element's minor type.
                            strDefinitionXML = aClientCred.SAAppObject.GetDataLockForItem(DDID);
                            strDefinitionXML = aClientCred.SAAppObject.GetXMLForItem(DDID);

                            bDefCheck = DefinitionCheck(strDefinitionXML, DefintionType);
                            // A type mismatch sets Continue from a lookup by name and type; a
                            // match sets it false, so the element is left unmarked. Example: id 42
                            // stored as type 9 but sent as type 7 is marked when a type-7
                            // definition with that name exists.
                            if (bDefCheck == false)
                            {
                                Continue = (aClientCred.SAAppObject.CheckDefinitionAlreadyExists(strDefinitionName, DefintionType));
                                
                            }
                            else
                            {
                                Continue = false;
                            }
                            // The lock taken above is released once the type check has run.
                            aClientCred.SAAppObject.ReleaseObject(DDID);
                        }


                        if (Continue)
                        {
                            int PositioninDefintion;
                            PositioninDefintion = -1;
                            // Marked elements get SAObjDefCheck = "-1"; unmarked ones keep
                            // whatever value the client sent.
                            definitionsNode.Attributes[STR_XML_DEF_CHECK].Value = PositioninDefintion.ToString();
                        }
                    }
                    catch (Exception pExc)
                    {
                        if (Definition_MissingColl != null)
                        {
                            String ErrorDesc;
                            // Entry text is the counter, ")", two spaces, the definition name and
                            // the exception message, for example "2)  Invoice " followed by the
                            // message.
                            ErrorDesc = i.ToString() + ")  " + strDefinitionName + " " + pExc.Message;
                            i = i + 1;
                            Definition_MissingColl.Add(ErrorDesc);
                        }
                    }
                }
                if (Definition_MissingColl.Count == 0)
                {
                    // With no errors the whole document, marks included, goes back as strOutput;
                    // with any error strOutput stays "" and strerrormessage lists the resource
                    // heading and each entry on its own line.
                    saserviceresult.strOutput = xmlDoc.InnerXml;
                }
                else
                {
                    String ErrorPrompt;
                    ErrorPrompt = string.Empty;
                    saserviceresult.iError = IME_ERROR;
                    ErrorPrompt = strGetResourceString("visio_checkdefintion_read") + "\n";
                    foreach (String err in Definition_MissingColl)
                    {
                        ErrorPrompt = ErrorPrompt + err + "\n";
                    }
                    saserviceresult.strerrormessage = ErrorPrompt;
                }
            }
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Check a definition already exists in the encyclopedia
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult CheckDefinitionAlreadyExists(string strDefinitionName, int definitiontype)
        {
            bool blnDefAlreadyExists = false;
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    // strOutput becomes "True" or "False", and "False" is also what a null
                    // aClientCred gives.
                    blnDefAlreadyExists = aClientCred.SAAppObject.CheckDefinitionAlreadyExists(strDefinitionName, definitiontype);
                }
            }

            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = blnDefAlreadyExists.ToString();
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Check a diagram already exists in the encyclopedia
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult CheckDiagramAlreadyExists (string strDiagramName, int diagramtype)
        {
             bool blnDiaAlreadyExists = false;
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    // Same pattern as the definition check, using the diagram name and type.
                    blnDiaAlreadyExists = aClientCred.SAAppObject.CheckDiagramAlreadyExists(strDiagramName, diagramtype); 
                }
            }

            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = blnDiaAlreadyExists.ToString() ;
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// To Save the Diagram to the SA Server
        /// </summary>
        /// <param name="strDiagramXML"></param>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult SaveDiagram(long ddId, string strDiagramXML)
        {
            string strResult = string.Empty;
            string StrOutput = string.Empty;
            string DefinitionXML = string.Empty;

            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    XmlNodeList XMLDefinitionNodes = null;
                    XmlNodeList XMLDiagramNodes = null;
                    System.Collections.ArrayList DefinitioColl = new System.Collections.ArrayList();

                    // The client's XML must hold an SADiagram element and any number of
                    // SADefinition elements. Only the first SADiagram is saved; with none, Item(0)
                    // is null and the call ends in the generic catch.
                    xmlDoc.LoadXml(strDiagramXML);
                    XMLDiagramNodes = xmlDoc.GetElementsByTagName(STR_XML_DiagramTag);
                    
                    // The diagram is locked for the save and released in finally; the definitions
                    // are handled afterwards, outside that lock.
                    aClientCred.SAAppObject.GetDiagramLockForItem(ddId);

                    try
                    {
                        strResult = aClientCred.SAAppObject.SaveDiagram(ddId, XMLDiagramNodes.Item(0).OuterXml);
                    }
                    finally
                    {
                        aClientCred.SAAppObject.ReleaseDiagramObject(ddId);
                    }
                    
                    // The diagram is already stored when the definitions are saved, so a
                    // definition failure returns IME_ERROR without the diagram save being undone
                    // here.
                    XMLDefinitionNodes = xmlDoc.GetElementsByTagName(STR_XML_DefintionTag);
                    DefinitionXML = SaveDefintion(XMLDefinitionNodes, DefinitioColl);

                    // null from SaveDefintion means at least one definition failed; DefinitioColl
                    // then holds the numbered entries listed in the message, and strOutput stays
                    // "".
                    if (DefinitionXML == null)
                    {
                        string DefinitionErrorPrompt = string.Empty;
                        saserviceresult.iError = IME_ERROR;
                        DefinitionErrorPrompt = strGetResourceString("visio_definitionsavefailed") + "\n";
                        foreach (String err in DefinitioColl)
                        {
                            DefinitionErrorPrompt = DefinitionErrorPrompt + err + "\n";
                        }
                        saserviceresult.strerrormessage = DefinitionErrorPrompt;
                        return saserviceresult;
                    }

                    // The output joins the diagram save's return text and the definition XML
                    // inside one root: "<Class>" + result + definitions + " </Class>".
                    StrOutput = STR_XML_CLASS_BEGIN;
                    StrOutput = StrOutput + strResult + DefinitionXML + STR_XML_CLASS_END;


                }

            }
            catch (SAException.SAWrapperException pExc)
            {
                saserviceresult.iError = IME_ERROR;
                if (pExc.IMFErrorCode == (long)CMBIMFERRORCODES.IMFERR_OBJECTLOCKED)
                {
                    saserviceresult.strerrormessage = strGetResourceString("visio_Error_diagramlock");
                    return saserviceresult;
                }
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = StrOutput;
            return saserviceresult;
        }


        ////------------------------------------------------------------------------
        /// <summary>
        /// To Call Save definition to save definitions to SA Server
        /// Creates defintions
        /// Checks all the definitions in a diagram
        /// Save only the valid definitions created by the user
        /// All other definitions needs to be saved do a detach definition after viso save
        /// </summary>
        /// <returns> </returns>
        ////------------------------------------------------------------------------
        private String SaveDefintion(XmlNodeList XMLDefinitionNodes, System.Collections.ArrayList DefinitioColl)
        {
            // Only iError and strOutput of this result are used, to carry CreateDefinition's
            // outcome into the steps that follow it.
            SAServiceResult saserviceresult = new SAServiceResult();
            string strDefinitionXML = string.Empty;
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            int i;
            i = 1;
            // Definitions are handled one by one, and a failure inside the try is recorded in
            // DefinitioColl while the loop goes on. The attribute reads and number parsing below
            // sit outside the try, so a missing attribute or bad number throws out of the whole
            // method into SaveDiagram's generic catch.
            foreach (XmlNode definitionsNode in XMLDefinitionNodes)
            {
                long DDID = -1;
                long DefintionType = -1;
                string strDefinitionStatus = "";
                string strStampID;
                string strTypeID;
                string strDefinitionName;
                strStampID = definitionsNode.Attributes[STR_XML_DDID].Value;
                strTypeID = definitionsNode.Attributes[STR_XML_MinorType].Value;
                strDefinitionName = definitionsNode.Attributes[STR_XML_DefintionName].Value;


                //After the Diagram Save the new definitions have their id's
                //Changing it to the new one

                // remove '_' from the DDID
                if (strStampID.StartsWith("_"))
                {
                    strStampID = strStampID.Substring(1);
                }
                DDID = long.Parse(strStampID);
                DefintionType = long.Parse(strTypeID);
                try
                {
                    
                    if (DDID < 0)
                    {
                        //New Checked in Definition, No need to check the NameStamp on create, 
                        //Definition is created as temporary till the diagram is saved!

                        string strCreatedDefStampID = string.Empty;
                        // A negative id marks a definition not yet stored. CreateDefinition
                        // returns the new id, which is written back as "_" plus the id; for
                        // example -3 created as 1057 becomes "_1057", so the XML saved below and
                        // returned to the client carries the stored id.
                        saserviceresult = CreateDefinition(strDefinitionName, DefintionType);

                        if (saserviceresult.iError == IME_OK)
                        {
                            DDID = long.Parse(saserviceresult.strOutput);
                            //Save The New Change Stampid to the Visio Character Section Field

                            strCreatedDefStampID = "_" + DDID.ToString();
                            definitionsNode.Attributes[STR_XML_DDID].Value = strCreatedDefStampID;
                        }
                        else
                        {
                            if (DefinitioColl != null)
                            {
                                String ErrorDesc;
                                // A failed creation is recorded with CreateDefinition's resource
                                // message rather than an exception message.
                                ErrorDesc = i.ToString() + ")  " + strDefinitionName + " " + saserviceresult.strerrormessage;
                                i = i + 1;
                                DefinitioColl.Add(ErrorDesc);
                            }
                        }
                    }
                    else
                    {
                        string strNewDefStampID = string.Empty;
                        Boolean ProceedWithSave = true;

                        // This return is the XML DefinitionCheck parses; for any non-zero id the
                        // final save below replaces it with the element's own XML before it is
                        // appended.
                        strDefinitionStatus = aClientCred.SAAppObject.GetDataLockForItem(DDID);                  

                        // If DefinitionCheck throws, for example on XML whose root is not SAEdit,
                        // the lock is released before the exception reaches the catch that records
                        // it.
                        try
                        {
                            ProceedWithSave = DefinitionCheck(strDefinitionStatus, DefintionType);
                        }
                        catch
                        {
                            aClientCred.SAAppObject.ReleaseObject(DDID);
                            throw;
                        }

                        // A type mismatch means the stored item is of another kind: its lock is
                        // released, a new definition of the element's type is created under the
                        // same name, and the element's id is replaced with the new one.
                        if (ProceedWithSave == false)
                        {
                            aClientCred.SAAppObject.ReleaseObject(DDID);
                            saserviceresult = CreateDefinition(strDefinitionName, DefintionType);

                            if (saserviceresult.iError == IME_OK)
                            {
                                DDID = long.Parse(saserviceresult.strOutput);
                                //Save The New Change Stampid to the Visio Character Section Field
                                strNewDefStampID = "_" + DDID.ToString();
                                definitionsNode.Attributes[STR_XML_DDID].Value = strNewDefStampID;
                            }
                            else
                            {
                                if (DefinitioColl != null)
                                {
                                    String ErrorDesc;
                                   ErrorDesc = i.ToString() + ")  " + strDefinitionName + " " + saserviceresult.strerrormessage;
                                    i = i + 1;
                                    DefinitioColl.Add(ErrorDesc);
                                }
                            }
                        }
                        else
                        {
                            //release the existing lock
                            aClientCred.SAAppObject.ReleaseObject(DDID);
                        }

                    }

                    //Now Save Changes to the XML for the definition
                    if (DDID != 0)
                    {
                        // For each non-zero id the item is locked again, the element's current
                        // XML, with any rewritten SAObjId, is written by UpdateUnlockForItem, and
                        // the lock is released.
                        strDefinitionStatus = aClientCred.SAAppObject.GetDataLockForItem(DDID);
                        strDefinitionStatus = definitionsNode.OuterXml;
                        aClientCred.SAAppObject.UpdateUnlockForItem(DDID, strDefinitionStatus); //for save and release
                        aClientCred.SAAppObject.ReleaseObject(DDID);
                    }
                    // The text appended is the element's XML after the save; the concatenation
                    // over all elements becomes the definition part of SaveDiagram's output.
                    strDefinitionXML += strDefinitionStatus;
                }
                catch (Exception pExc)
                {
                    if (DefinitioColl != null)
                    {
                        String ErrorDesc;
                        ErrorDesc = i.ToString() + ")  " + strDefinitionName + " " + pExc.Message;
                        i = i + 1;
                        DefinitioColl.Add(ErrorDesc);
                    }
                }

            }
            // Any recorded failure turns the whole result into null, which SaveDiagram reports as
            // an error even though definitions handled before the failure were already saved.
            if (DefinitioColl.Count == 0)
            {
                return strDefinitionXML;
            }
            else
            {
                return null;
            }

        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Checking the Definition Type before Overriding
        /// </summary>
        /// <returns> boolean</returns>
        ////------------------------------------------------------------------------
        private bool DefinitionCheck(string strSADefintionXML, long SAType)
        {
            // Returns true only when the root element is SAEdit and its Type attribute, read as a
            // long, equals SAType. SelectSingleNode with the bare name matches only the document's
            // root element, so other XML gives null and the attribute read throws. Example:
            // <SAEdit Type="12"/> gives true for SAType 12 and false for 13.
            bool bVerified = false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            XmlNode xmlNodeEditTag = null;
            string strType = "";
            long lType = -1;
            xmlDoc.LoadXml(strSADefintionXML);
            xmlNodeEditTag = xmlDoc.SelectSingleNode(STR_XML_EditTag);
            strType = xmlNodeEditTag.Attributes["Type"].Value;
            lType = long.Parse(strType);
            if (lType == SAType)
            {
                bVerified = true;
            }
            return bVerified;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Get Diagram File in Different Types as save as file from SA
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult GetFile(long ddId,string extension, ref Byte[] aMetaFileBytes)
        {
            Boolean blnGetFile = false;
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    string DGXName = "";
                    string TempFolderPath = "";
                    string FileName = "";
                    string FilePath = "";

                    // The diagram's DGX file name gives the local name: ".DGX" is replaced by
                    // extension, so "MAIN.DGX" with ".png" gives "MAIN.png". Replace is
                    // case-sensitive, so a lower-case ".dgx" is left as it is.
                    DGXName = aClientCred.SAAppObject.GetDGXFileName(ddId);

                    TempFolderPath = System.IO.Path.GetTempPath();
                    FileName = DGXName.Replace(".DGX", extension);
                    FilePath = TempFolderPath + FileName;
                    // GetPathInFolder rebuilds the path inside the temp folder and throws
                    // UnauthorizedAccessException if the name leads outside it; the string built
                    // on the line before is replaced.
                    FilePath = GetPathInFolder(TempFolderPath, FileName);
                    // The application object writes the file to FilePath; only when it returns
                    // true are the bytes read into the ref array, otherwise the array is left as
                    // passed and strOutput is "False".
                    blnGetFile = aClientCred.SAAppObject.GetFile(FilePath, FileName);

                    if (blnGetFile)
                    {
                        aMetaFileBytes = System.IO.File.ReadAllBytes(FilePath);
                    }
                }
            }
            catch (SAException.SAWrapperException pExc)
            {
                saserviceresult.iError = IME_ERROR;
                if (pExc.IMFErrorCode == (long)CMBIMFERRORCODES.IMFERR_OBJECTLOCKED)
                {
                    saserviceresult.strerrormessage = strGetResourceString("visio_Error_diagramlock");
                    return saserviceresult;
                }
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = blnGetFile.ToString();
            return saserviceresult;
     }

        ////------------------------------------------------------------------------
        /// <summary>
        /// Get Diagram as SVG String
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult GetSVG(long ddId, ref Byte[] aSVGFileBytes)
        {
            Boolean blnGetFile = false;
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    string szSVGPath = string.Empty;

                    // GetTempFileName creates a new empty file with a unique name, which is handed
                    // to the application object as the SVG target.
                    szSVGPath = System.IO.Path.GetTempFileName();
                    blnGetFile = aClientCred.SAAppObject.GetSVGForDiagram(ddId, szSVGPath);
                    if (blnGetFile)
                    {
                        // The bytes go back through the ref array; strOutput reports the flag as
                        // "True" or "False".
                        aSVGFileBytes = System.IO.File.ReadAllBytes(szSVGPath);
                    }
                } 
            }
            catch (SAException.SAWrapperException pExc)
            {
                saserviceresult.iError = IME_ERROR;
                if (pExc.IMFErrorCode == (long)CMBIMFERRORCODES.IMFERR_OBJECTLOCKED)
                {
                    saserviceresult.strerrormessage = strGetResourceString("visio_Error_diagramlock");
                    return saserviceresult;
                }
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = blnGetFile.ToString();
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// To SaveFile the Diagram to the SA Server
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult SaveFile(long ddId, string extension, Byte[] bytesInFile)
        {
            Boolean blnSaveFile = false;
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    string DGXName = "";
                    string TempFolderPath = "";
                    string FileName = "";
                    string FilePath = "";

                    DGXName = aClientCred.SAAppObject.GetDGXFileName(ddId);

                    TempFolderPath = System.IO.Path.GetTempPath();
                    FileName = DGXName.Replace(".DGX", extension);
                    FilePath = TempFolderPath + FileName;
                    // The name is built exactly as in GetFile. The client's bytes are written
                    // there first, replacing any existing file of that name, and then handed to
                    // the application object's SaveFile.
                    FilePath = GetPathInFolder(TempFolderPath, FileName);
                    System.IO.File.WriteAllBytes(FilePath, bytesInFile);
                    blnSaveFile = aClientCred.SAAppObject.SaveFile(FilePath, FileName);
                }
            }
            catch (SAException.SAWrapperException pExc)
            {
                saserviceresult.iError = IME_ERROR;
                if (pExc.IMFErrorCode == (long)CMBIMFERRORCODES.IMFERR_OBJECTLOCKED)
                {
                    saserviceresult.strerrormessage = strGetResourceString("visio_Error_diagramlock");
                    return saserviceresult;
                }
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = blnSaveFile.ToString();
            return saserviceresult;
        }
        
        ////------------------------------------------------------------------------
        /// <summary>
        /// To Execute a SA Report from Visio on specified defines, Returns the File Name
        /// </summary>
        /// <returns> SAServiceResult object</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult RunReport(string v_strRpt, string v_strDefines)
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            string strRptFileName = string.Empty;
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";
            try
            {
                if (aClientCred != null)
                {
                    // The third argument is an empty string; the returned report file name becomes
                    // strOutput.
                    strRptFileName = aClientCred.SAAppObject.RunReport(v_strRpt, v_strDefines,String.Empty);
                }
            }
            catch (SAException.SAWrapperException pExc)
            {
                saserviceresult.iError = IME_ERROR;
                // Report failures use fixed English messages instead of resource strings; the two
                // report codes are declared at the end of the class.
                switch ((ulong)pExc.IMFErrorCode)
                {
                    case IMFERR_NOREPORTGENERATED:
                        saserviceresult.strerrormessage = "Error in Report";
                        break;
                    case IMFERR_REPORTEMPTY:
                        saserviceresult.strerrormessage = "Report Empty";
                        break;
                    default:
                        saserviceresult.strerrormessage = "Error while executing Report on SA Server";
                        break;
                }

                return saserviceresult;
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = strRptFileName;
            return saserviceresult;
        }
        
        ////------------------------------------------------------------------------
        /// <summary>
        /// To Send a check if the SA is running or not, if not this function starts an instance of SA
        /// </summary>
        /// <returns> SAServiceResult object with boolean true or false</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult CheckSARunning()
        {
            bool bIsRunning = false;

            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = ""; 

            try
            {
                if(aClientCred!=null)
                {
                    // The running state is whatever the application object reports, as "True" or
                    // "False"; it is "False" as well when aClientCred is null.
                    bIsRunning = aClientCred.SAAppObject.CheckSARunning();
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);

                return saserviceresult;
            }
            saserviceresult.strOutput = bIsRunning.ToString();
            return saserviceresult;
        }

        ////------------------------------------------------------------------------
        /// <summary>
        /// To Send a message from the server to the SAService to check if it has a valid server connection
        /// </summary>
        /// <returns> SAServiceResult object with boolean true or false</returns>
        ////------------------------------------------------------------------------
        public SAServiceResult VerifyServerConnection(long v_lngDataBaseType,string v_strServer)
        {
            bool blnConnectionValid = false;
            SAServiceResult saserviceresult = new SAServiceResult();
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = ""; 
            try
            {
                if(aClientCred!=null)
                {
                    // Database type and server name are passed straight through; the flag comes
                    // back as "True" or "False".
                    blnConnectionValid = aClientCred.SAAppObject.VerifyServerConnection(v_lngDataBaseType, v_strServer);
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }
            saserviceresult.strOutput = blnConnectionValid.ToString();
            return saserviceresult;
        }
        /// <summary>
        /// Queries all definitions, pattern "*", of each minor type in the list and joins them into
        /// one document; the list order sets the order of the fragments.
        /// </summary>
        public SAServiceResult GetDefinitionsForArraylist(System.Collections.ArrayList MinortypeList)
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            string strDefXML = "";
            string strDefCheckXML = "";
            string strDefinitionXML = "";
            string XMLPattern = "*";
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = ""; 

            try
            {
                if (aClientCred != null)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    // Each list item is unboxed as int, so a boxed long or any other type throws
                    // InvalidCastException and ends in the generic catch.
                    foreach (int index in MinortypeList)
                    {
                        strDefXML = aClientCred.SAAppObject.GetFilteredDefinitionsXML(XMLPattern, index);

                        if (strDefXML != string.Empty)
                        {
                            // One XmlDocument is reloaded per type and only the root's inner XML
                            // is kept, dropping the root element. Example: "<R><A/></R>" and
                            // "<R><B/></R>" give "<Class><A/><B/> </Class>"; an empty answer adds
                            // nothing.
                            xmlDoc.LoadXml(strDefXML);
                            strDefCheckXML = strDefCheckXML + xmlDoc.DocumentElement.InnerXml;
                        }
                    }
                    // When aClientCred is null this wrapping is skipped and strOutput is "" rather
                    // than an empty Class element.
                    strDefinitionXML = STR_XML_CLASS_BEGIN;
                    strDefinitionXML = strDefinitionXML + strDefCheckXML + STR_XML_CLASS_END;
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }

            saserviceresult.strOutput = strDefinitionXML;
            return saserviceresult;
        }


        public SAServiceResult GetFilteredDifinitions(string wildCardName, int saType)
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            string strDefXML = "";
         
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";

            try
            {
                if (aClientCred != null)
                {

                    // The wildcard pattern and type go straight to the application object and its
                    // XML is returned; GetDefinitionsForArraylist makes the same call with "*".
                    strDefXML = aClientCred.SAAppObject.GetFilteredDefinitionsXML(wildCardName, saType);
                
                }
            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }

            saserviceresult.strOutput = strDefXML;
            return saserviceresult;
        }

        public SAServiceResult GetFilteredDiagrams(string wildCardName, int saType)
        {
            SAServiceResult saserviceresult = new SAServiceResult();
            string strDiaXML = "";
            
            saserviceresult.iError = IME_OK;
            saserviceresult.strerrormessage = "";
            saserviceresult.strOutput = "";

            try
            {
                if (aClientCred != null)
                {

                        // Diagram counterpart of GetFilteredDifinitions, returning the filtered
                        // diagram XML unchanged.
                        strDiaXML = aClientCred.SAAppObject.GetFilteredDiagramXML(wildCardName, saType);
                    
                }

            }
            catch (Exception pExc)
            {
                saserviceresult.iError = IME_ERROR;
                saserviceresult.strerrormessage = GetExceptionMessage(pExc);
                return saserviceresult;
            }

            saserviceresult.strOutput = strDiaXML;
            return saserviceresult;
        }





        ////------------------------------------------------------------------------
        /// <summary>
        /// To Get the Exception Message with IMF Exception code from the exception object
        /// </summary>
        /// <returns> String, Error Message String</returns>
        ////------------------------------------------------------------------------
        private string GetExceptionMessage(Exception r_exp)
        {
            // Returns "" for a null exception. Otherwise the message is the exception's own,
            // unless Data holds "m_ErrorNumber": the code is then mapped to a resource string, and
            // a code outside the list gives visio_Error_unknown, replacing the original message.
            string strErrorMessage = "";
            if (r_exp != null)
            {
                strErrorMessage = r_exp.Message;
                if (r_exp.Data != null && r_exp.Data.Contains("m_ErrorNumber"))
                {
                    long lngIMFErrorCode = 0;
                    foreach (DictionaryEntry anItem in r_exp.Data)
                    {
                        if (anItem.Key.Equals("m_ErrorNumber"))
                        {
                            // The entry's value is unboxed as long, so it must be stored as a
                            // long; an int or any other type makes this cast throw.
                            lngIMFErrorCode = (long)anItem.Value;
                        }
                    }

                    switch (lngIMFErrorCode)
                    {
                        case (long)WRAPPER_ERROR_CODES.ERROR_STARTING_SA2001:
                            strErrorMessage = strGetResourceString("visio_Error_ErrorStartingSA2001");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_SA2001_INITIALIZATION:
                            strErrorMessage = strGetResourceString("visio_Error_SA2001failedtoinitialize");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_DURING_SHUTDOWN:
                            strErrorMessage = strGetResourceString("visio_Error_Errorduringshutdownofsa2001");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_OPENING_CATALOG:
                            strErrorMessage = strGetResourceString("visio_Error_ErrorOpeningCatalog");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_SAVING_UDL_FILE:
                            strErrorMessage = strGetResourceString("visio_Error_Errorsavingtempudlfile");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_OPENING_ENCY:
                            strErrorMessage = strGetResourceString("visio_Error_ErrorOpeningEncyclopedia");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_CREATING_DEFINITION:
                            strErrorMessage = strGetResourceString("visio_Error_Errorcreatingdefinition");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_OPEN_LOCKED_OBJECTS:
                            strErrorMessage = strGetResourceString("visio_Error_Failedtoopenobjectpossiblybecauseitislocked");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_FINDING_OBJECTS:
                            strErrorMessage = strGetResourceString("visio_Error_Failedtofindobjectinlockedobjectcollection");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_OPENING_OBJECTS:
                            strErrorMessage = strGetResourceString("visio_Error_Failedtoopenobject");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_DEFINITIONS_IN_LOCK_COLLECTION:
                            strErrorMessage = strGetResourceString("visio_Error_Definitionisalreadylocked");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_DEFINITIONS_CHECKED_OUT_OR_FROZEN:
                            strErrorMessage = strGetResourceString("visio_Error_Definitionischeckedoutorfrozen");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_CREATING_DIAGRAM:
                            strErrorMessage = strGetResourceString("visio_Error_Errorcreatingdiagram");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_DIAGRAMS_CHECKED_OUT_OR_FROZEN:
                            strErrorMessage = strGetResourceString("visio_Error_Diagramischeckedoutorfrozen");
                            break;
                        case (long)WRAPPER_ERROR_CODES.ERROR_RETRIEVING_DIAGRAM_OBJECT:
                            strErrorMessage = strGetResourceString("visio_Error_Failedtogetdiagramobject");
                            break;
                        default:
                            strErrorMessage = strGetResourceString("visio_Error_unknown");
                            break;
                    }
                }
                return strErrorMessage;
            }
            return string.Empty;
        }

        ////--------------------------------------
        /// <summary>
        /// To Get the string resource from the resource file embedded in the dll
        /// pass the String key name to get the resource string
        /// </summary>
        /// <returns> String resource string</returns>
        ////-------------------------------------- 
        private string strGetResourceString(string strResName)
        {
            // A ResourceManager is built on each call for the SAService.Resource resources of this
            // assembly; GetString returns null for a key it does not find, so a message can come
            // back null.
            ResourceManager rm = new ResourceManager("SAService.Resource", this.GetType().Assembly);
            return rm.GetString(strResName);
        }

        ////--------------------------------------
        /// <summary>
        /// Builds the full path of a file in the given folder and ensures it stays inside that folder
        /// </summary>
        /// <returns> String full file path</returns>
        ////-------------------------------------- 
        private static string GetPathInFolder(string strFolderPath, string strFileName)
        {
            // Both paths are made absolute, so any "..\" parts are resolved before the comparison.
            string strFullFolder = Path.GetFullPath(strFolderPath);
            // The trailing separator makes the prefix test match whole folder names, so a folder
            // "T" does not accept a path inside "T2".
            if (!strFullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                strFullFolder += Path.DirectorySeparatorChar;
            }
            string strFullPath = Path.GetFullPath(strFolderPath + strFileName);
            // Example: folder "C:\Tmp\" and name "..\x.png" give "C:\x.png", which does not start
            // with "C:\Tmp\", so the call throws. The comparison ignores case.
            if (!strFullPath.StartsWith(strFullFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("File path is outside the temporary folder.");
            }
            return strFullPath;
        }

        /// <summary>
        /// Same sign-extended form as the codes at the top of the class; only RunReport's switch
        /// uses them.
        /// </summary>
        private const ulong IMFERR_NOREPORTGENERATED = 0xFFFFFFFF800410CFUL; // Report Generation Failed with SA Default Error Message
        private const ulong IMFERR_REPORTEMPTY = 0xFFFFFFFF800410D3UL; // No items found for Reports
    }
}
