/// <summary>
/// Button that finds the "Manager" object's General on enable and, on click, selects the
/// battle-target-flag category.
/// </summary>
public class ChooseThisTargetFlag : UnityEngine.MonoBehaviour
{

	private General general;
	public void OnEnable(){
		var manager = UnityEngine.GameObject.Find ("Manager");
		general = manager.GetComponent<General> ();
	}

	public void Click () {
		general.SelectCategory (ContentCategory.battleTargetFlag);
	}
}
