/// <summary>
/// Map-list button: Init stores and displays a folder name, and Click has general.saving load that
/// folder.
/// </summary>
public class ChooseThisMapToLoad : UnityEngine.MonoBehaviour
{
	public UnityEngine.UI.Text text;
	private string folderName;
	private General general;

	public void Init (string folderName, General general){
		this.folderName = folderName;
		this.general = general;
		text.text = folderName;
		
	}

	public void Click () {
		general.saving.LoadMap (folderName);
	}
}
