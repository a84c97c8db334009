/*
 * Subscribes to a Steam Workshop item, downloads it and hands the install folder to the map
 * importer. SubscribeAndDownloadItem calls SteamUGC.SubscribeItem, and the call result arrives in
 * OnSubscribeItem, which calls DownloadItem. Steam then reports back through the global
 * OnDownloadItem callback, which reads the install info and registers the map. Progress is kept in
 * wsDownloadStatus and the two file ids, and Update renders them into a UI Text every frame while
 * the main menu is open. OnEnable must have run, on a GameObject that also holds General, before a
 * download is started.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using System.IO;



public class WorkshopItemDownloader : MonoBehaviour
{

    General general;

    /// <summary>
    /// One-shot result bound to a specific API call handle, unlike the broadcast callback below.
    /// </summary>
    CallResult<RemoteStorageSubscribePublishedFileResult_t> m_SubscribeItem;
    PublishedFileId_t startingPublishedFileId_T;
    PublishedFileId_t subscribedPublishedFileId_T;
    /// <summary>
    /// Fires for every item download the Steam client finishes, not only ones started here.
    /// </summary>
    Callback<DownloadItemResult_t> m_DownloadItem;


    //downloadItemData
    public WSDownloadItemData wSDownloadItemData;

    public Text progressText;

    /// <summary>
    /// Drives both the callback logic and the text shown in Update.
    /// </summary>
    WSDownloadStatus wsDownloadStatus;

    void OnEnable() {
        general = GetComponent<General>();
        Reset();
        if (progressText == null) {
            Debug.LogError("Progresstext null");
        }
        else {
            progressText.text = "";
        }
        // Both handlers are created on every enable.
        m_SubscribeItem = CallResult<RemoteStorageSubscribePublishedFileResult_t>.Create(OnSubscribeItem);
        m_DownloadItem = Callback<DownloadItemResult_t>.Create(OnDownloadItem);
    }

    public void Reset() {
        wsDownloadStatus = WSDownloadStatus.none;
    }

    /// <summary>
    /// Does nothing without an initialized Steam client.
    /// </summary>
    public void SubscribeAndDownloadItem(ulong fileID) {
        if (!SteamManager.Initialized) {
            Debug.LogError("Steam not initialized, please restart steam");
            return;
        }
        // Replaces any previous item data, so only one download is tracked at a time.
        wSDownloadItemData = new WSDownloadItemData(fileID);
        Debug.Log("Start subs and down: " + fileID.ToString());
        startingPublishedFileId_T = new PublishedFileId_t(fileID);
        // The returned handle ties the asynchronous subscribe result to OnSubscribeItem.
        SteamAPICall_t handle = SteamUGC.SubscribeItem(startingPublishedFileId_T);
        m_SubscribeItem.Set(handle);
        wsDownloadStatus = WSDownloadStatus.subscribing;
    }


    /// <summary>
    /// The subscribed id is stored before the result is checked, so Update shows it even when
    /// subscribing failed.
    /// </summary>
    void OnSubscribeItem(RemoteStorageSubscribePublishedFileResult_t pCallback, bool bIOFailure) {
        subscribedPublishedFileId_T = pCallback.m_nPublishedFileId;
        Debug.Log("OnSubscribeItem result: " + pCallback.m_eResult.ToString() + " bio: " + bIOFailure.ToString() + " subscribedPublishedFileId_T: " + subscribedPublishedFileId_T.ToString());

        // Any result other than OK leaves the status at subscribing and no download starts.
        if (pCallback.m_eResult == EResult.k_EResultOK) {
            wsDownloadStatus = WSDownloadStatus.downloading;
            //	Only begin the download once we have accepted the result
            if (SteamUGC.DownloadItem(subscribedPublishedFileId_T, false)) {
                wsDownloadStatus = WSDownloadStatus.downloading;
            }
            else {
                Debug.LogError("Download failed to start for item: " + subscribedPublishedFileId_T.ToString());
                wsDownloadStatus = WSDownloadStatus.downloadFailedToStart;
            }
        }
    }

    /// <summary>
    /// Filters out results for other apps or other items before touching state.
    /// </summary>
    void OnDownloadItem(DownloadItemResult_t pCallback) {
        Debug.Log("OnDownloadItem result: " + pCallback.m_eResult.ToString());

        if (pCallback.m_unAppID == SteamUtils.GetAppID()) {
            // Compared with the id from the subscribe result, so a result that arrives before
            // OnSubscribeItem has run is ignored.
            if (pCallback.m_nPublishedFileId != subscribedPublishedFileId_T) {
                Debug.Log("OnDownloadItem: result is for another item: " + pCallback.m_nPublishedFileId);
                return;
            }
            if (pCallback.m_eResult == EResult.k_EResultOK) {
                ulong sizeOnDisk;
                string Folder;
                // A buffer of 259 characters; a returned path of 259 or more is treated as cut off
                // and rejected.
                uint pathMaxLength = (uint)256 + 3;
                uint timestamp;
                // The returned bool says whether the item is installed; Folder and the size are
                // read even when it is false.
                bool bInstalled = SteamUGC.GetItemInstallInfo(subscribedPublishedFileId_T, out sizeOnDisk, out Folder, pathMaxLength, out timestamp);
                if (Folder != null && Folder.Length >= pathMaxLength) {   
                    Debug.LogError("OnDownloadItem: item path too long, path max length is " + (pathMaxLength - 1) + " path is: " + Folder + " item=" + subscribedPublishedFileId_T);
                    wsDownloadStatus = WSDownloadStatus.installPathTooLong;
                    return;
                }

                // Covers a callback that arrives with no tracked data, such as after a re-enable.
                if (wSDownloadItemData == null) {
                    wSDownloadItemData = new WSDownloadItemData((ulong)subscribedPublishedFileId_T);
                }
                wSDownloadItemData.fullPath = Folder;
                if (bInstalled) {
                    wsDownloadStatus = WSDownloadStatus.installSuccessful;
                    Debug.Log("Installed: Folder: " + Folder + " pathMaxLength: " + pathMaxLength);
                    // The map importer is reached only on a confirmed install, with fullPath
                    // already set.
                    general.mapImporter.AddDownloadedMapStorage(wSDownloadItemData);
                }
                else {
                    wsDownloadStatus = WSDownloadStatus.downloadDoneFailedInstall;
                    Debug.LogError("GetItemInstallInfo failed. Item is not installed OR has no files OR file size is 0");
                }

            }
            else {
                // Download finished with a non-OK result; no path is recorded.
                wsDownloadStatus = WSDownloadStatus.downloadFailed;

                Debug.LogError("On download item: result: " + pCallback.m_eResult.ToString());
            }
        }
        else {
            Debug.LogError("OnDownloadItem: download was for another app with id: " + pCallback.m_unAppID);
        }
    }

    private void Update() {
        // Skips all text updates outside the main menu or before Steam is initialized, so the
        // label keeps its last value.
        if (general.isInMainMenu <= 0 || general.steamManager == null || general.steamManager.m_bInitialized == false) { return; }

        string t = "";
        t = "startingPublishedFileId_T: " + startingPublishedFileId_T + "\n";
        t += "Item state: " + (EItemState)SteamUGC.GetItemState(subscribedPublishedFileId_T) + "\n";
        switch (wsDownloadStatus) {
            case WSDownloadStatus.none:
                // In the idle state, text appears only in debug mode; otherwise the label is
                // cleared.
                if (general.debugModeCE > 0) {
                    t += "Ready";
                }
                else {
                    t = "";
                }
                break;
            case WSDownloadStatus.subscribing:
                t += "Subscribing to item " + startingPublishedFileId_T;
                break;
            case WSDownloadStatus.downloadFailedToStart:
                t += "Downloading failed to start for " + subscribedPublishedFileId_T;
                break;
            case WSDownloadStatus.downloading:
                ulong downbytes = 0;
                // Starts at 1 so the shown total is never 0 before Steam fills it.
                ulong totalbytes = 1;
                t += "Downloading.. \n";
                // Prints the bool returned by GetItemDownloadInfo, followed by bytes downloaded
                // against the total.
                t += "Status: " + SteamUGC.GetItemDownloadInfo(subscribedPublishedFileId_T, out downbytes, out totalbytes) + "\n";
                t += "Progress: " + downbytes + " / " + totalbytes;
                break;
            case WSDownloadStatus.installSuccessful:
                t += "Download completed, installed successfully! " + subscribedPublishedFileId_T + "\n";
                if (wSDownloadItemData != null) {
                    t += "Location: " + wSDownloadItemData.fullPath;

                }
                break;
            case WSDownloadStatus.downloadFailed:
                t += "Download failed (finished)! " + subscribedPublishedFileId_T;
                break;
            case WSDownloadStatus.downloadDoneFailedInstall:
                t += "Download finished but failed to install! " + subscribedPublishedFileId_T;
                break;
            case WSDownloadStatus.installPathTooLong:
                t += "Download finished but item install path is too long! " + subscribedPublishedFileId_T;
                break;
            default:
                t += "\nUnknown status";
                break;
        }
        if (progressText) {
            progressText.text = t;
        }
    }
}

/// <summary>
/// Carries a workshop item's id and, once installed, the folder Steam placed it in; fullPath starts
/// empty.
/// </summary>
public class WSDownloadItemData
{
    ulong publishedFileID;
    public string fullPath;
    public WSDownloadItemData(ulong publishedFileID) {
        this.publishedFileID = publishedFileID;
        fullPath = "";
    }
}
