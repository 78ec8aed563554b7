namespace DRATEREX.LordeVel.Converter
{
    using System;
    using System.Data;

    internal class FeedsAndSpeedsHelper
    {

        public void GetFnSDataFromResultGridString(string ResultGrid , out DataTable FnSDataTable)
        {
            FnSDataTable = new DataTable();
            try
            {
                String[] tables = ResultGrid.Split('|');

                String[] info = tables[0].Split(',');
                int FirstRow;
                if (info[0] == "MiviNorResultGrid")
                    FirstRow = 1;
                else if (info[0] == "Property")
                    FirstRow = 0;
                else
                    return;

                if (FirstRow >= tables.Length)
                    return;

                foreach (string cell in tables[FirstRow].Split(','))
                    FnSDataTable.Columns.Add(cell);

                for (Int32 inx = FirstRow + 1; inx < tables.Length; inx++)
                {
                    String[] cells = (tables[inx]).Split(',');
                    FnSDataTable.Rows.Add(cells);
                }
            }
            catch (Exception)
            {
                FnSDataTable = new DataTable();
            }
        }
    }
}
