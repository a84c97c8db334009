/*
 * Fills one player row of a series score display from a PlayerNet: the name, points from the last
 * game shown with a leading plus, and the running total.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeriesPointsPlayer : MonoBehaviour
{
    PlayerNet playerNet;
    public Image image;
    public Text nameText;
    public Text lastGamePoints;
    public Text totalPoints;
    Net net;
    ManageUI manageUI;

    public void Init(PlayerNet playerNet)
    {
        this.playerNet = playerNet;
        // A null entry logs an error and removes the row before any lookup.
        if (playerNet == null)
        {
            Debug.LogError("SeriesGameDonePlayer: Playernet null");
            Destroy(gameObject);
            return;
        }

        GameObject manager = GameObject.Find("Manager");
        net = manager.GetComponent<Net>();
        manageUI = manager.GetComponent<ManageUI>();

        Player player = net.PlayerFromPlayerNet(playerNet);
        // The race sprite and colour are set only when Net maps the entry to a Player; otherwise
        // the prefab's values remain.
        if (player != null)
        {
            image.sprite = player.race.sprite;
            GetComponent<Image>().color = player.colorScheme.color;
        }

        nameText.text = playerNet.selectedName;
        lastGamePoints.text = "+" + playerNet.seriesPointsLastGame;
        totalPoints.text = playerNet.seriesPointsTotal + "";
    }
}
