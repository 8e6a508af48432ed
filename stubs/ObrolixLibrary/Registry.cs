// Stand-in for the registry helpers of ObrolixLibrary, the maker's own library: string values
// under HKEY_CURRENT_USER\Software\<key>, kept through Microsoft.Win32.Registry.
using System;
using Microsoft.Win32;

namespace ObrolixLibrary {
	public class Registry {
		/// <summary>
		/// Returns 0 and sets value when the value is found, 1 when it or its key is missing.
		/// </summary>
		public static int GetStringValue(string key, string name, ref string value) {
			RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\" + key);
			if (registryKey == null) return 1;
			object found = registryKey.GetValue(name);
			registryKey.Close();
			if (found == null) return 1;
			value = found.ToString();
			return 0;
		}

		public static void CreateKey(string key) {
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\" + key).Close();
		}

		public static void CreateValueString(string key, string name, string value) {
			RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\" + key);
			registryKey.SetValue(name, value);
			registryKey.Close();
		}
	}
}
