/*
 * Small WinForms helpers for DataGridView: one blanks the placeholder image shown in empty image
 * cells, the other builds a detached copy of a grid's columns and cell values.
 */
using System;
using System.Windows.Forms;

namespace VirtualScannerLink
{
    class MyDataGridView
    {
        public static void PreventRedX(DataGridView dataGridView)
        {
            foreach (Object col in dataGridView.Columns)
            {
                if ((col is DataGridViewImageColumn))
                {
                    DataGridViewImageColumn tmpCol = (DataGridViewImageColumn) col;
                    // Empty image cells otherwise show the column's default error image; a null
                    // NullValue makes them draw nothing.
                    tmpCol.DefaultCellStyle.NullValue = null;
                }
            }
        }

        /// <summary>
        /// watch out, only manipulate data, row tags are not copied.
        /// </summary>
        public static DataGridView CopyDataGridView(DataGridView originalDataGridView)
        {
            // The copy is a new control with no parent. Any exception below makes the method
            // return null instead of a partial grid, so callers must check for null.
            DataGridView newDataGridView = new DataGridView();
            try
            {
               

                //Copy columns.
                if (newDataGridView.Columns.Count == 0)
                {
                    //Copy Columns.
                    foreach (DataGridViewColumn sourceDataGridViewColumn in originalDataGridView.Columns)
                    {
                        newDataGridView.Columns.Add(sourceDataGridViewColumn.Clone() as DataGridViewColumn);
                    }
                }

                //Copy rows.
                DataGridViewRow newRow = new DataGridViewRow();
                for (int i = 0; i < originalDataGridView.Rows.Count; i++)
                {
                    // The original's new-row line holds no data.
                    if (originalDataGridView.Rows[i].IsNewRow)
                    {
                        continue;
                    }
                    // The clone supplies a row shaped like the source. Values are then assigned
                    // cell by cell by position, which relies on the cloned columns being in the
                    // source order.
                    newRow = (DataGridViewRow)originalDataGridView.Rows[i].Clone();

                    int index = 0;
                    foreach (DataGridViewCell cell in originalDataGridView.Rows[i].Cells)
                    {
                        newRow.Cells[index].Value = cell.Value;
                        index++;
                    }

                    //Remove tag, only copy data.
                    newRow.Tag = null;
                    newDataGridView.Rows.Add(newRow);
                }
                newDataGridView.AllowUserToAddRows = false; //Finally, we don't need appended row.
                newDataGridView.Refresh();
            }
            catch
            {
                newDataGridView = null;
            }
            return newDataGridView;
        }
    }
}
