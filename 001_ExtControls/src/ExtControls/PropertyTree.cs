using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ExtControls {
	/// <summary>
	/// Property list on DrawGrid: header rows and caption/value rows, in the order they are added.
	/// The cursor selects whole rows and stays in the value column.
	/// </summary>
	public class PropertyTree : DrawGrid {
		private enum ItemType { Header, Int, Bool, Color };
		
		private class Item {
			public ItemType type;
			public string name;
			public string caption;
			public object value;
			
			public Item(ItemType type, string name, string caption, object value) {
				this.type = type;
				this.name = name;
				this.caption = caption;
				this.value = value;
			}
		}
		
		List<Item> items = new List<Item>();
		int captionWidth = 1, valueWidth = 1;
		Brush textBrush = new SolidBrush(Color.Black);
		StringFormat noWrap = new StringFormat(StringFormatFlags.NoWrap);
		Font headerFont;
		
		public void addHeader(string caption) {
			items.Add(new Item(ItemType.Header, null, caption, null));
		}
		
		public void addInt(string name, string caption, int value) {
			items.Add(new Item(ItemType.Int, name, caption, value));
		}
		
		public void addBool(string name, string caption, bool value) {
			items.Add(new Item(ItemType.Bool, name, caption, value));
		}
		
		public void addColor(string name, string caption, Color value) {
			items.Add(new Item(ItemType.Color, name, caption, value));
		}
		
		public int getInt(string name) {
			return (int)findItem(name).value;
		}
		
		public bool getBool(string name) {
			return (bool)findItem(name).value;
		}
		
		public Color getColor(string name) {
			return (Color)findItem(name).value;
		}
		
		private Item findItem(string name) {
			foreach (Item item in items) {
				if (item.name == name) return item;
			}
			return null;
		}
		
		/// <summary>
		/// Splits the width between the caption and value columns as captionWidth:valueWidth.
		/// </summary>
		public void confColWidths(int captionWidth, int valueWidth) {
			this.captionWidth = captionWidth;
			this.valueWidth = valueWidth;
		}
		
		/// <summary>
		/// Puts the rows added so far into the grid.
		/// </summary>
		public void buildTree() {
			headerFont = new Font(Font.Name, Font.Size, FontStyle.Bold);
			RowSelect = true;
			RowCount = items.Count;
			ColCount = 2;
			
			// One pixel of each column goes to its grid line.
			int width = getVisWidth() - 2;
			colWidths[0] = width * captionWidth / (captionWidth + valueWidth);
			colWidths[1] = width - colWidths[0];
			Col = 1;
			
			Invalidate();
		}
		
		protected override void drawCell(Graphics g, int col, int row, Rectangle rect) {
			Item item = items[row];
			
			if (col == 0) {
				g.DrawString(item.caption, (item.type == ItemType.Header) ? headerFont : Font, textBrush, rect, noWrap);
			}
			else if (item.type == ItemType.Color) {
				Rectangle swatch = new Rectangle(rect.X + 2, rect.Y + 2, rect.Width - 5, rect.Height - 5);
				SolidBrush br = new SolidBrush((Color)item.value);
				g.FillRectangle(br, swatch);
				br.Dispose();
				g.DrawRectangle(ExtGraphics.blackPen, swatch);
			}
			else if (item.type != ItemType.Header) {
				g.DrawString(item.value.ToString(), Font, textBrush, rect, noWrap);
			}
		}
		
		/// <summary>
		/// A click on the value of a Bool row toggles it; one on a Color row, or Enter on it, lets
		/// ColorSelector change it.
		/// </summary>
		protected override void cellClicked(int col, int row, int x, int y) {
			if (col != 1) return;
			
			Item item = items[row];
			
			if (item.type == ItemType.Bool) {
				item.value = !(bool)item.value;
			}
			else if (item.type == ItemType.Color) {
				Color color = (Color)item.value;
				
				if (new ColorSelector().Execute(ref color)) item.value = color;
			}
			
			Invalidate();
		}
		
		protected override void OnGridChange(ChangeState type) {
			if (type == ChangeState.PosChanged) Col = 1;
		}
	}
}
