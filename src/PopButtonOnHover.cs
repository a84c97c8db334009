/*
 * Scales its object to 1.05 times the scale captured in Awake while the pointer is over it,
 * restores that scale on exit, and mirrors the state in isHover as 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PopButtonOnHover: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler{
public int isHover;
private Vector3 initialScale;
private Vector3 hoverScale;
void Awake() {
    initialScale = transform.localScale;
    float offsetPercent=1.05f;
    hoverScale = initialScale*offsetPercent;
}
public void OnPointerEnter(PointerEventData d) {
    isHover=1;
    transform.localScale = hoverScale;
}
public void OnPointerExit(PointerEventData d) {
    isHover=0;
    transform.localScale = initialScale;
}
}
