/*
 * Keeps an on-disk store of encyclopedias for offline diagram work, rooted at a folder read from
 * the current user's registry. A configuration XML in that root maps each encyclopedia name and
 * server pair to a GUID. Each GUID names a subfolder that holds "Business Process" and "Other
 * Diagram" folders plus a <name>_Offline.xml index of SADiagram and SADefinition entries. Most
 * public methods resolve that folder through GetGuidForEncy and GetEncyFolderPath, load the whole
 * index or configuration file, query or edit it with XPath, and write the full document back. The
 * configuration file also holds a most-recently-used list of server connections, which the MRU
 * methods manage, and file contents are reread on each call rather than cached.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Microsoft.Win32;

namespace SADesigner
{
    /// <summary>
    /// Holds only the base folder path and the unassigned encyclopedia's GUID; everything else
    /// lives in the XML files below the base folder.
    /// </summary>
    public class VisioFolderManager
    {


        /// <summary>
        /// Root folder read from PROCESSINTEGRATOR_OFFLINE_ROOT; every path in this class is built
        /// by appending backslash-separated parts to it.
        /// </summary>
        private string myBaseFolder;
        /// <summary>
        /// GUID registered for "Unassigned Encyclopedia" on server "Offline folders", or null if
        /// the lookup failed; CreateConfigXML writes it into a regenerated configuration file.
        /// </summary>
        private string myUnassignedFolderGuid;

        /// <summary>
        /// The order of steps matters. The base folder is read first, the configuration file and
        /// the folders it names are created only when the file is missing, and only then is the
        /// unassigned GUID looked up, because GetGuidForEncy reads that file.
        /// </summary>
        public VisioFolderManager()
        {
            // CreateSubKey opens the key or creates it when absent, so a first run still gets a
            // key object; a missing value then defaults to an empty string.
            RegistryKey SOftware = Registry.CurrentUser.CreateSubKey("Software\\Elvator\\SAProcessIntegrator");
            myBaseFolder = SOftware.GetValue("PROCESSINTEGRATOR_OFFLINE_ROOT", string.Empty, RegistryValueOptions.None).ToString();
            SOftware.Close();

            string tempfile = myBaseFolder;
            tempfile += @"\ProcessIntegratorConfiguration.xml";
            // The configuration file's existence is the only first-run marker. A base folder that
            // exists without the file still gets fresh GUID folders and a new file.
            if (!File.Exists(tempfile))
            {
                Directory.CreateDirectory(myBaseFolder);
                WriteUnassignedDefaultEncyToConfigFile(myBaseFolder);
            }

            // Runs after the file exists, so the lookup finds the entry written by
            // CreateDefaultUnassignedXML; any failure inside GetGuidForEncy yields null here
            // rather than an exception.
            myUnassignedFolderGuid = GetGuidForEncy("Unassigned Encyclopedia","Offline folders");
           
        }

        /// <summary>
        /// Every call makes a new GUID, so two calls for the same name yield two separate folders.
        /// The returned GUID is what must be recorded in the configuration file to find the folder
        /// again.
        /// </summary>
        private string CreateSubDirectory(string BaseFolder, string EncyName)
        {
            // Guid.ToString() uses the hyphenated 32-hex-digit format, containing only hex digits
            // and hyphens, so it is valid as a folder name.
            string encyGUid = Guid.NewGuid().ToString();
            string encyFolder = BaseFolder + "\\" + encyGUid;

            if (!Directory.Exists(encyFolder))
            {
                Directory.CreateDirectory(encyFolder);
            }

            // These two fixed subfolders are where createFilePath places files: BPMN diagrams in
            // "Business Process", all other types in "Other Diagram".
            if (!Directory.Exists(encyFolder + @"\Business Process"))
            {
                Directory.CreateDirectory(encyFolder + @"\Business Process");

            }

            if (!Directory.Exists(encyFolder + @"\Other Diagram"))
            {
                Directory.CreateDirectory(encyFolder + @"\Other Diagram");

            }



            // Seeds the folder with an empty <name>_Offline.xml index whose Connection and Version
            // attributes are empty; the write is skipped if that file already exists.
            CreateEncyclopediaXML_Offline(EncyName, encyFolder, "", "");
            return encyGUid;
        }

        /// <summary>
        /// Builds the first-run layout from registry defaults. It always creates an unassigned
        /// encyclopedia folder and adds a second folder when a default encyclopedia name is set. It
        /// then writes the configuration file recording both GUIDs, and always returns null.
        /// </summary>
        public string WriteUnassignedDefaultEncyToConfigFile(string BaseFolder)
        {

            string Encytype = string.Empty;
            // Server type codes map to "SQL Server" for 1 and "Oracle" for 2 in
            // CreateDefaultUnassignedXML; any other code also ends up as "SQL Server".
            int servtype = 1; // Default SQL Server.
            RegistryKey SOftware = Registry.CurrentUser.CreateSubKey("Software\\Elvator\\SAProcessIntegrator");

            string Defaultserver = SOftware.GetValue("PROCESSINTEGRATOR_DEFAULT_SERVER", string.Empty, RegistryValueOptions.None).ToString();
            string DefaultEnc = SOftware.GetValue("PROCESSINTEGRATOR_DEFAULT_ENCYLOPEDIA", string.Empty, RegistryValueOptions.None).ToString();
            
            Encytype = SOftware.GetValue("PROCESSINTEGRATOR_SERVER_TYPE", string.Empty, RegistryValueOptions.None).ToString();
            SOftware.Close();

            // Only an empty value keeps the default of 1; a non-numeric registry value makes
            // int.Parse throw FormatException, which propagates out of the constructor.
            if (Encytype != string.Empty)
            {
                servtype = int.Parse(Encytype);
            }
            // The unassigned folder is created before the configuration file, because its GUID
            // must be embedded in that file.
            string unassignedguid = CreateSubDirectory(BaseFolder, "Unassigned Encyclopedia");
            string Encyguid = string.Empty;

            // Both comparisons test for the empty string, so this branch runs for any non-empty
            // default name and gives that encyclopedia its own GUID folder and _Offline.xml.
            if (DefaultEnc != "" || DefaultEnc != string.Empty)
            {
                Encyguid = CreateSubDirectory(BaseFolder, DefaultEnc);
            }

            // An empty Encyguid tells CreateDefaultUnassignedXML to leave out the default
            // encyclopedia entry.
            CreateDefaultUnassignedXML(BaseFolder, unassignedguid, DefaultEnc, Encyguid, Defaultserver, servtype);

            return null;
        }

        /// <summary>
        /// Read-only root path as loaded from the registry in the constructor.
        /// </summary>
        public string BaseFolder
        {
            get
            {
                return myBaseFolder;
            }
        }

        /// <summary>
        /// Returns the GUID registered for the name and server pair, or a fresh one when none is
        /// registered, and makes sure its folder tree exists. A fresh GUID is not written to the
        /// configuration file here, so until it is recorded, for example through
        /// AddEncyclopediaInfoToConf, a second call for the same pair creates another folder.
        /// </summary>
        public string CreateEncyclopediaFolder(string EncyclopediaName,string aServer)
        {
            string encyFolder ;
            string encyGUid;
            try
            {
               
                encyFolder = myBaseFolder;
                encyGUid = GetGuidForEncy(EncyclopediaName,aServer);
                if (encyGUid == null)
                {
                    encyGUid = Guid.NewGuid().ToString();
                }
           
                encyFolder = encyFolder + @"\" + encyGUid;

                // Folder contents are only created together with the folder. An existing GUID
                // folder is left as it is, even if its subfolders or description file are missing.
                if (!Directory.Exists(encyFolder))
                {
                    Directory.CreateDirectory(encyFolder);
                    Directory.CreateDirectory(encyFolder + @"\Business Process");
                    Directory.CreateDirectory(encyFolder + @"\Other Diagram");

                    // Writes <name>.xml, not the _Offline.xml index; the Update and Extract
                    // methods create the index when they find it missing.
                    CreateEncyclopediaXML(EncyclopediaName, encyFolder, "", "");

                   
                }
            }
            catch (Exception)
            {
                throw;
            }

            return encyGUid;
        }

        /// <summary>
        /// Looks for an exact, case-sensitive match on both the Name and Server child elements of
        /// any Encyclopedia element, and returns that entry's Guid text or null.
        /// </summary>
        private string GetGuidForEncy(string EncyclopediaName,string aServer)
        {
            string guid=null;
            try
            {
                string tempfile = myBaseFolder;
                tempfile += @"\ProcessIntegratorConfiguration.xml";
                // Recreates a minimal configuration file if it was deleted, so the load below has
                // a file to read; the regenerated file contains only the unassigned entry.
                if (!File.Exists(tempfile))
                {
                    CreateConfigXML();
                }

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(File.ReadAllText(tempfile));

                XmlNodeList encyList = doc.SelectNodes("//Encyclopedia");

                // The first matching entry wins; later entries with the same name and server are
                // ignored.
                foreach (XmlNode enNode in encyList)
                {
                    string str = enNode.SelectSingleNode("Name").InnerText;
                    string ser = enNode.SelectSingleNode("Server").InnerText; 
                    if (str == EncyclopediaName && ser == aServer)
                    {
                        guid = enNode.SelectSingleNode("Guid").InnerText;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any failure is swallowed by the empty catch, so callers see null just as for an
            // unknown encyclopedia. This includes a malformed file or an entry lacking Name,
            // Server or Guid.
            return guid;
        }

      

        /// <summary>
        /// Returns the full text of the encyclopedia's _Offline.xml index, or null if that file
        /// does not exist; it never creates the file.
        /// </summary>
        public string GetOfflineEncyclopediaXML(string encyclopediaName, string aServer)
        {

            try
            {
                string encyFolder = GetEncyFolderPath(encyclopediaName,aServer);
                encyFolder = encyFolder + @"\" + encyclopediaName + "_Offline.xml";

                if (File.Exists(encyFolder))
                {
                    return File.ReadAllText(encyFolder);
                }

                return null;
            }
            catch (System.Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Lists the names of every encyclopedia registered for the given server, in file order,
        /// comparing the server text exactly. A server with no entries yields an empty list, not
        /// null.
        /// </summary>
        public ArrayList GetOfflineEncyclopediaArrayList(string aServer)
        {
            try
            {
                string tempfile = myBaseFolder;
 
                tempfile += @"\ProcessIntegratorConfiguration.xml";

                ArrayList EncyList = new ArrayList();

                // Like GetGuidForEncy, recreates the minimal configuration first, so a deleted
                // file produces a list holding at most the unassigned entry.
                if (!File.Exists(tempfile))
                {
                    CreateConfigXML();
                }

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(File.ReadAllText(tempfile));

                XmlNodeList encyNode = doc.SelectNodes("//Encyclopedia");

                foreach (XmlNode Encynode in encyNode)
                {
                    string encyName = Encynode.SelectSingleNode("Name").InnerText;
                    string server = Encynode.SelectSingleNode("Server").InnerText;
                    if (server== aServer)
                    {
                        EncyList.Add(encyName);
                    }
                }

                return EncyList;
            }
            catch (System.Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Returns one SAObjectInfo for each diagram or definition in the offline index, optionally
        /// filtered by minor type, and creates an empty index first if none exists. Tag is
        /// "CheckedOut" for entries whose IsCheckedOutFromSA is 1 and "OfflineNew" for all others.
        /// </summary>
        public ArrayList ExtractAllNodesFromEncyXMLInArrayList(string EncyclopediaName, string aServer, long aMinorType, short aNodeType, string wildcard)
        {
            ArrayList ret = new System.Collections.ArrayList();

            string tempfile = GetEncyFolderPath(EncyclopediaName,aServer);

            string Tags;
            string ParentTag;
            string emptydoc;

            // The lowercase "_offline.xml" differs from the "_Offline.xml" used elsewhere; on the
            // case-insensitive Windows file system both names resolve to the same file.
            string EncyFile = tempfile + @"\" + EncyclopediaName + @"_offline.xml";

            if (!File.Exists(EncyFile))
            {
                // Creating the empty index here means the load below always finds a file, and an
                // empty index yields an empty list.
                CreateEncyclopediaXML_Offline(EncyclopediaName, tempfile, "", "");
            }
 
            XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(File.ReadAllText(EncyFile));
            string query;
            // aNodeType equal to DiagramItems.Diagram selects SADiagram entries; any other value
            // selects SADefinition entries.
            if (aNodeType == DiagramItems.Diagram)
            {
                Tags = "//SADiagram";
                ParentTag = "//SADiagrams";
                emptydoc = "<SADiagrams></SADiagrams>";

                // A minor type of -1 means no filter. Otherwise, for example, 142 builds
                // //SADiagram[@Type="142"], which matches entries whose Type attribute is exactly
                // that text.
                if (aMinorType == -1)
                {
                    query = Tags;
                }
                else
                {
                    query = Tags + @"[@Type=""" + aMinorType + @"""]";
                }
            }
  
            else
            {
                Tags = "//SADefinition";
                ParentTag = "//SADefinitions";
                emptydoc = "<SADefinitions></SADefinitions>";

                if (aMinorType == -1)
                {
                    query = Tags;
                }
                else
                {
                    query = Tags + @"[@Type=""" + aMinorType + @"""]";
                }
               
            }

                XmlDocument newDoc = new XmlDocument();
                newDoc.LoadXml(emptydoc);
                XmlNode Parent = doc.SelectSingleNode(ParentTag);
                XmlNodeList Nodes = doc.SelectNodes(query);

                // DDID, Class, Type and IsCheckedOutFromSA are read with int.Parse. An entry
                // missing one of them, or holding a non-integer value such as an empty flag,
                // throws and aborts the whole listing.
                foreach (XmlNode Current in Nodes)
                {
                    SAObjectInfo info = new SAObjectInfo();
                    info.Name = Current.Attributes["Name"].InnerText;
                    info.DDID = int.Parse(Current.Attributes["DDID"].InnerText);
                    info.Class = int.Parse(Current.Attributes["Class"].InnerText);
                    info.Minortype = int.Parse(Current.Attributes["Type"].InnerText);

                    if ((int.Parse(Current.Attributes["IsCheckedOutFromSA"].InnerText)) == 1)
                    {
                        info.Tag = "CheckedOut";
                    }
                    else
                    {
                        info.Tag = "OfflineNew";
                    }
                    if (ret == null)
                    {
                        ret = new System.Collections.ArrayList();
                    }
                    ret.Add(info);
                   
                }
            

            return ret;


        }

        /// <summary>
        /// Reports whether the offline index holds an entry with the given name and minor type, and
        /// returns false when the index file does not exist. The file is only read, never changed.
        /// </summary>
        public bool CheckInOfflineXML(string EncyclopediaName, string aServer, string aName, long aMinorType, short aXMLType)
        {
            string encyFolder = GetEncyFolderPath(EncyclopediaName,aServer);
            string Minortype = aMinorType.ToString();
            
            encyFolder = encyFolder + @"\" + EncyclopediaName + "_Offline.xml";

            if (!File.Exists(encyFolder))
            {
                return false;
            }

            return CheckInXML(encyFolder, aName, aMinorType, aXMLType);
        }

        /// <summary>
        /// Scans every entry of the chosen kind and compares Name and Type as exact strings against
        /// aName and the decimal text of aMinorType. A minor type of -1 therefore matches only an
        /// entry whose Type is literally "-1".
        /// </summary>
        private bool CheckInXML(string EncyFile, string aName, long aMinorType, short aXMLType)
        {

            string Tags;
            string ParentTag;

            string Minortype = aMinorType.ToString();

            XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(File.ReadAllText(EncyFile));
            string query;
            if (aXMLType == DiagramItems.Diagram)
            {
                Tags = "//SADiagram";
                ParentTag = "//SADiagrams";

                if (aMinorType != -1)
                {
                    query = Tags + @"[@SAObjMinorTypeNum=""" + aMinorType + @"""]";
                }
            }
            else
            {
                Tags = "//SADefinition";
                ParentTag = "//SADefinitions";

                if (aMinorType != -1)
                {
                    query = Tags + @"[@SAObjMinorTypeNum=""" + aMinorType + @"""]";
                }
            }


            XmlNode Parent = doc.SelectSingleNode(ParentTag);
            XmlNodeList Nodes = doc.SelectNodes(Tags);

            foreach (XmlNode Current in Nodes)
            {
                if (Current.Attributes["Name"].Value == aName &&
                Current.Attributes["Type"].Value == Minortype)
                {
                    return true;
                }
            }
            

            return false;

        }
        
        /// <summary>
        /// True only when an entry with matching Name and Type also has IsCheckedOutFromSA equal to
        /// "1". A matching entry with "0" does not stop the scan, so a later entry with the same
        /// name and type can still make the result true.
        /// </summary>
        public bool IsCheckedOutFromSA(string EncyclopediaName, string aServer, string aName, long aMinorType, short aXMLType)
        {
            string encyFolder = GetEncyFolderPath(EncyclopediaName,aServer);
            string Tags;
            string ParentTag;

            string Minortype = aMinorType.ToString();

            encyFolder = encyFolder + @"\" + EncyclopediaName + "_Offline.xml";

            if (!File.Exists(encyFolder))
            {
                return false;
            }

            XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(File.ReadAllText(encyFolder));
            string query;
            if (aXMLType == DiagramItems.Diagram)
            {
                Tags = "//SADiagram";
                ParentTag = "//SADiagrams";

                if (aMinorType != -1)
                {
                    query = Tags + @"[@SAObjMinorTypeNum=""" + aMinorType + @"""]";
                }
            }
            else
            {
                Tags = "//SADefinition";
                ParentTag = "//SADefinitions";

                if (aMinorType != -1)
                {
                    query = Tags + @"[@SAObjMinorTypeNum=""" + aMinorType + @"""]";
                }
            }


            XmlNode Parent = doc.SelectSingleNode(ParentTag);
            XmlNodeList Nodes = doc.SelectNodes(Tags);

            foreach (XmlNode Current in Nodes)
            {
                if (Current.Attributes["Name"].Value == aName &&
                Current.Attributes["Type"].Value == Minortype)
                {
                    int iCheckedOutFromSA = 1;
                    if (Current.Attributes["IsCheckedOutFromSA"].Value == iCheckedOutFromSA.ToString())
                    {
                        return true; //checked out from SA
                    }
                }
            }

            return false;
        }
        

        /// <summary>
        /// Uses the same matching as IsCheckedOutFromSA but returns the DDID of the first
        /// checked-out match. The result is -1 when there is no index file, no match, or no
        /// matching entry that is checked out.
        /// </summary>
        public int GetDDIDForObjectCheckedOutFromSA(string EncyclopediaName, string aServer, string aName, long aMinorType, short aXMLType)
        {
            string encyFolder = GetEncyFolderPath(EncyclopediaName, aServer);
            string Tags;
            string ParentTag;

            string Minortype = aMinorType.ToString();

            encyFolder = encyFolder + @"\" + EncyclopediaName + "_Offline.xml";

            if (!File.Exists(encyFolder))
            {
                return -1;
            }

            XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(File.ReadAllText(encyFolder));
            string query;
            if (aXMLType == DiagramItems.Diagram)
            {
                Tags = "//SADiagram";
                ParentTag = "//SADiagrams";

                if (aMinorType != -1)
                {
                    query = Tags + @"[@SAObjMinorTypeNum=""" + aMinorType + @"""]";
                }
            }
            else
            {
                Tags = "//SADefinition";
                ParentTag = "//SADefinitions";

                if (aMinorType != -1)
                {
                    query = Tags + @"[@SAObjMinorTypeNum=""" + aMinorType + @"""]";
                }
            }


            XmlNode Parent = doc.SelectSingleNode(ParentTag);
            XmlNodeList Nodes = doc.SelectNodes(Tags);

            foreach (XmlNode Current in Nodes)
            {
                if (Current.Attributes["Name"].Value == aName &&
                Current.Attributes["Type"].Value == Minortype)
                {
                    int iCheckedOutFromSA = 1;
                    if (Current.Attributes["IsCheckedOutFromSA"].Value == iCheckedOutFromSA.ToString())
                    {
                        // int.Parse throws if the DDID attribute is not an integer that fits in 32
                        // bits.
                        int ddid =  int.Parse(Current.Attributes["DDID"].Value);
                        return ddid;
                    }
                }
            }

            return -1;
        }
        
        /// <summary>
        /// Edits the offline index from explicit values. Operation 1 removes the first entry whose
        /// Name, Type and DDID all match, and operation 0 appends a new entry. For operation 1 with
        /// no match, or any other operation value, the file is rewritten unchanged. Returns the
        /// resulting index XML.
        /// </summary>
        public string UpdateEncyclopediaXML_Offline(string EncyclopediaName, string aServer, long aMinorType, short aXMLType, int classtype, string aDiagramName, long ddid, string AuditId, short anOperationType, bool isCheckedOutFromSA)
        {
            string encyclopediaFolder = GetEncyFolderPath(EncyclopediaName,aServer);
            string Tags;
            string ParentTag;
            string EmptyDoc;
            string encyFolder = encyclopediaFolder + @"\" + EncyclopediaName + "_Offline.xml";

            if (!File.Exists(encyFolder))
            {
                CreateEncyclopediaXML_Offline(EncyclopediaName, encyclopediaFolder, "", "");

            }

            XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(File.ReadAllText(encyFolder));
            string query;
            if (aXMLType == DiagramItems.Diagram)
            {
                Tags = "//SADiagram";
                ParentTag = "//SADiagrams";
                // Template for a new entry. Every attribute starts empty and is filled below, so
                // new entries always carry all six attributes that the reading methods index into.
                EmptyDoc = "<SADiagram Name=\"\" DDID=\"\" Class=\"\" Type=\"\" AuditID=\"\" IsCheckedOutFromSA=\"\"></SADiagram>";

                if (aMinorType != -1)
                {
                    query = Tags + @"[@Type=""" + aMinorType + @"""]";
                }
             } 
            else
            {
                Tags = "//SADefinition";
                ParentTag = "//SADefinitions";
                EmptyDoc = "<SADefinition Name=\"\" DDID=\"\" Class=\"\" Type=\"\" AuditID=\"\" IsCheckedOutFromSA=\"\"></SADefinition>";

                if (aMinorType != -1)
                {
                    query = Tags + @"[@SAObjMinorTypeNum=""" + aMinorType + @"""]";
                }
            }

            XmlNode Parent = doc.SelectSingleNode(ParentTag);
            XmlNodeList Nodes = doc.SelectNodes(Tags);

            // Matching compares text, so a stored DDID of "7" matches ddid 7, but "07" would not.
            foreach (XmlNode Current in Nodes)
            {
                if (Current.Attributes["Name"].Value == aDiagramName &&
                Current.Attributes["Type"].Value == aMinorType.ToString() &&
                Current.Attributes["DDID"].Value == ddid.ToString() )
                {
                    // Removal returns immediately, so only the first match is removed and the loop
                    // never continues over a node list that was just changed.
                    if (anOperationType == 1)
                    {
                        // Parent is the first SADiagrams or SADefinitions element, and RemoveChild
                        // requires Current to be its direct child; that holds for the entries this
                        // class appends.
                        Parent.RemoveChild(Current);
                        File.WriteAllText(encyFolder, doc.OuterXml);

                        return doc.OuterXml;
                    }
                }
            }

            // Appending happens even if the loop found an identical entry, so calling twice with
            // operation 0 stores the entry twice.
            if (anOperationType == 0)
            {
                XmlDocument newDoc = new XmlDocument();
                newDoc.LoadXml(EmptyDoc);
               
                newDoc.DocumentElement.Attributes["Name"].Value = aDiagramName;
                newDoc.DocumentElement.Attributes["DDID"].Value = ddid.ToString();
                newDoc.DocumentElement.Attributes["Class"].Value = classtype.ToString();
                newDoc.DocumentElement.Attributes["Type"].Value = aMinorType.ToString();
                newDoc.DocumentElement.Attributes["AuditID"].Value = AuditId;
                // The flag is stored as "1" or "0". Readers test for "1", or for 0 through
                // Convert.ToInt32, so any other text counts as not checked out.
                if(isCheckedOutFromSA)
                {
                    int iCheckedOutFromSA = 1;
                    newDoc.DocumentElement.Attributes["IsCheckedOutFromSA"].Value = iCheckedOutFromSA.ToString();
                }
                else
                {
                    newDoc.DocumentElement.Attributes["IsCheckedOutFromSA"].Value = "0";
                }
                
                // ImportNode copies the element into the index document's ownership; appending a
                // node owned by newDoc directly would throw.
                XmlNode parNode = doc.ImportNode(newDoc.DocumentElement, true);
                Parent.AppendChild(parNode);
            }
            
            // Reached for operation 0 and for operations that matched nothing; the whole document
            // is rewritten either way.
            File.WriteAllText(encyFolder, doc.OuterXml);
            return doc.OuterXml; 


        }

       

        /// <summary>
        /// Reports whether the entry with the given minor type and DDID is flagged as checked out.
        /// aMajorType 1 searches diagrams and any other value searches definitions; a missing file
        /// or missing entry yields false.
        /// </summary>
        public bool DDIDCheckOut(string EncyclopediaName, string aServer, int aMajorType, int aMinorType, int ddid)
        {
            bool ret = false;

            string encyclopediaFolder = GetEncyFolderPath(EncyclopediaName, aServer);
            string Tags;
            string ParentTag;
            string EmptyDoc;
            string encyFolder = encyclopediaFolder + @"\" + EncyclopediaName + "_Offline.xml";
            if (!File.Exists(encyFolder))
            {
                return ret;
            }
            XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(File.ReadAllText(encyFolder));
            string query;
            if (aMajorType == 1)
            {
                Tags = "//SADiagram";

                // With -1 the query has no predicates, so the first entry of that kind is checked
                // whatever its DDID.
                if (aMinorType == -1)
                {
                    query = Tags;
                }
                else
                {
                    // With minor type 142 and ddid 7 this builds
                    // //SADiagram[@Type="142"][@DDID="7"], and both predicates must hold.
                    query = Tags + @"[@Type=""" + aMinorType + @"""][@DDID=""" + ddid + @"""]";
                }
            }
           
            else
            {
                Tags = "//SADefinition";

                if (aMinorType == -1)
                {
                    query = Tags;
                }
                else
                {
                    query = Tags + @"[@Type=""" + aMinorType + @"""][@DDID=""" + ddid + @"""]";
                }
            }



            // Only the first node that matches the query is examined.
            XmlNode node = doc.SelectSingleNode(query);

            if (node != null)
            {
                if (node.Attributes["IsCheckedOutFromSA"].Value == "1")
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
            
            
        }

        /// <summary>
        /// Edits the offline index from an object XML document. The element selected from aXML
        /// supplies SAObjName, SAObjId, SAObjMajorTypeNum, SAObjMinorTypeNum and SAObjAuditId.
        /// Entries are matched on name and minor type only: operation 1 removes the first match,
        /// and operation 0 appends only when there is no match. Returns the resulting index XML.
        /// </summary>
        public string UpdateEncyclopediaXML_Offline(string EncyclopediaName,string aServer, 
            string aXML, long aMinorType, short aXMLType, 
            short anOperationType, bool IsCheckedOutFromSA, bool isNewSADocument)
        {
            string encyclopediaFolder = GetEncyFolderPath(EncyclopediaName,aServer);
            string Tags;
            string ParentTag;
            string EmptyDoc;
            // Starts at -1 but is always set to 1 or 0 before it is written.
            int iCheckOutFromSA = -1;
            string encyFolder = encyclopediaFolder + @"\" + EncyclopediaName + "_Offline.xml";

            if (!File.Exists(encyFolder))
            {
                CreateEncyclopediaXML_Offline(EncyclopediaName, encyclopediaFolder, "", "");

            }

            XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(File.ReadAllText(encyFolder));
            string query;
            if (aXMLType == DiagramItems.Diagram)
            {
                Tags = "//SADiagram";
                ParentTag = "//SADiagrams";
                EmptyDoc = "<SADiagram Name=\"\" DDID=\"\" Class=\"\" Type=\"\" AuditID=\"\" IsCheckedOutFromSA=\"\"></SADiagram>";

                if (aMinorType == -1)
                {
                    query = Tags;
                }
                else
                {
                    // For example, aMinorType 142 selects the first SADiagram in aXML whose
                    // SAObjMinorTypeNum is "142"; with -1 the first SADiagram is taken whatever
                    // its type.
                    query = Tags + @"[@SAObjMinorTypeNum=""" + aMinorType + @"""]";
                }
            }
  
            else
            {
                Tags = "//SADefinition";
                ParentTag = "//SADefinitions";
                EmptyDoc = "<SADefinition Name=\"\" DDID=\"\" Class=\"\" Type=\"\" AuditID=\"\" IsCheckedOutFromSA=\"\"></SADefinition>";

                if (aMinorType == -1)
                {
                    query = Tags;
                }
                else
                {
                    query = Tags + @"[@SAObjMinorTypeNum=""" + aMinorType + @"""]";
                }
            }


            XmlDocument newDoc = new XmlDocument();
            // With no resolver, loading the caller's XML does not fetch external DTDs or entities.
            newDoc.XmlResolver = null;
            newDoc.LoadXml(aXML);
           

            // If aXML has no element matching the query, newNode is null and the attribute reads
            // below throw NullReferenceException.
            XmlNode newNode = newDoc.SelectSingleNode(query);

            XmlNode Parent = doc.SelectSingleNode(ParentTag);
            XmlNodeList Nodes = doc.SelectNodes(Tags);

            // Set by any match and checked below, so operation 0 never stores a second entry with
            // the same name and type.
            bool duplicateNodeAlreadyExists = false;

            foreach (XmlNode Current in Nodes)
            {
                if (Current.Attributes["Name"].Value == newNode.Attributes["SAObjName"].Value &&
                Current.Attributes["Type"].Value == newNode.Attributes["SAObjMinorTypeNum"].Value )
                {
                    //node with the same name and type found in offline xml
                    duplicateNodeAlreadyExists = true;
                    if (anOperationType == 1)
                    {
                        Parent.RemoveChild(Current);
                        File.WriteAllText(encyFolder, doc.OuterXml);

                        return doc.OuterXml;
                    }
                }
            }

            if (anOperationType == 0)
            {
                //we want to update offline xml
                if (duplicateNodeAlreadyExists)
                {
                    // A duplicate leaves the file untouched: unlike the other paths, nothing is
                    // written before returning.
                    return doc.OuterXml;//return without updating offline xml
                }
                XmlDocument tmpDoc = new XmlDocument();
                tmpDoc.LoadXml(EmptyDoc);
                tmpDoc.DocumentElement.Attributes["Name"].Value = newNode.Attributes["SAObjName"].Value;
                tmpDoc.DocumentElement.Attributes["DDID"].Value = newNode.Attributes["SAObjId"].Value;
                tmpDoc.DocumentElement.Attributes["Class"].Value = newNode.Attributes["SAObjMajorTypeNum"].Value;
                tmpDoc.DocumentElement.Attributes["Type"].Value = newNode.Attributes["SAObjMinorTypeNum"].Value;
                tmpDoc.DocumentElement.Attributes["AuditID"].Value = newNode.Attributes["SAObjAuditId"].Value;
                // A checkout from SA stores "1"; both other branches store "0", so isNewSADocument
                // does not change the stored value.
                if (IsCheckedOutFromSA)
                {
                    iCheckOutFromSA = 1;
                    tmpDoc.DocumentElement.Attributes["IsCheckedOutFromSA"].Value = iCheckOutFromSA.ToString();
                }
                else if (isNewSADocument)
                {
                    //Offline
                    iCheckOutFromSA = 0;
                    tmpDoc.DocumentElement.Attributes["IsCheckedOutFromSA"].Value = iCheckOutFromSA.ToString();
                   
                 
                }
                else
                {
                    //Online 
                    iCheckOutFromSA = 0;
                    tmpDoc.DocumentElement.Attributes["IsCheckedOutFromSA"].Value = iCheckOutFromSA.ToString();
                }


                XmlNode parNode = doc.ImportNode(tmpDoc.DocumentElement, true);
                Parent.AppendChild(parNode);
            }

            // Reached for a successful append, for operation 1 without a match, and for any other
            // operation value.
            File.WriteAllText(encyFolder, doc.OuterXml);
            return doc.OuterXml; 

        }

        /// <summary>
        /// Always returns an empty string, whatever the arguments.
        /// </summary>
        public string GetDiagramByID(string anEncyclopedia, long aDigID)
        {
           
            return string.Empty;
        }

        /// <summary>
        /// Looks only in the "Business Process" subfolder, whatever the diagram type, and returns
        /// null when the file is absent. The extension is appended directly after the name, so it
        /// must carry its own dot.
        /// </summary>
        public string GetFilePath(string anEncyclopedia,string aServer, string diagramname, string extension)
        {
            string encyclopediaFolder = GetEncyFolderPath(anEncyclopedia,aServer);


           
            string path = encyclopediaFolder + @"\Business Process\" + diagramname + extension;
            if (!File.Exists(path))
            {
                path = null;
            }

            return path;
        }

        /// <summary>
        /// Returns the DDID of the first SADiagram with the given name, or -1 if the index or the
        /// entry is missing. Only the name is matched, across all diagram types.
        /// </summary>
        public long GetDDiDByName(string anEncyclopedia, string aServer, string aDigName, long aMinorType)
        {
            XmlDocument doc = new XmlDocument();
            string encyclopediaFolder = GetEncyFolderPath(anEncyclopedia,aServer);

            encyclopediaFolder = encyclopediaFolder + @"\" + anEncyclopedia +  "_Offline.xml";
            if (!File.Exists(encyclopediaFolder))
            {
                return -1;
            }

            doc.Load(encyclopediaFolder);

            // The name is placed between double quotes in the XPath text, so a name containing a
            // double quote produces an invalid expression and SelectSingleNode throws.
            XmlNode dig = doc.SelectSingleNode(@"//SADiagram [@Name=""" + aDigName + @"""]");
            if (dig == null)
            {
                return -1;
            }
            // Convert.ToInt32 throws if the DDID text is not a 32-bit integer.
            return Convert.ToInt32(dig.Attributes["DDID"].Value);
        }

        /// <summary>
        /// Writes text to the path chosen by createFilePath, replacing any existing file, and
        /// returns that path; the target folder must already exist.
        /// </summary>
        public string SaveFile(string aFileName, string aEncyclopediaName,string aServer, long aDiagramType, string aFileToSave)
        {
            string filePath = createFilePath(aFileName, aDiagramType, aEncyclopediaName,aServer);
            

            File.WriteAllText(filePath, aFileToSave);
            return filePath;
        }

        /// <summary>
        /// Byte-array counterpart of the text overload, with the same path rule and the same
        /// overwrite behaviour.
        /// </summary>
        public string SaveFile(string aFileName, string aEncyclopediaName, string aServer, long aDiagramType, byte[] bytesInFile)
        {
            string filePath = createFilePath(aFileName, aDiagramType, aEncyclopediaName, aServer);
            File.WriteAllBytes(filePath, bytesInFile);
            return filePath;

        }



        /// <summary>
        /// Computes where a file would be saved, without checking for or creating anything.
        /// </summary>
        public string GetaFilePath(string aDiagramName, long aDiagramType, string aEncyclopediaName, string aServer)
        {
            string filePath = createFilePath(aDiagramName, aDiagramType, aEncyclopediaName, aServer);
            return filePath;
        }

        /// <summary>
        /// Chooses the storage path for a file. A named encyclopedia gets its GUID folder plus
        /// "Business Process" when aDigType equals Utilities.SA_DIAGRAM_BPMN_ID and "Other Diagram"
        /// otherwise. A null name gets the base folder itself.
        /// </summary>
        public string createFilePath(string aFileName, long aDigType, string EncyclopediaName, string aServer)
        {
            string filePath = GetEncyFolderPath(EncyclopediaName, aServer);
            string subFolder = null;
            // An encyclopedia name that is not registered still takes this branch.
            // GetEncyFolderPath then returns empty text, so the result begins with a backslash
            // instead of the base folder.
            if(EncyclopediaName != null)
            {
                switch(aDigType)
                {
                    // Only this one diagram type goes to "Business Process"; every other value,
                    // including unknown ones, falls to the default.
                    case Utilities.SA_DIAGRAM_BPMN_ID:
                        {
                            subFolder = @"Business Process";
                            break;
                        }
                    default:
                        {
                            subFolder = @"Other Diagram";
                            break;
                        }
                }
                filePath = filePath + @"\" + subFolder + @"\" + aFileName;
            }
            else
            {
                filePath = myBaseFolder + @"\" + aFileName; 
            }

            return filePath;
        }

        /// <summary>
        /// Maps a name and server pair to its GUID folder under the base folder. It returns an
        /// empty string when no GUID is registered or the lookup failed, and callers append file
        /// names to the result directly.
        /// </summary>
        private string GetEncyFolderPath(string aEncyName, string aServer)
        {
            string encyGuid = GetGuidForEncy(aEncyName,aServer);
            if (encyGuid != null)
            {
                return myBaseFolder + @"\" + encyGuid;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes an encyclopedia description file &lt;name&gt;.xml holding Name, Connection and
        /// Version attributes and empty SADiagrams and SADefinitions sections. An existing file is
        /// never overwritten; the method returns true or rethrows.
        /// </summary>
        private bool CreateEncyclopediaXML(string aEncyName, string aEncyFolderPath, string connection, string version)
        {

            try
            {

                string Doc = @"<SAEncyclopedia Name=""""" +
                            @" Connection=""""" +
                            @" Version=""""" +
                            @">" +
                            @"<SADiagrams>" +
                            @"</SADiagrams>" +
                            @"<SADefinitions>" +
                            @"</SADefinitions>" +
                            @"</SAEncyclopedia>";

                XmlDocument doc = new XmlDocument();

                doc.LoadXml(Doc);

                XmlNode encNode = doc.SelectSingleNode(@"SAEncyclopedia");

                XmlAttributeCollection encCollection = encNode.Attributes;

                // Attributes are set by position, which relies on the template order Name,
                // Connection, Version; reordering the template would put values under the wrong
                // names.
                XmlNode tmpNode = encCollection.Item(0);

                // Setting the value through the DOM escapes characters such as & and <, so the
                // saved XML stays well formed; the name also becomes part of the file name.
                tmpNode.Value = aEncyName;

                tmpNode = encCollection.Item(1);

                tmpNode.Value = connection;

                tmpNode = encCollection.Item(2);

                tmpNode.Value = version;

                string tempFile = aEncyFolderPath + @"\" + aEncyName + ".xml";


                if (!File.Exists(tempFile))
                {
                    File.WriteAllText(tempFile, doc.InnerXml);
                }
                return true;
            }
            catch (Exception)
            {

                throw;
            }          

        }

        /// <summary>
        /// Same as CreateEncyclopediaXML but writes the &lt;name&gt;_Offline.xml index that the
        /// Extract, Update and lookup methods read. Its empty SADiagrams and SADefinitions elements
        /// are the parents that new entries are appended to.
        /// </summary>
        private bool CreateEncyclopediaXML_Offline(string aEncyName, string aEncyFolderPath, string connection, string version)
        {

            try
            {

                string Doc = @"<SAEncyclopedia Name=""""" +
                            @" Connection=""""" +
                            @" Version=""""" +
                            @">" +
                            @"<SADiagrams>" +
                            @"</SADiagrams>" +
                            @"<SADefinitions>" +
                            @"</SADefinitions>" +
                            @"</SAEncyclopedia>";

                XmlDocument doc = new XmlDocument();

                doc.LoadXml(Doc);

                XmlNode encNode = doc.SelectSingleNode(@"SAEncyclopedia");

                XmlAttributeCollection encCollection = encNode.Attributes;

                XmlNode tmpNode = encCollection.Item(0);

                tmpNode.Value = aEncyName;

                tmpNode = encCollection.Item(1);

                tmpNode.Value = connection;

                tmpNode = encCollection.Item(2);

                tmpNode.Value = version;

                string tempFile = aEncyFolderPath + @"\" + aEncyName + "_Offline.xml";


                if (!File.Exists(tempFile))
                {
                    File.WriteAllText(tempFile, doc.InnerXml);
                }
                return true;
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// Writes a minimal configuration file if none exists, with an empty MRU list and only the
        /// unassigned encyclopedia entry pointing at myUnassignedFolderGuid. A null field value
        /// concatenates as an empty string, leaving an empty Guid element.
        /// </summary>
        private bool CreateConfigXML()
        {
            try
            {
                string tempfile = myBaseFolder;
                tempfile += @"\ProcessIntegratorConfiguration.xml";
                if (!File.Exists(tempfile))
                {
                    // The space before "=" in the root attribute is still legal XML.
                    string baseDoc = "<SADesignerConfig SADesignerVersion =\"\">" +
                                        @"<SAServer><Address></Address><Port></Port></SAServer>" +
                                        @"<MRUConnections></MRUConnections>" +
                                        @"<Encyclopedias>" +
                 @"<Encyclopedia lastUsed=""""><Name>Unassigned Encyclopedia</Name><Type>Enterprise</Type><Server>Offline folders</Server><Guid>" + myUnassignedFolderGuid + "</Guid></Encyclopedia>" +
                 
                                        @"</Encyclopedias>" +
                                        "</SADesignerConfig>";

                    XmlDocument doc = new XmlDocument();

                    // Parsing before writing means only well-formed text reaches the file; a parse
                    // failure is rethrown and nothing is written.
                    doc.LoadXml(baseDoc);

                    File.WriteAllText(tempfile, doc.InnerXml);
                }

                return true;
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        
        /// <summary>
        /// Writes the first-run configuration and does nothing if the file already exists. With a
        /// default encyclopedia GUID it adds an MRU connection to the default server and entries
        /// for both encyclopedias. With only a default server it adds the connection and the
        /// unassigned entry, and with neither, only the unassigned entry.
        /// </summary>
        private bool CreateDefaultUnassignedXML(string basefolder, string unassignedguid, string defaultencyname, 
            string defaultencyguid, string defaultserver,int defaultservtype)
        {
            try
            {
                // Codes other than 1 and 2 keep "SQL Server"; for example, servtype 2 gives
                // "Oracle" and 5 gives "SQL Server".
                string seerverType = "SQL Server";

                if (defaultservtype == 1)
                {
                    seerverType = "SQL Server";
                }

                if (defaultservtype == 2)
                {
                    seerverType = "Oracle";
                }


                string tempfile = basefolder;
                tempfile += @"\ProcessIntegratorConfiguration.xml";
                if (!File.Exists(tempfile))
                {
                    string baseDoc = string.Empty;
                    // Both comparisons test for the empty string, so this branch runs whenever a
                    // default encyclopedia folder was created.
                    if (defaultencyguid != "" || defaultencyguid != string.Empty)
                    {
                        // Registry values are concatenated into the markup unescaped, so a name or
                        // server containing & or < makes LoadXml below throw, and the exception
                        // leaves the constructor.
                        baseDoc = "<SADesignerConfig SADesignerVersion =\"\">" +
                                    @"<SAServer><Address></Address><Port></Port></SAServer>" +
                                    @"<MRUConnections><Connection><ConnectionName>New Connection1</ConnectionName><ServerName>" + defaultserver +
                                        "</ServerName><ServerType>" + seerverType + @"</ServerType><Security>Windows</Security><Valid>1</Valid></Connection></MRUConnections>" +
                                    @"<Encyclopedias>" +
                                    @"<Encyclopedia lastUsed=""""><Name>Unassigned Encyclopedia</Name><Type>Enterprise</Type><Server>Offline folders</Server><Guid>" + unassignedguid + "</Guid></Encyclopedia>" +
                                    @"<Encyclopedia lastUsed=""""><Name>" + defaultencyname + "</Name><Type>Enterprise</Type><Server>" + defaultserver + "</Server><Guid>" + defaultencyguid + "</Guid></Encyclopedia>" +
                                    @"</Encyclopedias>" +
                                    "</SADesignerConfig>";
                    }
                    else
                    {
                        defaultserver.Trim();
                        // In both branches that include it, the MRU connection is named "New
                        // Connection1", uses Windows security and is marked valid.
                        if (defaultserver != "" || defaultserver != string.Empty)
                        {
                            baseDoc = "<SADesignerConfig SADesignerVersion =\"\">" +
                                     @"<SAServer><Address></Address><Port></Port></SAServer>" +
                                     @"<MRUConnections><Connection><ConnectionName>New Connection1</ConnectionName><ServerName>" + defaultserver +
                                        "</ServerName><ServerType>" + seerverType + @"</ServerType><Security>Windows</Security><Valid>1</Valid></Connection></MRUConnections>" +
                                     @"<Encyclopedias>" +
                                     @"<Encyclopedia lastUsed=""""><Name>Unassigned Encyclopedia</Name><Type>Enterprise</Type><Server>Offline folders</Server><Guid>" + unassignedguid + "</Guid></Encyclopedia>" +
                                     @"</Encyclopedias>" +
                                     "</SADesignerConfig>";
                        }
                        else
                        {
                            baseDoc = "<SADesignerConfig SADesignerVersion =\"\">" +
                                     @"<SAServer><Address></Address><Port></Port></SAServer>" +
                                     @"<MRUConnections></MRUConnections>" +
                                     @"<Encyclopedias>" +
                                     @"<Encyclopedia lastUsed=""""><Name>Unassigned Encyclopedia</Name><Type>Enterprise</Type><Server>Offline folders</Server><Guid>" + unassignedguid + "</Guid></Encyclopedia>" +

                                     @"</Encyclopedias>" +
                                     "</SADesignerConfig>";
                        }
                    }
                                     

                    XmlDocument doc = new XmlDocument();

                    doc.LoadXml(baseDoc);

                    File.WriteAllText(tempfile, doc.InnerXml);
                }

                return true;
            }
            catch (Exception)
            {
                
                throw;
            }
        }

        /// <summary>
        /// Returns the fixed list of diagram types supported offline, built from an inline XML
        /// document. It holds a single "Business Process" entry with minor type 142 and class 1,
        /// and each entry's Type text is copied into both Name and Type.
        /// </summary>
        public ArrayList GetOfflineSupportedDiagramType()
        {
            ArrayList supportedDiagramList = new ArrayList();
            string SupportedDoc = "<Supported>" +
                                        @"<Diagram><Type>Business Process</Type><MinorType>142</MinorType><Class>1</Class></Diagram>" +
                                    @"</Supported>";

            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml(SupportedDoc);

            XmlNodeList diagramNodes = Doc.SelectNodes(@"//Supported/Diagram");
            foreach (XmlNode diagramNode in diagramNodes)
            {
                SAObjectInfo diag = new SAObjectInfo();

                XmlNode typeNode = diagramNode.SelectSingleNode("Type");
                XmlNode minorTypeNode = diagramNode.SelectSingleNode("MinorType");
                XmlNode classNode = diagramNode.SelectSingleNode("Class");
                
                

                // A missing child element leaves the matching SAObjectInfo property at the value a
                // new instance has.
                if (typeNode != null)
                {
                    diag.Name = typeNode.InnerText;
                    diag.Type =  typeNode.InnerText;

                }

                if (minorTypeNode != null)
                {

                    diag.Minortype = int.Parse(minorTypeNode.InnerText);

                }
                if (classNode != null)
                {
                    diag.Class = int.Parse(classNode.InnerText);
                }


                supportedDiagramList.Add(diag);
                
               
            }

           
            return supportedDiagramList;
        }

        /// <summary>
        /// True when the first SADiagram with the given name has IsCheckedOutFromSA equal to 0, the
        /// state the listing methods tag as "OfflineNew". Otherwise false, including for a missing
        /// file, entry or flag. Only the name is matched.
        /// </summary>
        public bool IsOfflineCreatedDiagram(string anEncyclopedia, string aServer, string aDigName, long aMinorType)
        {
           
            XmlDocument doc = new XmlDocument();
            string encyclopediaFolder = GetEncyFolderPath(anEncyclopedia,aServer);
            string filePath = encyclopediaFolder + @"\" + anEncyclopedia + "_Offline.xml";
            if (!File.Exists(filePath))
            {
                return false;
            }
            doc.Load(filePath);

            XmlNode dig = doc.SelectSingleNode(@"//SADiagram [@Name=""" + aDigName + @"""]");
            if(dig == null)
            {
                return false;
            }

            if (dig.Attributes["IsCheckedOutFromSA"] != null)
            {
                string checkedoutstr = dig.Attributes["IsCheckedOutFromSA"].Value;
                // Convert.ToInt32 throws FormatException on an empty or non-numeric flag.
                int checkedout = Convert.ToInt32(checkedoutstr);
                if (checkedout == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the DDID of the first SADiagram with the given name when its flag is 0. Returns
        /// -1 when the index or entry is missing, the flag is absent or non-zero, or the DDID
        /// attribute is absent.
        /// </summary>
        public long GetOfflineDiagramDDID(string anEncyclopedia,string aServer, string aDigName, long aMinorType)
        {
            XmlDocument doc = new XmlDocument();
            string encyclopediaFolder = GetEncyFolderPath(anEncyclopedia,aServer);

            encyclopediaFolder = encyclopediaFolder + @"\" + anEncyclopedia + "_Offline.xml";
            if (!File.Exists(encyclopediaFolder))
            {
                return -1;
            }

            doc.Load(encyclopediaFolder);

            XmlNode dig = doc.SelectSingleNode(@"//SADiagram [@Name=""" + aDigName + @"""]");
            if (dig == null)
            {
                return -1;
            }

            if (dig.Attributes["IsCheckedOutFromSA"] != null)
            {
                string checkedoutstr = dig.Attributes["IsCheckedOutFromSA"].Value;
                int checkedout = Convert.ToInt32(checkedoutstr);
                if (checkedout == 0)
                {
                    if (dig.Attributes["DDID"] != null)
                    {
                        return Convert.ToInt32(dig.Attributes["DDID"].Value);
                    }
                }
                else
                {
                    return -1;
                }
            }

            return -1;
        }

        /// <summary>
        /// Adds the offline index's diagrams to the caller's list. An offline entry flagged as
        /// checked out that matches a list item on Name, DDID, Class and Minortype marks that item
        /// "CheckedOut" instead of being added; all other offline entries are appended with their
        /// own tag. Nothing happens if the index file is missing.
        /// </summary>
        public void MergeDiagramFromOnlineOffline(ref ArrayList DiagramList, string aEncyName, string aServer)
        {
            XmlDocument doc = new XmlDocument();
            string filepath = GetEncyFolderPath(aEncyName,aServer) + @"\" + aEncyName + "_Offline.xml";
            if (File.Exists(filepath))
            {
                doc.Load(filepath);
                ArrayList diagramsInOfflineXML = new ArrayList();
                // Only SADiagram entries take part; definitions in the index are ignored.
                XmlNodeList diags = doc.SelectNodes(@"//SADiagram");
                foreach (XmlNode dig in diags)
                {
                    bool IsDuplicate = false;
                    SAObjectInfo diag = new SAObjectInfo();

                    diag.Name = dig.Attributes["Name"].InnerText;
                    diag.DDID = int.Parse(dig.Attributes["DDID"].InnerText);
                    diag.Class = int.Parse(dig.Attributes["Class"].InnerText);
                    diag.Minortype = int.Parse(dig.Attributes["Type"].InnerText);

                   

                    if ((int.Parse(dig.Attributes["IsCheckedOutFromSA"].InnerText)) == 1)
                    {
                        diag.Tag = "CheckedOut";
                    }
                    else
                    {
                        diag.Tag = "OfflineNew";
                    }
                    //checked in with same ddid/class/type = merge nodes and replace original diag in diaglist
                   
                    foreach (SAObjectInfo item in DiagramList)
                    {
                        // Every list item is compared, so several equal items can all be marked;
                        // items must be SAObjectInfo or the foreach cast throws. OfflineNew
                        // entries never merge, so an offline-created diagram equal to a listed one
                        // is still added, giving two items.
                        if ((item.Name == diag.Name) &&
                            (item.DDID == diag.DDID) &&
                            (item.Class == diag.Class) &&
                            (item.Minortype == diag.Minortype) &&
                            diag.Tag.ToString() != "OfflineNew"
                            )
                        {
                            item.Tag = "CheckedOut";
                            IsDuplicate = true;
                           
                          }
                    }
                    // The list is only appended to after the inner loop has finished, so the
                    // enumeration above is never disturbed.
                    if (!IsDuplicate)
                    {
                        DiagramList.Add(diag);
                    }


                    
                }
                
            }
           
        }

        /// <summary>
        /// Reads the MRU connection list into SAObjectInfo items. Name holds the server name, DDID
        /// the server type code (1 for "SQL Server", 2 for "Oracle", -1 for other text), and Tag
        /// "valid" or "invalid". Returns null when the configuration file or its MRUConnections
        /// element is missing.
        /// </summary>
        public ArrayList GetMRUConnectionsArrayList()
        {
            try
            {
                string tempfile = myBaseFolder;
 
                tempfile += @"\ProcessIntegratorConfiguration.xml";

                ArrayList list = new ArrayList();

                if (File.Exists(tempfile))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(tempfile);
                    XmlNode ParentNode = doc.SelectSingleNode("//MRUConnections");

                    if (ParentNode != null)
                    {
                        XmlNodeList Nodes = ParentNode.SelectNodes("Connection");
                        foreach (XmlNode node in Nodes)
                        {

                            SAObjectInfo objInfo = new SAObjectInfo();

                            XmlNode ConnectionNode = node.SelectSingleNode("ServerName");
                            XmlNode ValidNode = node.SelectSingleNode("Valid");
                            XmlNode ServertypeNode = node.SelectSingleNode("ServerType");
                            if (ConnectionNode != null)
                            {
                                objInfo.Name = ConnectionNode.InnerText;
                            }
                            // With no ServerType element, DDID keeps the value a new SAObjectInfo
                            // has.
                            if(ServertypeNode != null)
                            {
                                if(ServertypeNode.InnerText == "SQL Server")
                                {
                                    objInfo.DDID = 1;
                                }
                                else if (ServertypeNode.InnerText == "Oracle")
                                {
                                    objInfo.DDID = 2;
                                }
                                else
                                {
                                    objInfo.DDID = -1;
                                }
                            }

                            // Only the exact text "1" counts as valid; "0", any other text or a
                            // missing Valid element gives "invalid".
                            if (ValidNode != null)
                            {
                                string valid = ValidNode.InnerText;
                                if (valid == "1")
                                {
                                    objInfo.Tag = "valid";
                                }
                                else
                                {
                                    objInfo.Tag = "invalid";
                                }
                            }
                            else
                            {
                                objInfo.Tag = "invalid";
                            }

                            list.Add(objInfo);

                        }
                        return list;
                    }

                    return null;
                }
 
            }
            catch (System.Exception)
            {
                throw;
            }

            return null;
        }

        /// <summary>
        /// Appends one Connection element to MRUConnections and saves. No duplicate check is made
        /// here; CheckMRUConnection reports whether a server is already listed. Returns false
        /// without writing when the configuration file is missing.
        /// </summary>
        public bool AddMRUConnection(string aConnectionName, string aServerName, string aSrverType,
            short aSecurityType, bool valid)
        {
            try
            {
                string tempfile = myBaseFolder;
               
                tempfile += @"\ProcessIntegratorConfiguration.xml";

                if (File.Exists(tempfile))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(tempfile);
                    XmlNode ParentNode = doc.SelectSingleNode("//MRUConnections");

                    
                    XmlDocument templateDoc = new XmlDocument();

                    templateDoc.LoadXml("<Connection><ConnectionName></ConnectionName><ServerName></ServerName><ServerType></ServerType><Security></Security><Valid></Valid></Connection>");
                    
                    XmlNode node = templateDoc.SelectSingleNode("//ConnectionName");
                    if (node != null)
                    {
                        node.InnerText = aConnectionName;
                    }

                    node = templateDoc.SelectSingleNode("//ServerName");
                    if (node != null)
                    {
                        node.InnerText = aServerName;
                    }

                    node = templateDoc.SelectSingleNode("//ServerType");
                    if (node != null)
                    {
                        node.InnerText = aSrverType;
                    }

                    node = templateDoc.SelectSingleNode("//Security");
                    if (node != null)
                    {
                        // Security type 1 is stored as "SQLServer"; every other value is stored as
                        // "Windows".
                        node.InnerText = aSecurityType == 1 ? "SQLServer" : "Windows" ;
                    }

                    node = templateDoc.SelectSingleNode("//Valid");
                    if (node != null)
                    {
                        int val;
                        if (valid)
                        {
                            val = 1;
                        }
                        else
                        {
                            val = 0;
                        }
                        node.InnerText = val.ToString() ;
                    }
                      

                    XmlNode newNode = doc.ImportNode(templateDoc.DocumentElement, true);
                    // If the file has no MRUConnections element, ParentNode is null and this
                    // throws.
                    ParentNode.AppendChild(newNode);
                   
                    File.WriteAllText(tempfile, doc.OuterXml);

                    return true;
                }

                return false;

            }
            catch (System.Exception)
            {
                
                throw;
            }

           
        }

        /// <summary>
        /// True when any Connection element in the configuration has a ServerName equal to
        /// aServerName. CompareTo is culture-sensitive and case-sensitive, unlike the upper-cased
        /// comparison in DeleteMRUConnection.
        /// </summary>
        public bool CheckMRUConnection(string aServerName)
        {
            string tempfile = myBaseFolder;

            tempfile += @"\ProcessIntegratorConfiguration.xml";
           
            if (File.Exists(tempfile))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(tempfile);

                XmlNodeList Current = doc.SelectNodes("//Connection");

                foreach (XmlNode node in Current)
                {
                    XmlNode temp = node.SelectSingleNode("ServerName");

                    if (temp != null && temp.InnerText != null && temp.InnerText.CompareTo(aServerName) == 0)
                    {
                        return true;
                    }
                }
                return false;
            }

 
            return false;
 
        }

        /// <summary>
        /// Removes the first Connection whose ServerName matches the argument, ignoring case by
        /// comparing upper-cased text; ConnectionName is not consulted. Returns false only when the
        /// file is missing.
        /// </summary>
        public bool DeleteMRUConnection(string aConnectioName)
        {
            
            string tempfile = myBaseFolder;
 
            tempfile += @"\ProcessIntegratorConfiguration.xml";
           
            if (File.Exists(tempfile))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(tempfile);
                XmlNode ParentNode = doc.SelectSingleNode("//MRUConnections");
                XmlNodeList Current = doc.SelectNodes("//Connection");

                foreach (XmlNode node in Current)
                {
                    XmlNode temp = node.SelectSingleNode("ServerName");

                    // For example, "server1" matches a stored "SERVER1", since both sides are
                    // upper-cased before comparing.
                    if (temp != null && temp.InnerText != null && temp.InnerText.ToUpper() == aConnectioName.ToUpper())
                    {
                        ParentNode.RemoveChild(node);
                        break;
                    }
                    
                }

                // The file is rewritten and true returned even when nothing matched.
                File.WriteAllText(tempfile, doc.OuterXml);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Registers an encyclopedia in the configuration. If a Name and Server pair matches,
        /// ignoring case, only its lastUsed attribute is set to the current local time; otherwise a
        /// new entry with the given name, type, server and GUID is appended. Returns false if the
        /// configuration file is missing.
        /// </summary>
        public bool AddEncyclopediaInfoToConf(string aEncyName, string aSrverName, string aEncyType, string aGuid)
        {
            try
            {
                string tempfile = myBaseFolder;
                bool notAlreadyThere = true;
                tempfile += @"\ProcessIntegratorConfiguration.xml";



                if (File.Exists(tempfile))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(tempfile);
                    XmlNode ParentNode = doc.SelectSingleNode("//Encyclopedias");
                    if (ParentNode != null)
                    {
                        XmlNodeList list = doc.SelectNodes("//Encyclopedia");
                        XmlNode Encytemp;
                        XmlNode Serverttemp;

                        foreach (XmlNode node in list)
                        {
                            Encytemp = node.SelectSingleNode("Name");
                            Serverttemp = node.SelectSingleNode("Server");
                            // This match ignores case while GetGuidForEncy compares exactly. A
                            // differently cased name therefore only refreshes lastUsed on the
                            // existing entry, and later exact lookups with the new casing find no
                            // GUID.
                            if (Encytemp.InnerText.ToUpper() == aEncyName.ToUpper() && Serverttemp.InnerText.ToUpper() == aSrverName.ToUpper())
                            {
                                // Entries appended by this method have no lastUsed attribute, so
                                // it is created the first time the same pair is registered again.
                                XmlAttribute attrib = (XmlAttribute)node.Attributes.GetNamedItem("lastUsed");
                                if (attrib == null)
                                {
                                    attrib = doc.CreateAttribute("lastUsed");
                                    node.Attributes.Append(attrib);
                                }
                                // DateTime.ToString() uses the current culture's format, so the
                                // stored text differs between machines with different settings.
                                attrib.Value = DateTime.Now.ToString();
                                notAlreadyThere = false;
                                break;
                            }
                        }
                    }

                    // A new entry is appended only when no existing one matched; an existing
                    // entry's Guid and Type are never changed here.
                    if (notAlreadyThere)
                    {
                        XmlDocument templateDoc = new XmlDocument();

                        templateDoc.LoadXml("<Encyclopedia><Name></Name><Type></Type><Server></Server><Guid></Guid></Encyclopedia>");

                        XmlNode node = templateDoc.SelectSingleNode("//Name");
                        if (node != null)
                        {
                            node.InnerText = aEncyName;
                        }

                        node = templateDoc.SelectSingleNode("//Type");
                        if (node != null)
                        {
                            node.InnerText = aEncyType;
                        }

                        node = templateDoc.SelectSingleNode("//Server");
                        if (node != null)
                        {
                            node.InnerText = aSrverName;
                        }

                        node = templateDoc.SelectSingleNode("//Guid");
                        if (node != null)
                        {
                            node.InnerText = aGuid;
                        }

                        XmlNode newNode = doc.ImportNode(templateDoc.DocumentElement, true);
                        ParentNode.AppendChild(newNode);

                    }

                    // The file is rewritten in both cases, so a repeat registration still saves
                    // the new timestamp.
                    File.WriteAllText(tempfile, doc.OuterXml);

                    return true;
                }

                return false;

         
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }
}
