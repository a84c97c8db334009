/*
 * Data shapes for notification calls: a query filter, a single notification record, read and total
 * counts, and a mark request. Each class has an all-optional constructor and a copy constructor
 * that returns early on null and keeps the field defaults.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solrania {
public class NotificationGetIn {
	/// <summary>
	/// Flags and limit are stored as given; nothing checks OnlyRead against OnlyUnread or the sign
	/// of Limit.
	/// </summary>
	public NotificationGetIn(bool _onlyread = false, bool _onlyunread = false, Timestamp _validafter = default, int _limit = 0) {
		OnlyRead = _onlyread;
		OnlyUnread = _onlyunread;
		ValidAfter = _validafter;
		Limit = _limit;
	}
	public NotificationGetIn(NotificationGetIn _copy) {
		if (_copy == null) { return; }
		OnlyRead = _copy.OnlyRead;
		OnlyUnread = _copy.OnlyUnread;
		ValidAfter = _copy.ValidAfter;
		Limit = _copy.Limit;
	}
	public bool OnlyRead;
	public bool OnlyUnread;
	public Timestamp ValidAfter;
	public int Limit;
}

public class NotificationGetOut {
	/// <summary>
	/// Every argument is optional; the string fields default to empty, and the timestamps default
	/// to default(Timestamp).
	/// </summary>
	public NotificationGetOut(string _id = "", string _category = "", string _department = "", string _content = "", string _teaser = "", string _helplink = "", int _priority = 0, Timestamp _validfrom = default, Timestamp _expires = default) {
		ID = _id;
		Category = _category;
		Department = _department;
		Content = _content;
		Teaser = _teaser;
		HelpLink = _helplink;
		Priority = _priority;
		ValidFrom = _validfrom;
		Expires = _expires;
	}
	public NotificationGetOut(NotificationGetOut _copy) {
		if (_copy == null) { return; }
		ID = _copy.ID;
		Category = _copy.Category;
		Department = _copy.Department;
		Content = _copy.Content;
		Teaser = _copy.Teaser;
		HelpLink = _copy.HelpLink;
		Priority = _copy.Priority;
		ValidFrom = _copy.ValidFrom;
		Expires = _copy.Expires;
	}
	public string ID = "";
	public string Category = "";
	public string Department = "";
	public string Content = "";
	public string Teaser = "";
	public string HelpLink = "";
	public int Priority;
	public Timestamp ValidFrom;
	public Timestamp Expires;
}

public class NotificationCountGetOut {
	/// <summary>
	/// Read and Total are independent values, and nothing here enforces that Read stays at or below
	/// Total.
	/// </summary>
	public NotificationCountGetOut(long _read = 0, long _total = 0) {
		Read = _read;
		Total = _total;
	}
	public NotificationCountGetOut(NotificationCountGetOut _copy) {
		if (_copy == null) { return; }
		Read = _copy.Read;
		Total = _copy.Total;
	}
	public long Read;
	public long Total;
}

public class NotificationMarkIn {
	/// <summary>
	/// A null ID list keeps the empty list from the initializer, while a list that is given is kept
	/// by reference.
	/// </summary>
	public NotificationMarkIn(bool _markasread = false, List<string> _notificationids = null) {
		MarkAsRead = _markasread;
		if (_notificationids != null) {
			NotificationIDs = _notificationids;
		}
	}
	/// <summary>
	/// The copy shares the source's NotificationIDs list instance, so edits made through either
	/// object show in both.
	/// </summary>
	public NotificationMarkIn(NotificationMarkIn _copy) {
		if (_copy == null) { return; }
		MarkAsRead = _copy.MarkAsRead;
		if (_copy.NotificationIDs != null) {
			NotificationIDs = _copy.NotificationIDs;
		}
	}
	public bool MarkAsRead;
	public List<string> NotificationIDs = new List<string>();
}

}
