/// <summary>
/// Download and install states valued 0 to 7; none is the default.
/// </summary>
public enum WSDownloadStatus
{
	none,
	subscribing,
	downloading,
	downloadFailedToStart,
	installSuccessful,
	downloadFailed,
	downloadDoneFailedInstall,
	installPathTooLong
}
