/// <summary>
/// One save game in the load menu, shown by its file name: Click loads it, Delete removes it.
/// </summary>
public class LoadThisGame : UnityEngine.MonoBehaviour
{
	public UnityEngine.UI.Text text;
	private string associatedPath;
	private General general;

	public void Init (string associatedPath, string saveName, General general)
	{
		this.associatedPath = associatedPath;
		this.general = general;
		text.text = saveName;
	}

	public void Click () {
		general.manageUI.LoadGame (associatedPath);
	}

	public void Delete () {
		general.manageUI.DeleteSaveGame (associatedPath);
	}
}
