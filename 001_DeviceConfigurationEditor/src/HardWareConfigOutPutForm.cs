/*
 * A bottom-docked pane that lists devices in a read-only three-column grid and ties each row to a
 * device GUID through guidRows. Callers fill it with either AddRow overload, and each overload
 * rebuilds the grid rows and the row-to-GUID map together. A single click sends the row's GUID to
 * SetSelect on every open NetWorkConfigForm and HardWareConfigForm. A double click passes the GUID
 * to CommFunClass.OpenSelectForm. CloseResource empties the grid rows but leaves guidRows as it
 * was.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Views;
using static _3S.CoDeSys.Core.SystemInstances;
using DeviceConfigurationEditor.UI;
using DeviceConfigurationEditor.Util;
namespace DeviceConfigurationEditor
{
    public partial class HardWareConfigOutPutForm : UserControl, IView
    {
        /// <summary>
        /// Column header texts, paired by index with names and with the three columns that Init
        /// creates.
        /// </summary>
        private String[] Header = { Res.MachineSlotNumber, Res.DeviceName, Res.Describe };

        /// <summary>
        /// Used both as each column's Name and as its DataPropertyName.
        /// </summary>
        private string[] names = new string[] {  "soltid", "devicename", "desc" };
        /// <summary>
        /// Maps a grid row index to the GUID of the device shown in that row; the click handlers
        /// read it to find which device a row stands for.
        /// </summary>
        private Dictionary<int, Guid> guidRows = new Dictionary<int, Guid>();
        public HardWareConfigOutPutForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it adds columns to the grid that the designer
            // code creates.
            Init();

        }

        private void Init()
        {
            DeviceInfodgv.AllowUserToResizeColumns = true;
            DeviceInfodgv.ColumnHeadersHeightSizeMode =
                   DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // The count is fixed at three, so names and Header must each hold at least three
            // entries.
            for (int i = 0; i < 3; i++)
            {
                DataGridViewColumn column = new DataGridViewTextBoxColumn();
                column.Name = names[i];
                column.HeaderText = Header[i];
                column.ReadOnly = true;
                column.DataPropertyName = names[i];
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                // Only the description column stretches to fill the remaining width.
                if (i==2)
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                this.DeviceInfodgv.Columns.Add(column);
            }
        }
        public void CloseResource()
        {
            // Only the rows are removed; guidRows keeps its entries until the next AddRow call.
            this.DeviceInfodgv.Rows.Clear();
        }

        /// <summary>
        /// Replaces all rows with one row per entry, and each value array needs at least three
        /// strings. The row whose key equals selectedGuid ends up as the only selected row. If no
        /// key matches, the selection stays as the grid left it.
        /// </summary>
        public void AddRow(Dictionary<Guid, string[]> keyValues, Guid selectedGuid)
        {
            // Rows and map are cleared together, so row indices restart at 0 and the guidRows keys
            // line up with the new rows.
            this.DeviceInfodgv.Rows.Clear();
            guidRows.Clear();
            foreach (KeyValuePair<Guid, string[]> kv in keyValues)
            {
                int indexrow = DeviceInfodgv.Rows.Add();
                DeviceInfodgv.Rows[indexrow].Cells[0].Value = kv.Value[0];
                DeviceInfodgv.Rows[indexrow].Cells[1].Value = kv.Value[1];
                DeviceInfodgv.Rows[indexrow].Cells[2].Value = kv.Value[2];
                guidRows.Add(indexrow,kv.Key);
                if (selectedGuid==kv.Key)
                {
                    // Deselects every row selected so far, so the matching row ends up as the only
                    // selected one.
                    foreach (var item in DeviceInfodgv.SelectedRows)
                    {
                        (item as DataGridViewRow).Selected = false;
                    }
                    DeviceInfodgv.Rows[indexrow].Selected = true;
                }
             }
         }
        /// <summary>
        /// Replaces the grid with exactly one row for guid; strings needs at least three entries,
        /// and the selection is left untouched.
        /// </summary>
        public void AddRow(string[] strings,Guid guid)
        {
            this.DeviceInfodgv.Rows.Clear();
            guidRows.Clear();
            int indexrow = DeviceInfodgv.Rows.Add();
            DeviceInfodgv.Rows[indexrow].Cells[0].Value = strings[0];
            DeviceInfodgv.Rows[indexrow].Cells[1].Value = strings[1];
            DeviceInfodgv.Rows[indexrow].Cells[2].Value = strings[2];
            guidRows.Add(indexrow, guid);
        }

     
        #region IView 成员

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            get { return null; }
        }

        public string Caption
        {
            get { return Res.ConfigureDeviceInformationOutput; }
        }

        public string Description
        {
            get { return Res.ConfigureDeviceInformationOutput; }
        }

        public Icon SmallIcon
        {
            get { return Properties.Resources.netNodeimg; }
        }

        public Icon LargeIcon
        {
            get { return Properties.Resources.netNodeimg; }
        }

        /// <summary>
        /// Docking is limited to the bottom, both by default and as the only allowed position.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Bottom; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Bottom; }
        }

        /// <summary>
        /// Reports every standard command as available, while ExecuteStandardCommand does nothing
        /// with them.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return true;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {

        }

        private void DeviceInfodgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Walks the open editor views once for each editor type; the ContainsKey check skips
            // clicks on the header row (RowIndex -1) and on any row without a mapped GUID.
            foreach (IEditorView view in Engine.Frame.GetEditorViews())
            {
                if (typeof(NetWorkConfigForm) == view.GetType())
                {
                    if(guidRows.ContainsKey( e.RowIndex))
                    (view as NetWorkConfigForm).SetSelect(guidRows[e.RowIndex]);
                }
            }
            foreach (IEditorView view in Engine.Frame.GetEditorViews())
            {
                if (typeof(HardWareConfigForm) == view.GetType())
                {
                    if (guidRows.ContainsKey(e.RowIndex))
                        (view as HardWareConfigForm).SetSelect(guidRows[e.RowIndex]);
                }
            }
        }

        private void DeviceInfodgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Same guard as the single click, so double-clicking the header row opens nothing.
            if (guidRows.ContainsKey(e.RowIndex))
            Controller.CommFunClass.OpenSelectForm(guidRows[e.RowIndex]);
        }


        #endregion

       

    
    }
}
