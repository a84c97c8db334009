using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One choice in the "how many casts" popup. It tracks hover through pointer events.
/// </summary>
public class NumberOfCastsOption : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Text text;
	public int isHover;

	int numberOfCasts;
	Ability ability;
	Thing thing;
	General general;

	public void Init(int numberOfCasts, Ability ability, Thing thing)
	{
		this.numberOfCasts = numberOfCasts;
		this.ability = ability;
		this.thing = thing;
		general = GameObject.Find("Manager").GetComponent<General>();
		text.text = numberOfCasts.ToString();
	}

	/// <summary>
	/// Orders the ability with this many casts, unless the thing has since chosen another
	/// ability; the popups close after every click.
	/// </summary>
	public void Click()
	{
		if (thing != null && thing.localOrderingAbility == ability)
		{
			thing.CreateAbilityOrderLocalPlayer((byte)numberOfCasts);
		}
		general.manageUI.managePopups.HideAllPopups();
	}

	public void OnPointerEnter(PointerEventData d)
	{
		isHover = 1;
	}

	public void OnPointerExit(PointerEventData d)
	{
		isHover = 0;
	}
}
