using System;
using System.Drawing;
using System.Windows.Forms;
using mChat.Controls;
using mChat.Core;
using mChat.Plugins.ColorInterface;

namespace ColorHost {
	/// <summary>
	/// Does the host program's part for the colour plug-in: shows its settings tab in a window and,
	/// when the window closes, stores the settings and prints the configuration.
	/// </summary>
	class Program {
		[STAThread]
		static void Main(string[] args) {
			mChatPlugin plugin = new ColorInterfacePlugin();
			mChatConfigControlPlugin config = (mChatConfigControlPlugin)plugin;
			
			Form form = new Form();
			form.Text = plugin.Name();
			form.ClientSize = new Size(240, 268);
			mgsTab tab = new mgsTab();
			tab.Dock = DockStyle.Fill;
			form.Controls.Add(tab);
			
			config.StartConfig(tab);
			Application.Run(form);
			config.ReadConfig();
			config.CloseConfig();
			
			foreach (string key in ConfigParser.Instance.Keys) {
				Console.WriteLine(key + " = " + ConfigParser.Instance[key]);
			}
		}
	}
}
