/*
 * Starts the interactive backup form when given no arguments; given exactly two, it treats the
 * first as a switch and the second as a file name, running a backup or restore through a form
 * never passed to Application.Run.
 */
using System;
using System.Windows.Forms;

namespace NSContactsBackup
{
	static class Program
	{
		[MTAThread]
		static void Main(string[] args)
		{
			if (args.Length == 0)
			{
				Application.Run(new NSBackupForm());
			}
			else if (args.Length == 2)	// Command line switches
			{
				// Switch matching is exact and case-sensitive; an unknown switch or any argument
				// count other than zero or two exits without doing anything.
				switch (args[0])
				{
					case "/backup":
						CreateBackup(args[1]);
						break;
					case "/restore":
						RestoreFromBackup(args[1]);
						break;
				}
			}
		}

		private static void RestoreFromBackup(string filename)
		{
			new NSBackupForm().Restore(filename);
		}

		private static void CreateBackup(string filename)
		{
			// The saved "save contact photos" option applies here too.
			NSBackupForm form = new NSBackupForm();
			form.LoadRegistryData();
			form.Backup(filename);
		}
	}
}
