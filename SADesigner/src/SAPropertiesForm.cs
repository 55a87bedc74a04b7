/*
 * The properties dialog of one symbol: its name and those of description, type and subtypes that
 * the diagram shows for its minor type in the current BPMN diagramming mode. OK writes them to the
 * symbol and its shape.
 */
using System;
using System.Windows.Forms;

namespace SADesigner
{
    public class SAPropertiesForm : Form
    {
        /// <summary>
        /// Holds the diagram whose display rules decide which rows this symbol's dialog shows.
        /// </summary>
        private readonly DocEventSink documentSink;
        private readonly TableLayoutPanel table = new TableLayoutPanel();
        private readonly TextBox nameBox = new TextBox();
        private readonly TextBox descriptionBox = new TextBox();
        /// <summary>
        /// Each of these is null when its row is not shown, and ok_Click then leaves that index of
        /// the symbol as it was.
        /// </summary>
        private ComboBox typeBox, subTypeBox, subTypeBox1;
        private SASymbol symbol;

        public SAPropertiesForm(DocEventSink documentSink)
        {
            this.documentSink = documentSink;
            Text = "Properties";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // AddRow always adds a label and then its control, so the two columns pair each label
            // with its field row by row.
            table.ColumnCount = 2;
            table.AutoSize = true;
            table.Dock = DockStyle.Fill;
            Controls.Add(table);
            nameBox.Width = descriptionBox.Width = 250;
            descriptionBox.Multiline = true;
            descriptionBox.Height = 60;
        }

        public SASymbol Symbol
        {
            get { return symbol; }
            set
            {
                symbol = value;
                SADiagram diagram = documentSink.saDiagram;
                long minorType = symbol.MinorTypeNumber;
                SAMaster master = symbol.saMaster;
                // Setting Symbol rebuilds the whole table, so assigning a second symbol replaces
                // the rows instead of adding to them. The name and description boxes are reused,
                // while the lists and buttons are created anew.
                table.Controls.Clear();
                AddRow("Name", nameBox);
                nameBox.Text = symbol.Name;
                if (diagram.DisplayDescription(minorType))
                {
                    // The description box sits in the table only in this case, and ok_Click checks
                    // its Parent to know whether to write the description back.
                    AddRow("Description", descriptionBox);
                    descriptionBox.Text = symbol.Description;
                }
                // A list row appears only when the diagram shows it for this minor type and the
                // master has a non-empty list for it. Otherwise AddList adds nothing and returns
                // null.
                typeBox = diagram.DisplayType(minorType) ? AddList(master.TypeLabel, master.TypeList, symbol.TypeIndex) : null;
                subTypeBox = diagram.DisplaySubType(minorType) ? AddList(master.SubTypeLabel, master.SubTypeList, symbol.SubTypeIndex) : null;
                subTypeBox1 = diagram.DisplaySubType1(minorType) ? AddList(master.SubTypeLabel1, master.SubTypeList1, symbol.SubTypeIndex1) : null;

                // The button's DialogResult closes the dialog after ok_Click has written the
                // values.
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                ok.Click += ok_Click;
                table.Controls.Add(ok);
                table.Controls.Add(cancel);
                AcceptButton = ok;
                CancelButton = cancel;
            }
        }

        private void AddRow(string label, Control control)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }

        /// <summary>A drop-down of the list with the current index chosen; none when the master has no such list.</summary>
        private ComboBox AddList(string label, string[] list, int index)
        {
            if (list == null || list.Length == 0)
            {
                return null;
            }
            ComboBox box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
            box.Items.AddRange(list);
            // An index outside the list shows no choice. For example, -1 for a symbol with no type
            // yet, or 5 in a three-entry list.
            box.SelectedIndex = index >= 0 && index < list.Length ? index : -1;
            AddRow(label, box);
            return box;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            symbol.Name = nameBox.Text;
            // The Parent is null when the row was left out, because Controls.Clear detaches the
            // box from the table.
            if (descriptionBox.Parent != null)
            {
                symbol.Description = descriptionBox.Text;
            }
            // A list with no choice made keeps the symbol's current index.
            if (typeBox != null && typeBox.SelectedIndex >= 0)
            {
                symbol.TypeIndex = typeBox.SelectedIndex;
            }
            if (subTypeBox != null && subTypeBox.SelectedIndex >= 0)
            {
                symbol.SubTypeIndex = subTypeBox.SelectedIndex;
            }
            if (subTypeBox1 != null && subTypeBox1.SelectedIndex >= 0)
            {
                symbol.SubTypeIndex1 = subTypeBox1.SelectedIndex;
            }
            // Writes every property back to the shape, including the chosen indexes as list-cell
            // formulas.
            symbol.SetShapeFromProperties();
        }
    }
}
