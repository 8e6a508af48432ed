// Stand-in for Microsoft.WindowsMobile.PocketOutlook, the device's contact store: the members that
// NSContactsBackup calls. The contacts are kept in one XML file, named by the environment variable
// POCKETOUTLOOK_CONTACTS, else .pocketoutlook-contacts.xml in the user's home folder, so that they
// outlive a run as they do on a device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Microsoft.WindowsMobile.PocketOutlook {
	public class OutlookSession {
		private ContactFolder contacts = new ContactFolder();

		public ContactFolder Contacts {
			get { return contacts; }
		}
	}

	public class ContactFolder {
		private ContactCollection items = new ContactCollection();

		public ContactCollection Items {
			get { return items; }
		}
	}

	/// <summary>
	/// The contacts of the store file, which every change writes back.
	/// </summary>
	public class ContactCollection : IEnumerable {
		private List<Contact> contacts = new List<Contact>();

		public ContactCollection() {
			if (File.Exists(StorePath())) Load();
		}

		public int Count {
			get { return contacts.Count; }
		}

		public IEnumerator GetEnumerator() {
			return contacts.GetEnumerator();
		}

		public void Clear() {
			contacts.Clear();
			Save();
		}

		public void Add(Contact contact) {
			contacts.Add(contact);
			Save();
		}

		private static string StorePath() {
			string path = Environment.GetEnvironmentVariable("POCKETOUTLOOK_CONTACTS");
			if (path == null || path == "") {
				path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pocketoutlook-contacts.xml");
			}
			return path;
		}

		private void Load() {
			XmlDocument document = new XmlDocument();
			document.Load(StorePath());
			foreach (XmlNode node in document.DocumentElement.ChildNodes) {
				Contact contact = new Contact();
				foreach (XmlNode field in node.ChildNodes) {
					if (field.Name == "Picture") {
						contact.picture = Convert.FromBase64String(field.InnerText);
						continue;
					}
					FieldInfo info = typeof(Contact).GetField(field.Name);
					if (info.FieldType == typeof(DateTime)) {
						info.SetValue(contact, new DateTime(long.Parse(field.InnerText)));
					} else {
						info.SetValue(contact, field.InnerText);
					}
				}
				contacts.Add(contact);
			}
		}

		private void Save() {
			XmlDocument document = new XmlDocument();
			document.AppendChild(document.CreateElement("contacts"));
			foreach (Contact contact in contacts) {
				XmlElement node = document.CreateElement("contact");
				foreach (FieldInfo info in typeof(Contact).GetFields()) {
					object value = info.GetValue(contact);
					if (value is DateTime) value = ((DateTime) value).Ticks;
					if (value.Equals("")) continue;
					node.AppendChild(document.CreateElement(info.Name)).InnerText = value.ToString();
				}
				if (contact.picture != null) {
					node.AppendChild(document.CreateElement("Picture")).InnerText = Convert.ToBase64String(contact.picture);
				}
				document.DocumentElement.AppendChild(node);
			}
			document.Save(StorePath());
		}
	}

	/// <summary>
	/// One contact. Text fields are "" and dates DateTime's default until they are set.
	/// </summary>
	public class Contact {
		/// <summary>
		/// Plain public fields here, where the device's Contact exposes properties; Save and Load
		/// reach them through GetFields, so a property added to this class would not be stored.
		/// </summary>
		public string AccountName = "";
		public string AssistantName = "";
		public string AssistantTelephoneNumber = "";
		public string Body = "";
		public string Business2TelephoneNumber = "";
		public string BusinessAddressCity = "";
		public string BusinessAddressCountry = "";
		public string BusinessAddressPostalCode = "";
		public string BusinessAddressState = "";
		public string BusinessAddressStreet = "";
		public string BusinessFaxNumber = "";
		public string BusinessTelephoneNumber = "";
		public string CarTelephoneNumber = "";
		public string Categories = "";
		public string Children = "";
		public string CompanyName = "";
		public string CompanyTelephoneNumber = "";
		public string CustomerId = "";
		public string Department = "";
		public string Email1Address = "";
		public string Email2Address = "";
		public string Email3Address = "";
		public string FileAs = "";
		public string FirstName = "";
		public string GovernmentId = "";
		public string Home2TelephoneNumber = "";
		public string HomeAddressCity = "";
		public string HomeAddressCountry = "";
		public string HomeAddressPostalCode = "";
		public string HomeAddressState = "";
		public string HomeAddressStreet = "";
		public string HomeFaxNumber = "";
		public string HomeTelephoneNumber = "";
		public string IM1Address = "";
		public string IM2Address = "";
		public string IM3Address = "";
		public string JobTitle = "";
		public string LastName = "";
		public string Manager = "";
		public string MiddleName = "";
		public string MobileTelephoneNumber = "";
		public string Nickname = "";
		public string OfficeLocation = "";
		public string OtherAddressCity = "";
		public string OtherAddressCountry = "";
		public string OtherAddressPostalCode = "";
		public string OtherAddressState = "";
		public string OtherAddressStreet = "";
		public string PagerNumber = "";
		public string RadioTelephoneNumber = "";
		public string RingTone = "";
		public string Spouse = "";
		public string Suffix = "";
		public string Title = "";
		public string YomiCompanyName = "";
		public string YomiFirstName = "";
		public string YomiLastName = "";
		public DateTime Anniversary;
		public DateTime Birthday;
		internal byte[] picture;

		/// <summary>
		/// The photo, or null when the contact has none.
		/// </summary>
		public Bitmap Picture {
			get { return (picture == null) ? null : new Bitmap(new MemoryStream(picture)); }
		}

		/// <summary>
		/// Reads the picture file into memory, so the file may be deleted afterwards.
		/// </summary>
		public void SetPicture(string path) {
			picture = File.ReadAllBytes(path);
		}
	}
}
