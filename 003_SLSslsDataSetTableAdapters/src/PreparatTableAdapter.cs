/*
 * Reads and writes rows of the Preparat table in a SQL Server Compact database file through one
 * SqlCeDataAdapter. The adapter, the single SELECT command and the connection are each built on
 * first read of their properties, and every command is given the same connection, so assigning
 * Connection re-points the commands already built. Fill and GetData load the SELECT result into a
 * PreparatDataTable. The Update overloads that take a data set, table or rows let the adapter run
 * insert, update or delete per changed row. Insert, the scalar Update and Delete set parameters by
 * position and run their command directly, opening the connection only when it is not already
 * open.
 */
namespace SLS.slsDataSetTableAdapters {
    #region

    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Data.SqlServerCe;

    #endregion

    /// <summary>
    /// DataObjectAttribute(true) lists the class as a data component for design-time data binding,
    /// and DesignerCategory("code") makes the designer open it in code view.
    /// </summary>
    [DesignerCategoryAttribute("code"), DataObjectAttribute(true)]
    public class PreparatTableAdapter : Component {
        /// <summary>
        /// Built by InitAdapter on the first read of Adapter and holding the insert, update and
        /// delete commands; its SelectCommand is set from CommandCollection by Fill and GetData
        /// just before each load.
        /// </summary>
        private SqlCeDataAdapter _adapter;
        private bool _clearBeforeFill;
        /// <summary>
        /// Holds one command, the SELECT of all seven Preparat columns, at index 0.
        /// </summary>
        private SqlCeCommand[] _commandCollection;
        /// <summary>
        /// Shared by every command; built by InitConnection on first read unless a value is
        /// assigned to Connection first.
        /// </summary>
        private SqlCeConnection _connection;

        [DebuggerNonUserCode]
        public PreparatTableAdapter() {
            // With true, Fill empties the target table before loading, so a repeated Fill does not
            // keep rows from an earlier load.
            ClearBeforeFill = true;
        }

        /// <summary>
        /// Deletes the row whose Number equals p1 and returns the count from ExecuteNonQuery, e.g.
        /// 1 when such a row exists and 0 when none does.
        /// </summary>
        [DebuggerNonUserCode]
        [DataObjectMethod(DataObjectMethodType.Delete, true)]
        public virtual int Delete(long p1) {
            ((SqlCeParameter) (Adapter.DeleteCommand.Parameters[0])).Value = ((long) (p1));
            int returnValue;
            // The state is saved before any Open so the finally block can tell whether this method
            // opened the connection.
            ConnectionState previousConnectionState = Adapter.DeleteCommand.Connection.State;
            // Open is a flag value, so the bitwise test asks whether the Open bit is set rather
            // than comparing the whole state.
            if (((Adapter.DeleteCommand.Connection.State & ConnectionState.Open)
                 != ConnectionState.Open)) {
                Adapter.DeleteCommand.Connection.Open();
            }
            try {
                returnValue = Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // Closes only a connection that was closed on entry, so a connection the caller
                // opened beforehand stays open after the call, also when ExecuteNonQuery throws.
                if ((previousConnectionState == ConnectionState.Closed)) {
                    Adapter.DeleteCommand.Connection.Close();
                }
            }
            return returnValue;
        }

        [DebuggerNonUserCode]
        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        public virtual int Fill(slsDataSet.PreparatDataTable dataTable) {
            // SelectCommand is set on every call because it is the adapter's only select slot; the
            // adapter opens and closes a closed connection around the load itself, and the return
            // value is the number of rows added or refreshed.
            Adapter.SelectCommand = CommandCollection[0];
            if (ClearBeforeFill) {
                dataTable.Clear();
            }
            return Adapter.Fill(dataTable);
        }

        [DebuggerNonUserCode]
        [DataObjectMethod(DataObjectMethodType.Select, true)]
        public virtual slsDataSet.PreparatDataTable GetData() {
            Adapter.SelectCommand = CommandCollection[0];
            // A new table is always empty, so ClearBeforeFill plays no part here.
            slsDataSet.PreparatDataTable dataTable = new slsDataSet.PreparatDataTable();
            Adapter.Fill(dataTable);
            return dataTable;
        }

        /// <summary>
        /// Builds the adapter and its three commands; each command reads the Connection property,
        /// which builds the connection on first use, and the parameter order here must match the
        /// indexes used by Insert, Update and Delete.
        /// </summary>
        [DebuggerNonUserCode]
        private void InitAdapter() {
            this._adapter = new SqlCeDataAdapter();
            DataTableMapping tableMapping = new DataTableMapping();
            // "Table" is the source name the adapter gives to a query result, so this mapping
            // sends loaded rows to the Preparat table with each column kept under the same name.
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "Preparat";
            tableMapping.ColumnMappings.Add("Number", "Number");
            tableMapping.ColumnMappings.Add("RazdelNumber", "RazdelNumber");
            tableMapping.ColumnMappings.Add("ChapterNumber", "ChapterNumber");
            tableMapping.ColumnMappings.Add("PointNumber", "PointNumber");
            tableMapping.ColumnMappings.Add("Title", "Title");
            tableMapping.ColumnMappings.Add("LatTitle", "LatTitle");
            tableMapping.ColumnMappings.Add("Description", "Description");
            this._adapter.TableMappings.Add(tableMapping);
            this._adapter.DeleteCommand = new SqlCeCommand();
            this._adapter.DeleteCommand.Connection = Connection;
            this._adapter.DeleteCommand.CommandText = "DELETE FROM [Preparat] WHERE (([Number] = @p1))";
            this._adapter.DeleteCommand.CommandType = CommandType.Text;
            SqlCeParameter param = new SqlCeParameter();
            param.ParameterName = "@p1";
            param.DbType = DbType.Int64;
            param.IsNullable = true;
            param.SourceColumn = "Number";
            // Taking the Original version means that when a deleted row is saved through Update,
            // the key is the Number as loaded, not any later edit.
            param.SourceVersion = DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param);
            // Parameters @p1 to @p7 are added in column order and are filled by index 0 to 6 in
            // Insert, or from the matching SourceColumn when the adapter saves an added row.
            this._adapter.InsertCommand = new SqlCeCommand();
            this._adapter.InsertCommand.Connection = Connection;
            this._adapter.InsertCommand.CommandText =
                "INSERT INTO [Preparat] ([Number], [RazdelNumber], [ChapterNumber], [PointNumber], [Title], [LatTitle], [Description]) VALUES (@p1, @p2, @p3, @p4, @p5, @p6, @p7)";
            this._adapter.InsertCommand.CommandType = CommandType.Text;
            param = new SqlCeParameter();
            param.ParameterName = "@p1";
            param.DbType = DbType.Int64;
            param.IsNullable = true;
            param.SourceColumn = "Number";
            this._adapter.InsertCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p2";
            param.DbType = DbType.Int64;
            param.IsNullable = true;
            param.SourceColumn = "RazdelNumber";
            this._adapter.InsertCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p3";
            param.DbType = DbType.Int64;
            param.IsNullable = true;
            param.SourceColumn = "ChapterNumber";
            this._adapter.InsertCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p4";
            param.DbType = DbType.Int64;
            param.IsNullable = true;
            param.SourceColumn = "PointNumber";
            this._adapter.InsertCommand.Parameters.Add(param);
            // No DbType is set for the three text parameters, so their type is inferred from the
            // value assigned at run time.
            param = new SqlCeParameter();
            param.ParameterName = "@p5";
            param.IsNullable = true;
            param.SourceColumn = "Title";
            this._adapter.InsertCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p6";
            param.IsNullable = true;
            param.SourceColumn = "LatTitle";
            this._adapter.InsertCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p7";
            param.IsNullable = true;
            param.SourceColumn = "Description";
            this._adapter.InsertCommand.Parameters.Add(param);
            this._adapter.UpdateCommand = new SqlCeCommand();
            this._adapter.UpdateCommand.Connection = Connection;
            // SET writes @p1 to @p7 from the current values, while WHERE matches @p8, the original
            // Number, so a row whose Number was edited still finds its stored row.
            this._adapter.UpdateCommand.CommandText =
                "UPDATE [Preparat] SET [Number] = @p1, [RazdelNumber] = @p2, [ChapterNumber] = @p3, [PointNumber] = @p4, [Title] = @p5, [LatTitle] = @p6, [Description] = @p7 WHERE (([Number] = @p8))";
            this._adapter.UpdateCommand.CommandType = CommandType.Text;
            param = new SqlCeParameter();
            param.ParameterName = "@p1";
            param.DbType = DbType.Int64;
            param.IsNullable = true;
            param.SourceColumn = "Number";
            this._adapter.UpdateCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p2";
            param.DbType = DbType.Int64;
            param.IsNullable = true;
            param.SourceColumn = "RazdelNumber";
            this._adapter.UpdateCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p3";
            param.DbType = DbType.Int64;
            param.IsNullable = true;
            param.SourceColumn = "ChapterNumber";
            this._adapter.UpdateCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p4";
            param.DbType = DbType.Int64;
            param.IsNullable = true;
            param.SourceColumn = "PointNumber";
            this._adapter.UpdateCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p5";
            param.IsNullable = true;
            param.SourceColumn = "Title";
            this._adapter.UpdateCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p6";
            param.IsNullable = true;
            param.SourceColumn = "LatTitle";
            this._adapter.UpdateCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p7";
            param.IsNullable = true;
            param.SourceColumn = "Description";
            this._adapter.UpdateCommand.Parameters.Add(param);
            param = new SqlCeParameter();
            param.ParameterName = "@p8";
            param.DbType = DbType.Int64;
            param.IsNullable = true;
            param.SourceColumn = "Number";
            // The Original version for @p8 is what lets the WHERE clause use the key as it was
            // loaded.
            param.SourceVersion = DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param);
        }

        [DebuggerNonUserCode]
        private void InitCommandCollection() {
            // One slot only; Fill and GetData both use index 0.
            this._commandCollection = new SqlCeCommand[1];
            this._commandCollection[0] = new SqlCeCommand();
            this._commandCollection[0].Connection = Connection;
            this._commandCollection[0].CommandText =
                "SELECT [Number], [RazdelNumber], [ChapterNumber], [PointNumber], [Title], [LatTitle], [Description] FROM [Preparat]";
            this._commandCollection[0].CommandType = CommandType.Text;
        }

        [DebuggerNonUserCode]
        private void InitConnection() {
            // The data source is sls.sdf in the directory taken from the executing assembly's
            // CodeBase, joined with a backslash.
            this._connection = new SqlCeConnection();
            this._connection.ConnectionString = "Data Source =" +
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) +
                "\\sls.sdf;";
        }

        /// <summary>
        /// Inserts one row from scalar values; p1, the Number, is required, while a null p2 to p7
        /// is stored as DBNull. For example, Insert(5, null, 2, null, "A", null, null) sends 5,
        /// DBNull, 2, DBNull, "A", DBNull, DBNull, and the method returns the affected count,
        /// normally 1.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Insert, true)]
        [DebuggerNonUserCode]
        public virtual int Insert(long p1, System.Nullable<long> p2, System.Nullable<long> p3, System.Nullable<long> p4, string p5, string p6, string p7) {
            ((SqlCeParameter) (Adapter.InsertCommand.Parameters[0])).Value = ((long) (p1));
            if ((p2.HasValue == true)) {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[1])).Value = ((long) (p2.Value));
            }
            else {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((p3.HasValue == true)) {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[2])).Value = ((long) (p3.Value));
            }
            else {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((p4.HasValue == true)) {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[3])).Value = ((long) (p4.Value));
            }
            else {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            // A null string becomes DBNull.Value so that a database NULL is sent.
            if ((p5 == null)) {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[4])).Value = ((string) (p5));
            }
            if ((p6 == null)) {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[5])).Value = ((string) (p6));
            }
            if ((p7 == null)) {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((SqlCeParameter) (Adapter.InsertCommand.Parameters[6])).Value = ((string) (p7));
            }
            int returnValue;
            // Same open and close handling as Delete: only a connection closed on entry is closed
            // again afterwards.
            ConnectionState previousConnectionState = Adapter.InsertCommand.Connection.State;
            if (((Adapter.InsertCommand.Connection.State & ConnectionState.Open)
                 != ConnectionState.Open)) {
                Adapter.InsertCommand.Connection.Open();
            }
            try {
                returnValue = Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Saves the changed rows of the Preparat table in the data set: added rows run
        /// InsertCommand, modified rows UpdateCommand and deleted rows DeleteCommand, and the
        /// result is the number of rows saved.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual int Update(slsDataSet dataSet) {
            return Adapter.Update(dataSet, "Preparat");
        }

        [DebuggerNonUserCode]
        public virtual int Update(DataRow[] dataRows) {
            // Saves only the given rows, each by its row state, with the same commands.
            return Adapter.Update(dataRows);
        }

        [DebuggerNonUserCode]
        public virtual int Update(slsDataSet.PreparatDataTable dataTable) {
            // Same as the data set overload, but for a table passed in directly.
            return Adapter.Update(dataTable);
        }

        [DebuggerNonUserCode]
        public virtual int Update(DataRow dataRow) {
            // Wraps the single row in a one-element array so the array overload of the adapter can
            // be used.
            return Adapter.Update(new DataRow[] {
                                                    dataRow});
        }

        /// <summary>
        /// Updates by key: p1 to p7 are the new values and p8 is the Number of the row to change,
        /// so Update(7, ..., 5) renumbers row 5 to 7 and returns the affected count, 0 when no row
        /// has Number 5.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Update, true)]
        [DebuggerNonUserCode]
        public virtual int Update(long p1, System.Nullable<long> p2, System.Nullable<long> p3, System.Nullable<long> p4, string p5, string p6, string p7, long p8) {
            ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[0])).Value = ((long) (p1));
            if ((p2.HasValue == true)) {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[1])).Value = ((long) (p2.Value));
            }
            else {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((p3.HasValue == true)) {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[2])).Value = ((long) (p3.Value));
            }
            else {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((p4.HasValue == true)) {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[3])).Value = ((long) (p4.Value));
            }
            else {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            if ((p5 == null)) {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[4])).Value = ((string) (p5));
            }
            if ((p6 == null)) {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[5])).Value = ((string) (p6));
            }
            if ((p7 == null)) {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[6])).Value = ((string) (p7));
            }
            ((SqlCeParameter) (Adapter.UpdateCommand.Parameters[7])).Value = ((long) (p8));
            int returnValue;
            // The saved state lets the finally block close the connection only when this method
            // opened it.
            ConnectionState previousConnectionState = Adapter.UpdateCommand.Connection.State;
            if (((Adapter.UpdateCommand.Connection.State & ConnectionState.Open)
                 != ConnectionState.Open)) {
                Adapter.UpdateCommand.Connection.Open();
            }
            try {
                returnValue = Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Built on first read, so the commands exist only once something reads Adapter, which also
        /// builds Connection.
        /// </summary>
        [DebuggerNonUserCode]
        private SqlCeDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    InitAdapter();
                }
                return this._adapter;
            }
        }

        [DebuggerNonUserCode]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }

        [DebuggerNonUserCode]
        protected SqlCeCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    InitCommandCollection();
                }
                return this._commandCollection;
            }
        }

        [DebuggerNonUserCode]
        internal SqlCeConnection Connection {
            get {
                if ((this._connection == null)) {
                    InitConnection();
                }
                return this._connection;
            }
            set {
                this._connection = value;
                // Reading Adapter here builds the adapter first when needed; InitAdapter then
                // reads Connection, which already returns the new value, so the new commands get
                // it too.
                if ((Adapter.InsertCommand != null)) {
                    Adapter.InsertCommand.Connection = value;
                }
                if ((Adapter.DeleteCommand != null)) {
                    Adapter.DeleteCommand.Connection = value;
                }
                if ((Adapter.UpdateCommand != null)) {
                    Adapter.UpdateCommand.Connection = value;
                }
                // CommandCollection is likewise built on first read, and each entry is
                // null-checked before its connection is replaced.
                for (int i = 0; (i < CommandCollection.Length); i = (i + 1)) {
                    if ((CommandCollection[i] != null)) {
                        CommandCollection[i].Connection = value;
                    }
                }
            }
        }
    }
}
