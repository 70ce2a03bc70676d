// Stand-in for the MailChimp mailing-list service and its client (plain, written for this project from MailChimpUI.cs).
// Nothing is sent over the network: subscribers are kept per list id in a local JSON file, and the answer comes back at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Xml;

public class MailChimpCore {
	// Error codes in the answers; MailChimpUI treats 214 as "already subscribed" and any other code as a failure.
	const int ListNotFound = 200;
	const int AlreadySubscribed = 214;
	const int InvalidEmail = 502;
	const int StoreFailure = -99;

	public static string storePath = "mailchimp_lists.json";

	public string apiKey;
	public string listId;
	public string dataCenter;
	public string groupValue;
	public string groupingsName;
	public bool isErrored;

	static MailChimpCore instance;

	public static MailChimpCore Instance() {
		if (instance == null) instance = new MailChimpCore();
		return instance;
	}

	class Subscriber {
		public string email { get; set; }
		public string euid { get; set; }
		public string firstName { get; set; }
		public string lastName { get; set; }
		public string groupingsName { get; set; }
		public string groupValue { get; set; }
		public DateTime subscribed { get; set; }
	}

	public void Subscribe(string firstName, string lastName, string email, Action<XmlDocument> callback) {
		XmlDocument answer = SubscribeNow(firstName, lastName, (email ?? string.Empty).Trim());
		if (callback != null) callback(answer);
	}

	XmlDocument SubscribeNow(string firstName, string lastName, string email) {
		if (string.IsNullOrEmpty(listId))
			return Error(ListNotFound, "Invalid MailChimp List ID: " + listId);
		if (!LooksLikeEmail(email))
			return Error(InvalidEmail, "Invalid Email Address: " + email);

		Dictionary<string, List<Subscriber>> lists;
		try {
			lists = Load();
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException) {
			return Error(StoreFailure, "Could not read the subscriber store: " + e.Message);
		}

		List<Subscriber> list;
		if (!lists.TryGetValue(listId, out list)) lists[listId] = list = new List<Subscriber>();
		foreach (Subscriber s in list)
			if (string.Equals(s.email, email, StringComparison.OrdinalIgnoreCase))
				return Error(AlreadySubscribed, email + " is already subscribed to list " + listId);

		Subscriber added = new Subscriber {
			email = email, euid = Guid.NewGuid().ToString("N").Substring(0, 10),
			firstName = firstName, lastName = lastName,
			groupingsName = groupingsName, groupValue = groupValue, subscribed = DateTime.UtcNow
		};
		list.Add(added);
		try {
			File.WriteAllText(storePath, JsonSerializer.Serialize(lists, new JsonSerializerOptions { WriteIndented = true }));
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
			return Error(StoreFailure, "Could not write the subscriber store: " + e.Message);
		}

		isErrored = false;
		XmlDocument doc = NewAnswer();
		Append(doc, "email", added.email);
		Append(doc, "euid", added.euid);
		return doc;
	}

	// A missing or blank store has no lists yet; a store that is not valid JSON is left untouched (JsonException).
	static Dictionary<string, List<Subscriber>> Load() {
		string text = File.Exists(storePath) ? File.ReadAllText(storePath) : string.Empty;
		if (text.Trim().Length == 0) return new Dictionary<string, List<Subscriber>>();
		return JsonSerializer.Deserialize<Dictionary<string, List<Subscriber>>>(text) ?? new Dictionary<string, List<Subscriber>>();
	}

	// One "@" with something on both sides, and no spaces.
	static bool LooksLikeEmail(string email) {
		int at = email.IndexOf('@');
		return at > 0 && at == email.LastIndexOf('@') && at < email.Length - 1 && email.IndexOfAny(new[] { ' ', '\t', '\r', '\n' }) < 0;
	}

	XmlDocument Error(int code, string message) {
		isErrored = true;
		XmlDocument doc = NewAnswer();
		Append(doc, "error", message);
		Append(doc, "code", code.ToString(System.Globalization.CultureInfo.InvariantCulture));
		return doc;
	}

	static XmlDocument NewAnswer() {
		XmlDocument doc = new XmlDocument();
		XmlElement root = doc.CreateElement("MCAPI");
		root.SetAttribute("type", "struct");
		doc.AppendChild(root);
		return doc;
	}

	static void Append(XmlDocument doc, string name, string text) {
		XmlElement e = doc.CreateElement(name);
		e.InnerText = text ?? string.Empty;
		doc.DocumentElement.AppendChild(e);
	}
}
