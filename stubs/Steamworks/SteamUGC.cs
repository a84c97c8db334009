// Stand-in for Steamworks.NET's SteamUGC: workshop items are folders <id> under the folder STEAM_WORKSHOP_DIR names (one
// workshop that several data folders share), else under Application.persistentDataPath/workshop. An item's folder is
// also where it is installed; each data folder keeps the ids it subscribed to in workshop_subscribed.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUGC
	{
		class Update { public PublishedFileId_t item; public string content; public bool submitting; public ulong bytes; }

		static readonly Dictionary<ulong, Update> updates = new Dictionary<ulong, Update>();
		static ulong lastUpdate;

		static string Root => Environment.GetEnvironmentVariable("STEAM_WORKSHOP_DIR") is string dir && dir != "" ? dir : Path.Combine(Application.persistentDataPath, "workshop");
		static string SubscribedFile => Path.Combine(Application.persistentDataPath, "workshop_subscribed.txt");
		static string subscribedFrom;
		static List<ulong> subscribed;
		// The data folder's subscriptions, read from its file once (the item state is asked every frame).
		static List<ulong> Subscribed()
		{
			if (subscribedFrom != SubscribedFile)
			{
				subscribedFrom = SubscribedFile;
				subscribed = File.Exists(subscribedFrom) ? File.ReadAllLines(subscribedFrom).Select(ulong.Parse).ToList() : new List<ulong>();
			}
			return subscribed;
		}
		static string Folder(PublishedFileId_t id) => Path.Combine(Root, id.m_PublishedFileId.ToString());
		static bool Exists(PublishedFileId_t id) => id.m_PublishedFileId != 0 && Directory.Exists(Folder(id));
		static ulong Size(string dir) => (ulong)new DirectoryInfo(dir).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);

		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
		{
			Directory.CreateDirectory(Root);
			// The app id and file type are ignored. The new id is one above the largest numeric
			// folder name, so folders 3 and 7 give 8. The result is always OK, whereas Steam can
			// fail or ask for the legal agreement.
			ulong id = 1 + Directory.GetDirectories(Root).Select(d => ulong.TryParse(Path.GetFileName(d), out var n) ? n : 0).DefaultIfEmpty(0UL).Max();
			var item = new PublishedFileId_t(id);
			Directory.CreateDirectory(Folder(item));
			return SteamAPI.Post(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = item });
		}

		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
		{
			updates[++lastUpdate] = new Update { item = nPublishedFileID };
			return new UGCUpdateHandle_t(lastUpdate);
		}

		static bool Has(UGCUpdateHandle_t h) => updates.ContainsKey(h.m_UGCUpdateHandle);
		/// <summary>
		/// Title, description, tags, visibility and preview are only checked, never kept, so a
		/// submit changes nothing but the item's files.
		/// </summary>
		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) => Has(handle) && pchTitle != null;
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) => Has(handle) && pchDescription != null;
		public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) => Has(updateHandle) && pTags != null;
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) => Has(handle);

		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) => Has(handle) && !string.IsNullOrEmpty(pszPreviewFile);

		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder)
		{
			if (!Has(handle) || string.IsNullOrEmpty(pszContentFolder)) return false;
			updates[handle.m_UGCUpdateHandle].content = pszContentFolder;
			return true;
		}

		// Replaces the item folder's files with the content folder's.
		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
		{
			updates.TryGetValue(handle.m_UGCUpdateHandle, out var u);
			var res = new SubmitItemUpdateResult_t { m_eResult = EResult.k_EResultInvalidParam };
			if (u != null && !u.submitting)
			{
				res.m_nPublishedFileId = u.item;
				res.m_eResult = !Exists(u.item) ? EResult.k_EResultFileNotFound : u.content != null && !Directory.Exists(u.content) ? EResult.k_EResultFileNotFound : EResult.k_EResultOK;
				if (res.m_eResult == EResult.k_EResultOK && u.content != null)
				{
					string dest = Folder(u.item), src = Path.GetFullPath(u.content);
					foreach (string f in Directory.GetFiles(dest)) File.Delete(f);
					foreach (string d in Directory.GetDirectories(dest)) Directory.Delete(d, true);
					foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
					{
						string to = Path.Combine(dest, Path.GetRelativePath(src, f));
						Directory.CreateDirectory(Path.GetDirectoryName(to));
						File.Copy(f, to);
					}
				}
				u.submitting = true;
				u.bytes = Exists(u.item) ? Size(Folder(u.item)) : 0;
			}
			return SteamAPI.Post(res, false, () => updates.Remove(handle.m_UGCUpdateHandle));
		}

		// Submitted updates stay "committing" until their result has been delivered.
		public static EItemUpdateStatus GetItemUpdateProgress(UGCUpdateHandle_t handle, out ulong punBytesProcessed, out ulong punBytesTotal)
		{
			updates.TryGetValue(handle.m_UGCUpdateHandle, out var u);
			// Bytes processed always equal the total, and Steam's preparing and uploading phases
			// never appear.
			punBytesProcessed = punBytesTotal = u?.bytes ?? 0;
			return u != null && u.submitting ? EItemUpdateStatus.k_EItemUpdateStatusCommittingChanges : EItemUpdateStatus.k_EItemUpdateStatusInvalid;
		}

		public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
		{
			bool ok = Exists(nPublishedFileID);
			// Subscribing downloads nothing here, because the item's folder already is its
			// installed copy.
			if (ok && !Subscribed().Contains(nPublishedFileID.m_PublishedFileId))
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.AppendAllLines(SubscribedFile, new[] { nPublishedFileID.m_PublishedFileId.ToString() });
				Subscribed().Add(nPublishedFileID.m_PublishedFileId);
			}
			return SteamAPI.Post(new RemoteStorageSubscribePublishedFileResult_t { m_eResult = ok ? EResult.k_EResultOK : EResult.k_EResultFileNotFound, m_nPublishedFileId = nPublishedFileID });
		}

		public static uint GetNumSubscribedItems() => (uint)Subscribed().Count;

		public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
		{
			List<ulong> ids = Subscribed();
			uint n = Math.Min(cMaxEntries, (uint)ids.Count);
			for (int i = 0; i < n; i++) pvecPublishedFileID[i] = new PublishedFileId_t(ids[i]);
			return n;
		}

		public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority)
		{
			if (!Exists(nPublishedFileID)) return false;
			SteamAPI.Post(new DownloadItemResult_t { m_unAppID = SteamUtils.GetAppID(), m_nPublishedFileId = nPublishedFileID, m_eResult = EResult.k_EResultOK }, true);
			return true;
		}

		public static uint GetItemState(PublishedFileId_t nPublishedFileID)
		{
			uint s = Subscribed().Contains(nPublishedFileID.m_PublishedFileId) ? (uint)EItemState.k_EItemStateSubscribed : 0;
			// Never sets the downloading flag. Installed means the item's files hold at least one
			// byte, so a folder of empty files is not installed.
			return Exists(nPublishedFileID) && Size(Folder(nPublishedFileID)) > 0 ? s | (uint)EItemState.k_EItemStateInstalled : s;
		}

		public static bool GetItemDownloadInfo(PublishedFileId_t nPublishedFileID, out ulong punBytesDownloaded, out ulong punBytesTotal)
		{
			punBytesDownloaded = punBytesTotal = Exists(nPublishedFileID) ? Size(Folder(nPublishedFileID)) : 0;
			return Exists(nPublishedFileID);
		}

		// Like Steam, the folder text is cut to fit a buffer of cchFolderSize characters; an item without files is not installed.
		public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
		{
			bool ok = Exists(nPublishedFileID) && Size(Folder(nPublishedFileID)) > 0;
			string dir = ok ? Folder(nPublishedFileID) : "";
			pchFolder = dir.Length >= cchFolderSize ? dir.Substring(0, (int)System.Math.Max(0, cchFolderSize - 1)) : dir;
			punSizeOnDisk = ok ? Size(dir) : 0;
			punTimeStamp = ok ? (uint)new System.DateTimeOffset(Directory.GetLastWriteTimeUtc(dir)).ToUnixTimeSeconds() : 0;
			return ok;
		}
	}
}
