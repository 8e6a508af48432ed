/*
 * Implements a scrollable, owner-drawn grid control in which rows and columns each have their own
 * size and one cell (or the whole row when RowSelect is on) is the cursor; cell contents are left
 * to subclasses through drawCell, cellClicked and OnGridChange. The scroll origin is
 * topRow/leftCol, kept in step with two embedded scrollbars that are shown only when the content
 * does not fit. Cursor moves from clicks, arrow keys or the Col/Row setters follow one protocol:
 * beforeGridChange snapshots the state, the change is made, keepCursorInView scrolls, and
 * afterGridChange compares against the snapshot to invalidate and raise notifications. With
 * ShowGridLines set, every row and column takes one extra pixel for its line, and all size
 * calculations count it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ExtControls {
	public class DrawGrid : Control {
		/// <summary>
		/// Passed to OnGridChange: SizeChanged when a count differs, TopLeftChanged when the scroll
		/// origin moved, PosChanged when the cursor cell moved.
		/// </summary>
		public enum ChangeState { SizeChanged, TopLeftChanged, PosChanged };
		
		int rowCount = 0;
		int colCount = 0;
		int defaultRowHeight = 0;
		int defaultColWidth = 0;
		int col = 0, row = 0;
		int leftCol = 0, topRow = 0;
		/// <summary>
		/// These arrays may be longer than the counts; only the first rowCount/colCount entries are
		/// meaningful.
		/// </summary>
		protected int[] rowHeights;
		protected int[] colWidths;
		private bool showGridLines = false;
		private bool rowSelect = false;

		VScrollBar scrlbrVert =  new VScrollBar();
		HScrollBar scrlbrHoriz = new HScrollBar();
		Brush brshSelectedCellBG = new SolidBrush(Color.FromArgb(0xE0, 0xE0, 0xE0));
		
		int lastMouseX = -1; int lastMouseY = -1;
		Pen lines_pen = ExtGraphics.grayPen;


		/// <summary>
		/// Snapshot written by beforeGridChange and compared by afterGridChange; meaningful only
		/// between those two calls.
		/// </summary>
		int storedCol;
		int storedRow;
		int storedLeftCol;
		int storedTopRow;
		int storedRowCount;
		int storedColCount;
		
		public DrawGrid() {
			scrlbrVert.Width = OpenNETCF.Windows.Forms.SystemInformationEx.VerticalScrollBarWidth;
			scrlbrHoriz.Height = OpenNETCF.Windows.Forms.SystemInformationEx.HorizontalScrollBarHeight;
			
			Controls.Add(scrlbrVert); Controls.Add(scrlbrHoriz);
			
			rowSelect = false;
			showGridLines = true;
			// Order matters: the counts allocate the size arrays (filled with the still-zero
			// defaults) before the default setters overwrite every entry, and colWidths[0] can be
			// narrowed only once the array exists.
			RowCount = 500;
			ColCount = 5;
			col = row = leftCol = topRow = 0;
			DefaultRowHeight = 20;
			DefaultColWidth = 70;
			colWidths[0] = 20;
			
			setVertScrollBarValues(false);
			setHorizScrollBarValues(false);

			scrlbrVert.ValueChanged += new EventHandler(vScrollBarValueChanged);
			scrlbrHoriz.ValueChanged += new EventHandler(hScrollBarValueChanged);
		}

		public int ScrollBarWidth { get { return scrlbrVert.Width; } }
		
		public int DefaultRowHeight {
			get { return defaultRowHeight; }
			set {
				// A new default overwrites the height of every existing row, including heights set
				// individually; only the page size is refreshed because the row count is
				// unchanged.
				if (defaultRowHeight == value) return;
				
				defaultRowHeight = value;
				
				for (int i=0; i < rowCount; i++) {
					rowHeights[i] = value;
				}
				
				setVertScrollBarValues(true);
			}
		}

		public int DefaultColWidth {
			get { return defaultColWidth; }
			set {
				if (defaultColWidth == value) return;
				
				defaultColWidth = value;
				
				for (int i=0; i < colCount; i++) {
					colWidths[i] = value;
				}
				
				setHorizScrollBarValues(true);
			}
		}
		
		public int RowCount {
			get { return rowCount; }
			
			set {
				if (rowCount == value) return;
				
				int oldRowCount = rowCount;
				rowCount = value;
				
				// Rows beyond the old count are filled with the default height below; shrinking
				// clamps the cursor to the last row, which with a count of 0 gives -1, the value
				// keepCursorInView treats as no cursor.
				rowHeights = check_int_array_len(rowHeights, rowCount);
				
				// если увеличили количество строк         
				if (row >= rowCount) row = rowCount - 1;
        
				if (rowCount > oldRowCount) {
					for (int i = oldRowCount; i < rowCount; i++) {
						rowHeights[i] = defaultRowHeight;
					}
				}
				
				setVertScrollBarValues(false);
				rearangeScrollBars();
				
				Invalidate();
			}
		}

		public int ColCount {
			get { return colCount; }
			
			set {
				if (colCount == value) return;
				
				int oldColCount = colCount;
				colCount = value;

				colWidths = check_int_array_len(colWidths, colCount);

				// если увеличили количество столбцов
				if (col >= colCount) col = colCount - 1;

				if (colCount > oldColCount) {
					for (int i = oldColCount; i < colCount; i++) {
						colWidths[i] = defaultColWidth;
					}
				}
				
				setHorizScrollBarValues(false);
				rearangeScrollBars();
				
				Invalidate();
			}
		}
		
		protected int Col {
			get { return col; }
			set {
				if (col == value) return;
				
				// Assigning through this property runs the whole change protocol; code that writes
				// col directly must call beforeGridChange and afterGridChange itself, as OnClick
				// and OnKeyDown do.
				beforeGridChange();
				
				col = value;
				
				keepCursorInView();
				
				afterGridChange();
			}
		}
		
		protected int Row {
			get { return row; }
			set {
				if (row == value) return;
				
				beforeGridChange();
				
				row = value;

				keepCursorInView();
				
				afterGridChange();
			}
		}
		
		public bool RowSelect {
			get { return rowSelect; }
			set {
				if (rowSelect == value) return;
				
				rowSelect = value;
				
				Invalidate();
			}
		}

		public bool ShowGridLines {
			get { return showGridLines; }
			set { showGridLines = value; }
		}
		
		public Color LinesColor {
			get { return lines_pen.Color; }
			// Each assignment creates a new pen for the grid lines.
			set { lines_pen = new Pen(value); }
		}
		
		
		/// <summary>
		/// Returns the same array when it is already long enough, otherwise a new one 1.5 times the
		/// requested length with the old contents copied in. Example: a request for 500 allocates
		/// 750 entries, so a later request for 600 reuses it.
		/// </summary>
		static private int[] check_int_array_len(int[] array, int len) {
			if ((array != null) && (array.Length >= len)) return array;
			
			int[] newarray = new int[3 * len / 2];
			
			if (array != null) array.CopyTo(newarray, 0);
			
			return newarray;
		}
		
		/// <summary>
		/// Counts rows from topRow that start inside the visible height, the last one possibly cut
		/// off. Example: height 100 with 20-pixel rows and grid lines leaves -5 after five rows, so
		/// fitInScreen is false; with only four rows 16 pixels remain and it is true.
		/// </summary>
		private void getVisibleRowCount(out int vRowCount, out bool fitInScreen) {
			vRowCount = 0;
			
			int height = getVisHeight();
			
			for (int i = topRow; i < rowCount; i++) {
				if (height <= 0) break;
				
				height -= rowHeights[i];
				if (showGridLines) height--;
				
				vRowCount++;
			}
			
			// Space left over while scrolled down means the view reaches past the last row, so the
			// count is redone from the bottom up: how many rows fill the view when scrolled to the
			// end.
			if (height > 0 && topRow != 0) {
				vRowCount = 0;
				height = getVisHeight();
				
				for (int i=rowCount - 1; i >= 0; i--) {
					if (height <= 0) break;
					
					height -= rowHeights[i];
					if (showGridLines) height--;
					
					vRowCount++;
				}
			}
			
			fitInScreen = height >= 0;
		}
		
		private void setVertScrollBarValues(bool setOnlyPageSize) {
			int vRowCount;
			bool fitInScreen;

			getVisibleRowCount(out vRowCount, out fitInScreen); 

			// Maximum is the row count and LargeChange the visible row count, so under the
			// standard ScrollBar rules the largest reachable Value is rowCount - visible + 1;
			// setOnlyPageSize leaves range and position alone.
			if (!fitInScreen) {
				if (!setOnlyPageSize) {
					scrlbrVert.Minimum = 0;
					scrlbrVert.Maximum = rowCount;
					scrlbrVert.SmallChange = 1;
					scrlbrVert.Value = topRow;
				}
				
				scrlbrVert.LargeChange = vRowCount;
				
				scrlbrVert.Visible = true;
			}
			else {
				scrlbrVert.Visible = false;
				// When everything fits there is nothing to scroll, so the origin snaps back to the
				// first row.
				topRow = 0;
			}
		}
		
		
		private void getVisibleColCount(out int vColCount, out bool fitInScreen) {
			vColCount = 0;
			
			int width = getVisWidth();

			for (int i = leftCol; i < colCount; i++) {
				if (width <= 0) break;
				
				width -= colWidths[i];
				if (showGridLines) width--;
				
				vColCount++;
			}
			
			if (width > 0 && leftCol != 0) {
				vColCount = 0;
				width = getVisWidth();
				
				for (int i = colCount-1; i >= 0; i--) {
					if (width <= 0) break;
					
					width -= colWidths[i];
					if (showGridLines) width--;
					
					vColCount++;
				}
			}
			
			fitInScreen = width >= 0;
		}
		
		private void setHorizScrollBarValues(bool setOnlyPageSize) {
			int vColCount;
			bool fitInScreen;

			getVisibleColCount(out vColCount, out fitInScreen);

			if (!fitInScreen) {
				if (!setOnlyPageSize) {
					scrlbrHoriz.Minimum = 0;
					scrlbrHoriz.Maximum = colCount;
					scrlbrHoriz.SmallChange = 1;
					scrlbrHoriz.Value = leftCol;
				}
				
				scrlbrHoriz.LargeChange = vColCount;
				
				scrlbrHoriz.Visible = true;
			}
			else {
				leftCol = 0;
				scrlbrHoriz.Visible = false;
			}
		}
		
		protected int getVisHeight() {
			return scrlbrHoriz.Visible ? Height - scrlbrHoriz.Height : Height;
		}
		
		protected int getVisWidth() {
			return scrlbrVert.Visible ? Width - scrlbrVert.Width : Width;
		}

		/// <summary>
		/// Each bar is shortened by the other's thickness when that one is visible, leaving a
		/// bottom-right corner square that OnPaint fills white.
		/// </summary>
		private void rearangeScrollBars() {
			scrlbrVert.Left = Width - scrlbrVert.Width;
			scrlbrVert.Top = 0;
			scrlbrVert.Height = getVisHeight();
			
			scrlbrHoriz.Top = Height - scrlbrHoriz.Height;
			scrlbrHoriz.Left = 0;
			scrlbrHoriz.Width = getVisWidth();
		}
		
		/// <summary>
		/// Walks rows from topRow summing heights plus a grid-line pixel until the band containing
		/// y; clickY is the offset within that cell. Example: 20-pixel rows with lines span 0..21,
		/// 21..42, 42..63, so y=45 gives the third visible row and clickY=3. Outputs stay -1 for a
		/// point past the last row or the visible area.
		/// </summary>
		private void mouseToColAndRow(int x, int y, out int col, out int row, out int clickX, out int clickY) {
			row = col = clickX = clickY = -1;
			
			int visHeight = getVisHeight();
			
			int pos_y = 0; int next_y=0;
			
			for (int i = topRow; i < rowCount; i++) {
				next_y = pos_y + rowHeights[i];
				if (showGridLines) next_y++;
				
				if (pos_y <= y && y < next_y) {
					row = i;
					clickY = y - pos_y;
					break;
				}
				
				if (next_y > visHeight) {
					break;
				}
				
				pos_y = next_y;
			}
			
			int visWidth = getVisWidth();
			
			int pos_x = 0; int next_x=0;
			
			for (int i = leftCol; i < colCount; i++) {
				next_x = pos_x + colWidths[i];
				if (showGridLines) next_x++;
				
				if (pos_x <= x && x < next_x) {
					col = i;
					clickX = x - pos_x;
					return;
				}
				
				if (next_x > visWidth) break;
				
				pos_x = next_x;
			}
		}

		/// <summary>
		/// Scrolls just enough to show the cursor, keeping a margin of two rows and one column
		/// because the last counted one may be partly hidden; at least one is kept. Example: 10
		/// visible rows give 8, so moving to row 20 with topRow 5 sets topRow to 12.
		/// </summary>
		private void keepCursorInView() {
			if (row >= 0) {
				int vrowCount;
				int oldTopRow = topRow;
				bool fitInScreen;
				
				getVisibleRowCount(out vrowCount, out fitInScreen);
				
				vrowCount -= 2;
				if (vrowCount < 1) vrowCount = 1;
				
				if (row < topRow) {
					topRow = row;
				}
				else if (row >= topRow + vrowCount) {
					topRow = row - vrowCount;
				}
				
				if (oldTopRow != topRow) {
					// Value is set before topRow is read back by the scroll handler, which then
					// finds them equal and returns without a second notification or repaint.
					scrlbrVert.Value = topRow;
					setVertScrollBarValues(true);
				}
			}
			
			if (col >= 0) {
				int vcolCount;
				int oldLeftCol = leftCol;
				bool fitInScreen;
			
				getVisibleColCount(out vcolCount, out fitInScreen);

				vcolCount--;
				if (vcolCount < 1) vcolCount = 1;
				
				if (col < leftCol) {
					leftCol = col;
				}
				else if (col >= leftCol + vcolCount) {
					leftCol = col - vcolCount;
				}
				
				if (oldLeftCol != leftCol) {
					scrlbrHoriz.Value = leftCol;
					setHorizScrollBarValues(false);
				}
			}
		}
		

		private void beforeGridChange() {
			storedCol = col;
			storedRow = row;
			storedLeftCol = leftCol;
			storedTopRow = topRow;
			storedRowCount = rowCount;
			storedColCount = colCount;
		}

		/// <summary>
		/// A scroll or size change repaints the whole control; a cursor move alone repaints only
		/// the old and new cell rectangles (whole rows in RowSelect mode). Notifications fire in
		/// the order TopLeftChanged, SizeChanged, PosChanged.
		/// </summary>
		private void afterGridChange() {
			bool changed = false;
			
			if (storedLeftCol != leftCol || storedTopRow != topRow) {
				changed = true;
				
				OnGridChange(ChangeState.TopLeftChanged);
			}
			
			if (storedRowCount != rowCount || storedColCount != colCount) {
				changed = true;
				
				OnGridChange(ChangeState.SizeChanged);
			}

			if (changed) {
				Invalidate();
			}
			
			if (storedCol != col || storedRow != row) {
				Rectangle rect1; getCellRect(storedCol, storedRow, out rect1, false);
				Rectangle rect2; getCellRect(col, row, out rect2, false);
				Invalidate(rect1); Invalidate(rect2);
			
				OnGridChange(ChangeState.PosChanged);
			}
		}
		
		/// <summary>
		/// Coordinates are relative to the current topRow/leftCol; for a cell above or left of the
		/// origin the loops do not run and a zero-sized rectangle at 0 results. With realRect false
		/// and RowSelect on, the rectangle spans from x=0 to the end of the last column.
		/// </summary>
		protected void getCellRect(int col, int row, out Rectangle rect, bool realRect) {
			int x1=0; int x2=0;
			
			if (!realRect && rowSelect) col = ColCount - 1;
			
			for (int i = leftCol; i <= col; i++) {
				x1 = x2;
				x2 = x1 + colWidths[i] + (showGridLines ? 1 : 0);
			}
			
			if (!realRect && rowSelect) x1 = 0;
			
			int y1=0; int y2=0;
			
			for (int i = topRow; i <= row; i++) {
				y1 = y2;
				y2 = y1 + rowHeights[i] + (showGridLines ? 1 : 0);
			}
			
			rect = new Rectangle(x1, y1, x2-x1, y2-y1);
		}
		
		//--- Обработчики событий
		
		private void vScrollBarValueChanged(object sender, EventArgs e) {
			// The equality check absorbs changes made by keepCursorInView, which has already
			// updated topRow.
			if (scrlbrVert.Value == topRow) return;

			topRow = scrlbrVert.Value;
			
			setVertScrollBarValues(true);
			
			OnGridChange(ChangeState.TopLeftChanged);
			
			Invalidate();
		}
		
		private void hScrollBarValueChanged(object sender, EventArgs e) {
			if (scrlbrHoriz.Value == leftCol) return;

			leftCol = scrlbrHoriz.Value;
			
			setHorizScrollBarValues(true);
			
			OnGridChange(ChangeState.TopLeftChanged);
			
			Invalidate();
		}
		
		//--- виртуальные функции
		
		protected virtual void cellClicked(int col, int row, int x, int y){
		}
		
		protected virtual void drawCell(Graphics g, int col, int row, Rectangle rect) {
		}
		
		protected virtual void OnGridChange(ChangeState type) {
		}
		
		//--- переопределенные функции
		
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			
			Graphics g = e.Graphics;
			// Only cells intersecting the clip rectangle are filled and passed to drawCell, so a
			// small Invalidate repaints few cells.
			Rectangle cr = e.ClipRectangle;
			
			bool hasSelection = false;
			Rectangle selRect = new Rectangle();
			Rectangle rect = new Rectangle();
			
			int posx = 0, posy = 0;
			int visWidth = getVisWidth();
			int visHeight = getVisHeight();
			
			// Rows and columns are laid out from the origin until the next one would start past
			// the visible area; the last one drawn may be clipped under a scrollbar.
			for (int j = topRow; j < rowCount; j++) {
				posx = 0;
				
				int ch = rowHeights[j];
				
				for (int i = leftCol; i < colCount; i++) {
					rect.X = posx; rect.Y = posy;
					rect.Width = colWidths[i];
					rect.Height = ch;
					
					bool selected = ((i == col || rowSelect) && j == row);
					
					if (rect.IntersectsWith(cr)) {
						g.FillRectangle(selected ? brshSelectedCellBG : ExtGraphics.whiteBrush, rect);
						
						drawCell(g, i, j, rect);
						
						if (selected) { selRect = rect; hasSelection = true; }
					}

					posx += rect.Width;
					if (showGridLines) posx ++;

					if (posx > visWidth) break;
				}
				
				posy += ch;
				if (showGridLines) posy ++;

				if (posy > visHeight) break;
			}
			
			// Right and bottom edges of the drawn cells; grid lines and the blank fill below are
			// bounded by them.
			int nextx = posx;
			int nexty = posy;
			
			//---- grid lines
			
			posy = 0;
			for (int i = topRow; i < rowCount; i++) {
				posy += rowHeights[i];
				if (showGridLines) posy++;
				
				if (posy > visHeight) break;
				
				// Each line lies in the extra pixel after the row, hence posy-1.
				if (showGridLines) g.DrawLine(lines_pen, 0, posy-1, nextx-1, posy-1);
			}
			
			posx=0;
			for (int i = leftCol; i < colCount; i++) {
				posx += colWidths[i];
				
				if (showGridLines) posx++;
				
				if (posx > visWidth) break;
				
				if (showGridLines) g.DrawLine(lines_pen, posx-1, 0, posx-1, nexty-1);
			}
        
			
			//---- selection rect
			
			if (hasSelection) {
				if (rowSelect) {
					// In row-select mode the frame spans the whole drawn row, and when scrolled
					// right its left edge is placed outside the control.
					selRect.X = (leftCol == 0 ? 0 : -2);
					selRect.Width = nextx - selRect.X - 1;
				}
				
				// DrawRectangle covers Width+1 by Height+1 pixels, so one is taken off each to
				// stay inside the cell.
				selRect.Width -= 1; selRect.Height -= 1;
				
				g.DrawRectangle(ExtGraphics.blackPen, selRect);
			}
			
			//---- filling free space after we stop drawing columns and rows
			
			if (nextx < visWidth)
				g.FillRectangle(ExtGraphics.whiteBrush, nextx, 0, visWidth-nextx, nexty);

			// The areas right of and below the grid are painted white by hand because background
			// painting is switched off.
			if (nexty < visHeight)
				g.FillRectangle(ExtGraphics.whiteBrush, 0, nexty, nextx, visHeight-nexty);
			
			if (nextx < visWidth && nexty < visHeight)
				g.FillRectangle(ExtGraphics.whiteBrush, nextx, nexty, visWidth-nextx, visHeight-nexty);

			// Corner square left between the two visible scrollbars.
			if (scrlbrVert.Visible && scrlbrHoriz.Visible)
				g.FillRectangle(ExtGraphics.whiteBrush, visWidth, visHeight, Width-visWidth, Height-visHeight);
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);

			setVertScrollBarValues(false);
			setHorizScrollBarValues(false);
			rearangeScrollBars();
		}

		protected override void OnPaintBackground(PaintEventArgs pevent) {
		}
		
		protected override void OnMouseDown(MouseEventArgs e) {
			// Click carries no coordinates, so the press position is kept for OnClick.
			lastMouseX = e.X; lastMouseY = e.Y;
			
			base.OnMouseDown(e);
		}
		
		protected override void OnClick(EventArgs e) {
			Focus();
			
			beforeGridChange();

			int col, row, x, y;
			mouseToColAndRow(lastMouseX, lastMouseY, out col, out row, out x, out y);
			
			// A click outside the cells leaves that coordinate unchanged, e.g. below the last row
			// of a short grid only the column moves; cellClicked runs only when both hit a cell.
			if (col != this.col || row != this.row) {
				if (col != -1) this.col = col;
				if (row != -1) this.row = row;
				
				keepCursorInView();
			}
			
			if (col != -1 && row != -1) {
				cellClicked(this.col, this.row, x, y);
			}
			
			afterGridChange();
		}

		protected override bool IsInputKey(Keys keyData) {
			// The arrow keys move the cursor, not the focus.
			if (keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right) return true;
			
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			
			// Enter acts as a click on the cursor cell with in-cell offset 0,0 and moves nothing.
			if (e.KeyCode == Keys.Enter) {
				cellClicked(col, row, 0, 0);
				return;
			}
			
			beforeGridChange();

			switch (e.KeyCode) {
				case Keys.Up: row--; break;
				case Keys.Down: row++; break;
				case Keys.Left: col--; break;
				case Keys.Right: col++; break;
			}
			
			// Clamping after the switch holds the cursor inside the grid at its edges; other keys
			// change nothing but still run the protocol.
			if (row < 0) row = 0; if (row >= rowCount) row = rowCount-1;
			if (col < 0) col = 0; if (col >= colCount) col = colCount-1;
			
			keepCursorInView();
			
			afterGridChange();
		}
	}
}
