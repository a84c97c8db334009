/// <summary>
/// Language-list button. Init shows a language name and keeps its file name. Click applies that
/// localization through General and closes the localization menu.
/// </summary>
public class LoadThisLocalization : UnityEngine.MonoBehaviour
{
	public UnityEngine.UI.Text text;
	private string associatedFname;
	private General general;

    public void Init(string associatedFname, string languageName, General general)
    {
        this.general = general;
		text.text = languageName;
		this.associatedFname = associatedFname;
    }

	public void Click () {
		general.SetLocalization (associatedFname);
		general.manageUI.CloseLocalizationMenu();
	}
}
