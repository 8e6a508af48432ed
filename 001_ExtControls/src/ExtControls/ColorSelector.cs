/*
 * Builds a small modal dialog for picking a colour as one of fourteen named base colours plus a
 * brightness offset ("gamma") from -200 to 200 in steps of 20, and previews the result in a
 * painted rectangle. The constructor lays the controls out top to bottom on a grid derived from
 * the text height. Execute first maps the incoming colour onto the nearest base colour and offset
 * through TuneColor, then shows the form, and on Ok returns the colour rebuilt by GetColor. Both
 * combo boxes repaint only the preview rectangle when their selection changes, and choosing a new
 * base colour resets the offset text to 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExtControls {
	public class ColorSelector {
		/// <summary>
		/// Name and Color pairs laid out flat: each even index holds a name and the next odd index
		/// its colour, so combo item k maps to colors[2k+1].
		/// </summary>
		object[] colors = {
			"Blue", Color.Blue,
			"Green", Color.Green,
			"Red", Color.Red,
			"Brown", Color.Brown,
			"Yellow", Color.Yellow,
			"Aqua", Color.Aqua,
			"Orange", Color.Orange,
			"Lime", Color.Lime,
			"Pink", Color.Pink,
			"Violet", Color.Violet,
			"SeaGreen", Color.MediumSeaGreen,
			"Gray", Color.Gray,
			"Black", Color.Black,
			"White", Color.White,
		};
		Form form = new Form();
		ComboBox cbxBaseColor = new ComboBox();
		Label lblGamma = new Label();
		Label lblColor = new Label();
		Label lblExample = new Label();
		ComboBox cbxGamma = new ComboBox();
		Rectangle rectResult;
		
		MenuItem miOk = new MenuItem();
		MenuItem miCancel = new MenuItem();
		
		public ColorSelector() {
			Graphics g = form.CreateGraphics();
			// One text line's height plus one pixel is the unit that every position and size below
			// is derived from; the graphics object is needed only for this measurement.
			int vert_grid_size = (int)(g.MeasureString("#", form.Font).Height + 1);
			g.Dispose();
			
			// Example: a 15-pixel unit gives a margin of 5, and a result swatch 30 pixels high
			// further down.
			int margin = vert_grid_size / 3;
			int y = margin;
			
			form.Text = "Select color";
			form.Paint += new PaintEventHandler(form_Paint);
			
			lblColor.Font = form.Font; lblColor.Text = "Base color:"; lblColor.Top = y;
			lblColor.Left = margin; lblColor.Width = form.Width - 2*margin;
			lblColor.Height = vert_grid_size + 2;
			lblColor.Parent = form;
			y += lblColor.Height;
			
			cbxBaseColor.Left = margin; cbxBaseColor.Top = y;
			cbxBaseColor.Height = vert_grid_size * 4 / 3;
			cbxBaseColor.Width = form.Width - 2*margin;
			cbxBaseColor.Parent = form;
			
			// Заполним базовые цвета
			for (int i=0; i < colors.Length; i+=2) {
				cbxBaseColor.Items.Add(colors[i]);
			}
			
			y += cbxBaseColor.Height + margin;
			
			lblGamma.Text = "Gamma:"; lblGamma.Top = y; lblGamma.Left = margin; lblGamma.Width = form.Width - 2*margin;
			lblGamma.Height = vert_grid_size + 2;
			lblGamma.Parent = form;
			y += lblGamma.Height;
			
			cbxGamma.Top = y; cbxGamma.Left = margin; cbxGamma.Width = 3 * vert_grid_size; cbxGamma.Height = vert_grid_size;
			cbxGamma.Parent = form;
			cbxGamma.TabStop = true;
			
			// Заполним значения гаммы градациями в 20 пунктов
			for (int n=-200; n <= 200; n+=20) {
				cbxGamma.Items.Add(Convert.ToString(n));
			}
			
			y += cbxGamma.Height + margin;

			lblExample.Top = y; lblExample.Text = "Result:"; lblExample.Left = margin; lblExample.Width = form.Width - 2*margin;
			lblExample.Height = vert_grid_size;
			lblExample.Parent = form;
			y += lblExample.Height;
		
			// The preview is not a control: form_Paint fills this rectangle, and GammaChanged
			// invalidates just this area.
			rectResult = new Rectangle(margin, y, form.Width - 2*margin, vert_grid_size * 2);
			
			miOk.Click += new EventHandler(MenuItemClick);
			miCancel.Click += new EventHandler(MenuItemClick);
			
			form.Menu = new MainMenu();
			miOk.Text = "Ok"; miCancel.Text = "Cancel";
			form.Menu.MenuItems.Add(miOk);
			form.Menu.MenuItems.Add(miCancel);

			cbxGamma.SelectedIndexChanged += new EventHandler(GammaChanged);
			// Both lists share one handler, which tells them apart by sender.
			cbxBaseColor.SelectedIndexChanged += new EventHandler(GammaChanged);
		}
		
		/// <summary>
		/// Integer BT.601 conversion to studio-range YUV. Example: white
		/// (255,255,255) gives Y=235, U=128, V=128.
		/// </summary>
		static private void ColorToYUV(Color color, out int Y, out int U, out int V) {
			int r = color.R;
			int g = color.G;
			int b = color.B;
			
			Y = ((  66 * r + 129 * g +  25 * b + 128) >> 8) +  16;
			U = (( -38 * r -  74 * g + 112 * b + 128) >> 8) + 128;
			V = (( 112 * r -  94 * g -  18 * b + 128) >> 8) + 128;
		}

		/// <summary>
		/// Настраиваем интерфейс на заданный цвет
		/// </summary>
		private void TuneColor(Color color) {
			int Y, U, V;
			int i;
			Color finalColor = Color.White;
			
			// The requested colour is converted once; each palette entry is converted inside the
			// loop for comparison.
			ColorToYUV(color, out Y, out U, out V);
			
			// Подберем базовый цвет, в нашем посимвольном цветовом пространстве
			int minsq = int.MaxValue;
			int minindex=-1;
			
			for (i = 0; i < colors.Length; i += 2) {
				Color cc = (Color)colors[i + 1];
				int y, u, v;
				
				ColorToYUV(cc, out y, out u, out v);
				
				// Chroma is weighted fully and brightness at one sixteenth, so hue decides far
				// more than lightness. Example: an entry with equal U and V but a Y differing by
				// 64 scores 64*64/16 = 256.
				int d = (U-u) * (U-u) + (V-v) * (V-v) + ((Y-y) * (Y-y)) / 16;
				
				if (d < minsq) {
					minsq = d; minindex = i / 2; finalColor = cc;
				}
			}
			
			// Any real distance is below int.MaxValue, so the first palette entry always sets
			// minindex; -1 survives only for an empty palette.
			if (minindex != -1) cbxBaseColor.SelectedIndex = minindex;
			
			// finalColor нам дал ближайший к нашему цвет по базовой палитре.
			// Подберем теперь градиент для этого цвета, от -200..200
			
			int r = color.R;
			int g = color.G;
			int b = color.B;
			
			minsq = int.MaxValue;
			minindex = -1;
			
			// Tries every offset on the chosen base colour and keeps the smallest squared RGB
			// distance to the requested colour; the strict comparison keeps the lower offset on
			// ties.
			for (i=0; i < cbxGamma.Items.Count; i++) {
				int gamma = Convert.ToInt32(cbxGamma.Items[i]);
				
				Color trialColor = ColorFromColorAndGamma(finalColor, gamma);
				
				// Выберем минимальное среди среднеквадратичных отклонений по RGB-составляющей
				int disp = (r-trialColor.R) * (r-trialColor.R) + (g-trialColor.G) * (g-trialColor.G)
					+ (b-trialColor.B) * (b-trialColor.B);
					
				if (disp < minsq) {
					minsq = disp; minindex = i;
				}
			}
			
			// Set after the base colour because the base-colour change handler overwrites the
			// offset text with 0; in the reverse order the chosen offset would be lost.
			cbxGamma.SelectedIndex = minindex;
		}
		
		void form_Paint(object sender, PaintEventArgs e) {
			Color color = GetColor();
			Graphics g = e.Graphics;
			SolidBrush br = new SolidBrush(color);
			
			g.FillRectangle(br, rectResult);
			br.Dispose();
			g.DrawRectangle(ExtGraphics.blackPen, rectResult);
		}

		void GammaChanged(object sender, EventArgs e) {
			// Only a base-colour change resets the offset, and it does so through Text, which is
			// what GetColor reads.
			if (sender == cbxBaseColor) cbxGamma.Text = "0";
			form.Invalidate(rectResult);
		}
		
		static Color ColorFromColorAndGamma(Color color, int gamma) {
			// Adds the same offset to every channel and clamps each to 0..255. Example: Orange
			// (255,165,0) with +100 gives (255,255,100).
			int r = color.R + gamma;
			int g = color.G + gamma;
			int b = color.B + gamma;
			
			if (r < 0) r = 0;
			if (g < 0) g = 0;
			if (b < 0) b = 0;
			if (r > 255) r = 255;
			if (g > 255) g = 255;
			if (b > 255) b = 255;
			
			return Color.FromArgb(r, g, b);
		}

		private Color GetColor(){
			// While either list has no selection the preview and the result are white.
			if ((cbxBaseColor.SelectedIndex == -1) || (cbxGamma.SelectedIndex == -1)) {
				return Color.White;
			}
			
			Color color = (Color)colors[2 * cbxBaseColor.SelectedIndex + 1];
			// Reads the text rather than the item, so the value reset to "0" by GammaChanged is
			// the one used. Text that is no number gives way to the selected item.
			int gamma;
			if (!int.TryParse(cbxGamma.Text, out gamma)) gamma = Convert.ToInt32(cbxGamma.SelectedItem);

			return ColorFromColorAndGamma(color, gamma);
		}
		
		void MenuItemClick(object sender, EventArgs e) {
			// Setting DialogResult on a modal form closes it, which returns control to ShowDialog
			// in Execute.
			form.DialogResult = (sender == miOk) ? DialogResult.OK : DialogResult.Cancel;
		}
		
		public bool Execute(ref Color color) {
			// The ref colour is overwritten only when the dialog ends with something other than
			// Cancel.
			TuneColor(color);
			form.ShowDialog();
			if (form.DialogResult == DialogResult.Cancel) {
				return false;
			} else {
				color = GetColor();
				return true;
			}
		}
	}
}
