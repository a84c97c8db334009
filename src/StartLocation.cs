/// <summary>
/// Start-location marker at a grid position, colored by its player's id from the Manager's General.
/// Holding the right mouse button over it without left Control removes it from
/// general.startLocations and destroys its game object.
/// </summary>
public class StartLocation : UnityEngine.MonoBehaviour
{
    public UnityEngine.SpriteRenderer spriteRenderer;
    public V2Int gridPos;
    public Player player;
    private General general;

    public void Init(V2Int gridPos, Player player){
        this.gridPos = gridPos;
        this.player = player;
        var manager = UnityEngine.GameObject.Find ("Manager");
		general = manager.GetComponent<General> ();
        spriteRenderer.color = general.playerColors [player.id];
    }

    private void OnMouseOver(){
		if (UnityEngine.Input.GetMouseButton (1) && !UnityEngine.Input.GetKey (UnityEngine.KeyCode.LeftControl)) {
			Remove();
		}
	}

    public void Remove(){
		general.startLocations.Remove (this);
		UnityEngine.Object.Destroy (base.gameObject);
	}
}
