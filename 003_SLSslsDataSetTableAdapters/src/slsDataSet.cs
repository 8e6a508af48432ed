/*
 * Defines a typed DataSet with one table, Preparat, whose seven columns are built in code with
 * Number as the primary key. The constructor creates the table and adds it to Tables, and the
 * Preparat property returns that same instance, so rows filled through it belong to the DataSet.
 */
namespace SLS {
    #region

    using System;
    using System.Data;

    #endregion

    /// <summary>
    /// Typed DataSet of the database sls.sdf. It holds the table Preparat.
    /// </summary>
    public class slsDataSet : DataSet {
        private PreparatDataTable tablePreparat;

        public slsDataSet() {
            this.DataSetName = "slsDataSet";
            this.tablePreparat = new PreparatDataTable();
            this.Tables.Add(this.tablePreparat);
        }

        public PreparatDataTable Preparat {
            get {
                return this.tablePreparat;
            }
        }

        /// <summary>
        /// The seven columns of table Preparat, keyed on Number.
        /// </summary>
        public class PreparatDataTable : DataTable {
            public PreparatDataTable() : base("Preparat") {
                // Only Number refuses DBNull; the other columns keep the default AllowDBNull of
                // true, which the example's null arguments rely on.
                DataColumn number = this.Columns.Add("Number", typeof(long));
                number.AllowDBNull = false;
                this.Columns.Add("RazdelNumber", typeof(long));
                this.Columns.Add("ChapterNumber", typeof(long));
                this.Columns.Add("PointNumber", typeof(long));
                this.Columns.Add("Title", typeof(string));
                this.Columns.Add("LatTitle", typeof(string));
                this.Columns.Add("Description", typeof(string));
                // The key makes Number unique, so Rows.Find looks rows up by it and a second row
                // with the same Number throws a ConstraintException.
                this.PrimaryKey = new DataColumn[] {
                                                       number};
            }
        }
    }
}
