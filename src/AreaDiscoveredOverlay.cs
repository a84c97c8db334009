/*
 * Sets up a discovery banner for an area. Init finds the General component on the object named
 * Manager, then checks the legendary-treasure, treasure and hostile flags in that order. The first
 * match picks the sound, the icon and the localized text.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreaDiscoveredOverlay : MonoBehaviour
{
	public Text text;
	public Image image;
	public Sprite treasuryIcon;
	public Sprite legendaryTreasuryIcon;
	public Sprite hostileIcon;
	General general;

	public void Init(Area a)
	{
		general = GameObject.Find("Manager").GetComponent<General>();
		if (a.isTreasureArea>0)
		{
			// A legendary flag only counts when isTreasureArea is also above zero, since this
			// check sits inside the treasure branch.
			if(a.isLegendaryTreasureArea>0)
			{
				general.manageSound.PlaySoundOnScreen(general.manageSound.legendaryTreasuryDiscoveredSound, 0, 0, 1, 10);
				image.sprite = legendaryTreasuryIcon;
				text.text = general.localizationManager.dictionary["world_legendary_treasury_discovered"];
			}
			else
			{
				general.manageSound.PlaySoundOnScreen(general.manageSound.treasuryDiscoveredSound, 0, 0, 1, 10);
				image.sprite = treasuryIcon;
				text.text = general.localizationManager.dictionary["world_treasury_discovered"];
			}
		}
		else if(a.isHostileArea>0)
		{
			general.manageSound.PlaySoundOnScreen(general.manageSound.hostilesDiscoveredSound, 0, 0, 1, 10);
			image.sprite = hostileIcon;
			text.text = general.localizationManager.dictionary["world_hostile_area_discovered"];
		}
		else if(Application.isEditor)
		{
			// Reached only when the area is neither treasure nor hostile; outside the editor the
			// overlay keeps whatever text and sprite it already had.
			Destroy(gameObject);
		}
	}
}
