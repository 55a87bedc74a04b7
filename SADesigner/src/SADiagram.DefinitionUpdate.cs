/*
 * Checks which diagram definitions already exist in System Architect and, if the user agrees to
 * reuse them, copies each server definition's description, type and subtype choices, sequential
 * flag and id onto the matching SASymbol. The check XML is scanned first, and three ArrayLists
 * (name, Visio GUID, minor type number) are filled in step, so one index addresses the same
 * definition in all three. The user is asked once; each flagged definition is then fetched through
 * _servicewrapper and applied to the symbol found by GUID in _docSink.SASymbols. GetAttributeValue
 * maps TRUE/FALSE text to the single-letter form.
 */
namespace SADesigner
{
using System;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using Visio=Microsoft.Office.Interop.Visio;
using Microsoft.Office.Interop.Visio;
    /// <summary>
    /// Diagram Class - Contains all the required functions to Import and
    /// Export to SA from the current visio diagram.
    /// </summary>
    public partial class SADiagram:SABase
    {
        #region private methods

        /// <summary>
        /// Returns 0 when no definition is flagged, or when every flagged one was read; returns -1
        /// when the user cancels, when any exception is thrown while applying, or when at least one
        /// fetch failed with a reason.
        /// </summary>
        private int UpdateDefinitionFromSA(string DefinitionCheckXML)
        {
            XmlDocument xmlDoc = new XmlDocument();
            ArrayList defArray=new ArrayList();
            ArrayList defVisioGuid = new ArrayList();
            ArrayList defMinorTypeNum = new ArrayList();
            ArrayList defFailed = new ArrayList();
            // LoadXml sits outside the try below, so malformed check XML throws to the caller
            // instead of returning -1.
            xmlDoc.LoadXml(DefinitionCheckXML);
            XmlNodeList shapeNodes = xmlDoc.SelectNodes("//SADefinition");
            foreach (XmlNode xmlSANode in shapeNodes)
            {   
                // Only the value "-1" marks a definition as already present; any other value is
                // skipped. A node missing this or the three attributes below makes Attributes[...]
                // null and throws.
                string defCheck=xmlSANode.Attributes["SAObjDefCheck"].Value;
                if (defCheck == "-1")
                {
                    string defObjName = string.Empty;
                    string defVisioGUID = string.Empty;
                    string defMinorTypeNumber = string.Empty;
                    defObjName = xmlSANode.Attributes["SAObjName"].Value;
                    defVisioGUID = xmlSANode.Attributes["SAVisioGuid"].Value;
                    defMinorTypeNumber = xmlSANode.Attributes["SAObjMinorTypeNum"].Value;
                    defArray.Add(defObjName);
                    defVisioGuid.Add(defVisioGUID);
                    defMinorTypeNum.Add(defMinorTypeNumber);
                }
            }
            if (defArray.Count > 0)
            {
                int i = 0;
                string deflist = string.Empty;
                string deflistMsg = string.Empty;
                foreach (string defName in defArray)
                {
                    string strdef = string.Empty;
                    i++;
                    // Numbers the names from 1; for example, names "A" and "B" build "1)  A\n2)
                    // B\n".
                    strdef = i.ToString() + ")  " + defName + "\n";
                    deflist += strdef;
                }
                deflistMsg = "The following definition(s) exist in System Architect. Do you want to reuse the System Architect Definition here?\n"+deflist;
                  DialogResult result = MessageBox.Show(deflistMsg, "SA Process Integrator", MessageBoxButtons.OKCancel,MessageBoxIcon.Asterisk);
                  // On Cancel, no symbol is touched: a second box asks for renaming, its own
                  // result is ignored and -1 is returned.
                  if (result == DialogResult.Cancel)
                  {
                      deflistMsg = "The following definition(s) should be renamed in System Architect.\n" +deflist;
                     MessageBox.Show(deflistMsg, "SA Process Integrator", MessageBoxButtons.OKCancel,MessageBoxIcon.Asterisk);
                     return -1;
                  }
                try
                {
                    // Walks the lists from last to first, so j - 1 reads the same definition from
                    // all three lists, and failures are collected in reverse XML order.
                    for (int j = defArray.Count; j > 0; j--)
                    {
                        string defXML = string.Empty;
                        string reason = string.Empty;
                        // reason is filled by reference; a null result with an empty reason is
                        // passed over without being recorded as a failure.
                        defXML = _servicewrapper.GetDefinitionXMLFromSA(defArray[j - 1].ToString(), defMinorTypeNum[j - 1].ToString(), ref reason);
                        if (defXML != null)
                        {
                            XmlNode xmlNode = null;
                            string defid = string.Empty;
                            // The symbol is looked up by its Visio GUID; if none is stored, the
                            // first member access throws, which the catch turns into -1 for the
                            // whole run.
                            SASymbol defSymbol = (SASymbol)_docSink.SASymbols[defVisioGuid[j - 1].ToString()];
                            // Reuses xmlDoc, replacing the check document, which has already been
                            // fully read into the lists.
                            xmlDoc.LoadXml(defXML);
                            xmlNode = xmlDoc.SelectSingleNode("//SAEdit");
                            defid = xmlNode.Attributes["ddId"].Value;
                            XmlNodeList childNodes = xmlNode.ChildNodes;
                            foreach (XmlNode childNode in childNodes)
                            {
                                if (childNode.Name == "SAProperty" && childNode.Attributes["SAPrpName"].Value == "Description")
                                    defSymbol.Description = childNode.Attributes["SAPrpValue"].Value;
                                // Matches the property named by the master's TypeLabel against
                                // TypeList, ignoring case, and stores the first matching index.
                                // For example, value "Manual" against {"Automatic","manual"} sets
                                // TypeIndex to 1; with no match the index is left unchanged.
                                if (defSymbol.saMaster.TypeLabel != null && childNode.Name == "SAProperty" && childNode.Attributes["SAPrpName"].Value == defSymbol.saMaster.TypeLabel)
                                {
                                    for (int TypeListCount = 0; TypeListCount < defSymbol.saMaster.TypeList.GetLength(0); TypeListCount++)
                                    {
                                        if (childNode.Attributes["SAPrpValue"].Value.ToLower() == defSymbol.saMaster.TypeList[TypeListCount].ToLower())
                                        {
                                            defSymbol.TypeIndex = TypeListCount;
                                            break;
                                        }
                                    }
                                }
                                // Same matching as for the type, using SubTypeLabel and
                                // SubTypeList to set SubTypeIndex.
                                if (defSymbol.saMaster.SubTypeLabel != null && childNode.Name == "SAProperty" && childNode.Attributes["SAPrpName"].Value == defSymbol.saMaster.SubTypeLabel)
                                {
                                    for (int SubTypeListCount = 0; SubTypeListCount < defSymbol.saMaster.SubTypeList.GetLength(0); SubTypeListCount++)
                                    {
                                        if (childNode.Attributes["SAPrpValue"].Value.ToLower() == defSymbol.saMaster.SubTypeList[SubTypeListCount].ToLower())
                                        {
                                            defSymbol.SubTypeIndex = SubTypeListCount;
                                            break;
                                        }
                                    }
                                }
                                // Same matching again for the second subtype, setting
                                // SubTypeIndex1.
                                if (defSymbol.saMaster.SubTypeLabel1 != null && childNode.Name == "SAProperty" && childNode.Attributes["SAPrpName"].Value == defSymbol.saMaster.SubTypeLabel1)
                                {
                                    for (int SubTypeListCount = 0; SubTypeListCount < defSymbol.saMaster.SubTypeList1.GetLength(0); SubTypeListCount++)
                                    {
                                        if (childNode.Attributes["SAPrpValue"].Value.ToLower() == defSymbol.saMaster.SubTypeList1[SubTypeListCount].ToLower())
                                        {
                                            defSymbol.SubTypeIndex1 = SubTypeListCount;
                                            break;
                                        }
                                    }
                                }
                                // The cell is written only when the symbol has a shape and that
                                // shape has Prop.Sequential; "T" gives 1 and any other value gives
                                // 0.
                                if (childNode.Name == "SAProperty" && childNode.Attributes["SAPrpName"].Value == "Is Execution Sequential?" && defSymbol.Shape != null && defSymbol.Shape.get_CellExists("Prop.Sequential", 0) != 0)
                                {
                                    if (childNode.Attributes["SAPrpValue"].Value == "T")
                                    {
                                        defSymbol.Shape.Cells["Prop.Sequential"].ResultIU = 1;
                                    }
                                    else
                                    {
                                        defSymbol.Shape.Cells["Prop.Sequential"].ResultIU = 0;
                                    }
                                }
                            }
                            // Int64.Parse throws on a non-numeric ddId, and the catch then turns
                            // that into -1.
                            defSymbol.DefinitionId = Int64.Parse(defid);
                            defSymbol.Definition.Id = Int64.Parse(defid);
                        }
                        else
                            if(reason!="")
                            {
                                string strdef = defArray[j - 1].ToString();
                                strdef = strdef + " - Reason - " + reason;
                                defFailed.Add(strdef);
                            }
                    }
                }
                catch (Exception ex)
                {
                    // The loop stops at the first exception; symbols already updated keep their
                    // new values.
                    MessageBox.Show(ex.Message, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return -1;
                }
                if (defFailed.Count == 0)
                    return 0;
                else
                {
                    int k = 1;
                    string failedlist = string.Empty;
                    string faildlistMsg = string.Empty;
                    faildlistMsg="Failed to read the definition for the list(s) mentioned below from System Architect.\n";
                    foreach (string defName in defFailed)
                    {
                        string strdef = string.Empty;
                        strdef = k.ToString() + ")  " + defName + "\n";
                        failedlist += strdef;
                        k++;
                    }
                    // The OKCancel result is not read, so -1 is returned whichever button is
                    // pressed.
                    MessageBox.Show(faildlistMsg+failedlist, "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                    return -1;

                }       
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Function to map a boolean text value to the SA attribute value
        /// </summary>
        /// <param name="sValue">string</param>
        /// <returns>"T", "F" or the value itself</returns>
        private string GetAttributeValue(string sValue)
        {
            // The comparison ignores case through ToUpper, so "true" and "True" both give "T" and
            // "false" gives "F". Any other text, such as "yes", is returned exactly as passed. A
            // null sValue throws at ToUpper.
            string attrValue = "";
            string trueText = "TRUE";
            string falseText = "FALSE";
            string upperValue = "";
            upperValue = sValue;
            upperValue = upperValue.ToUpper();
            if (upperValue == trueText)
            {
                attrValue = "T";
            }
            else if (upperValue == falseText)
            {
                attrValue = "F";
            }
            else
            {
                attrValue = sValue;
            }
            return attrValue;
        }
        #endregion

    }
   }
