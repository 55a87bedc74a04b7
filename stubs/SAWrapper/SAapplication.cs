// Stand-in for SAWrapper.SAapplication, the COM wrapper of the modelling tool that owns the encyclopedia (Windows only).
// One instance per client session. The encyclopedias are kept in memory and shared by every session of the process:
// the servers and their encyclopedias come from the appSettings of SAWrapper.dll.config (key: server, value: its
// encyclopedias separated by ';'); diagrams (class 1) and definitions (class 3) with their XML, the diagrams'
// attached files, locks (per session) and check-outs (per audit id) are made by the calls.
// The licence checkout always refuses; after ExitApp the session does no more work.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml;
using SAException;

namespace SAWrapper
{
    public enum InvocationCall
    {
        SASERVICE_INVOCATION
    }

    public class SAapplication
    {
        class Item
        {
            public long Id, Type;
            public int Class;
            public string Name, Xml;
            public SAapplication LockedBy;
            public string CheckedOutBy;
            public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        }

        class Encyclopedia
        {
            public string Server, Name;
            public long NextId = 1;
            public Dictionary<long, Item> Items = new Dictionary<long, Item>();
        }

        static readonly object gate = new object();
        static List<Encyclopedia> encyclopedias;

        Encyclopedia ency;
        string auditId = "";
        bool running;

        public SAapplication(InvocationCall invokedBy)
        {
            lock (gate)
            {
                if (encyclopedias == null)
                {
                    encyclopedias = new List<Encyclopedia>();
                    var settings = ConfigurationManager.OpenExeConfiguration(typeof(SAapplication).Assembly.Location).AppSettings.Settings;
                    foreach (string server in settings.AllKeys)
                        foreach (string name in settings[server].Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                            encyclopedias.Add(new Encyclopedia { Server = server, Name = name.Trim() });
                }
            }
            running = true;
        }

        // No licence can be had here.
        public long lCheckOutVISIOLicense() { return 0; }

        // Nothing was checked out, so nothing is returned.
        public long lCheckInVISIOLicense() { return 0; }

        public void ExitApp()
        {
            lock (gate)
            {
                running = false;
                ency = null;
                foreach (var item in encyclopedias.SelectMany(e => e.Items.Values).Where(i => i.LockedBy == this))
                    item.LockedBy = null;
            }
        }

        public bool CheckSARunning()
        {
            lock (gate) return running;
        }

        public string GetSQLServerList()
        {
            return Do(() => "<Servers>" + string.Concat(encyclopedias.Select(e => e.Server).Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(s => "<Servername>" + SecurityElement.Escape(s) + "</Servername>")) + "</Servers>");
        }

        public bool VerifyServerConnection(long dbType, string server)
        {
            return Do(() => OnServer(server).Any());
        }

        public string GetEMEncys(long encyType, string server, string authUser, string version)
        {
            return Do(() => "<Encys>" + string.Concat(Catalog(server).Select(e => "<Ency>" + SecurityElement.Escape(e.Name) + "</Ency>")) + "</Encys>");
        }

        // The audit id is the user part of DOMAIN\user.
        public string GetEMAuditId(long encyType, string server, string authUser)
        {
            return Do(() => { Catalog(server); return authUser.Substring(authUser.LastIndexOf('\\') + 1); });
        }

        public long OpenEncyclopediaByArgs(long encyType, string server, string encyName, string user, string password,
                                           bool windowsSecurity, string authUser, string auditId)
        {
            return Do(() =>
            {
                ency = Catalog(server).FirstOrDefault(e => Same(e.Name, encyName));
                if (ency == null)
                    throw Fail("Encyclopedia " + encyName + " not found on " + server, 0, WRAPPER_ERROR_CODES.ERROR_OPENING_ENCY);
                this.auditId = auditId;
                return (long)encyclopedias.IndexOf(ency) + 1;
            });
        }

        public long CreateDiagram(string name, long minorType)
        {
            return Do(() => Create(1, name, minorType, "SADiagram", CMBIMFERRORCODES.IMFERR_DUPDIA).Id);
        }

        public long CreateDefinition(long minorType, string name)
        {
            return Do(() => Create(3, name, minorType, "SADefinition", CMBIMFERRORCODES.IMFERR_DUPDEF).Id);
        }

        public bool CheckDiagramAlreadyExists(string name, int minorType)
        {
            return Do(() => Find(1, name, minorType) != null);
        }

        public bool CheckDefinitionAlreadyExists(string name, int minorType)
        {
            return Do(() => Find(3, name, minorType) != null);
        }

        public string GetAllDiagramXML()
        {
            return Do(() => List("SADiagrams", 1, "*", null));
        }

        public string GetFilteredDiagramXML(string pattern, int minorType)
        {
            return Do(() => List("SADiagrams", 1, pattern, minorType));
        }

        public string GetFilteredDefinitionsXML(string pattern, int minorType)
        {
            return Do(() => List("SADefinitions", 3, pattern, minorType));
        }

        // A check-out belongs to the audit id; another user's check-out refuses it.
        public bool CheckOut(long ddId, string s1, string nameStamp)
        {
            return Do(() =>
            {
                var d = Get(ddId, 1);
                if (d.CheckedOutBy != null && d.CheckedOutBy != auditId)
                    return false;
                d.CheckedOutBy = auditId;
                return true;
            });
        }

        public bool CheckIn(long ddId)
        {
            return Do(() =>
            {
                var d = Get(ddId, 1);
                if (d.CheckedOutBy != auditId)
                    return false;
                d.CheckedOutBy = null;
                return true;
            });
        }

        public void GetDiagramLockForItem(long ddId)
        {
            Do(() => Lock(Get(ddId, 1), true));
        }

        public void ReleaseDiagramObject(long ddId)
        {
            Do(() => Release(Get(ddId, 1)));
        }

        public string GetDiagramXML(long ddId)
        {
            return Do(() => Get(ddId, 1).Xml);
        }

        // Keeps the client's <SADiagram> element as the diagram's XML and gives it back.
        public string SaveDiagram(long ddId, string xml)
        {
            return Do(() =>
            {
                var d = Writable(Get(ddId, 1));
                Root(xml);
                d.Xml = xml;
                return xml;
            });
        }

        public long GetDefinitionIDByKeyedName(string name, int minorType)
        {
            return Do(() =>
            {
                var d = Find(3, name, minorType);
                if (d == null)
                    throw Fail("Definition " + name + " not found", 0, WRAPPER_ERROR_CODES.ERROR_OPENING_OBJECTS);
                return d.Id;
            });
        }

        public string GetDataLockForItem(long ddId)
        {
            return Do(() => Edit(Lock(Get(ddId, 3), true)));
        }

        public string GetXMLForItem(long ddId)
        {
            return Do(() => Edit(Get(ddId, 3)));
        }

        public void ReleaseObject(long ddId)
        {
            Do(() => Release(Get(ddId, 3)));
        }

        // Keeps the client's <SADefinition> element (its SAProperty children are the properties) and unlocks it.
        public void UpdateUnlockForItem(long ddId, string xml)
        {
            Do(() =>
            {
                var d = Lock(Get(ddId, 3), false);
                Root(xml);
                d.Xml = xml;
                Release(d);
            });
        }

        public string GetDGXFileName(long ddId)
        {
            return Do(() => "D" + Get(ddId, 1).Id + ".DGX");
        }

        // File names are the diagram's DGX name with another extension; each diagram keeps one file per extension.
        public bool GetFile(string path, string fileName)
        {
            return Do(() =>
            {
                byte[] bytes;
                if (!FileOwner(fileName).Files.TryGetValue(Path.GetExtension(fileName), out bytes))
                    return false;
                File.WriteAllBytes(path, bytes);
                return true;
            });
        }

        public bool SaveFile(string path, string fileName)
        {
            return Do(() =>
            {
                Writable(FileOwner(fileName)).Files[Path.GetExtension(fileName)] = File.ReadAllBytes(path);
                return true;
            });
        }

        public bool GetSVGForDiagram(long ddId, string path)
        {
            return Do(() =>
            {
                var d = Get(ddId, 1);
                File.WriteAllText(path, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"400\" height=\"40\"><title>"
                    + SecurityElement.Escape(d.Name) + "</title><text x=\"10\" y=\"25\">" + SecurityElement.Escape(d.Name) + "</text></svg>");
                return true;
            });
        }

        // Runs a report of the form SELECT ... WHERE "Class Number" = n [WHERE "Type Number" = m] after putting the
        // defines (#placeholder#|value|...) in; one SAItem a row.
        public string RunReport(string report, string defines, string third)
        {
            return Do(() =>
            {
                var pairs = defines.Split('|');
                for (int i = 0; i + 1 < pairs.Length; i += 2)
                    report = report.Replace(pairs[i], pairs[i + 1]);
                var classNumber = Regex.Match(report, "\"Class Number\"\\s*=\\s*(\\d+)");
                var typeNumber = Regex.Match(report, "\"Type Number\"\\s*=\\s*(\\d+)");
                if (!classNumber.Success)
                    throw Fail("Report not generated", (long)CMBIMFERRORCODES.IMFERR_NOREPORTGENERATED, 0);
                var rows = Open().Items.Values.Where(i => i.Class == int.Parse(classNumber.Groups[1].Value)
                        && (!typeNumber.Success || i.Type == long.Parse(typeNumber.Groups[1].Value)))
                    .Select(i => Element("SAItem", "DDID", i.Id, "Name", i.Name, "Type", i.Type, "TypeName", TypeName(i), "Class", i.Class))
                    .ToList();
                if (rows.Count == 0)
                    throw Fail("Report empty", (long)CMBIMFERRORCODES.IMFERR_REPORTEMPTY, 0);
                return "<SAReport>" + string.Concat(rows) + "</SAReport>";
            });
        }

        T Do<T>(Func<T> job)
        {
            lock (gate)
            {
                if (!running)
                    throw Fail("The modelling tool is not running", 0, WRAPPER_ERROR_CODES.ERROR_SA2001_INITIALIZATION);
                return job();
            }
        }

        void Do(Action job)
        {
            Do(() => { job(); return true; });
        }

        static SAWrapperException Fail(string message, long imfErrorCode, WRAPPER_ERROR_CODES wrapperErrorCode)
        {
            return new SAWrapperException(message, imfErrorCode, (long)wrapperErrorCode);
        }

        static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        IEnumerable<Encyclopedia> OnServer(string server)
        {
            return encyclopedias.Where(e => Same(e.Server, server));
        }

        List<Encyclopedia> Catalog(string server)
        {
            var list = OnServer(server).ToList();
            if (list.Count == 0)
                throw Fail("Server " + server + " not found", 0, WRAPPER_ERROR_CODES.ERROR_OPENING_CATALOG);
            return list;
        }

        Encyclopedia Open()
        {
            if (ency == null)
                throw Fail("No encyclopedia is open", 0, WRAPPER_ERROR_CODES.ERROR_OPENING_ENCY);
            return ency;
        }

        Item Find(int itemClass, string name, long minorType)
        {
            return Open().Items.Values.FirstOrDefault(i => i.Class == itemClass && i.Type == minorType && Same(i.Name, name));
        }

        Item Get(long ddId, int itemClass)
        {
            Item item;
            if (!Open().Items.TryGetValue(ddId, out item) || item.Class != itemClass)
                throw Fail("Object " + ddId + " not found", 0, itemClass == 1
                    ? WRAPPER_ERROR_CODES.ERROR_RETRIEVING_DIAGRAM_OBJECT : WRAPPER_ERROR_CODES.ERROR_OPENING_OBJECTS);
            return item;
        }

        Item Create(int itemClass, string name, long minorType, string tag, CMBIMFERRORCODES duplicate)
        {
            if (Find(itemClass, name, minorType) != null)
                throw Fail(name + " already exists", (long)duplicate, 0);
            var e = Open();
            var item = new Item { Id = e.NextId++, Class = itemClass, Name = name, Type = minorType };
            item.Xml = Element(tag, "SAObjId", "_" + item.Id, "SAObjName", name, "SAObjMajorTypeNum", itemClass,
                               "SAObjMinorTypeNum", minorType, "SAObjAuditId", auditId);
            e.Items.Add(item.Id, item);
            return item;
        }

        // Another session's lock refuses it; take makes the lock this session's.
        Item Lock(Item item, bool take)
        {
            if (item.LockedBy != null && item.LockedBy != this)
                throw Fail(item.Name + " is locked", (long)CMBIMFERRORCODES.IMFERR_OBJECTLOCKED, item.Class == 3
                    ? WRAPPER_ERROR_CODES.ERROR_DEFINITIONS_IN_LOCK_COLLECTION : 0);
            if (take)
                item.LockedBy = this;
            return item;
        }

        // A diagram checked out by another user cannot be changed.
        Item Writable(Item item)
        {
            Lock(item, false);
            if (item.CheckedOutBy != null && item.CheckedOutBy != auditId)
                throw Fail(item.Name + " is checked out", 0, WRAPPER_ERROR_CODES.ERROR_DIAGRAMS_CHECKED_OUT_OR_FROZEN);
            return item;
        }

        void Release(Item item)
        {
            if (item.LockedBy == this)
                item.LockedBy = null;
        }

        Item FileOwner(string fileName)
        {
            return Get(long.Parse(Path.GetFileNameWithoutExtension(fileName).Substring(1)), 1);
        }

        static XmlElement Root(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        // The definition as the tool edits it: <SAEdit Type ddId> with the stored SAProperty elements.
        static string Edit(Item d)
        {
            return "<SAEdit Type=\"" + d.Type + "\" ddId=\"" + d.Id + "\">"
                + string.Concat(Root(d.Xml).SelectNodes("SAProperty").Cast<XmlNode>().Select(p => p.OuterXml)) + "</SAEdit>";
        }

        static string TypeName(Item i)
        {
            string name = Root(i.Xml).GetAttribute("SAObjMinorTypeName");
            return name != "" ? name : i.Type.ToString();
        }

        string List(string root, int itemClass, string pattern, int? minorType)
        {
            var match = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
            return "<" + root + ">" + string.Concat(Open().Items.Values
                .Where(i => i.Class == itemClass && (minorType == null || i.Type == minorType) && match.IsMatch(i.Name))
                .Select(i => i.Xml)) + "</" + root + ">";
        }

        static string Element(string tag, params object[] attributes)
        {
            string text = "<" + tag;
            for (int i = 0; i + 1 < attributes.Length; i += 2)
                text += " " + attributes[i] + "=\"" + SecurityElement.Escape(attributes[i + 1].ToString()) + "\"";
            return text + " />";
        }
    }
}
