/*
 * Wraps an OpenFileDialog or a SaveFileDialog behind one class whose protected constructor sets
 * the backup filter and default extension once, so callers only show the dialog and read the
 * chosen file name.
 */
using System;
using System.Windows.Forms;

namespace NSContactsBackup {
	/// <summary>
	/// A file dialog for backup files (*.ncb).
	/// </summary>
	public class NSFileDialog {
		private FileDialog dialog;

		protected NSFileDialog(FileDialog dialog) {
			this.dialog = dialog;
			dialog.Filter = "NS Contacts Backup files (*.ncb)|*.ncb|All files (*.*)|*.*";
			dialog.DefaultExt = "ncb";
		}

		public DialogResult ShowDialog() {
			return dialog.ShowDialog();
		}

		public string Filename {
			get { return dialog.FileName; }
		}
	}

	public class NSOpenDialog : NSFileDialog {
		public NSOpenDialog() : base(new OpenFileDialog()) {
		}
	}

	public class NSSaveDialog : NSFileDialog {
		public NSSaveDialog() : base(new SaveFileDialog()) {
		}
	}
}
