/// <summary>
/// Thing-type palette button. Init shows the type's sprite and lights the marker only if the type
/// is General's selected thing type. Click selects that type in General.
/// </summary>
public class ChooseThisThingType : UnityEngine.MonoBehaviour
{
	private ThingType thingType;	
	public UnityEngine.UI.Image image;
	public UnityEngine.GameObject selectedObject;
	private General general;
	public void Init (ThingType thingType, General general){
		this.thingType = thingType;
		this.general = general;
		image.sprite = thingType.sprite;

		if(general.selectedThingType == thingType){
			selectedObject.SetActive(true);
		} else {
			selectedObject.SetActive(false);
		}
		
	}
	
	public void Click () {
		general.SelectThingType (thingType);
	}
}
