/// <summary>
/// Serializable enums for player slots, palette categories, mirror modes and editor panels with
/// explicit indexes 0–3. The last enum holds the Workshop upload states that WorkshopItemUploader
/// shows and checks.
/// </summary>
[System.Serializable]
public enum PlayerID{

	huAI0,
	huAI1,
	huAI2,
	huAI3
}

[System.Serializable]
public enum ContentCategory{

	mines, things, startLocations, battleTargetFlag
}


[System.Serializable]
public enum MirrorMode{

	none, hor, ver, horAndVer, onlyHorVer
}

[System.Serializable]
public enum PanelId : int{

	file = 0,
	things = 1,
	mines = 2,
	misc = 3
}

[System.Serializable]
public enum WSUploadStatus : int{

	none, creating, creatingFailed, savingLocally, localSaveFailed, uploading, uploadSuccess, uploadNotPerfectSuccess
}
