/*
 * The add-in's start: the COM add-in Visio loads (ProgID SAVisioDesigner, registered under Visio's
 * Addins key). Given Visio's application it checks the add-in's registry key and offline root, creates
 * the application object in the diagramming mode last picked, with its Visio event sink, which gives
 * each SA document its diagram and document sink, and adds the toolbar whose buttons run the add-in's
 * commands. On disconnection or shutdown it lets all of them go.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Win32;
using SAGenericListPickerForm;
using SADesigner.Properties;
using Visio = Microsoft.Office.Interop.Visio;

namespace SADesigner
{
    /// <summary>
    /// The host calls OnConnection first; OnStartupComplete builds the toolbar, and OnBeginShutdown
    /// and OnDisconnection both end in Shutdown, whose null check makes the second call do nothing.
    /// OnStartupComplete and Shutdown return at once when _saApplication is null, which is the
    /// state after a failed check in OnConnection or after Shutdown.
    /// </summary>
    [ComVisible(true), Guid("3B70FAC8-864F-4559-953F-B9B83CFEC6F3"), ProgId("SAVisioDesigner")]
    public class SADesignerAddIn : IDTExtensibility2
    {
        private Visio.Application visioApplication;
        private SAApplication _saApplication;
        private CommandBar toolbar;
        /// <summary>
        /// Kept so UpdateConnectionStatus can change its face and tooltip; null while there is no
        /// toolbar.
        /// </summary>
        private CommandBarButton conStatusButton;
        // Office drops the Click handlers of buttons nothing holds.
        private readonly List<CommandBarButton> buttons = new List<CommandBarButton>();

        public void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {
            // Either failed check returns before anything is created, leaving _saApplication null
            // so the toolbar is never built.
            ValidateRegAndSyn regCheck = new ValidateRegAndSyn();
            regCheck.ValidRegistryCheck();
            if (regCheck.RegCheck == RegistryCheckStatus.FAILURE)
            {
                MessageBox.Show(Utilities.MESSAGE_SA_VISIODESIGNER_REGISTRY_KEY_MISSING, Resources.AddInName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            RegistryKey key = Registry.CurrentUser.CreateSubKey(Utilities.SADesigner_RegSubKey);
            // CreateSubKey opens the key or creates it; a missing value converts to an empty
            // string, so it counts as blank just like one holding only spaces.
            if (Convert.ToString(key.GetValue(Utilities.SADesignerOfflineRoot_key)).Trim().Length == 0)
            {
                MessageBox.Show(Utilities.MESSAGE_SA_VISIODESIGNER_OFFLINE_PATH_EMPTY, Resources.AddInName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            visioApplication = (Visio.Application)Application;
            _saApplication = new SAApplication();
            // DiagramMode_ClickEvent stores the mode as the string of its number, which
            // Convert.ToInt32 turns back into the enum value; with no stored value the default is
            // analytical.
            _saApplication.CurrSettingBPMNDiagramType = (bpmndiagramtype)Convert.ToInt32(key.GetValue(Utilities.SABPMNDiagrammingStatus, (int)bpmndiagramtype.analytical));
            _saApplication._appSink.AppAddAdvise(visioApplication, _saApplication);
            // Hands the network manager the method that changes the connection button when the
            // connection starts or ends.
            SAServiceWrapper.Initialize().NetworkManager.UIToolbarUpdate = UpdateConnectionStatus;
            // When the add-in is loaded after Visio has started, the host does not call
            // OnStartupComplete, so it is called here to build the toolbar.
            if (ConnectMode != ext_ConnectMode.ext_cm_Startup)
            {
                OnStartupComplete(ref custom);
            }
        }

        /// <summary>Visio has started: the toolbar can be added.</summary>
        public void OnStartupComplete(ref Array custom)
        {
            // Returns when the connection checks failed, or when the toolbar already exists
            // because OnConnection called this first.
            if (_saApplication == null || toolbar != null)
            {
                return;
            }
            // The last argument makes the toolbar temporary, so it is not kept in Visio after the
            // session.
            toolbar = ((CommandBars)visioApplication.CommandBars).Add(Resources.AppCommandbarName, MsoBarPosition.msoBarTop, false, true);
            AddButton(Resources.CaptionDocExplorer, Resources.ToolTipDocExplorer, Utilities.ICN_Explorer, DocExplorer_ClickEvent);
            AddButton(Resources.CaptionDocErrorWindow, Resources.ToolTipDocErrorWindow, Utilities.ICN_Errors, DocErrors_ClickEvent);
            AddButton(Resources.CaptionDiagramMode, Resources.ToolTipDiagramMode, Utilities.ICN_DIAGRAMMINGMODE, DiagramMode_ClickEvent);
            AddButton(Resources.CaptionDocProperties, Resources.ToolTipDocProperties, Utilities.ICN_DocProperties, DocProperties_ClickEvent);
            AddButton(Resources.CaptionXMLExport, Resources.ToolTipXMLExport, Utilities.ICN_XMLExport, XMLExport_ClickEvent);
            AddButton(Resources.CaptionXMLImport, Resources.ToolTipXMLImport, Utilities.ICN_XMLImport, XMLImport_ClickEvent);
            AddButton(Resources.CaptionAppOpenEncyc, Resources.ToolTipAppOpenEncyc, Utilities.ICN_OpenEnc, OpenEncyclopedia_ClickEvent);
            AddButton(Resources.CaptionAppSaveEncyc, Resources.ToolTipAppSaveEncyc, Utilities.ICN_SaveEnc, SaveEncyclopedia_ClickEvent);
            AddButton(Resources.CaptionAppOpenBrowser, Resources.ToolTipAppOpenBrowser, Utilities.ICN_BrowseEnc, BrowseEncyclopedia_ClickEvent);
            AddButton(Resources.CaptionAppConfig, Resources.ToolTipAppConfig, Utilities.ICN_Config, Configuration_ClickEvent);
            // The connection button starts with the offline face and tooltip until
            // UpdateConnectionStatus reports a connection.
            conStatusButton = AddButton(Resources.CaptionConStatus, Resources.ToolTipConStatusOff, Utilities.ICN_ConStatusOff, ConnectionStatus_ClickEvent);
            AddButton(Resources.CaptionAppAbout, Resources.ToolTipAppAbout, Utilities.ICN_About, About_ClickEvent);
            toolbar.Visible = true;
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
            Shutdown();
        }

        public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            Shutdown();
        }

        /// <summary>Removes the toolbar, stops listening to Visio, lets the document sinks go and ends the SA session.</summary>
        private void Shutdown()
        {
            if (_saApplication == null)
            {
                return;
            }
            if (toolbar != null)
            {
                // The toolbar is deleted and every reference to it and its buttons dropped, so a
                // later UpdateConnectionStatus finds conStatusButton null and does nothing.
                toolbar.Delete();
                toolbar = null;
                conStatusButton = null;
                buttons.Clear();
            }
            // The application sink stops listening before the SA session is closed and the
            // references are cleared.
            _saApplication._appSink.AppUnAdvise();
            SAServiceWrapper.Initialize().CloseRemoteSA();
            _saApplication = null;
            visioApplication = null;
        }

        private CommandBarButton AddButton(string caption, string toolTip, string faceId, _CommandBarButtonEvents_ClickEventHandler click)
        {
            // The last argument adds the button as temporary, like its toolbar.
            CommandBarButton button = (CommandBarButton)toolbar.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            button.Caption = caption;
            button.TooltipText = toolTip;
            // faceId must hold a whole number; int.Parse throws on anything else.
            button.FaceId = int.Parse(faceId);
            // The handler's method name gives each button a different Tag; Office raises Click for
            // every control sharing a Tag, so equal tags would run each other's handlers.
            button.Tag = click.Method.Name;
            // An exception a command does not handle itself is shown to the user, and the toolbar goes on.
            button.Click += (CommandBarButton Ctrl, ref bool CancelDefault) =>
            {
                try
                {
                    click(Ctrl, ref CancelDefault);
                }
                catch (Exception ex)
                {
                    Utilities.HandleError(Resources.AddInName, ex.Message, ex);
                }
            };
            buttons.Add(button);
            return button;
        }

        /// <summary>The connection to the SA server started (true) or ended.</summary>
        private void UpdateConnectionStatus(bool connected)
        {
            // Before the toolbar exists or after Shutdown the change is not shown.
            if (conStatusButton != null)
            {
                conStatusButton.FaceId = int.Parse(connected ? Utilities.ICN_ConStatus : Utilities.ICN_ConStatusOff);
                conStatusButton.TooltipText = connected ? Resources.ToolTipConStatus : Resources.ToolTipConStatusOff;
            }
        }

        /// <summary>The sink of the active SA document; null, with a message, when the active document is none or not an SA one.</summary>
        private DocEventSink ActiveDocSink()
        {
            Visio.Document document = visioApplication.ActiveDocument;
            // Document sinks are found in the static myDocSinkHash by their Visio document; a
            // document without one is not an SA document, and the message tells that case apart
            // from having no document at all.
            DocEventSink sink = document == null ? null : (DocEventSink)AppEventSink.myDocSinkHash[document];
            if (sink == null)
            {
                MessageBox.Show(document == null ? Utilities.MESSAGE_NO_ACTIVE_DOC : Utilities.MESSAGE_ONLY_BPMN_DIAGRAMS_EDITABLE,
                    Resources.AddInName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Callers only need to check for null; the message has already been shown.
            return sink;
        }

        private void DocExplorer_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            DocEventSink sink = ActiveDocSink();
            if (sink != null)
            {
                sink.OpenExplorerAnchorBar(true);
            }
        }

        private void DocErrors_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            DocEventSink sink = ActiveDocSink();
            if (sink != null)
            {
                sink.OpenErrorAnchorBar(true);
            }
        }

        /// <summary>The user picks the BPMN diagramming mode; it decides what new symbols may be, the active SA page records it and the next start reads it.</summary>
        private void DiagramMode_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            using (Form form = new Form())
            {
                // The item order must follow the numbers of bpmndiagramtype, since SelectedIndex
                // is set from the current mode and cast back to it; e.g. picking the third item
                // stores mode 2.
                ComboBox modes = new ComboBox { Name = "cmbDiagrammingMode", DropDownStyle = ComboBoxStyle.DropDownList, Left = 10, Top = 10, Width = 200 };
                modes.Items.AddRange(new object[] { Utilities.SA_BPMN_DIAGRAMMING_SIMPLE, Utilities.SA_BPMN_DIAGRAMMING_DESCRIPTIVE, Utilities.SA_BPMN_DIAGRAMMING_ANALYTIC });
                modes.SelectedIndex = (int)_saApplication.CurrSettingBPMNDiagramType;
                Button ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Left = 10, Top = 45 };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 95, Top = 45 };
                form.Controls.AddRange(new Control[] { modes, ok, cancel });
                form.Text = Utilities.SA_BPMN_DIAGRAMMING_TITLE;
                form.ClientSize = new System.Drawing.Size(220, 80);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Cancel leaves the mode, the registry and the page as they were.
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                _saApplication.CurrSettingBPMNDiagramType = (bpmndiagramtype)modes.SelectedIndex;
                // Stored as a string such as "2"; OnConnection reads it back at the next start.
                Registry.CurrentUser.CreateSubKey(Utilities.SADesigner_RegSubKey).SetValue(Utilities.SABPMNDiagrammingStatus, modes.SelectedIndex.ToString());
            }
            // Unlike ActiveDocSink this gives no message: with no SA document active, only the
            // setting and the registry change.
            DocEventSink sink = visioApplication.ActiveDocument == null ? null : (DocEventSink)AppEventSink.myDocSinkHash[visioApplication.ActiveDocument];
            if (sink != null)
            {
                // The mode is written to the page sheet of the active page, as the string of its
                // number.
                sink.saDiagram.SetBPMNDiagrammingType(visioApplication.ActivePage.PageSheet, ((int)_saApplication.CurrSettingBPMNDiagramType).ToString());
            }
        }

        private void DocProperties_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            DocEventSink sink = ActiveDocSink();
            if (sink == null)
            {
                return;
            }
            // PrimaryItem is null when nothing is selected in the active window.
            Visio.Shape selected = visioApplication.ActiveWindow.Selection.PrimaryItem;
            if (selected == null)
            {
                MessageBox.Show(Resources.ErrorNoSelectionInActiveWindow, Resources.AddInName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            sink.OpenProperties(selected.Name);
        }

        private void XMLExport_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            DocEventSink sink = ActiveDocSink();
            if (sink == null)
            {
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "XML files (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The export writes to the picked file and names the diagram after the
                    // document name without its extension, e.g. Order.vsd gives Order.
                    new SADiagram(_saApplication, Utilities.ImpExpFlag.Export, dialog.FileName)
                        .ConvertToXMLAndSave(Path.GetFileNameWithoutExtension(sink.Document.Name), visioApplication);
                }
            }
        }

        /// <summary>
        /// Import needs no active SA document: the picked file's text is handed to ConvertToVSD
        /// with the Visio application.
        /// </summary>
        private void XMLImport_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "XML files (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    new SADiagram(_saApplication, Utilities.ImpExpFlag.Import, dialog.FileName)
                        .ConvertToVSD(File.ReadAllText(dialog.FileName), visioApplication);
                }
            }
        }

        /// <summary>
        /// Connects to the SA server (configured first when it is not); the user picks a server and one of its encyclopedias,
        /// which is opened in SA and gets its offline folder, or, offline, the encyclopedia's local folder is used.
        /// </summary>
        private void OpenEncyclopedia_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The offline folders' configuration file, which connecting needs, is made with them.
            VisioFolderManager folders = new VisioFolderManager();
            SAServiceWrapper wrapper = SAServiceWrapper.Initialize();
            // When no session is running one is started; IsSARunning is asked again afterwards
            // because GetRemoteSA may not connect.
            if (!wrapper.IsSARunning())
            {
                wrapper.GetRemoteSA();
            }
            // Online the SA server lists its servers; offline those connected to before keep their encyclopedia folders.
            ArrayList servers = wrapper.IsSARunning() ? wrapper.BrowseServers() : null;
            // BrowseServers is skipped offline, and its null result also falls back to the names
            // of the servers connected to before.
            if (servers == null)
            {
                servers = new ArrayList();
                foreach (SAObjectInfo connection in folders.GetMRUConnectionsArrayList())
                {
                    servers.Add(connection.Name);
                }
            }
            // Utilities.LOCAL is always added last, so the offline folders can be chosen while
            // online too.
            servers.Add(Utilities.LOCAL);
            string server = (string)PickFromList("SA server:", servers, null);
            if (server == null)
            {
                return;
            }
            // Picking LOCAL works offline even while SA runs.
            bool online = wrapper.IsSARunning() && server != Utilities.LOCAL;
            ArrayList encyclopedias = online ? wrapper.GetEMEncyclopedias(1, server) : folders.GetOfflineEncyclopediaArrayList(server);
            // A null list, like a cancelled pick, ends the command with nothing changed.
            string encyclopedia = encyclopedias == null ? null : (string)PickFromList("Encyclopedia on " + server + ":", encyclopedias, null);
            if (encyclopedia == null)
            {
                return;
            }
            string auditId = "";
            if (online)
            {
                // A result of zero or less stops here and keeps the current server and
                // encyclopedia; auditId is passed by ref to be filled in.
                if (wrapper.OpenEMEncyclopedia(1, server, encyclopedia, ref auditId) <= 0)
                {
                    return;
                }
                // A folder is created only for an encyclopedia with none yet in the offline
                // folders; for one already there an empty guid is passed.
                string guid = folders.GetOfflineEncyclopediaArrayList(server).Contains(encyclopedia) ? "" : folders.CreateEncyclopediaFolder(encyclopedia, server);
                folders.AddEncyclopediaInfoToConf(encyclopedia, server, "Enterprise", guid);
                // The server is added to the connections used before only once.
                if (!folders.CheckMRUConnection(server))
                {
                    folders.AddMRUConnection(server, server, "SQL Server", 0, true);
                }
            }
            // Offline the encyclopedia is kept with an empty auditId.
            _saApplication.Server = server;
            _saApplication.saEncylcopedia = new SAEncyclopedia(encyclopedia, server, auditId);
        }

        private void SaveEncyclopedia_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            DocEventSink sink = ActiveDocSink();
            if (sink != null)
            {
                // Saving is the same XML conversion as export, run on the active document's own
                // SADiagram under the document name without extension.
                sink.saDiagram.ConvertToXMLAndSave(Path.GetFileNameWithoutExtension(sink.Document.Name), visioApplication);
            }
        }

        /// <summary>
        /// Lists the diagrams of the open encyclopedia, those in SA and those of its offline folder, with their pictures, and
        /// opens the one picked: from SA drawn anew, checked out and kept in the offline folder; else the offline copy.
        /// </summary>
        private void BrowseEncyclopedia_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            SAServiceWrapper wrapper = SAServiceWrapper.Initialize();
            SAEncyclopedia encyclopedia = _saApplication.saEncylcopedia;
            VisioFolderManager folders = new VisioFolderManager();
            bool online = wrapper.IsSARunning() && _saApplication.Server != Utilities.LOCAL;
            // A null list from SA, or being offline, starts from an empty list, so the merge and
            // the picker never get null.
            ArrayList diagrams = (online ? wrapper.GetAllDiagramForMinorType(Utilities.SA_DIAGRAM_BPMN_ID) : null) ?? new ArrayList();
            folders.MergeDiagramFromOnlineOffline(ref diagrams, encyclopedia.EncyclopediaName, encyclopedia.ConnectionName);
            // The preview is asked for per item; offline it gets null and shows the not-available
            // picture.
            SAObjectInfo diagram = (SAObjectInfo)PickFromList(encyclopedia.EncyclopediaName + ":", diagrams,
                item => DiagramPreview(online ? wrapper.GetMetaFile(((SAObjectInfo)item).DDID) : null));
            if (diagram == null)
            {
                return;
            }
            // A diagram tagged OFFLINENEW_DIAGRAM is opened from its offline file even online.
            if (online && (string)diagram.Tag != Utilities.OFFLINENEW_DIAGRAM)
            {
                string xml = wrapper.GetDiagramByID(diagram.DDID);
                if (xml == null)
                {
                    MessageBox.Show(Utilities.MESSAGE_FAILED_TO_GET_DIAGRAM, Resources.AddInName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (new SADiagram(_saApplication).ConvertToVSD(xml, visioApplication))
                {
                    encyclopedia.CheckOutDiagram(diagram.DDID, diagram.Name);
                }
                // Either way an online diagram ends here without looking in the offline folder.
                return;
            }
            // Offline diagrams are opened from their .vsd file in the encyclopedia's offline
            // folder; a null path means the file is missing.
            string file = folders.GetFilePath(encyclopedia.EncyclopediaName, encyclopedia.ConnectionName, diagram.Name, ".vsd");
            if (file == null)
            {
                MessageBox.Show(Utilities.MESSAGE_DIAGRAM_MISSING, Resources.AddInName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            visioApplication.Documents.Open(file);
        }

        /// <summary>The diagram's picture from SA; DiagramPreviewNotAvailable when there is none or it cannot be read.</summary>
        private static System.Drawing.Image DiagramPreview(byte[] picture)
        {
            try
            {
                // Image.FromStream throws ArgumentException for bytes that are not an image, which
                // the catch turns into the same placeholder.
                return picture == null ? Resources.DiagramPreviewNotAvailable : System.Drawing.Image.FromStream(new MemoryStream(picture));
            }
            catch (ArgumentException)
            {
                return Resources.DiagramPreviewNotAvailable;
            }
        }

        /// <summary>The entry of the list the user picks in the list picker; null when cancelled.</summary>
        private static object PickFromList(string prompt, ArrayList items, Func<object, System.Drawing.Image> preview)
        {
            using (ListPickerForm picker = new ListPickerForm(Resources.AddInName, prompt, items, preview))
            {
                // SelectedItem is read before the using block disposes the picker.
                return picker.ShowDialog() == DialogResult.OK ? picker.SelectedItem : null;
            }
        }

        private void Configuration_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            using (ConfigurationForm form = new ConfigurationForm())
            {
                form.ShowDialog();
            }
        }

        private void ConnectionStatus_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The message shows whether a session is running now, whatever face the button has.
            MessageBox.Show(SAServiceWrapper.Initialize().IsSARunning() ? Utilities.MESSAGE_SA_ONLINE : Utilities.MESSAGE_SA_OFFLINE,
                Resources.CaptionConStatus, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>The about box: the add-in's name and version, and the copyright lines Utilities holds.</summary>
        private void About_ClickEvent(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The assembly's version follows the name, then one empty line.
            string text = Resources.AddInName + " " + typeof(SADesignerAddIn).Assembly.GetName().Version + Environment.NewLine + Environment.NewLine;
            // Every public field of Utilities whose name starts with MESSAGE_ABOUTBOX_ adds one
            // line, in the order reflection returns them; GetValue(null) reads them as static
            // fields.
            foreach (System.Reflection.FieldInfo line in typeof(Utilities).GetFields())
            {
                if (line.Name.StartsWith("MESSAGE_ABOUTBOX_"))
                {
                    text += line.GetValue(null) + Environment.NewLine;
                }
            }
            MessageBox.Show(text, Resources.CaptionAbout, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
