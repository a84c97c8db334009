/// <summary>
/// One save game in the save menu, shown by its file name: Click saves the game over it.
/// </summary>
public class SaveToThisFile : UnityEngine.MonoBehaviour
{
	public UnityEngine.UI.Text text;
	private string associatedFname;
	private General general;

	public void Init (string associatedFname, General general)
	{
		this.associatedFname = associatedFname;
		this.general = general;
		text.text = associatedFname;
	}

	public void Click () {
		general.manageUI.SaveGame (associatedFname);
	}
}
