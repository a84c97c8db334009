/// <summary>
/// Button that finds the "Manager" object's General on enable and, on click, selects the
/// start-location category.
/// </summary>
public class ChooseThisStartLocation : UnityEngine.MonoBehaviour
{

	private General general;
	public void OnEnable(){
		var manager = UnityEngine.GameObject.Find ("Manager");
		general = manager.GetComponent<General> ();
	}

	public void Click () {
		general.SelectCategory (ContentCategory.startLocations);
	}
}
