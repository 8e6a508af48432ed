/*
 * Runs table Preparat of sls.sdf through the adapter's direct Insert, Update and Delete calls and
 * one batch Update from the DataSet, refilling and printing the table after each step. The batch
 * step needs the rows that the previous Print loaded into dataSet.Preparat.
 */
namespace PreparatExample {
    #region

    using System;
    using System.Data;
    using SLS;
    using SLS.slsDataSetTableAdapters;

    #endregion

    /// <summary>
    /// Writes rows into table Preparat of the sls.sdf beside the program, prints the table after
    /// each step, and deletes its rows again at the end.
    /// </summary>
    class Program {
        static void Main(string[] args) {
            PreparatTableAdapter adapter = new PreparatTableAdapter();
            slsDataSet dataSet = new slsDataSet();

            adapter.Insert(1, 1, 1, null, "Aspirin", "Acidum acetylsalicylicum", "Pain & fever");
            adapter.Insert(2, 1, 2, 3, "Paracetamol", "Paracetamolum", null);
            adapter.Insert(3, 2, null, null, "Iodine", null, null);
            Print("Insert 1, 2, 3", adapter, dataSet);

            // As the step's label says, the row with Number 2 is written back with Number 20 and
            // Description "500 mg".
            adapter.Update(20, 1, 2, 3, "Paracetamol", "Paracetamolum", "500 mg", 2);
            Print("Update 2 to 20", adapter, dataSet);

            // Find only finds the row because the previous Print filled the table from the
            // database.
            DataRow row = dataSet.Preparat.Rows.Find(3L);
            row["LatTitle"] = "Iodum";
            dataSet.Preparat.Rows.Find(1L).Delete();
            // Only the rows changed since the fill are sent: the edited row 3 and the deleted row
            // 1.
            adapter.Update(dataSet);
            Print("Update from the DataSet: 3 changed, 1 deleted", adapter, dataSet);

            adapter.Delete(20);
            adapter.Delete(3);
            Print("Delete 20 and 3", adapter, dataSet);
        }

        static void Print(string step, PreparatTableAdapter adapter, slsDataSet dataSet) {
            // count is the number of rows Fill read; the loop prints every row the table holds,
            // which Fill merges into by the primary key rather than emptying first.
            int count = adapter.Fill(dataSet.Preparat);
            Console.WriteLine(step + ": " + count + " rows");
            foreach (DataRow row in dataSet.Preparat.Rows) {
                Console.Write(" ");
                foreach (object item in row.ItemArray) {
                    Console.Write(" | " + (item == DBNull.Value ? "NULL" : item));
                }
                Console.WriteLine();
            }
        }
    }
}
