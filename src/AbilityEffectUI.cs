using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AbilityEffectUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
  public Text durationText;
  public Image image;
  AbilityEffect ae;
  int isHover;
  General general;
  ManageUI manageUI;

  /// <summary>
  /// The general reference is stored before the null check, and a null effect destroys this icon.
  /// Because ae then stays null, Update never shows its tooltip.
  /// </summary>
  public void Init(AbilityEffect ae, General general)
  {
    this.ae = ae; this.general = general;
    manageUI = general.manageUI;
    if(ae == null)
    {
      Destroy(gameObject);
      return;
    }
    durationText.text = ae.duration + "";
    image.sprite = ae.ability.iconSprite;
  }

	/// <summary>
	/// Shows the effect's tooltip every frame the pointer stays over the icon.
	/// </summary>
	void Update ()
  {
    if (isHover > 0 && ae != null)
    {
      general.abilityStatsUI.ShowAbilityToolTipAbilityEffect(ae);
    }
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    isHover = 1;
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    isHover = 0;
  }
}
