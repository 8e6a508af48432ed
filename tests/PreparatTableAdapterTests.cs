/*
 * Tests the table adapter for the Preparat table against a SQL Server Compact file. Each test
 * copies the shipped sls.sdf to a unique temp file and connects the adapter to it, so no test sees
 * another's rows. Data goes in through Insert, Update and Delete. It is read back through Fill or
 * GetData across the seven columns Number, RazdelNumber, ChapterNumber, PointNumber, Title,
 * LatTitle and Description.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using SLS;
using SLS.slsDataSetTableAdapters;
using Xunit;

namespace Tests {
	public class PreparatTableAdapterTests {
		PreparatTableAdapter adapter = new PreparatTableAdapter();

		public PreparatTableAdapterTests() {
			// Each test works on its own copy of the shipped, empty database.
			string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".sdf");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sls.sdf"), copy);
			SqlCeConnection connection = new SqlCeConnection();
			connection.ConnectionString = "Data Source =" + copy + ";";
			adapter.Connection = connection;
		}

		slsDataSet.PreparatDataTable Filled() {
			slsDataSet.PreparatDataTable table = new slsDataSet.PreparatDataTable();
			adapter.Fill(table);
			return table;
		}

		[Fact]
		public void InsertedValuesAndNullsAreReadBackByFill() {
			// Insert returns the count of rows written; null is stored as DBNull, while an empty
			// string stays "".
			Assert.Equal(1, adapter.Insert(7, 1, 2, null, "Aspirin", "", null));
			slsDataSet.PreparatDataTable table = Filled();
			Assert.Equal(1, table.Rows.Count);
			DataRow row = table.Rows[0];
			// Integer columns read back as long, which is why the expected values carry the L
			// suffix.
			Assert.Equal(7L, row["Number"]);
			Assert.Equal(1L, row["RazdelNumber"]);
			Assert.Equal(2L, row["ChapterNumber"]);
			Assert.Equal(DBNull.Value, row["PointNumber"]);
			Assert.Equal("Aspirin", row["Title"]);
			Assert.Equal("", row["LatTitle"]);
			Assert.Equal(DBNull.Value, row["Description"]);
		}

		[Fact]
		public void UpdateByValuesFindsTheRowByItsOldNumber() {
			adapter.Insert(1, 1, 1, 1, "Old", null, null);
			// The last argument is the row's current Number; 99 matches no row, so the second call
			// changes nothing and returns 0.
			Assert.Equal(1, adapter.Update(5, null, 3, 4, "New", "Novum", "d", 1));
			Assert.Equal(0, adapter.Update(6, null, null, null, null, null, null, 99));
			DataRow row = adapter.GetData().Rows[0];
			Assert.Equal(new object[] { 5L, DBNull.Value, 3L, 4L, "New", "Novum", "d" }, row.ItemArray);
		}

		[Fact]
		public void UpdateOfATableSendsEachRowByItsState() {
			adapter.Insert(1, null, null, null, "Modified", null, null);
			adapter.Insert(2, null, null, null, "Deleted", null, null);
			slsDataSet.PreparatDataTable table = adapter.GetData();
			// Rows.Find by Number works because Number is the table's primary key.
			DataRow modified = table.Rows.Find(1L);
			modified["Number"] = 10L;
			modified["Title"] = "Changed";
			table.Rows.Find(2L).Delete();
			table.Rows.Add(new object[] { 3L, 1L, null, null, "Added", null, null });

			// The count of 3 is one modified, one deleted and one added row, each sent according
			// to its row state.
			Assert.Equal(3, adapter.Update(table));

			table = Filled();
			Assert.Equal(2, table.Rows.Count);
			Assert.Equal("Changed", table.Rows.Find(10L)["Title"]);
			Assert.Equal("Added", table.Rows.Find(3L)["Title"]);
		}

		[Fact]
		public void DeleteReturnsTheCountOfRowsRemoved() {
			adapter.Insert(1, null, null, null, null, null, null);
			Assert.Equal(0, adapter.Delete(2));
			Assert.Equal(1, adapter.Delete(1));
			Assert.Equal(0, Filled().Rows.Count);
		}

		[Fact]
		public void ClearBeforeFillDecidesWhetherLocalRowsStay() {
			adapter.Insert(1, null, null, null, "Stored", null, null);
			slsDataSet.PreparatDataTable table = new slsDataSet.PreparatDataTable();
			table.Rows.Add(new object[] { 2L, null, null, null, "Local", null, null });

			adapter.ClearBeforeFill = false;
			// With clearing off, the second Fill merges the stored row by key instead of adding a
			// copy, so the local row plus the stored row make 2.
			Assert.Equal(1, adapter.Fill(table));
			Assert.Equal(1, adapter.Fill(table));
			Assert.Equal(2, table.Rows.Count);

			adapter.ClearBeforeFill = true;
			// With clearing on, the local row 2 is dropped and only the stored row is left.
			Assert.Equal(1, adapter.Fill(table));
			Assert.Equal(1, table.Rows.Count);
			Assert.Equal("Stored", table.Rows[0]["Title"]);
		}
	}
}
