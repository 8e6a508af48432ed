/*
 * Runs the backup program end to end through its entry point, against a contact store and registry
 * flag that each test sets up. The constructor makes a temp folder, points POCKETOUTLOOK_CONTACTS
 * at a store file inside it, and adds two contacts. The first has XML special characters in its
 * name, a birthday and a 4x4 picture. The second has only a company and an anniversary. Tests call
 * DialogAnswers.Give, run "/backup" or "/restore", and then inspect the written XML or the store.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.WindowsMobile.PocketOutlook;
using NSContactsBackup;
using Xunit;

namespace Tests {
	public class NSContactsBackupTests {
		/// <summary>
		/// xUnit creates a new instance for each test, so the GUID gives every test its own folder,
		/// backup file and store.
		/// </summary>
		string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		string backupFile;
		Bitmap photo = new Bitmap(4, 4);

		public NSContactsBackupTests() {
			Directory.CreateDirectory(folder);
			backupFile = Path.Combine(folder, "contacts.ncb");
			Environment.SetEnvironmentVariable("POCKETOUTLOOK_CONTACTS", Path.Combine(folder, "store.xml"));

			Contact contact = new Contact();
			contact.FirstName = "A&B <c> \"d\" 'e'";
			contact.Birthday = new DateTime(1980, 3, 7);
			// The restore test reads back the red pixel at (1, 2) to show the picture survived the
			// round trip.
			photo.SetPixel(1, 2, Color.Red);
			string photoFile = Path.Combine(folder, "photo.bmp");
			photo.Save(photoFile, System.Drawing.Imaging.ImageFormat.Bmp);
			contact.SetPicture(photoFile);
			Contact other = new Contact();
			other.CompanyName = "Other";
			other.Anniversary = new DateTime(2004, 12, 25);
			OutlookSession session = new OutlookSession();
			session.Contacts.Items.Add(contact);
			session.Contacts.Items.Add(other);
		}

		static void SavePhotos(bool on) {
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\NSContactsBackup").SetValue("SavePhotos", on ? "true" : "false");
		}

		static void Main(params string[] args) {
			// args is wrapped in an object array so that Invoke passes the whole string array as
			// the entry point's one parameter instead of spreading it.
			typeof(NSBackupForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
		}

		XmlElement BackedUpItem(int index) {
			XmlDocument document = new XmlDocument();
			document.Load(backupFile);
			// The file is reloaded on each call, and index follows the order of the items under
			// the root element.
			return (XmlElement) document.DocumentElement.ChildNodes[index];
		}

		[Fact]
		public void BackupWritesEscapedTextAndDatesAndLeavesOutEmptyFields() {
			SavePhotos(false);
			DialogAnswers.Give(DialogResult.OK);
			Main("/backup", backupFile);

			// This checks the raw text: &, < and > must be escaped, while both kinds of quote stay
			// literal.
			Assert.Contains("<FirstName>A&amp;B &lt;c&gt; \"d\" 'e'</FirstName>", File.ReadAllText(backupFile));
			XmlElement item = BackedUpItem(0);
			Assert.Equal("A&B <c> \"d\" 'e'", item["FirstName"].InnerText);
			// Dates are written as yyyyMMdd, so 7 March 1980 becomes 19800307.
			Assert.Equal("19800307", item["Birthday"].InnerText);
			Assert.Null(item["Anniversary"]);
			Assert.Null(item["LastName"]);
			Assert.Null(item["Picture"]);
			Assert.Equal("20041225", BackedUpItem(1)["Anniversary"].InnerText);
		}

		[Fact]
		public void RestoreOfABackupGivesBackTheSameContactsWithTheirPicture() {
			SavePhotos(true);
			DialogAnswers.Give(DialogResult.OK);
			Main("/backup", backupFile);
			Assert.NotNull(BackedUpItem(0)["Picture"]);
			new OutlookSession().Contacts.Items.Clear();

			DialogAnswers.Give(DialogResult.Yes, DialogResult.OK);
			Main("/restore", backupFile);

			ContactCollection items = new OutlookSession().Contacts.Items;
			Assert.Equal(2, items.Count);
			foreach (Contact contact in items) {
				if (contact.CompanyName == "Other") {
					Assert.Equal(new DateTime(2004, 12, 25), contact.Anniversary);
					Assert.Null(contact.Picture);
				} else {
					Assert.Equal("A&B <c> \"d\" 'e'", contact.FirstName);
					// After restore, an unset string comes back as "" but an absent date comes
					// back as default(DateTime).
					Assert.Equal("", contact.LastName);
					Assert.Equal(new DateTime(1980, 3, 7), contact.Birthday);
					Assert.Equal(default(DateTime), contact.Anniversary);
					Assert.Equal(Color.Red.ToArgb(), contact.Picture.GetPixel(1, 2).ToArgb());
				}
			}
		}

		[Fact]
		public void RestoreOfAFileThatIsNotXmlLeavesTheContacts() {
			File.WriteAllText(backupFile, "not a backup");
			DialogAnswers.Give(DialogResult.OK);
			Main("/restore", backupFile);

			// Both contacts from the constructor must remain, so input that cannot be parsed must
			// not empty the store.
			Assert.Equal(2, new OutlookSession().Contacts.Items.Count);
		}
	}
}
