/// <summary>
/// Mine-type palette button. Init shows the type's sprite and lights the marker only if the type is
/// General's selected mine type. Click selects that type in General.
/// </summary>
public class ChooseThisMineType : UnityEngine.MonoBehaviour
{
	private MineType mineType;	
	public UnityEngine.UI.Image image;
	public UnityEngine.GameObject selectedObject;
	private General general;
	public void Init (MineType mineType, General general){
		this.mineType = mineType;
		this.general = general;
		image.sprite = mineType.sprite;

		if(general.selectedMineType == mineType){
			selectedObject.SetActive(true);
		} else {
			selectedObject.SetActive(false);
		}
		
	}
	
	public void Click () {
		general.SelectMineType (mineType);
	}
}
