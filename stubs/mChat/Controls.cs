// Stand-in for mChat.Controls, the host program's controls (the program isn't here): a plain
// tab control whose pages hold the plug-ins' settings.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mChat.Controls {
	public class mgsTab : TabControl {
		/// <summary>
		/// Adds a page with this caption and background and returns it.
		/// </summary>
		public mgsTabItem AddItem(string caption, Color color) {
			mgsTabItem item = new mgsTabItem();
			item.Text = caption;
			item.BackColor = color;
			TabPages.Add(item);
			return item;
		}
	}

	public class mgsTabItem : TabPage {
		/// <summary>
		/// The control that holds the page's contents: the page itself.
		/// </summary>
		public Control tabsheet {
			get { return this; }
		}
	}

	/// <summary>
	/// What StartConfig hands back to the host's settings view.
	/// </summary>
	public class mgsViewTreeSettings_Section {
	}
}
