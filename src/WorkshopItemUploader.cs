/*
 * Publishes the edited map to the Steam Workshop in two asynchronous Steam steps and shows
 * progress on screen. WSUploadItemData snapshots a map's title, description, folder and preview
 * file name. If no id is held, StartCreateOrUploadItem asks Steam for a new item id; OnCreateItem
 * answers, stores the id on the map and saves locally again. If an id is held, StartUpload fills
 * an update handle and submits it, and OnSubmitItem records the outcome. wsUploadStatus is shared
 * by these steps: Update renders it each frame after Init, and TrySetLoadedMapIDAndCurrentItem
 * refuses to swap the id while work is in progress.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using UnityEngine.UI;
using System.IO;


/// <summary>
/// Snapshot of what StartUpload sends to Steam, taken when an item is created or a map is loaded;
/// later renames of the map are not seen by it.
/// </summary>
public class WSUploadItemData{
	public string name;
	public string descr;
	public string subFolder;
	public string previewFname;

	public WSUploadItemData(MapData map, General general){
		// The title gets a random suffix from 0 to 999, because the int overload excludes the max;
		// for example, map "Dunes" may become "Dunes 417".
		name = map.name + " " + Random.RandomRange (0, 1000);
		
		descr = general.manageUI.GetMapAutoDescription (map) ?? "";

		// StartUpload appends this to the editor map directory to find the folder to upload.
		subFolder = map.name; 

		//previewFname is set in WorkshopItemUploader's Init-function.
		previewFname = general.workshopItemUploader.previewFname; 
		// A null or empty title or description is replaced by placeholder text before Steam sees
		// it.
		ReplaceNullsAndEmpties (ref name, "no name");
		ReplaceNullsAndEmpties (ref descr, "no description");
	}

	/// <summary>
	/// Takes the field by ref so the fallback is written back into it.
	/// </summary>
	private void ReplaceNullsAndEmpties(ref string str, string fallBack){
		if (str == null || str == "") {
			str = fallBack;
		}
	}

}

/// <summary>
/// Lives on the same game object as General, Saving, ManageUI and LocalizationManager, which Init
/// fetches with GetComponent; Update does nothing until Init has run.
/// </summary>
public class WorkshopItemUploader : MonoBehaviour {

	//Steam Workshop upload process:
	//1st call CreateItem() (happens in StartCreateItem()), this CallResult returns a steam id (m_PublishedFileId).
	//		Save this item id from now on, so it can be used later for updating.
	//2nd start the item update (StartUpload()) using the previous id. 

	private Steamworks.CallResult<CreateItemResult_t> m_CreateItem;
	/// <summary>
	/// Workshop item id; 0 means none yet, which makes StartCreateOrUploadItem create a new item
	/// instead of updating one.
	/// </summary>
	public PublishedFileId_t m_publishedFileId;
	/// <summary>
	/// Handle from StartItemUpdate; ProgressVisual polls it while the status is uploading.
	/// </summary>
	private UGCUpdateHandle_t m_uGCUpdateHandle;
	private Steamworks.CallResult<SubmitItemUpdateResult_t> m_SubmitItem;
	/// <summary>
	/// Last Steam results, shown in the progress text by ProgressVisual.
	/// </summary>
	private Steamworks.EResult lastUploadResult; 
	private Steamworks.EResult lastSubmitItemResult; 
	private Steamworks.EResult lastCreateItemResult; 
	/// <summary>
	/// Item being created or updated; StartUpload only reports an error while this is null.
	/// </summary>
	private WSUploadItemData currentItem;
	/// <summary>
	/// Set to 1 at the end of Init; until then the component references used by Update are still
	/// null.
	/// </summary>
	private int initDone;

	public Text progressText;

	private WSUploadStatus wsUploadStatus;
	/// <summary>
	/// Last text shown as a toast, so each status message toasts once instead of every frame.
	/// </summary>
	private string lastProgressStr;

	public string lastUploadAttemptFolder;
	/// <summary>
	/// Set to 1 in OnCreateItem just before the local save that follows a successful create.
	/// </summary>
	public int uploadNextSavedMapToSteam;

	/// <summary>
	/// Preview file name relative to Application.dataPath, set in Init; a WSUploadItemData built
	/// before Init copies null.
	/// </summary>
	public string previewFname;

	private General general;
	private Saving saving;
	private ManageUI manageUI;
	private LocalizationManager localizationManager;

	
	/// <summary>
	/// Wires the sibling components and Steam callbacks and checks that the preview image exists.
	/// It then resets the status and enables Update.
	/// </summary>
	public void Init(){
		general = GetComponent<General> ();
		saving = GetComponent<Saving> ();
		manageUI = GetComponent<ManageUI> ();
		localizationManager = GetComponent<LocalizationManager> ();

		// Each CallResult routes the answer of one asynchronous Steam call to its handler:
		// CreateItem to OnCreateItem, SubmitItemUpdate to OnSubmitItem.
		m_CreateItem = Steamworks.CallResult<CreateItemResult_t>.Create (OnCreateItem);
		m_SubmitItem = Steamworks.CallResult<SubmitItemUpdateResult_t>.Create (OnSubmitItem);

		previewFname = "map_preview.jpg"; 

		string previewFpath = Application.dataPath  + "/" + previewFname ;
		// A missing preview is only logged and toasted for 10 seconds; Init continues, and
		// SetItemPreview later receives the same path.
		if(! File.Exists (previewFpath)) {
			string previewThumbNailMissingStr = "Steam Workshop preview thumbnail missing! Make sure to have this file: " + previewFpath;
			Debug.LogError (previewThumbNailMissingStr);
			manageUI.ShowToast (previewThumbNailMissingStr, Vector3.zero, 10f);
		}

		// Reset runs before initDone is set, so the first Update sees status none and an empty
		// progress text.
		Reset ();
		initDone = 1;
		lastUploadAttemptFolder = "";
	}

	/// <summary>
	/// Returns to status none and clears the progress text; a null progressText is logged, not
	/// fatal.
	/// </summary>
	public void Reset(){
		if(progressText == null){
			Debug.LogError ("Progresstext null");
		} else {
			progressText.text = "";
		}
		wsUploadStatus = WSUploadStatus.none;
	}
	
	// Update is called once per frame
	void Update () {
		if (initDone <= 0)
			return;

		ProgressVisual ();

	}

	/// <summary>
	/// Builds the status text for wsUploadStatus from localized strings. It writes the text to
	/// progressText every frame and toasts it when it changes.
	/// </summary>
	private void ProgressVisual(){
		string s = "";

		switch (wsUploadStatus) {
		case WSUploadStatus.none:
			s = "-";
			break;
		case WSUploadStatus.creating:
			s = localizationManager.dictionary["workshop_creating"];
			break;
		case WSUploadStatus.creatingFailed:
			s = localizationManager.dictionary["workshop_creating_failed"] + "\n";
			s += "\nID: " + lastCreateItemResult.ToString ();
			break;
		case WSUploadStatus.savingLocally:
			s = localizationManager.dictionary["workshop_saving_local"] + ": " 
				+ general.mapImporter.editorMapDirectory + "/" + general.map.name + "\n";
			s += "\nID: " + lastCreateItemResult.ToString ();
			break;
		case WSUploadStatus.localSaveFailed:
			s = "Failed to save: " + general.mapImporter.editorMapDirectory + "/" + general.map.name;
			break;
		case WSUploadStatus.uploading:
			ulong punBytesProcessed = 0 ;
			ulong punBytesTotal= 1 ;
			// Asks Steam for the handle's current update stage and byte counts.
			EItemUpdateStatus progStatus = SteamUGC.GetItemUpdateProgress (m_uGCUpdateHandle, out punBytesProcessed, out punBytesTotal);
			s = localizationManager.dictionary["workshop_uploading"] + "\n";
			s += localizationManager.RTags2(localizationManager.dictionary["workshop_upload_progress"], progStatus.ToString(), punBytesTotal.ToString()); 
			
			break;
		case WSUploadStatus.uploadSuccess:
			s = localizationManager.dictionary["workshop_upload_success"] + "\n";
			s += localizationManager.RTags1(localizationManager.dictionary["workshop_result"], lastUploadResult.ToString()) + "\n"; 
			s += "folder: " + lastUploadAttemptFolder;
			
			break;
		case WSUploadStatus.uploadNotPerfectSuccess: 
			s = localizationManager.dictionary["workshop_upload_failed"]  + "\n";
			s += localizationManager.RTags1(localizationManager.dictionary["workshop_result"], lastSubmitItemResult.ToString()) + "\n"; 
			s += "folder: " + lastUploadAttemptFolder;
			break;
		default:
			s = "???";
			break;

		}

		// Unity object check: skipped if the Text was never assigned or has been destroyed.
		if(progressText){
			progressText.text =  s;
		}

		// Only new, non-placeholder text is toasted, so a steady uploadSuccess gives one toast.
		// The uploading state is excluded, so its progress appears only in progressText.
		if (s != "" && s != "-" && s != lastProgressStr && wsUploadStatus != WSUploadStatus.uploading){
			lastProgressStr = s;
			manageUI.ShowToast (s, Vector3.zero, 10);
		}

	}

	

	/// <summary>
	/// Clears lastProgressStr so the next status toasts even if it repeats an earlier run's text.
	/// It then creates or updates depending on whether an id is held.
	/// </summary>
	public void StartCreateOrUploadItem(){
		lastProgressStr = "";

		//To create a new item, use ISteamUGC::CreateItem 
		//m_publishedFileId is set to result of CreateItem-call.
		if (m_publishedFileId.m_PublishedFileId == 0) {
			StartCreateItem ();
		} else { 
			string str = localizationManager.RTags1(localizationManager.dictionary["workshop_updating_existing"],m_publishedFileId.ToString());
			manageUI.ShowToast (str, Vector3.zero, 10);
			general.Log(str);
			// Updating needs currentItem, which a previous create or
			// TrySetLoadedMapIDAndCurrentItem provides.
			StartUpload ();
		}
	}

	/// <summary>
	/// Checks in order that Steam is running, a map is open, a local save succeeds and the map has
	/// a name. Each failure is logged and toasted and ends the call before any Steam request.
	/// </summary>
	public void StartCreateItem(){
		if (! SteamManager.Initialized) {
			string str = localizationManager.dictionary["workshop_steam_not_initialized"];
			general.Log (str);
			manageUI.ShowToast (str, Vector3.zero, 10);
			return; 
		}

		if (general.map == null) {
			string str = localizationManager.dictionary["workshop_no_map"];

			manageUI.ShowToast (str, Vector3.zero, 10);
			general.Log (str);

			return; 
		}

		int fileId = 0;
		// SaveMap reports a file id through out; 0 or less is treated as a failed save.
		saving.SaveMap (out fileId);
		if (fileId <= 0) { 
			string str = localizationManager.dictionary["workshop_local_save_failed_cant_upload"];
			manageUI.ShowToast (str, Vector3.zero, 10);
			general.Log (str);
			return; 
		}

		// An empty name would leave subFolder empty, so StartUpload would point at the map
		// directory itself.
		if (general.map.name == null || general.map.name == "") {
			string str = localizationManager.RTags1(localizationManager.dictionary["workshop_invalid_map_name"], general.map.name);
			general.Log (str);
			manageUI.ShowToast(str, Vector3.zero, 10);
			return;
		}

		string creatingStr = localizationManager.dictionary["workshop_creating"] ;
		manageUI.ShowToast (creatingStr, Vector3.zero, 10);
		general.Log(creatingStr);

		// The snapshot is taken before the request, so it is already set when the id arrives.
		currentItem = new WSUploadItemData (general.map, general);
		// CreateItem returns a call handle at once; m_CreateItem.Set ties that handle to
		// OnCreateItem.
		SteamAPICall_t hSteamAPICall = SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
		m_CreateItem.Set(hSteamAPICall, null);

		wsUploadStatus = WSUploadStatus.creating;
	}


	/// <summary>
	/// Runs when Steam answers CreateItem. It stores the returned id before checking the result and
	/// opens the item's page if the legal agreement is pending. On success it writes the id into
	/// the map and saves locally again; it does not start the upload.
	/// </summary>
	private void OnCreateItem(CreateItemResult_t pCallback, bool bIOFailure){
		lastCreateItemResult = pCallback.m_eResult;


		Debug.Log ("OnCreateItem: result: " + pCallback.m_eResult.ToString()
			+ " bio: " + bIOFailure.ToString() );
		
		m_publishedFileId = pCallback.m_nPublishedFileId;
		//Store the result in m_nPublishedFileId. 
		//This item id can be used in UpdateWorkshopItem if the item gets changed locally on the users PC.
		Debug.Log ("Saved publishedfileid: " + m_publishedFileId.ToString() 
			+ " m_bUserNeedsToAcceptWorkshopLegalAgreement: " + pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement.ToString());

		// The user must accept the Workshop legal agreement, so the item's page is opened in the
		// Steam overlay.
		if(pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement){
			string steamUrlForFileAbout = "steam://url/CommunityFilePage/" + m_publishedFileId.ToString() ;
			
			SteamFriends.ActivateGameOverlayToWebPage (steamUrlForFileAbout);
			if (Application.isEditor) {
				Application.OpenURL (steamUrlForFileAbout); //Try using unity's way of opening this url (supposedly opens steam page for the mod/dlc/worshop item)
			}
		}


		// Default outcome: every path below that does not reach the local save leaves
		// creatingFailed.
		wsUploadStatus = WSUploadStatus.creatingFailed;

		if (pCallback.m_eResult == EResult.k_EResultOK) {
			if (currentItem != null) {
				if (general.map != null) {
					// Explicit conversion to the raw ulong id so it can be stored on MapData.
					general.map.publishedFileID = (ulong)m_publishedFileId;
					uploadNextSavedMapToSteam = 1; //Next local save comes with where it should get saved to steam
					wsUploadStatus = WSUploadStatus.savingLocally;
					
					int fileId = 0;
					saving.SaveMap (out fileId); //Local save attempt. May fail, then upload the old local file or try again
					// Same failure rule as in StartCreateItem: a file id of 0 or less.
					if(fileId <= 0) { 
						wsUploadStatus = WSUploadStatus.localSaveFailed;
						string error = localizationManager.dictionary["workshop_saving_local_failed"] + "(OnCreateItem)\n";
						error += "folder: " + lastUploadAttemptFolder;
						manageUI.ShowToast(error, Vector3.zero, 10);
						general.Log (error);
						return; 
					}


				} else {
					string error = localizationManager.dictionary["workshop_no_map"] +"(OnCreateItem)";
					manageUI.ShowToast(error, Vector3.zero, 10);
					general.Log (error);
					return;
				}
			} else {
				//Shouldn't get here, unless currentItem's info gets removed after going here.
				Debug.LogError("WSItemData null! Don't know the name, description etc");
				return;
			}
		} else {
		   Debug.LogError("CreateItem failed: " + pCallback.m_eResult.ToString());
		   return;
		}
	}

	/// <summary>
	/// Opens an update handle for m_publishedFileId and sets title, description, tags, public
	/// visibility, preview and content folder from currentItem. It then submits asynchronously, and
	/// OnSubmitItem receives the result.
	/// </summary>
	public void StartUpload(){
		if (currentItem == null) {
			string error = localizationManager.dictionary["workshop_current_item_null"] + "(StartUpload)";
			manageUI.ShowToast(error, Vector3.zero, 10);
			general.Log (error);
			return;
		}

		m_uGCUpdateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), m_publishedFileId);
		Debug.Log("m_uGCUpdateHandle: " + m_uGCUpdateHandle.ToString());
		
		SteamUGC.SetItemTitle(m_uGCUpdateHandle, currentItem.name);
		SteamUGC.SetItemDescription(m_uGCUpdateHandle, currentItem.descr);
		List<string> Tags = new List<string>();
		Tags.Add("map");
		// Items uploaded from the editor also get the "test" tag.
		if(Application.isEditor) Tags.Add("test");
		SteamUGC.SetItemTags(m_uGCUpdateHandle, Tags);
		SteamUGC.SetItemVisibility(m_uGCUpdateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic);

		string imagePath = Application.dataPath + "/"
							+ currentItem.previewFname; //Should contain the file
		// The result is only logged; a preview that fails to set does not stop the upload.
		bool setPreviewRez = SteamUGC.SetItemPreview (m_uGCUpdateHandle, imagePath); 
		Debug.Log("Preview picture path: " + imagePath + " Result: " + setPreviewRez.ToString());

		// For example, editorMapDirectory "Maps" and subFolder "Dunes" give "Maps/Dunes/".
		string contentDataDirectory = general.mapImporter.editorMapDirectory + "/" + currentItem.subFolder + "/";

		lastUploadAttemptFolder = contentDataDirectory;

		Debug.Log(contentDataDirectory);
		// A missing folder is reported, but the handle is still filled and submitted.
		if (! Directory.Exists(contentDataDirectory)) {
			string error2 = localizationManager.dictionary["workshop_map_folder_not_exist"] + ": " + contentDataDirectory+" (StartUpload)";
			manageUI.ShowToast(error2, Vector3.zero, 10);
			general.Log (error2);
		}

		SteamUGC.SetItemContent (m_uGCUpdateHandle, contentDataDirectory);


		// Change note is "update " plus a random number from 0 to 9999, because the int overload
		// excludes the max.
		string randStr = "update " + UnityEngine.Random.Range (0, 10000).ToString ();
		SteamAPICall_t hSteamAPICall = SteamUGC.SubmitItemUpdate(m_uGCUpdateHandle, randStr);
		m_SubmitItem.Set(hSteamAPICall, null);

		wsUploadStatus = WSUploadStatus.uploading;
	}

	/// <summary>
	/// Stores the result in both result fields. Status becomes uploadSuccess only for k_EResultOK
	/// and uploadNotPerfectSuccess for every other result.
	/// </summary>
	private void OnSubmitItem(SubmitItemUpdateResult_t pCallback, bool bIOFailure){
		lastSubmitItemResult = pCallback.m_eResult;
		lastUploadResult = pCallback.m_eResult;
		
		Debug.Log ("OnSubmitItem: result " + pCallback.m_eResult.ToString());

		if (pCallback.m_eResult == EResult.k_EResultOK) {
			wsUploadStatus = WSUploadStatus.uploadSuccess;
		} else {
			wsUploadStatus = WSUploadStatus.uploadNotPerfectSuccess;
		}

	}

	/// <summary>
	/// Adopts a loaded map's Workshop id and rebuilds currentItem from the map, so the next
	/// StartCreateOrUploadItem updates that item. This is refused while work is in progress. A tid
	/// of 0 changes nothing and keeps any previous id and item.
	/// </summary>
	public void TrySetLoadedMapIDAndCurrentItem(ulong tid, MapData map){
		if (IsInProgressOfSomething () > 0) {
			Debug.LogError("Can't change m_publishedFileId because we are in progress of something that uses the previous m_publishedFileId. Status = " + wsUploadStatus.ToString());
			return; 
		}

		if (tid != 0) {
			m_publishedFileId = new PublishedFileId_t(tid);
			Debug.Log ("m_publishedFileId = " + m_publishedFileId.ToString());

			currentItem = new WSUploadItemData (map, general);
			Debug.Log ("Currentitem = " + currentItem.name + " " + currentItem.descr);
		}


	}
	/// <summary>
	/// Returns 1 for creating, savingLocally and uploading, and 0 for idle or finished states. Any
	/// WSUploadStatus value not listed here counts as in progress.
	/// </summary>
	private int IsInProgressOfSomething(){
		if (wsUploadStatus == WSUploadStatus.none || wsUploadStatus == WSUploadStatus.creatingFailed
			|| wsUploadStatus == WSUploadStatus.localSaveFailed
			|| wsUploadStatus == WSUploadStatus.uploadSuccess
			|| wsUploadStatus == WSUploadStatus.uploadNotPerfectSuccess) {
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// A zero id makes the next StartCreateOrUploadItem create a new Workshop item.
	/// </summary>
	public void ResetPublishedFiledID(){
		m_publishedFileId = new PublishedFileId_t(0); //Default
	}

}
