/// <summary>
/// Player palette button. Init tints it with general.playerColors at the player's id and shows that
/// id. If the id has no color, it logs an error and destroys itself. A null player skips this step.
/// The marker lights when the player equals General's selected player. Click selects the player,
/// then opens player options.
/// </summary>
public class ChooseThisPlayer : UnityEngine.MonoBehaviour
{
	public UnityEngine.UI.Image image;
	public UnityEngine.GameObject selectedObject;
	public UnityEngine.UI.Text text;
	private Player player;
	private General general;

	public void Init (Player player, General general){
		this.player = player;
		this.general = general;

		if(player != null){
			
			if(player.id >= 0 && player.id < general.playerColors.Count){
				image.color = general.playerColors[player.id];
				text.text = player.id.ToString();
			} else {
				UnityEngine.Debug.LogError("Out of color range: " + player.id);
				UnityEngine.Object.Destroy(gameObject);
			}
		}

		RefreshSelectionVisual(player, general);

	}

	private void RefreshSelectionVisual(Player player, General general){
		if (general.selectedPlayer == player) {
			selectedObject.SetActive (true);
		} else {
			selectedObject.SetActive (false);
		}
	}
	
	public void Click () {
		general.SelectPlayer (player);
		general.manageUI.ShowPlayerOptions ();	
	}
}
