namespace SADesigner
{
	using System;
	using System.Collections;
	using Visio = Microsoft.Office.Interop.Visio;

	/*
	 * The diagram's state: the application, service, offline folders and encyclopedia it is saved
	 * through, its DocEventSink and DDID, the tables ConvertToXMLAndSave and ConvertToVSD fill, and
	 * whether it is written to or read from an exchange XML file.
	 */
	public partial class SADiagram : SABase
	{
		private DocEventSink _docSink;
		private Visio.Application _visioApplication;
		private SAApplication _SAApplication;
		private SAServiceWrapper _servicewrapper;
		private VisioFolderManager _folderManager;
		/// <summary>The encyclopedia in use: the one the application has open now.</summary>
		private SAEncyclopedia _encyclopedia
		{
			get { return _SAApplication.saEncylcopedia; }
		}
		private long _ddid;
		private Hashtable _droppedSymHash, _droppedDefinitionHash, _incompleteConHash, _containerHash, _subContainerHash,
			_symbolHash, _attachedDefinitionInfo, _symbolsequencenum;
		private ArrayList _connectorArray;
		private bool _xmlexport, _xmlimport, _xmlvisiorouting;
		private string _xmlimpexpfile;

		public SADiagram(SAApplication saApplication)
		{
			_SAApplication = saApplication;
			_servicewrapper = SAServiceWrapper.Initialize();
			_folderManager = new VisioFolderManager();
		}

		/// <summary>A diagram exported to (ConvertToXMLAndSave) or imported from (ConvertToVSD) the XML file.</summary>
		public SADiagram(SAApplication saApplication, Utilities.ImpExpFlag impExp, string xmlFile) : this(saApplication)
		{
			_xmlexport = impExp == Utilities.ImpExpFlag.Export;
			_xmlimport = impExp == Utilities.ImpExpFlag.Import;
			_xmlimpexpfile = xmlFile;
		}

		public DocEventSink DocSink
		{
			get { return _docSink; }
			set { _docSink = value; }
		}

		public Visio.Application VisioApplication
		{
			get { return _visioApplication; }
			set { _visioApplication = value; }
		}

		public long DDiD
		{
			get { return _ddid; }
			set { _ddid = value; }
		}

		/// <summary>
		/// Saves the diagram XML to SA (not for an unassigned or offline save), keeps a copy in the
		/// encyclopedia's folder when asked and records the diagram in its offline XML. Null on success.
		/// </summary>
		private SADesignerError SaveDiagramXML_SA(string fileName, long ddid, string diagramXml, bool keepCopy, bool unlabelled,
			bool isOpenedFromSA, bool isNewDocument)
		{
			if (!unlabelled && _servicewrapper.SaveDiagram(ddid, diagramXml) == null)
			{
				SADesignerError error = new SADesignerError();
				error.ErrorDescription = "Can not save diagram to SA!";
				return error;
			}
			string encyclopediaName = _encyclopedia == null ? Utilities.UNASSIGNED : _encyclopedia.EncyclopediaName;
			string server = _encyclopedia == null ? _SAApplication.Server : _encyclopedia.ConnectionName;
			if (keepCopy)
			{
				_folderManager.SaveFile(fileName, encyclopediaName, server, Utilities.SA_DIAGRAM_BPMN_ID, diagramXml);
			}
			_folderManager.UpdateEncyclopediaXML_Offline(encyclopediaName, server, diagramXml, Utilities.SA_DIAGRAM_BPMN_ID,
				DiagramItems.Diagram, 0, isOpenedFromSA || !unlabelled, isNewDocument);
			return null;
		}

		/// <summary>The definition check XML with SA's answer for each definition; unchanged when not checked in SA.</summary>
		private string CheckDefinitionXML_SA(string definitionXml, bool checkInSA, bool unlabelled)
		{
			if (!checkInSA || unlabelled)
			{
				return definitionXml;
			}
			return _servicewrapper.CheckDefintionXML(definitionXml);
		}
	}
}
