/*
 * Backs up every Pocket Outlook contact on a Windows Mobile device to an XML file and restores the
 * whole contact list from such a file. Backup walks the contact items of the shared OutlookSession
 * and builds one item element per contact from its non-empty fields. It can also embed each photo
 * as serialized text, then saves the document. Restore loads a file, clears the device contacts
 * after the user confirms, and rebuilds each contact field by field through setContactValue.
 * RemoveSpecials/InsertSpecials and PrepareText/PrepareTextBack are paired escaping steps that
 * must stay in step for text to survive the round trip. The save-photos option lives in the
 * registry, is read on load and is written back on each toggle.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Microsoft.WindowsMobile.PocketOutlook;

using ObrolixLibrary;

namespace NSContactsBackup {
	public class NSBackupForm : Form {
		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu;
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private MenuItem menuItem3;
		private MenuItem menuItem4;
		private Label label1;
		private Label label2;
		private Label label3;
		private LinkLabel linkLabel1;
		private CheckBox checkSavePictures;
		private ProgressBar progressBar1;
		private Label progressLabel;
		private Label label5;
		private LinkLabel linkNSContacts;
		private Label label4;
		/// <summary>
		/// One session, opened in the constructor and kept for the form's lifetime, supplies the
		/// contact collection that both Backup and Restore read and modify.
		/// </summary>
		private OutlookSession os;
		/// <summary>
		/// Used only to pick random names for temporary bitmap files while restoring pictures.
		/// </summary>
		private Random rand;
		private NSContactsBackup.NSOpenDialog nsOpenDialog;
		private NSContactsBackup.NSSaveDialog nsSaveDialog;
		/// <summary>
		/// Native process launch used by the two link labels to open the device browser on a URL;
		/// the return value is ignored.
		/// </summary>
		[DllImport("coredll")]
		private static extern int CreateProcess(
			string pName,
			string cmdLine,
			IntPtr processAttr,
			IntPtr threadAttr,
			int boolInheritHandles,
			int dwCreationFlags,
			IntPtr lpEnvironment,
			IntPtr lpCurrentDir,
			byte[] si,
			ProcessInfo pi);
		[DllImport("coredll")]
		private static extern int CloseHandle(int hObject);
		/// <summary>
		/// Receives the process and thread handles and ids in declared order, so the sequential
		/// layout and field order must match what the native call writes. Being a class, it is
		/// passed by reference and filled in place.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class ProcessInfo {
			internal int hProcess;
			internal int hThread;
			private int processID;
			private int threadID;
		}		
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Builds the form's controls and menu. The progress bar and progress label start hidden
		/// and sit in the same bottom area as label2 and linkLabel1, which is why Backup and
		/// Restore hide that footer while progress is shown.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NSBackupForm));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.checkSavePictures = new System.Windows.Forms.CheckBox();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.progressLabel = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.linkNSContacts = new System.Windows.Forms.LinkLabel();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItem1);
			this.mainMenu.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Exit";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.MenuItems.Add(this.menuItem3);
			this.menuItem2.MenuItems.Add(this.menuItem4);
			this.menuItem2.Text = "Menu";
			// 
			// menuItem3
			// 
			this.menuItem3.Text = "Backup contacts";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Text = "Restore contacts";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Font = new System.Drawing.Font("Courier New", 10F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(0, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(237, 26);
			this.label1.Text = "NS Contacts Backup v.1.2";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Bold);
			this.label2.Location = new System.Drawing.Point(21, 232);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(199, 20);
			this.label2.Text = "Obrolix Software (c) 2006";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label3.Location = new System.Drawing.Point(14, 23);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(201, 20);
			this.label3.Text = "This application is freeware.";
			this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// linkLabel1
			// 
			this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabel1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.linkLabel1.ForeColor = System.Drawing.Color.Yellow;
			this.linkLabel1.Location = new System.Drawing.Point(20, 248);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(200, 20);
			this.linkLabel1.TabIndex = 2;
			this.linkLabel1.Text = "www.obrolix.example";
			this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.linkLabel1.Click += new System.EventHandler(this.linkLabel1_Click);
			// 
			// checkSavePictures
			// 
			this.checkSavePictures.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.checkSavePictures.Location = new System.Drawing.Point(12, 60);
			this.checkSavePictures.Name = "checkSavePictures";
			this.checkSavePictures.Size = new System.Drawing.Size(203, 20);
			this.checkSavePictures.TabIndex = 0;
			this.checkSavePictures.Text = "save contact photos";
			this.checkSavePictures.CheckStateChanged += new System.EventHandler(this.checkSavePictures_CheckStateChanged);
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar1.Location = new System.Drawing.Point(10, 245);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(220, 20);
			this.progressBar1.Visible = false;
			// 
			// progressLabel
			// 
			this.progressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.progressLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.progressLabel.Location = new System.Drawing.Point(10, 222);
			this.progressLabel.Name = "progressLabel";
			this.progressLabel.Size = new System.Drawing.Size(220, 20);
			this.progressLabel.Text = "Saving progress....";
			this.progressLabel.Visible = false;
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label5.Location = new System.Drawing.Point(3, 84);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(234, 52);
			this.label5.Text = "You can edit backup files created by this software on your desktop computer using " +
                "NS Contacts";
			this.label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// linkNSContacts
			// 
			this.linkNSContacts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.linkNSContacts.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.linkNSContacts.ForeColor = System.Drawing.Color.Yellow;
			this.linkNSContacts.Location = new System.Drawing.Point(14, 141);
			this.linkNSContacts.Name = "linkNSContacts";
			this.linkNSContacts.Size = new System.Drawing.Size(216, 20);
			this.linkNSContacts.TabIndex = 1;
			this.linkNSContacts.Text = "http://nscontacts.obrolix.example";
			this.linkNSContacts.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.linkNSContacts.Click += new System.EventHandler(this.linkNSContacts_Click);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label4.Location = new System.Drawing.Point(14, 38);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(199, 20);
			this.label4.Text = "Options";
			// 
			// NSBackupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.RoyalBlue;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.linkNSContacts);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.progressLabel);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.checkSavePictures);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "NSBackupForm";
			this.Text = "NS Contacts Backup";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// The Outlook session and both file dialogs are created once here and reused by every
		/// backup and restore.
		/// </summary>
		public NSBackupForm() {
			InitializeComponent();
			os = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession();
			rand = new Random();
			nsOpenDialog = new NSContactsBackup.NSOpenDialog();
			nsSaveDialog = new NSContactsBackup.NSSaveDialog();
		}

		private void menuItem1_Click(object sender, EventArgs e) {
			Application.Exit();
		}
		/// <summary>
		/// Interactive entry: asks for the target file, then delegates to Backup(string).
		/// Cancelling the dialog returns without writing anything.
		/// </summary>
		private void Backup() {
			string filename = "";
			try {
				if (nsSaveDialog.ShowDialog() == DialogResult.OK) {
					filename = nsSaveDialog.Filename;
				} else {
					return;
				}
			} catch {
				// Reached only if showing the dialog throws; the backup then goes to
				// MyContacts.ncb in the Personal folder instead of being abandoned.
				filename = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + "MyContacts.ncb";
			}
			Backup(filename);
		}
		/// <summary>
		/// Writes every contact into filename. The menu item asks for the file, the /backup switch
		/// names it.
		/// </summary>
		internal void Backup(string filename) {
			// withPhoto counts embedded pictures for the final message, and i counts contacts
			// written.
			int withPhoto = 0;
			progressBar1.Minimum = 0;
			// One more than the contact count, so the per-contact increments never exceed Maximum;
			// with 10 contacts the bar ends at 10 of 11.
			progressBar1.Maximum = os.Contacts.Items.Count+1;
			progressBar1.Value = 0;
			progressBar1.Visible = true;
			progressLabel.Visible = true;
			progressLabel.Text = "Saving progress";
			// label2 and linkLabel1 overlap the progress controls, so they are hidden for the
			// duration and shown again at the end.
			label2.Visible = false;
			linkLabel1.Visible = false;
			XmlDocument xmlDocument = new XmlDocument();
			// Root element for the backup; Restore reads only the children of the document element
			// and does not check its name.
			xmlDocument.LoadXml("<nsbackup></nsbackup>");
			XmlNode contactsNode = xmlDocument.DocumentElement;
			XmlDocumentFragment tempNew;
			string newNode;

			int i = 0;
			Cursor.Current = Cursors.WaitCursor;
			// Each contact yields one item element whose children are only the fields that have a
			// value, so the file omits empty fields rather than storing blank ones.
			foreach (Contact outlookContact in os.Contacts.Items) {
				progressBar1.Value += 1;
				// Lets the UI repaint the progress bar during a long loop on the UI thread.
				Application.DoEvents();
				// A fresh fragment per contact receives the hand-built markup through InnerXml and
				// is then appended under the root.
				tempNew = xmlDocument.CreateDocumentFragment();
				newNode = "<item>";
				// Every string field goes through RemoveSpecials before concatenation; without it
				// an ampersand or angle bracket in contact text would make the InnerXml assignment
				// below fail to parse.
				if (outlookContact.AccountName != "") newNode += "<AccountName>" + RemoveSpecials(outlookContact.AccountName) + "</AccountName>";
				// Years of 1850 or earlier are treated as "no date" and not written, which also
				// guarantees a four-digit year for the fixed-width parse in setContactValue.
				if (outlookContact.Anniversary.Year > 1850) {
					string year = outlookContact.Anniversary.Year.ToString();
					string month = outlookContact.Anniversary.Month.ToString();
					string day = outlookContact.Anniversary.Day.ToString();
					// Zero-padding makes the date exactly eight digits, yyyyMMdd; 7 March 2005
					// becomes "20050307".
					if (month.Length < 2) month = "0" + month;
					if (day.Length < 2) day = "0" + day;
					newNode = newNode + "<Anniversary>" + year + month + day + "</Anniversary>";
				}
				if (outlookContact.AssistantName != "") newNode = newNode + "<AssistantName>" + RemoveSpecials(outlookContact.AssistantName) + "</AssistantName>";
				if (outlookContact.AssistantTelephoneNumber != "") newNode = newNode + "<AssistantTelephoneNumber>" + RemoveSpecials(outlookContact.AssistantTelephoneNumber) + "</AssistantTelephoneNumber>";
				if (outlookContact.Birthday.Year > 1850) {
					string year = outlookContact.Birthday.Year.ToString();
					string month = outlookContact.Birthday.Month.ToString();
					string day = outlookContact.Birthday.Day.ToString();
					if (month.Length < 2) month = "0" + month;
					if (day.Length < 2) day = "0" + day;
					newNode = newNode + "<Birthday>" + year + month + day + "</Birthday>";
				}
				if (outlookContact.Body != "") newNode = newNode + "<Body>" + RemoveSpecials(outlookContact.Body) + "</Body>";
				if (outlookContact.Business2TelephoneNumber != "") newNode = newNode + "<Business2TelephoneNumber>" + RemoveSpecials(outlookContact.Business2TelephoneNumber) + "</Business2TelephoneNumber>";
				if (outlookContact.BusinessAddressCity != "") newNode = newNode + "<BusinessAddressCity>" + RemoveSpecials(outlookContact.BusinessAddressCity) + "</BusinessAddressCity>";
				if (outlookContact.BusinessAddressCountry != "") newNode = newNode + "<BusinessAddressCountry>" + RemoveSpecials(outlookContact.BusinessAddressCountry) + "</BusinessAddressCountry>";
				if (outlookContact.BusinessAddressPostalCode != "") newNode = newNode + "<BusinessAddressPostalCode>" + RemoveSpecials(outlookContact.BusinessAddressPostalCode) + "</BusinessAddressPostalCode>";
				if (outlookContact.BusinessAddressState != "") newNode = newNode + "<BusinessAddressState>" + RemoveSpecials(outlookContact.BusinessAddressState) + "</BusinessAddressState>";
				if (outlookContact.BusinessAddressStreet != "") newNode = newNode + "<BusinessAddressStreet>" + RemoveSpecials(outlookContact.BusinessAddressStreet) + "</BusinessAddressStreet>";
				if (outlookContact.BusinessFaxNumber != "") newNode = newNode + "<BusinessFaxNumber>" + RemoveSpecials(outlookContact.BusinessFaxNumber) + "</BusinessFaxNumber>";
				if (outlookContact.BusinessTelephoneNumber != "") newNode = newNode + "<BusinessTelephoneNumber>" + RemoveSpecials(outlookContact.BusinessTelephoneNumber) + "</BusinessTelephoneNumber>";
				if (outlookContact.CarTelephoneNumber != "") newNode = newNode + "<CarTelephoneNumber>" + RemoveSpecials(outlookContact.CarTelephoneNumber) + "</CarTelephoneNumber>";
				if (outlookContact.Categories != "") newNode = newNode + "<Categories>" + RemoveSpecials(outlookContact.Categories) + "</Categories>";
				if (outlookContact.Children != "") newNode = newNode + "<Children>" + RemoveSpecials(outlookContact.Children) + "</Children>";
				if (outlookContact.CompanyName != "") newNode = newNode + "<CompanyName>" + RemoveSpecials(outlookContact.CompanyName) + "</CompanyName>";
				if (outlookContact.CompanyTelephoneNumber != "") newNode = newNode + "<CompanyTelephoneNumber>" + RemoveSpecials(outlookContact.CompanyTelephoneNumber) + "</CompanyTelephoneNumber>";
				if (outlookContact.CustomerId != "") newNode = newNode + "<CustomerId>" + RemoveSpecials(outlookContact.CustomerId) + "</CustomerId>";
				if (outlookContact.Department != "") newNode = newNode + "<Department>" + RemoveSpecials(outlookContact.Department) + "</Department>";
				if (outlookContact.Email1Address != "") newNode = newNode + "<Email1Address>" + RemoveSpecials(outlookContact.Email1Address) + "</Email1Address>";
				if (outlookContact.Email2Address != "") newNode = newNode + "<Email2Address>" + RemoveSpecials(outlookContact.Email2Address) + "</Email2Address>";
				if (outlookContact.Email3Address != "") newNode = newNode + "<Email3Address>" + RemoveSpecials(outlookContact.Email3Address) + "</Email3Address>";
				if (outlookContact.FileAs != "") newNode = newNode + "<FileAs>" + RemoveSpecials(outlookContact.FileAs) + "</FileAs>";
				if (outlookContact.FirstName != "") newNode = newNode + "<FirstName>" + RemoveSpecials(outlookContact.FirstName) + "</FirstName>";
				if (outlookContact.GovernmentId != "") newNode = newNode + "<GovernmentId>" + RemoveSpecials(outlookContact.GovernmentId) + "</GovernmentId>";
				if (outlookContact.Home2TelephoneNumber != "") newNode = newNode + "<Home2TelephoneNumber>" + RemoveSpecials(outlookContact.Home2TelephoneNumber) + "</Home2TelephoneNumber>";
				if (outlookContact.HomeAddressCity != "") newNode = newNode + "<HomeAddressCity>" + RemoveSpecials(outlookContact.HomeAddressCity) + "</HomeAddressCity>";
				if (outlookContact.HomeAddressCountry != "") newNode = newNode + "<HomeAddressCountry>" + RemoveSpecials(outlookContact.HomeAddressCountry) + "</HomeAddressCountry>";
				if (outlookContact.HomeAddressPostalCode != "") newNode = newNode + "<HomeAddressPostalCode>" + RemoveSpecials(outlookContact.HomeAddressPostalCode) + "</HomeAddressPostalCode>";
				if (outlookContact.HomeAddressState != "") newNode = newNode + "<HomeAddressState>" + RemoveSpecials(outlookContact.HomeAddressState) + "</HomeAddressState>";
				if (outlookContact.HomeAddressStreet != "") newNode = newNode + "<HomeAddressStreet>" + RemoveSpecials(outlookContact.HomeAddressStreet) + "</HomeAddressStreet>";
				if (outlookContact.HomeFaxNumber != "") newNode = newNode + "<HomeFaxNumber>" + RemoveSpecials(outlookContact.HomeFaxNumber) + "</HomeFaxNumber>";
				if (outlookContact.HomeTelephoneNumber != "") newNode = newNode + "<HomeTelephoneNumber>" + RemoveSpecials(outlookContact.HomeTelephoneNumber) + "</HomeTelephoneNumber>";
				if (outlookContact.IM1Address != "") newNode = newNode + "<IM1Address>" + RemoveSpecials(outlookContact.IM1Address) + "</IM1Address>";
				if (outlookContact.IM2Address != "") newNode = newNode + "<IM2Address>" + RemoveSpecials(outlookContact.IM2Address) + "</IM2Address>";
				if (outlookContact.IM3Address != "") newNode = newNode + "<IM3Address>" + RemoveSpecials(outlookContact.IM3Address) + "</IM3Address>";
				if (outlookContact.JobTitle != "") newNode = newNode + "<JobTitle>" + RemoveSpecials(outlookContact.JobTitle) + "</JobTitle>";
				if (outlookContact.LastName != "") newNode = newNode + "<LastName>" + RemoveSpecials(outlookContact.LastName) + "</LastName>";
				if (outlookContact.Manager != "") newNode = newNode + "<Manager>" + RemoveSpecials(outlookContact.Manager) + "</Manager>";
				if (outlookContact.MiddleName != "") newNode = newNode + "<MiddleName>" + RemoveSpecials(outlookContact.MiddleName) + "</MiddleName>";
				if (outlookContact.MobileTelephoneNumber != "") newNode = newNode + "<MobileTelephoneNumber>" + RemoveSpecials(outlookContact.MobileTelephoneNumber) + "</MobileTelephoneNumber>";
				if (outlookContact.Nickname != "") newNode = newNode + "<Nickname>" + RemoveSpecials(outlookContact.Nickname) + "</Nickname>";
				if (outlookContact.OfficeLocation != "") newNode = newNode + "<OfficeLocation>" + RemoveSpecials(outlookContact.OfficeLocation) + "</OfficeLocation>";
				if (outlookContact.OtherAddressCity != "") newNode = newNode + "<OtherAddressCity>" + RemoveSpecials(outlookContact.OtherAddressCity) + "</OtherAddressCity>";
				if (outlookContact.OtherAddressCountry != "") newNode = newNode + "<OtherAddressCountry>" + RemoveSpecials(outlookContact.OtherAddressCountry) + "</OtherAddressCountry>";
				if (outlookContact.OtherAddressPostalCode != "") newNode = newNode + "<OtherAddressPostalCode>" + RemoveSpecials(outlookContact.OtherAddressPostalCode) + "</OtherAddressPostalCode>";
				if (outlookContact.OtherAddressState != "") newNode = newNode + "<OtherAddressState>" + RemoveSpecials(outlookContact.OtherAddressState) + "</OtherAddressState>";
				if (outlookContact.OtherAddressStreet != "") newNode = newNode + "<OtherAddressStreet>" + RemoveSpecials(outlookContact.OtherAddressStreet) + "</OtherAddressStreet>";
				if (outlookContact.PagerNumber != "") newNode = newNode + "<PagerNumber>" + RemoveSpecials(outlookContact.PagerNumber) + "</PagerNumber>";
				if (outlookContact.RadioTelephoneNumber != "") newNode = newNode + "<RadioTelephoneNumber>" + RemoveSpecials(outlookContact.RadioTelephoneNumber) + "</RadioTelephoneNumber>";
				if (outlookContact.RingTone != "") newNode = newNode + "<RingTone>" + RemoveSpecials(outlookContact.RingTone) + "</RingTone>";
				if (outlookContact.Spouse != "") newNode = newNode + "<Spouse>" + RemoveSpecials(outlookContact.Spouse) + "</Spouse>";
				if (outlookContact.Suffix != "") newNode = newNode + "<Suffix>" + RemoveSpecials(outlookContact.Suffix) + "</Suffix>";
				if (outlookContact.Title != "") newNode = newNode + "<Title>" + RemoveSpecials(outlookContact.Title) + "</Title>";
				if (outlookContact.YomiCompanyName != "") newNode = newNode + "<YomiCompanyName>" + RemoveSpecials(outlookContact.YomiCompanyName) + "</YomiCompanyName>";
				if (outlookContact.YomiFirstName != "") newNode = newNode + "<YomiFirstName>" + RemoveSpecials(outlookContact.YomiFirstName) + "</YomiFirstName>";
				if (outlookContact.YomiLastName != "") newNode = newNode + "<YomiLastName>" + RemoveSpecials(outlookContact.YomiLastName) + "</YomiLastName>";
				// Photos are written only when the option is checked and the contact has one.
				if (outlookContact.Picture != null && checkSavePictures.Checked) {
					System.IO.MemoryStream s = new System.IO.MemoryStream();
					// The picture is encoded as a BMP into memory, and the stream's buffer is what
					// gets serialized.
					outlookContact.Picture.Save(s, System.Drawing.Imaging.ImageFormat.Bmp);
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					System.IO.StringWriter sw = new System.IO.StringWriter( sb );
					System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter( sw );
					// XmlSerializer for a byte array produces a small XML document with the bytes
					// as base64 text.
					System.Xml.Serialization.XmlSerializer pictureSerializer =new System.Xml.Serialization.XmlSerializer(s.GetBuffer().GetType());
					pictureSerializer.Serialize(w, s.GetBuffer() );
					w.Close();
					string serialized2Text = sb.ToString();
					// The serialized document contains its own markup. Escaping its angle brackets
					// makes InnerXml parse it as the text of the Picture element rather than as
					// nested elements.
					PrepareText(ref serialized2Text);
					newNode = newNode + "<Picture>" + serialized2Text + "</Picture>";
					withPhoto++;
				}
				newNode += "</item>";
				// Parsing happens here, so any unescaped special character in newNode throws at
				// this assignment.
				tempNew.InnerXml = newNode;
				contactsNode.AppendChild(tempNew);
				i++;
			}
			Cursor.Current = Cursors.Default;
			bool success = true;
			// Any exception while writing the file becomes a failure message. The device contacts
			// are only read by Backup, so they are unaffected either way.
			try {
				xmlDocument.Save(filename);
			} catch {
				success = false;
			}
			if (success) {
				progressBar1.Visible = false;
				progressLabel.Visible = false;
				Application.DoEvents();
				// The message mentions photos only when at least one was embedded.
				if (withPhoto == 0) {
					MessageBox.Show(i.ToString() + " contacts were successfully saved in backup file " + filename, "Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				} else {
					MessageBox.Show(i.ToString() + " contacts and " + withPhoto.ToString() + " photos were successfully saved in backup file " + filename, "Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}
			} else {
				progressBar1.Visible = false;
				progressLabel.Visible = false;
				Application.DoEvents();
				MessageBox.Show("Unknown error: contacts were not saved.");
			}
			// Runs after both outcomes, returning the form to its idle layout.
			progressBar1.Visible = false;
			progressLabel.Visible = false;
			label2.Visible = true;
			linkLabel1.Visible = true;
		}
		/// <summary>
		/// Escapes only angle brackets for the serialized picture text. The base64 body needs no
		/// more, and the parse in Backup turns "&amp;lt;" back into "&lt;" in the stored text node.
		/// </summary>
		private void PrepareText(ref string serialized2Text) {
			serialized2Text = serialized2Text.Replace("<", "&lt;");
			serialized2Text = serialized2Text.Replace(">", "&gt;");
		}
		/// <summary>
		/// Reverses PrepareText. It is needed because InnerXml on the Picture element re-escapes
		/// its text, so Restore receives "&amp;lt;" where the serialized document had "&lt;".
		/// </summary>
		private void PrepareTextBack(ref string serialized2Text) {
			serialized2Text = serialized2Text.Replace("&lt;", "<");
			serialized2Text = serialized2Text.Replace("&gt;", ">");
		}
		private void menuItem3_Click(object sender, EventArgs e) {
			Backup();
		}
		/// <summary>
		/// Interactive entry: asks for a backup file and does nothing if the dialog is cancelled.
		/// </summary>
		private void Restore() {
			if (nsOpenDialog.ShowDialog() == DialogResult.OK) {
				Restore(nsOpenDialog.Filename);
			}
		}
		/// <summary>
		/// Replaces every contact with those in filename. The menu item asks for the file, the
		/// /restore switch names it.
		/// </summary>
		internal void Restore(string filename) {
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, loading does not fetch external resources such as a referenced
			// DTD.
			xmlDocument.XmlResolver = null;
			try {
				// A missing or unparsable file stops here with a message, before anything on the
				// device is touched.
				xmlDocument.Load(filename);
			} catch {
				MessageBox.Show("Error: couldn't load backup file.");
				return;
			}
			XmlNode contactsNode = xmlDocument.DocumentElement;
			// Each child of the root is treated as one contact, whatever its element name.
			XmlNodeList contactsList = contactsNode.ChildNodes;
			XmlNodeList fields;
			int restoredCount = 0;
			// The default button is the second one, No, so an accidental confirm keeps the current
			// contacts. On No, nothing below changes and no count message is shown.
			if (MessageBox.Show("Your contact list will be restored from backup file, but all your current contacts will be lost. Are you sure you want to restore?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
				progressBar1.Minimum = 0;
				// Maximum is the node count plus one, matching the increment per node.
				progressBar1.Maximum = contactsList.Count+1;
				progressBar1.Value = 0;
				progressBar1.Visible = true;
				progressLabel.Visible = true;
				progressLabel.Text = "Restoring progress...";
				label2.Visible = false;
				linkLabel1.Visible = false;
				// Every existing contact is removed before any backed-up one is added, so a
				// restore replaces the list instead of merging into it.
				os.Contacts.Items.Clear();
				foreach (XmlNode Node in contactsList) {
					// Nodes without children, such as an empty item, add no contact but still
					// advance the progress bar.
					if (Node.HasChildNodes) {
						fields = Node.ChildNodes;
						Contact newContact = new Contact();
						foreach (XmlNode Field in fields) {
							// InnerXml rather than InnerText, so field values arrive escaped;
							// setContactValue unescapes string fields and PrepareTextBack handles
							// the picture.
							setContactValue(Field.Name, Field.InnerXml, ref newContact);
						}
						// The contact is added only after all its fields are set, and each added
						// contact is counted for the final message.
						os.Contacts.Items.Add(newContact);
						restoredCount++;
					}
					progressBar1.Value += 1;
					Application.DoEvents();
				}
			}
			progressBar1.Visible = false;
			progressLabel.Visible = false;
			label2.Visible = true;
			linkLabel1.Visible = true;
			// No message is shown when the user declined or the file held no usable items.
			if (restoredCount > 0) MessageBox.Show(restoredCount.ToString() + " contacts were successfully restored from backup file.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}
		private void menuItem4_Click(object sender, EventArgs e) {
			Restore();
		}
		/// <summary>
		/// Escapes the five XML special characters one character at a time and leaves all others as
		/// they are. "O'Neil &amp; Co" becomes "O&amp;apos;Neil &amp;amp; Co", and an empty string
		/// returns empty.
		/// </summary>
		private string RemoveSpecials(string inStr) {
			string resultStr = "";
			string charStr = "";
			foreach (char c in inStr) {
				charStr = c.ToString();
				switch (charStr) {
					case "&":
						charStr = "&amp;";
						break;
					case "<":
						charStr = "&lt;";
						break;
					case ">":
						charStr = "&gt;";
						break;
					case "\"":
						charStr = "&quot;";
						break;
					case "'":
						charStr = "&apos;";
						break;
				}
				resultStr += charStr;
			}
			return resultStr;
		}
		/// <summary>
		/// Reverses RemoveSpecials on text taken from InnerXml. "&amp;amp;" is replaced last, so
		/// "&amp;amp;lt;" becomes the literal "&amp;lt;": it matches no earlier pattern and only
		/// its leading "&amp;amp;" is turned back into "&amp;".
		/// </summary>
		private string InsertSpecials(string inStr) {
			string resultStr = inStr;
			resultStr = resultStr.Replace("&apos;", "'");
			resultStr = resultStr.Replace("&quot;", "\"");
			resultStr = resultStr.Replace("&lt;", "<");
			resultStr = resultStr.Replace("&gt;", ">");
			resultStr = resultStr.Replace("&amp;", "&");
			return resultStr;
		}
		/// <summary>
		/// Maps one backup element onto the matching Contact property. Names that match no case are
		/// ignored, so unknown elements in a file are skipped silently.
		/// </summary>
		private void setContactValue(string nodeName, string nodeValue, ref Contact newContact) {
			switch (nodeName) {
				case "AccountName":
					newContact.AccountName = InsertSpecials(nodeValue);
					break;
				case "AssistantName":
					newContact.AssistantName = InsertSpecials(nodeValue);
					break;
				case "AssistantTelephoneNumber":
					newContact.AssistantTelephoneNumber = InsertSpecials(nodeValue);
					break;
				case "Anniversary":
					// Expects exactly eight digits in yyyyMMdd form, as Backup writes them.
					// "20050307" gives year 2005, month 3, day 7. Shorter or non-numeric text
					// makes Substring, Convert or the DateTime constructor throw, and nothing in
					// this method catches it.
					String anniversaryYear = nodeValue.Substring(0, 4);
					String anniversaryMonth = nodeValue.Substring(4, 2);
					String anniversaryDay = nodeValue.Substring(6, 2);
					int aYear = Convert.ToInt32(anniversaryYear, 10);
					int aMonth = Convert.ToInt32(anniversaryMonth, 10);
					int aDay = Convert.ToInt32(anniversaryDay, 10);
					DateTime newAnniversary = new DateTime(aYear, aMonth, aDay);
					newContact.Anniversary = newAnniversary;
					break;
				case "Birthday":
					// Same fixed-width parse as the anniversary case.
					String birthdayYear = nodeValue.Substring(0, 4);
					String birthdayMonth = nodeValue.Substring(4, 2);
					String birthdayDay = nodeValue.Substring(6, 2);
					int year = Convert.ToInt32(birthdayYear, 10);
					int month = Convert.ToInt32(birthdayMonth, 10);
					int day = Convert.ToInt32(birthdayDay, 10);
					DateTime newBirthday = new DateTime(year, month, day);
					newContact.Birthday = newBirthday;
					break;
				case "Body":
					newContact.Body = InsertSpecials(nodeValue);
					break;
				case "Business2TelephoneNumber":
					newContact.Business2TelephoneNumber = InsertSpecials(nodeValue);
					break;
				case "BusinessAddressCity":
					newContact.BusinessAddressCity = InsertSpecials(nodeValue);
					break;
				case "BusinessAddressCountry":
					newContact.BusinessAddressCountry = InsertSpecials(nodeValue);
					break;
				case "BusinessAddressPostalCode":
					newContact.BusinessAddressPostalCode = InsertSpecials(nodeValue);
					break;
				case "BusinessAddressState":
					newContact.BusinessAddressState = InsertSpecials(nodeValue);
					break;
				case "BusinessAddressStreet":
					newContact.BusinessAddressStreet = InsertSpecials(nodeValue);
					break;
				case "BusinessFaxNumber":
					newContact.BusinessFaxNumber = InsertSpecials(nodeValue);
					break;
				case "BusinessTelephoneNumber":
					newContact.BusinessTelephoneNumber = InsertSpecials(nodeValue);
					break;
				case "CarTelephoneNumber":
					newContact.CarTelephoneNumber = InsertSpecials(nodeValue);
					break;
				case "Categories":
					newContact.Categories = InsertSpecials(nodeValue);
					break;
				case "Children":
					newContact.Children = InsertSpecials(nodeValue);
					break;
				case "CompanyName":
					newContact.CompanyName = InsertSpecials(nodeValue);
					break;
				case "CompanyTelephoneNumber":
					newContact.CompanyTelephoneNumber = InsertSpecials(nodeValue);
					break;
				case "CustomerId":
					newContact.CustomerId = InsertSpecials(nodeValue);
					break;
				case "Department":
					newContact.Department = InsertSpecials(nodeValue);
					break;
				case "Email1Address":
					newContact.Email1Address = InsertSpecials(nodeValue);
					break;
				case "Email2Address":
					newContact.Email2Address = InsertSpecials(nodeValue);
					break;
				case "Email3Address":
					newContact.Email3Address = InsertSpecials(nodeValue);
					break;
				case "FileAs":
					newContact.FileAs = InsertSpecials(nodeValue);
					break;
				case "FirstName":
					newContact.FirstName = InsertSpecials(nodeValue);
					break;
				case "GovernmentId":
					newContact.GovernmentId = InsertSpecials(nodeValue);
					break;
				case "Home2TelephoneNumber":
					newContact.Home2TelephoneNumber = InsertSpecials(nodeValue);
					break;
				case "HomeAddressCity":
					newContact.HomeAddressCity = InsertSpecials(nodeValue);
					break;
				case "HomeAddressCountry":
					newContact.HomeAddressCountry = InsertSpecials(nodeValue);
					break;
				case "HomeAddressPostalCode":
					newContact.HomeAddressPostalCode = InsertSpecials(nodeValue);
					break;
				case "HomeAddressState":
					newContact.HomeAddressState = InsertSpecials(nodeValue);
					break;
				case "HomeAddressStreet":
					newContact.HomeAddressStreet = InsertSpecials(nodeValue);
					break;
				case "HomeFaxNumber":
					newContact.HomeFaxNumber = InsertSpecials(nodeValue);
					break;
				case "HomeTelephoneNumber":
					newContact.HomeTelephoneNumber = InsertSpecials(nodeValue);
					break;
				case "IM1Address":
					newContact.IM1Address = InsertSpecials(nodeValue);
					break;
				case "IM2Address":
					newContact.IM2Address = InsertSpecials(nodeValue);
					break;
				case "IM3Address":
					newContact.IM3Address = InsertSpecials(nodeValue);
					break;
				case "JobTitle":
					newContact.JobTitle = InsertSpecials(nodeValue);
					break;
				case "LastName":
					newContact.LastName = InsertSpecials(nodeValue);
					break;
				case "Manager":
					newContact.Manager = InsertSpecials(nodeValue);
					break;
				case "MiddleName":
					newContact.MiddleName = InsertSpecials(nodeValue);
					break;
				case "MobileTelephoneNumber":
					newContact.MobileTelephoneNumber = InsertSpecials(nodeValue);
					break;
				case "Nickname":
					newContact.Nickname = InsertSpecials(nodeValue);
					break;
				case "OfficeLocation":
					newContact.OfficeLocation = InsertSpecials(nodeValue);
					break;
				case "OtherAddressCity":
					newContact.OtherAddressCity = InsertSpecials(nodeValue);
					break;
				case "OtherAddressCountry":
					newContact.OtherAddressCountry = InsertSpecials(nodeValue);
					break;
				case "OtherAddressPostalCode":
					newContact.OtherAddressPostalCode = InsertSpecials(nodeValue);
					break;
				case "OtherAddressState":
					newContact.OtherAddressState = InsertSpecials(nodeValue);
					break;
				case "OtherAddressStreet":
					newContact.OtherAddressStreet = InsertSpecials(nodeValue);
					break;
				case "PagerNumber":
					newContact.PagerNumber = InsertSpecials(nodeValue);
					break;
				case "RadioTelephoneNumber":
					newContact.RadioTelephoneNumber = InsertSpecials(nodeValue);
					break;
				case "RingTone":
					newContact.RingTone = InsertSpecials(nodeValue);
					break;
				case "Spouse":
					newContact.Spouse = InsertSpecials(nodeValue);
					break;
				case "Suffix":
					newContact.Suffix = InsertSpecials(nodeValue);
					break;
				case "Title":
					newContact.Title = InsertSpecials(nodeValue);
					break;
				case "YomiCompanyName":
					newContact.YomiCompanyName = InsertSpecials(nodeValue);
					break;
				case "YomiFirstName":
					newContact.YomiFirstName = InsertSpecials(nodeValue);
					break;
				case "YomiLastName":
					newContact.YomiLastName = InsertSpecials(nodeValue);
					break;
				case "Picture":
					// Undoes the Backup encoding: restore the angle brackets, deserialize the
					// base64 byte array, then decode those bytes as a bitmap.
					string serialized2Text = nodeValue;
					PrepareTextBack(ref serialized2Text);
					System.Xml.Serialization.XmlSerializer pictureDeserializer = new System.Xml.Serialization.XmlSerializer(typeof(System.Byte[]));
					System.Xml.XmlTextReader r = new System.Xml.XmlTextReader( new System.IO.StringReader(serialized2Text));
					// The reader for the embedded picture document also gets no resolver, like the
					// backup file itself.
					r.XmlResolver = null;
					Bitmap pictureBitmap =new Bitmap(new System.IO.MemoryStream( (System.Byte[])pictureDeserializer.Deserialize( r )));
					r.Close();
					// The picture is handed to the contact through a file path, so it is written
					// to a randomly named seven-digit .bmp under \Temp first.
					string tempFile = "\\Temp\\" + rand.Next(1000000, 9999999).ToString() + ".bmp";
					pictureBitmap.Save(tempFile, System.Drawing.Imaging.ImageFormat.Bmp);
					// The bitmap is released after saving. SetPicture then reads from the file,
					// which is deleted only after that call returns.
					pictureBitmap.Dispose();
					newContact.SetPicture(tempFile);
					System.IO.File.Delete(tempFile);
					break;
			}
		}

		private void button1_Click(object sender, EventArgs e) {
			Backup();
		}

		private void button2_Click(object sender, EventArgs e) {
			Restore();
		}

		/// <summary>
		/// Opens the device browser on the site address shown in linkLabel1.
		/// </summary>
		private void linkLabel1_Click(object sender, EventArgs e) {
			ProcessInfo pi = new ProcessInfo();
			// A zero-filled 128-byte block is passed as the startup information. The handles
			// returned in pi are not used, only closed.
			Byte[] si = new Byte[128];
			CreateProcess(@"\Windows\iexplore.exe", "http://www.obrolix.example", IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, si, pi);
			CloseHandle(pi.hProcess); CloseHandle(pi.hThread);
		}

		/// <summary>
		/// Reads saved settings as soon as the form loads, before the user can start a backup.
		/// </summary>
		private void OnLoad(object sender, EventArgs e) {
			LoadRegistryData();
		}
		/// <summary>
		/// A return of 0 from the registry read means the SavePhotos value exists, and only the
		/// exact text "true" checks the box. Any other result counts as a first run.
		/// </summary>
		internal void LoadRegistryData() {
			string result = "";
			if (ObrolixLibrary.Registry.GetStringValue("NSContactsBackup", "SavePhotos", ref result) == 0) {
				if (result == "true") {
					// Setting Checked raises CheckStateChanged when the state actually changes,
					// which writes the same value back to the registry.
					checkSavePictures.Checked = true;
				} else {
					checkSavePictures.Checked = false;
				}
			} else {
				// First run: after a welcome message the key is created with SavePhotos set to
				// "false", and the folder of the running executable is stored as CurrentPath.
				MessageBox.Show("Thank you for using NS Contacts Backup! Visit www.obrolix.example to download more free software.", "NS Contacts Backup", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				ObrolixLibrary.Registry.CreateKey("NSContactsBackup");
				ObrolixLibrary.Registry.CreateValueString("NSContactsBackup", "SavePhotos", "false");
				checkSavePictures.Checked = false;
				string savedPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
				// The stored path always ends in a backslash so a file name can be appended
				// directly.
				if (!savedPath.EndsWith(@"\")) savedPath = savedPath + @"\";
				ObrolixLibrary.Registry.CreateValueString("NSContactsBackup", "CurrentPath", savedPath);
			}
		}
		/// <summary>
		/// Persists the option on every toggle, so the next launch reads it back in
		/// LoadRegistryData.
		/// </summary>
		private void checkSavePictures_CheckStateChanged(object sender, EventArgs e) {
			if (checkSavePictures.Checked) ObrolixLibrary.Registry.CreateValueString("NSContactsBackup", "SavePhotos", "true"); else ObrolixLibrary.Registry.CreateValueString("NSContactsBackup", "SavePhotos", "false");
		}

		private void button1_Click_1(object sender, EventArgs e) {
			Backup();
		}

		private void button2_Click_1(object sender, EventArgs e) {
			Restore();
		}

		/// <summary>
		/// Same browser launch as linkLabel1_Click, opening the address shown in linkNSContacts.
		/// </summary>
		private void linkNSContacts_Click(object sender, EventArgs e) {
			ProcessInfo pi = new ProcessInfo();
			Byte[] si = new Byte[128];
			CreateProcess(@"\Windows\iexplore.exe", "http://nscontacts.obrolix.example", IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, si, pi);
			CloseHandle(pi.hProcess); CloseHandle(pi.hThread);
		}
	}
}
