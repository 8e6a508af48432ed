/*
 * Tests ColorSelector, the DrawGrid cursor, painting and scroll bars, PropertyTree's keys and
 * clicks, and the colour plug-in's round trip through ConfigParser. Modal dialogs are answered by
 * timers that DialogAnswers or the test starts before the blocking call. UserTree and UserGrid
 * call the protected handlers directly, so keys and clicks act without a user. The expected
 * numbers follow from the cell sizes noted above Grid and Tree.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ExtControls;
using mChat.Controls;
using mChat.Core;
using mChat.Plugins.ColorInterface;
using Xunit;

namespace Tests {
	/// <summary>
	/// Presses keys and clicks on the grid through its own handlers.
	/// </summary>
	class UserTree : PropertyTree {
		public int CursorRow {
			get { return Row; }
		}

		public void Press(Keys key) {
			OnKeyDown(new KeyEventArgs(key));
		}

		/// <summary>
		/// Sends a left mouse-down at (x, y) and then a Click, the order in which a real click
		/// raises them.
		/// </summary>
		public void ClickAt(int x, int y) {
			OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
			OnClick(EventArgs.Empty);
		}
	}

	/// <summary>
	/// A bare grid that records the cell that Enter or a click acts on.
	/// </summary>
	class UserGrid : DrawGrid {
		/// <summary>
		/// Stay -1 until a cell is acted on, so a test can tell that none was.
		/// </summary>
		public int clickedCol = -1, clickedRow = -1;

		protected override void cellClicked(int col, int row, int x, int y) {
			clickedCol = col; clickedRow = row;
		}

		public void Press(Keys key) {
			OnKeyDown(new KeyEventArgs(key));
		}

		public void MoveToCol(int value) {
			Col = value;
		}

		/// <summary>
		/// Paints into a bitmap instead of onto the screen; the Graphics is disposed after.
		/// </summary>
		public void PaintOn(Bitmap bitmap) {
			Graphics g = Graphics.FromImage(bitmap);
			OnPaint(new PaintEventArgs(g, ClientRectangle));
			g.Dispose();
		}
	}

	public class ExtControlsTests {
		/// <summary>
		/// The answer is queued before Execute, which shows its modal dialog and returns only after
		/// the timer has set the dialog's result; the ref colour comes back as Execute left it.
		/// </summary>
		static Color Pick(Color color, DialogResult answer, bool expected) {
			DialogAnswers.Give(answer);
			Assert.Equal(expected, new ColorSelector().Execute(ref color));
			return color;
		}

		[Fact]
		public void ColorSelectorKeepsABaseColourPlusOffsetAndRoundsOthersToTheNearest() {
			// Orange (255,165,0) plus 20.
			Assert.Equal(Color.FromArgb(255, 185, 20).ToArgb(), Pick(Color.FromArgb(255, 185, 20), DialogResult.OK, true).ToArgb());
			// Nearest is Blue (0,0,255) plus 20.
			Assert.Equal(Color.FromArgb(20, 20, 255).ToArgb(), Pick(Color.FromArgb(10, 20, 250), DialogResult.OK, true).ToArgb());
		}

		[Fact]
		public void ColorSelectorCancelLeavesTheColour() {
			// Cancel makes Execute return false and leaves the colour as passed in, though it is
			// no base colour plus an offset.
			Assert.Equal(Color.FromArgb(10, 20, 250), Pick(Color.FromArgb(10, 20, 250), DialogResult.Cancel, false));
		}

		[Fact]
		public void ColorSelectorTakesTheSelectedOffsetWhenTheGammaTextIsNoNumber() {
			Color color = Color.FromArgb(255, 185, 20);
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate {
				Form form = Application.OpenForms[Application.OpenForms.Count - 1];
				if (!form.Modal) return;
				timer.Stop();
				ComboBox gamma = null;
				// The last ComboBox among the form's direct controls is taken as the gamma field;
				// typing "abc" gives it text that is no number.
				foreach (Control control in form.Controls) if (control is ComboBox) gamma = (ComboBox)control;
				gamma.Text = "abc";
				form.DialogResult = DialogResult.OK;
			};
			timer.Start();
			Assert.True(new ColorSelector().Execute(ref color));
			// The result equals the input, Orange plus the offset 20 that the dialog had selected
			// for it.
			Assert.Equal(Color.FromArgb(255, 185, 20).ToArgb(), color.ToArgb());
		}

		// Columns are 20, then 70 pixels, and rows 20 pixels, each with a grid line.
		static UserGrid Grid() {
			UserGrid grid = new UserGrid();
			grid.Width = 200;
			grid.Height = 300;
			return grid;
		}

		[Fact]
		public void ShrinkingTheGridPutsTheCursorOnItsLastRowAndColumn() {
			UserGrid grid = Grid();
			// Three Down and Right presses put the cursor on row 3, column 3; shrinking to two
			// rows and columns must move it to row 1, column 1, which Enter then reports.
			for (int i = 0; i < 3; i++) { grid.Press(Keys.Down); grid.Press(Keys.Right); }
			grid.RowCount = 2;
			grid.ColCount = 2;
			grid.Press(Keys.Enter);
			Assert.Equal(1, grid.clickedRow);
			Assert.Equal(1, grid.clickedCol);
		}

		[Fact]
		public void WithoutGridLinesTheCellsKeepTheirLastPixels() {
			UserGrid grid = Grid();
			grid.ShowGridLines = false;
			Bitmap bitmap = new Bitmap(200, 300);
			grid.PaintOn(bitmap);
			// (19, 30) is the last pixel column of column 0 and (30, 19) the last pixel row of row
			// 0, where a grid line would be drawn if lines were shown.
			Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(19, 30).ToArgb());
			Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(30, 19).ToArgb());
		}

		[Fact]
		public void ScrollBarsFollowTheSizeTheCursorColumnAndTheScrolledColumns() {
			Form form = new Form();
			UserGrid grid = new UserGrid();
			form.Controls.Add(grid);
			// The form is shown, because a control on a hidden form reports Visible as false
			// whatever its own state.
			form.Show();
			grid.Size = new Size(200, 300);
			grid.RowCount = 5;
			// The vertical bar is the grid's first child control and the horizontal bar its
			// second.
			VScrollBar vert = (VScrollBar)grid.Controls[0];
			HScrollBar horiz = (HScrollBar)grid.Controls[1];
			Assert.False(vert.Visible);
			grid.Height = 50;
			// Five rows of 21 pixels (105) fit into 300 pixels but not into 50, so the vertical
			// bar appears.
			Assert.True(vert.Visible);

			// Moving the cursor past the visible columns scrolls the horizontal bar to follow it.
			grid.MoveToCol(4);
			Assert.Equal(1, horiz.Value);

			// From column 3 two columns leave free space; a page is the three columns that fit
			// from the right, so the bar can stay at 3.
			horiz.Value = 3;
			Assert.Equal(3, horiz.LargeChange);
			Assert.Equal(3, horiz.Value);
			form.Close();
		}

		// Rows are 20 pixels and a grid line; the caption column of a 200 pixel tree is 84 wide.
		static UserTree Tree() {
			UserTree tree = new UserTree();
			tree.Width = 200;
			tree.Height = 300;
			tree.addHeader("Header");
			tree.addColor("color", "Colour", Color.FromArgb(10, 20, 250));
			tree.addBool("bool", "Flag", false);
			// With 3:4, buildTree gives the caption column (200 − 2) × 3 / 7 = 84 by integer
			// division and the value column 198 − 84 = 114.
			tree.confColWidths(3, 4);
			tree.buildTree();
			return tree;
		}

		[Fact]
		public void ArrowKeysMoveTheCursorAndStopAtTheEdges() {
			UserTree tree = Tree();
			// The cursor starts on row 0, the header; Down stops at row 2, the last of the three
			// rows, and Up stops at 0.
			tree.Press(Keys.Down);
			Assert.Equal(1, tree.CursorRow);
			tree.Press(Keys.Down);
			tree.Press(Keys.Down);
			Assert.Equal(2, tree.CursorRow);
			tree.Press(Keys.Up);
			tree.Press(Keys.Up);
			tree.Press(Keys.Up);
			Assert.Equal(0, tree.CursorRow);
		}

		[Fact]
		public void AClickSelectsTheRowUnderItAndOnABoolValueTogglesIt() {
			UserTree tree = Tree();
			// Row 2 starts at y = 2 × 21 = 42, so y 47 falls in it; x 10 lies in the 84-pixel
			// caption column, which selects the row without toggling.
			tree.ClickAt(10, 2 * 21 + 5);
			Assert.Equal(2, tree.CursorRow);
			Assert.False(tree.getBool("bool"));
			tree.ClickAt(100, 2 * 21 + 5);
			Assert.True(tree.getBool("bool"));
			// y 250 lies below the three rows, which end at 63, so the click changes neither the
			// cursor nor a value.
			tree.ClickAt(100, 250);
			Assert.Equal(2, tree.CursorRow);
		}

		[Fact]
		public void EnterOnAColourRowLetsTheSelectorChangeIt() {
			UserTree tree = Tree();
			tree.Press(Keys.Down);
			// Queued before Enter, which opens the selector modally; OK rounds (10, 20, 250) to
			// Blue plus 20.
			DialogAnswers.Give(DialogResult.OK);
			tree.Press(Keys.Enter);
			Assert.Equal(Color.FromArgb(20, 20, 255).ToArgb(), tree.getColor("color").ToArgb());
		}

		[Fact]
		public void PluginShowsTheStoredColoursAndStoresTheTreesColoursBack() {
			ConfigParser config = ConfigParser.Instance;
			config["interface_color_CL_Text"] = Utils.ColorToString(Color.FromArgb(1, 2, 3));
			// A stored null reads as no value, so the tree is expected to show White for the
			// background.
			config["interface_color_CL_background"] = null;
			mgsTab tab = new mgsTab();
			ColorInterfacePlugin plugin = new ColorInterfacePlugin();
			plugin.StartConfig(tab);
			// The plug-in's tree is the first control on the first page it adds to the tab.
			PropertyTree tree = (PropertyTree)tab.TabPages[0].Controls[0];
			Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), tree.getColor("interface_color_CL_Text").ToArgb());
			Assert.Equal(Color.White.ToArgb(), tree.getColor("interface_color_CL_background").ToArgb());

			plugin.ReadConfig();
			plugin.CloseConfig();
			// After ReadConfig and CloseConfig, white is stored in the "R,G,B" form that
			// Utils.ColorToString writes.
			Assert.Equal("255,255,255", config["interface_color_CL_background"]);
			Assert.Equal(Color.FromArgb(1, 2, 3), config.ReadColorValue("interface_color_CL_Text", Color.Black));
		}
	}
}
