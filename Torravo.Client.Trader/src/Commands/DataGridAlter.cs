using System;
using System.Collections;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace Torravo.Client.Trader.Commands
{
    /// <summary>
    /// Builds a grid's columns from the rows it shows, one text column per public property.
    /// </summary>
    public class DataGridAlter
    {
        /// <summary>
        /// False when the grid has no rows to take the columns from and none of its own.
        /// </summary>
        public bool ColumnGeneratingDataGrid(DataGrid grid)
        {
            if (grid.Columns.Count > 0)
            {
                return true;
            }
            Type rowType = RowType(grid.ItemsSource);
            if (rowType == null)
            {
                return false;
            }
            grid.AutoGenerateColumns = false;
            foreach (var property in rowType.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                grid.Columns.Add(new DataGridTextColumn { Header = property.Name, Binding = new Binding(property.Name) });
            }
            return grid.Columns.Count > 0;
        }

        private static Type RowType(IEnumerable rows)
        {
            if (rows == null)
            {
                return null;
            }
            Type type = rows.GetType();
            return type.IsGenericType ? type.GetGenericArguments()[0] : rows.Cast<object>().Select(row => row.GetType()).FirstOrDefault();
        }
    }
}
