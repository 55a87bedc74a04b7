/*
 * Exercises the SAService remoting service and the SAVisioNetworkWrapper it exposes, both as a
 * separate process and in-process. ServiceProcess copies the service and wrapper into a temp
 * folder and moves the config to a free loopback port. It starts mono-service in the foreground
 * and waits until the port accepts TCP. Tests use its Connect proxy, its output, and its Stop and
 * lock file. Most tests skip the process: Session puts a started SAapplication into the wrapper's
 * private client credentials, then calls the wrapper directly. Ok and Failed compare iError and
 * messages against the service's own resource strings.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using System.Threading;
using System.Xml;
using SAService;
using SAWrapper;
using Xunit;

namespace Tests
{
    // The service as mono-service runs it: a copy of SAService.exe with its config on a port of its own, bound to loopback so
    // that the object references it hands out name this machine's loopback address, not an interface's.
    sealed class ServiceProcess : IDisposable
    {
        /// <summary>
        /// The chosen port serves both TCP remoting and the UDP discovery answer.
        /// </summary>
        public readonly int Port;
        /// <summary>
        /// The lock path passed to mono-service. Its presence tells that the service is running.
        /// </summary>
        public readonly string LockFile;
        /// <summary>
        /// A fresh folder per instance, so parallel tests neither share files nor ports.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "saservice-" + Guid.NewGuid().ToString("N"));
        readonly Process process;
        /// <summary>
        /// Shared with the output callback, which runs on another thread, so every access locks it.
        /// </summary>
        readonly StringBuilder output = new StringBuilder();

        public ServiceProcess()
        {
            Directory.CreateDirectory(dir);
            // Copies the executables and configs from the test's base directory. File.Copy throws
            // if one is absent.
            foreach (var file in new[] { "SAService.exe", "SAService.exe.config", "SAWrapper.dll", "SAWrapper.dll.config" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(dir, file));
            // Binds port 0 so the OS picks a free loopback port, reads it, then releases it for
            // the service to take.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var config = Path.Combine(dir, "SAService.exe.config");
            // Rewrites the port attribute and adds bindTo. The config must hold port="8085"
            // literally, or it is left unchanged.
            File.WriteAllText(config, File.ReadAllText(config).Replace("port=\"8085\"", "port=\"" + Port + "\" bindTo=\"127.0.0.1\""));
            LockFile = Path.Combine(dir, "lock");
            // --no-daemon keeps the service in this process, so its id and exit can be watched. -l
            // names the lock file and -d the working folder.
            var psi = new ProcessStartInfo("mono-service", "--no-daemon -l:" + LockFile + " -d:" + dir + " " + Path.Combine(dir, "SAService.exe"))
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            process = Process.Start(psi);
            // Gives the service an empty, closed standard input.
            process.StandardInput.Close();
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            // Polls the port every 100 ms until a connect succeeds. The filter lets the
            // SocketException through after 300 tries, about 30 seconds, so a service that never
            // listens fails the constructor.
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) break; }
                catch (SocketException) when (i < 300) { Thread.Sleep(100); }
            }
        }

        public bool WaitForOutput(string text)
        {
            // Checks up to 100 times, 100 ms apart, so about 10 seconds. The sleep runs only after
            // a failed check.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                lock (output) if (output.ToString().Contains(text)) return true;
            return false;
        }

        public SAVisioNetworkWrapper Connect()
        {
            // Channels are registered per AppDomain. The client channel is added only if no
            // channel named tcp exists yet, since registering the same name twice throws.
            if (ChannelServices.GetChannel("tcp") == null)
                ChannelServices.RegisterChannel(new TcpClientChannel(), false);
            // Activation with a UrlAttribute creates the wrapper on the service at the SAServer
            // URI and returns a proxy, so each call then crosses TCP.
            return (SAVisioNetworkWrapper)Activator.CreateInstance(typeof(SAVisioNetworkWrapper), null,
                new object[] { new UrlAttribute("tcp://127.0.0.1:" + Port + "/SAServer") });
        }

        public bool Stop()
        {
            // Sends SIGTERM as mono-service expects for a clean stop. True means the process
            // exited within 30 seconds.
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            return process.WaitForExit(30000);
        }

        public void Dispose()
        {
            // Kills a service still running, as when a test failed before Stop, then removes the
            // folder with its copies and lock.
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
            Directory.Delete(dir, true);
        }
    }

    public class SAServiceTests
    {
        /// <summary>
        /// Reads from the same SAService.Resource table the service uses, so expected messages
        /// follow its text.
        /// </summary>
        static string Text(string key) =>
            new ResourceManager("SAService.Resource", typeof(SAVisioNetworkWrapper).Assembly).GetString(key);

        static string[] Select(string xml, string xpath)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            // Attribute nodes give Value. Elements have a null Value, so their InnerText is taken,
            // e.g. "Encyclopedia1" from an Ency element.
            return doc.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.Value ?? n.InnerText).ToArray();
        }

        /// <summary>
        /// Eight hex characters of a new guid keep names unique across runs against the same
        /// encyclopedia.
        /// </summary>
        static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        static SAServiceResult Ok(SAServiceResult r)
        {
            // On failure, xUnit shows the service's own error message.
            Assert.True(r.iError == 0, r.strerrormessage);
            return r;
        }

        /// <summary>
        /// Checks both parts of a failure: iError −1 and the exact resource text for the given key.
        /// </summary>
        static SAServiceResult Failed(SAServiceResult r, string key)
        {
            Assert.Equal(-1, r.iError);
            Assert.Equal(Text(key), r.strerrormessage);
            return r;
        }

        // A session as a successful licence checkout leaves it: the session's credentials hold a started application.
        static SAVisioNetworkWrapper Session(out SAapplication app)
        {
            var wrapper = new SAVisioNetworkWrapper();
            // Reaches the private aClientCred field and sets SAAppObject on it. This stands in for
            // the licence checkout that RegisterClient cannot complete here.
            var cred = typeof(SAVisioNetworkWrapper).GetField("aClientCred", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wrapper);
            app = new SAapplication(InvocationCall.SASERVICE_INVOCATION);
            cred.GetType().GetProperty("SAAppObject").SetValue(cred, app);
            return wrapper;
        }

        static SAVisioNetworkWrapper Open(string user = "tester")
        {
            SAapplication app;
            var session = Session(out app);
            // Passes the user both as domain login and as audit id, which GetEMAuditId returns as
            // the bare name.
            Ok(session.OpenEncyclopediaByArgs(1, "localhost", "Encyclopedia1", "", "", true, "DOMAIN\\" + user, user));
            return session;
        }

        static long NewDiagram(SAVisioNetworkWrapper session, string name) =>
            long.Parse(Ok(session.CreateDiagram(name, 142)).strOutput);

        static long NewDefinition(SAVisioNetworkWrapper session, string name, long type = 602) =>
            long.Parse(Ok(session.CreateDefinition(name, type)).strOutput);

        [Fact]
        public void StartsUnderMonoServiceAndStopsCleanly()
        {
            using (var service = new ServiceProcess())
            {
                Assert.True(File.Exists(service.LockFile));
                // An empty message means the call reached the service over TCP and failed no
                // check.
                Assert.Equal("", service.Connect().UnRegisterClient().strerrormessage);
                Assert.True(service.WaitForOutput("Marshaled SAService.SAVisioNetworkWrapper"));
                Assert.True(service.Stop());
                // A clean stop removes the lock file.
                Assert.False(File.Exists(service.LockFile));
            }
        }

        [Fact]
        public void AnswersTheDiscoveryQueryOnly()
        {
            // Binds to port 0 on loopback for the reply. A receive timeout of 1 s makes each
            // Receive give up with a SocketException.
            using (var service = new ServiceProcess())
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                udp.Client.ReceiveTimeout = 1000;
                var from = new IPEndPoint(IPAddress.Any, 0);
                var query = Encoding.ASCII.GetBytes("SA Process Integrator Client: SAService Query");
                byte[] answer = null;
                // Resends up to 20 times, since UDP may be dropped or the listener not yet up.
                for (int i = 0; answer == null && i < 20; i++)
                {
                    udp.Send(query, query.Length, "127.0.0.1", service.Port);
                    try { answer = udp.Receive(ref from); } catch (SocketException) { }
                }
                Assert.Equal("SA Process Integrator Server: SAService Responding", Encoding.ASCII.GetString(answer));
                var other = Encoding.ASCII.GetBytes("SA Process Integrator Client: SAService Ping");
                udp.Send(other, other.Length, "127.0.0.1", service.Port);
                // Any other text is ignored, so Receive times out.
                Assert.Throws<SocketException>(() => udp.Receive(ref from));
            }
        }

        [Fact]
        public void RegistrationIsRefusedForWantOfALicence()
        {
            using (var service = new ServiceProcess())
            {
                var session = service.Connect();
                // Without a licence the checkout fails, and the session gets no SA connections.
                Failed(session.RegisterClient(), "visio_unabletocheckoutlicense");
                Assert.Equal(-1, session.GetSAConnections().iError);
                // Unregistering still succeeds and reports True.
                Assert.Equal("True", Ok(session.UnRegisterClient()).strOutput);
                // Registering again after unregistering meets the same refusal.
                Failed(session.RegisterClient(), "visio_unabletocheckoutlicense");
            }
        }

        [Fact]
        public void ListsServersAndTheirEncyclopedias()
        {
            SAapplication app;
            var session = Session(out app);
            // Works in-process through Session with no registration step.
            Assert.Contains("localhost", Select(Ok(session.GetSAConnections()).strOutput, "//Servername"));
            Assert.Equal(new[] { "Encyclopedia1", "Encyclopedia2" },
                Select(Ok(session.GetEMEncyclopedias(1, "localhost", "DOMAIN\\tester")).strOutput, "//Ency"));
            // An unknown server fails with the catalog error.
            Failed(session.GetEMEncyclopedias(1, "nowhere", "DOMAIN\\tester"), "visio_Error_ErrorOpeningCatalog");
        }

        [Fact]
        public void OpensAnEncyclopediaWithTheAuditId()
        {
            SAapplication app;
            var session = Session(out app);
            var auditId = Ok(session.GetEMAuditId(1, "localhost", "DOMAIN\\tester")).strOutput;
            Assert.Equal("tester", auditId);
            Failed(session.OpenEncyclopediaByArgs(1, "localhost", "Missing", "", "", true, "DOMAIN\\tester", auditId), "visio_Error_ErrorOpeningEncyclopedia");
            // A positive id in strOutput marks a successful open. An unknown encyclopedia fails
            // instead.
            Assert.True(long.Parse(Ok(session.OpenEncyclopediaByArgs(1, "localhost", "Encyclopedia2", "", "", true, "DOMAIN\\tester", auditId)).strOutput) > 0);
        }

        [Fact]
        public void CreatesFindsAndListsDiagrams()
        {
            var session = Open();
            var name = Unique("Flow");
            var id = NewDiagram(session, name);
            Assert.True(id > 0);
            // A second diagram of the same name and type is refused.
            Failed(session.CreateDiagram(name, 142), "visio_Diagramalreadyexists");
            Assert.Equal("True", Ok(session.CheckDiagramAlreadyExists(name, 142)).strOutput);
            // The existence check compares by name and type, so type 143 answers False.
            Assert.Equal("False", Ok(session.CheckDiagramAlreadyExists(name, 143)).strOutput);
            // Diagram ids come back as SAObjId prefixed with an underscore.
            Assert.Contains("_" + id, Select(Ok(session.GetAllDiagrams()).strOutput, "//SADiagram/@SAObjId"));
            // A trailing * matches the name minus its last character, so exactly the new diagram
            // is found.
            Assert.Equal(new[] { name }, Select(Ok(session.GetFilteredDiagrams(name.Substring(0, name.Length - 1) + "*", 142)).strOutput, "//@SAObjName"));
            Assert.Empty(Select(Ok(session.GetFilteredDiagrams(name, 143)).strOutput, "//SADiagram"));
        }

        [Fact]
        public void GetsDiagramXmlUnlessAnotherSessionLocksIt()
        {
            var session = Open();
            var name = Unique("Flow");
            var id = NewDiagram(session, name);
            Assert.Equal(new[] { name }, Select(Ok(session.GetDiagramXML(id)).strOutput, "/SADiagram/@SAObjName"));
            SAapplication other;
            // The second user opens the encyclopedia and locks the diagram through its
            // SAapplication directly.
            Session(out other).OpenEncyclopediaByArgs(1, "localhost", "Encyclopedia1", "", "", true, "DOMAIN\\other", "other");
            other.GetDiagramLockForItem(id);
            // While the other session holds the lock, the XML is refused.
            Failed(session.GetDiagramXML(id), "visio_Error_diagramlock");
            other.ReleaseDiagramObject(id);
            // Releasing the lock lets the first session read the diagram again.
            Ok(session.GetDiagramXML(id));
        }

        [Fact]
        public void SavesADiagramWithItsNewAndExistingDefinitions()
        {
            var session = Open();
            var name = Unique("Flow");
            var id = NewDiagram(session, name);
            var existing = NewDefinition(session, Unique("Old"));
            // The underscore form of an id marks a definition: _-1 a new one, _ plus a real id an
            // existing one to update.
            var xml = "<SADocument><SADiagram SAObjId=\"_" + id + "\" SAObjName=\"" + name + "\" SAObjMinorTypeName=\"Business Process\" SAObjMinorTypeNum=\"142\" />"
                + "<SADefinition SAObjId=\"_-1\" SAObjName=\"" + Unique("New") + "\" SAObjMinorTypeNum=\"602\"><SAProperty SAPrpName=\"Description\" SAPrpValue=\"made\" /></SADefinition>"
                + "<SADefinition SAObjId=\"_" + existing + "\" SAObjName=\"Old\" SAObjMinorTypeNum=\"602\"><SAProperty SAPrpName=\"Description\" SAPrpValue=\"changed\" /></SADefinition></SADocument>";
            var saved = Ok(session.SaveDiagram(id, xml)).strOutput;
            // Strips the underscore from each returned id. The assertions rely on the reply
            // listing the definitions in the order they were sent.
            var ids = Select(saved, "/Class/SADefinition/@SAObjId").Select(s => long.Parse(s.Substring(1))).ToArray();
            // The new definition gets an id above the one made earlier. The existing one keeps its
            // id.
            Assert.True(ids[0] > existing);
            Assert.Equal(existing, ids[1]);
            Assert.Equal("made", Select(Ok(session.GetDefinitionXMLFromSA(ids[0])).strOutput, "//SAProperty[@SAPrpName='Description']/@SAPrpValue").Single());
            Assert.Equal("changed", Select(Ok(session.GetDefinitionXMLFromSA(existing)).strOutput, "//SAProperty[@SAPrpName='Description']/@SAPrpValue").Single());
            // The diagram's minor type name from the saved XML is stored.
            Assert.Equal("Business Process", Select(Ok(session.GetDiagramXML(id)).strOutput, "/SADiagram/@SAObjMinorTypeName").Single());
            // A save that fails lets the diagram's lock go.
            Assert.Equal(-1, session.SaveDiagram(id, "<SADocument />").iError);
            // A second user can still read the diagram, so the failed save released its lock.
            Ok(Open("other").GetDiagramXML(id));
        }

        [Fact]
        public void ChecksADiagramOutAndIn()
        {
            var session = Open();
            var id = NewDiagram(session, Unique("Flow"));
            var other = Open("other");
            Assert.Equal("True", Ok(session.CheckOut(id)).strOutput);
            // A diagram checked out by one session can be neither checked out nor checked in by
            // another.
            Assert.Equal("False", Ok(other.CheckOut(id)).strOutput);
            Assert.Equal("False", Ok(other.CheckIn(id)).strOutput);
            Assert.Equal("True", Ok(session.CheckIn(id)).strOutput);
            // After check-in, the other session can check it out.
            Assert.Equal("True", Ok(other.CheckOut(id)).strOutput);
        }

        [Fact]
        public void CreatesDefinitionsAndChecksThemAgainstTheEncyclopedia()
        {
            var session = Open();
            var name = Unique("Def");
            var id = NewDefinition(session, name);
            // Same name and type again is refused.
            Failed(session.CreateDefinition(name, 602), "visio_Definitionalreadyexists");
            Assert.Equal("True", Ok(session.CheckDefinitionAlreadyExists(name, 602)).strOutput);
            Assert.Equal("False", Ok(session.CheckDefinitionAlreadyExists(name, 603)).strOutput);
            Func<string, string, string> def = (ddid, defName) =>
                "<SADefinition SAObjId=\"" + ddid + "\" SAObjName=\"" + defName + "\" SAObjMinorTypeNum=\"602\" SAObjDefCheck=\"\" />";
            // Three entries are sent: a new one reusing an existing name, a new one with a fresh
            // name, and the existing one under its own id.
            var check = Ok(session.CheckDefintionXML("<Class>" + def("_-1", name) + def("_-2", Unique("Def")) + def("_" + id, name) + "</Class>")).strOutput;
            // Only the new entry whose name is taken is flagged, with −1. The others stay empty.
            Assert.Equal(new[] { "-1", "", "" }, Select(check, "//@SAObjDefCheck"));
            // An id the encyclopedia lacks fails the whole check. The message begins with the read
            // error text.
            var missing = session.CheckDefintionXML("<Class>" + def("_999999", name) + "</Class>");
            Assert.Equal(-1, missing.iError);
            Assert.StartsWith(Text("visio_checkdefintion_read"), missing.strerrormessage);
        }

        [Fact]
        public void GetsDefinitionXmlByNameAndById()
        {
            var session = Open();
            var name = Unique("Def");
            var id = NewDefinition(session, name);
            var byName = Ok(session.GetDefinitionXMLFromSA(name, "602")).strOutput;
            // Lookup by name and type gives an SAEdit root whose Type is 602 and whose ddId is the
            // id.
            Assert.Equal(new[] { "602", id.ToString() }, Select(byName, "/SAEdit/@Type | /SAEdit/@ddId"));
            // Lookup by id returns the same XML text.
            Assert.Equal(byName, Ok(session.GetDefinitionXMLFromSA(id)).strOutput);
            // The same name under type 603 is not found.
            Failed(session.GetDefinitionXMLFromSA(name, "603"), "visio_Error_Failedtoopenobject");
        }

        [Fact]
        public void ListsDefinitionsByType()
        {
            var session = Open();
            var name = Unique("Def");
            var a = NewDefinition(session, name);
            // The same name is used for both, under types 602 and 603.
            var b = NewDefinition(session, name, 603);
            // The filter keeps only the definition of the asked type.
            Assert.Equal(new[] { "_" + a }, Select(Ok(session.GetFilteredDifinitions(name, 602)).strOutput, "//@SAObjId"));
            // A list of types returns definitions of every listed type.
            var both = Select(Ok(session.GetDefinitionsForArraylist(new ArrayList { 602, 603 })).strOutput, "/Class/SADefinition/@SAObjId");
            Assert.Contains("_" + a, both);
            Assert.Contains("_" + b, both);
        }

        [Fact]
        public void SavesAFileAndGetsItAndTheSvgBack()
        {
            var session = Open();
            var name = Unique("Flow");
            var id = NewDiagram(session, name);
            var bytes = new byte[] { 1, 2, 3, 4 };
            // Stores four bytes against the diagram under the .wmf extension.
            Assert.Equal("True", Ok(session.SaveFile(id, ".wmf", bytes)).strOutput);
            byte[] back = null;
            Assert.Equal("True", Ok(session.GetFile(id, SAElements.MAINTENANCE.WMFType, ref back)).strOutput);
            // Reading the WMF type returns the same bytes.
            Assert.Equal(bytes, back);
            back = null;
            // No .vsd was saved, so False is returned and the buffer stays null.
            Assert.Equal("False", Ok(session.GetFile(id, ".vsd", ref back)).strOutput);
            Assert.Null(back);
            Assert.Equal("True", Ok(session.GetSVG(id, ref back)).strOutput);
            // local-name() matches the svg and title elements whatever their namespace. The title
            // is the diagram's name.
            Assert.Equal(new[] { name }, Select(Encoding.UTF8.GetString(back), "/*[local-name()='svg']/*[local-name()='title']"));
        }

        [Fact]
        public void RunsAReportWithRowsAndAnEmptyOne()
        {
            var session = Open();
            var name = Unique("Flow");
            var id = NewDiagram(session, name);
            // The report holds #ClassNumber# and #TypeNumber# placeholders. The parameter string
            // gives them values as pipe-separated name|value pairs.
            const string report = "Tabular 1\r\n{\r\n\t\t\tSELECT \"SAQualifiedName\" WHERE \"Class Number\" = #ClassNumber# WHERE \"Type Number\" = #TypeNumber#\r\n\t\t }\r\n";
            var rows = Ok(session.RunReport(report, "#ClassNumber#|1|#TypeNumber#|142")).strOutput;
            // Finds the row for the new diagram by DDID and reads its Name, Type and Class
            // attributes, in that order.
            Assert.Equal(new[] { name, "142", "1" }, Select(rows, "//SAItem[@DDID='" + id + "']/@*[name()='Name' or name()='Type' or name()='Class']"));
            var empty = session.RunReport(report, "#ClassNumber#|1|#TypeNumber#|9999");
            // Type 9999 matches nothing, and the result carries Report Empty as its message.
            Assert.Equal("Report Empty", empty.strerrormessage);
        }
    }
}
