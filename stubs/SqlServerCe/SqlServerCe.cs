// Stand-in for System.Data.SqlServerCe (SQL Server Compact, a Windows-only database engine):
// the classes that PreparatTableAdapter uses, handing the work to SQLite through
// Microsoft.Data.Sqlite. A .sdf file here is a SQLite database.
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe {
	public class SqlCeConnection : SqliteConnection {
		/// <summary>
		/// Takes "Data Source = file:/dir\name.sdf;", as the device-style path from an assembly's
		/// CodeBase reads under Mono, and opens /dir/name.sdf.
		/// </summary>
		public override string ConnectionString {
			get { return base.ConnectionString; }
			set {
				// The base constructor sets it to null.
				if (value != null) {
					string path = value.Substring(value.IndexOf('=') + 1).Trim().TrimEnd(';');
					if (path.StartsWith("file:")) path = path.Substring("file:".Length);
					value = "Data Source=" + path.Replace('\\', '/');
				}
				base.ConnectionString = value;
			}
		}
	}

	public class SqlCeCommand : SqliteCommand {
	}

	public class SqlCeParameter : SqliteParameter {
		private DataRowVersion sourceVersion = DataRowVersion.Current;

		/// <summary>
		/// Kept here: SqliteParameter drops it, and the adapter reads the key of a changed or
		/// deleted row from its Original version.
		/// </summary>
		public override DataRowVersion SourceVersion {
			get { return sourceVersion; }
			set { sourceVersion = value; }
		}
	}

	public class SqlCeDataAdapter : DbDataAdapter {
		public new SqlCeCommand SelectCommand {
			get { return (SqlCeCommand) base.SelectCommand; }
			set { base.SelectCommand = value; }
		}

		public new SqlCeCommand InsertCommand {
			get { return (SqlCeCommand) base.InsertCommand; }
			set { base.InsertCommand = value; }
		}

		public new SqlCeCommand UpdateCommand {
			get { return (SqlCeCommand) base.UpdateCommand; }
			set { base.UpdateCommand = value; }
		}

		public new SqlCeCommand DeleteCommand {
			get { return (SqlCeCommand) base.DeleteCommand; }
			set { base.DeleteCommand = value; }
		}
	}
}
