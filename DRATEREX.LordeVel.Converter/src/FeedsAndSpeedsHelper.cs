/*
 * Turns a pipe-separated grid string of comma-separated cells into a DataTable, returning an empty
 * table for an unknown header tag or any failure.
 */
namespace DRATEREX.LordeVel.Converter
{
    using System;
    using System.Data;

    internal class FeedsAndSpeedsHelper
    {

        public void GetFnSDataFromResultGridString(string resultGrid, out DataTable fnSDataTable)
        {
            fnSDataTable = new DataTable();
            try
            {
                String[] rows = resultGrid.Split('|');

                String[] info = rows[0].Split(',');
                int firstRow;
                // "MiviNorResultGrid" puts column names in row 1, and "Property" puts them in row
                // 0.
                if (info[0] == "MiviNorResultGrid")
                    firstRow = 1;
                else if (info[0] == "Property")
                    firstRow = 0;
                else
                    return;

                if (firstRow >= rows.Length)
                    return;

                foreach (string cell in rows[firstRow].Split(','))
                    fnSDataTable.Columns.Add(cell);

                for (Int32 i = firstRow + 1; i < rows.Length; i++)
                {
                    String[] cells = rows[i].Split(',');
                    // A row with more cells than columns throws, and the catch then discards every
                    // row already added.
                    fnSDataTable.Rows.Add(cells);
                }
            }
            catch (Exception)
            {
                fnSDataTable = new DataTable();
            }
        }
    }
}
