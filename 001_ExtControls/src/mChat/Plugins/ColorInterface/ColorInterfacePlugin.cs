/*
 * Adds a colour-settings page with sections headed tabControl, ContactList and Chat to a tabbed
 * configuration dialog. One list in ProcessOptions drives both directions: with Writing it fills a
 * PropertyTree on a new tab from stored values, with Reading it copies the edited values back into
 * ConfigParser. StartConfig must run before ReadConfig, since reading uses the tree StartConfig
 * creates and CloseConfig discards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using mChat.Core;
using mChat.Controls;

namespace mChat.Plugins.ColorInterface {
	/// <summary>
	/// Configuration keys the edited colours are stored under.
	/// </summary>
	class Consts {
		public const string optColor_tab_selected = "interface_color_tab_selected";
		public const string optColor_tab_back = "interface_color_tab_back";

		public const string optColor_Chat_textBox_background = "interface_color_Chat_TextBox_background";
		public const string optColor_Chat_TextBox_Text = "interface_color_Chat_TextBox_Text";

		public const string optColor_CL_background = "interface_color_CL_background";
		public const string optColor_CL_Text = "interface_color_CL_Text";
		public const string optColor_CL_Select = "interface_color_CL_Select";
		
	}

	public class ColorInterfacePlugin : mChatPlugin, mChatConfigControlPlugin {
		private ExtControls.PropertyTree opt_tree = null;

		public void Start() {

		}
		
		public void ReadOption() {


		}
		
		public void Stop() {
		}
		
		public string Name() {
			return "ColorsInterface (MSP)";
		}
		
		// Конфигурационное окно
		
		public void CloseConfig() {
			// After this, ReadConfig has no tree to read from until StartConfig runs again.
			opt_tree = null;
		}
		
		public void ReadConfig() {
			ProcessOptions(OptionsStage.Reading);
			this.ReadOption();
		}
		
		private enum OptionsStage { Reading, Writing, Preset };
		private enum OptType { Sector, Integer, Boolean, Color };
		
		/// <summary>
		/// Writing looks up the caption's localised text under the [plug.colors] prefix and adds a
		/// row preloaded with the stored value (White for an unset colour); Reading stores the
		/// tree's value back as text. Sector entries only produce headings and are skipped when
		/// reading; Preset matches neither branch.
		/// </summary>
		private void OptionElem(OptionsStage stage, OptType type, string name, string caption) {
			if (stage == OptionsStage.Writing) {
				string text = ConfigParser.Instance.GetLangValue("[plug.colors]" + caption);
				switch (type) {
					case OptType.Sector: opt_tree.addHeader(text); break;
					case OptType.Integer: opt_tree.addInt(name, text, ConfigParser.Instance.ReadIntValue(name, 0)); break;
					case OptType.Boolean: opt_tree.addBool(name, text, ConfigParser.Instance.ReadBoolValue(name, false)); break;
					case OptType.Color: opt_tree.addColor(name, text, ConfigParser.Instance.ReadColorValue(name, Color.White)); break;
				}
			}
			if (stage == OptionsStage.Reading) {
				switch (type) {
					case OptType.Integer: ConfigParser.Instance[name] = opt_tree.getInt(name).ToString(); break;
					case OptType.Boolean: ConfigParser.Instance[name] = opt_tree.getBool(name).ToString(); break;
					case OptType.Color: ConfigParser.Instance[name] = Utils.ColorToString(opt_tree.getColor(name)); break;
				}
			}
		}
		
		
		public mgsViewTreeSettings_Section StartConfig(mgsTab tab_control) {
			
			Graphics g = tab_control.CreateGraphics();
			int vert_grid_size = (int)(g.MeasureString("#", tab_control.Font).Height + 1) / 3;
			g.Dispose();
			
			mgsTabItem tab = tab_control.AddItem(ConfigParser.Instance.GetLangValue("[plug.colors]config"), Color.LightGray);
			tab.Tag = this;
			
			opt_tree = new ExtControls.PropertyTree();
			this.opt_tree.Left = 0; this.opt_tree.Top = 0;
			this.opt_tree.Width = tab.tabsheet.ClientRectangle.Width;
			this.opt_tree.Height = tab.tabsheet.ClientRectangle.Height;
			tab.tabsheet.Controls.Add(this.opt_tree);
			
			// Rows are added first, then column proportions are set and the tree is built.
			ProcessOptions(OptionsStage.Writing);
			
			opt_tree.confColWidths(3, 4);
			opt_tree.buildTree();
			
			return new mgsViewTreeSettings_Section();
		}
		
		public mgsViewTreeSettings_Section MinimalConfig() {
			return new mgsViewTreeSettings_Section();
		}
		
		private void ProcessOptions(OptionsStage stage) {

			// Entry order here is the on-screen order; Sector entries carry null keys because they
			// only add headings.
			OptionElem(stage, OptType.Sector, null, "tabControl");
			OptionElem(stage, OptType.Color, Consts.optColor_tab_selected, "color_tab_selected");
			OptionElem(stage, OptType.Color, Consts.optColor_tab_back, "color_tab_back");

			OptionElem(stage, OptType.Sector, null, "ContactList");
			OptionElem(stage, OptType.Color, Consts.optColor_CL_background, "color_CL_background");
			OptionElem(stage, OptType.Color, Consts.optColor_CL_Text, "color_CL_Text");
			OptionElem(stage, OptType.Color, Consts.optColor_CL_Select, "color_CL_Select");

			OptionElem(stage, OptType.Sector, null, "Chat");
			OptionElem(stage, OptType.Color, Consts.optColor_Chat_TextBox_Text, "color_Chat_TextBox_Text");
			OptionElem(stage, OptType.Color, Consts.optColor_Chat_textBox_background, "color_Chat_TextBox_background");
		}
	}
}
