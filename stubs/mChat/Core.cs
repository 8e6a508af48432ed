// Stand-in for mChat.Core, the API of the host program that loads the plug-ins (the program
// isn't here): the plug-in interfaces, ConfigParser and Utils, with the members that
// ColorInterfacePlugin and the example host call.
using System;
using System.Collections.Generic;
using System.Drawing;
using mChat.Controls;

namespace mChat.Core {
	public interface mChatPlugin {
		string Name();
	}

	public interface mChatConfigControlPlugin {
		mgsViewTreeSettings_Section StartConfig(mgsTab tab_control);

		void ReadConfig();

		void CloseConfig();
	}

	/// <summary>
	/// The host's configuration: option values kept as strings under their keys.
	/// </summary>
	public class ConfigParser {
		private static ConfigParser instance = new ConfigParser();
		private Dictionary<string, string> values = new Dictionary<string, string>();

		public static ConfigParser Instance {
			get { return instance; }
		}

		/// <summary>
		/// The stored string, or null when the key has none.
		/// </summary>
		public string this[string name] {
			get {
				string value;
				values.TryGetValue(name, out value);
				return value;
			}
			set { values[name] = value; }
		}

		public ICollection<string> Keys {
			get { return values.Keys; }
		}

		/// <summary>
		/// There are no language files here: "[section]text" gives "text".
		/// </summary>
		public string GetLangValue(string key) {
			return key.StartsWith("[") ? key.Substring(key.IndexOf(']') + 1) : key;
		}

		public int ReadIntValue(string name, int defaultValue) {
			string value = this[name];
			return (value == null) ? defaultValue : int.Parse(value);
		}

		public bool ReadBoolValue(string name, bool defaultValue) {
			string value = this[name];
			return (value == null) ? defaultValue : bool.Parse(value);
		}

		/// <summary>
		/// Reads the "R,G,B" form that Utils.ColorToString writes.
		/// </summary>
		public Color ReadColorValue(string name, Color defaultValue) {
			string value = this[name];
			if (value == null) return defaultValue;
			string[] parts = value.Split(',');
			return Color.FromArgb(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
		}
	}

	public class Utils {
		public static string ColorToString(Color color) {
			return color.R + "," + color.G + "," + color.B;
		}
	}
}
