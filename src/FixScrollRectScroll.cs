/*
 * Receives scroll-wheel events on this UI object and passes them to the nearest ScrollRect among
 * its ancestors, up to six levels, so scrolling over this element still moves the enclosing list.
 * The lookup runs whenever the component is enabled. It is skipped if a ScrollRect is already
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FixScrollRectScroll : MonoBehaviour, IScrollHandler {
    public ScrollRect mainScroll;
    public string debugName;
    float findLaterTimer;

    public void OnEnable() {
        FindScrollRect();

    }

    /// <summary>
    /// The search climbs one level at a time and stops at the first ancestor with a ScrollRect; the
    /// object itself is never checked. A missing parent ends the search with mainScroll still null,
    /// and a later OnEnable tries again.
    /// </summary>
    public void FindScrollRect() {
        if (mainScroll != null) {
            return;
        }
        Transform trf = transform.parent;
        if (trf != null) {
            mainScroll = trf.GetComponent<ScrollRect>();
            if (mainScroll == null) {
                trf = transform.parent.parent;
                if (trf != null) {
                    mainScroll = trf.GetComponent<ScrollRect>();
                    if (mainScroll == null) {
                        trf = transform.parent.parent.parent;
                        if (trf != null) {
                            mainScroll = trf.GetComponent<ScrollRect>();
                            if (mainScroll == null) {
                                trf = transform.parent.parent.parent.parent;
                                if (trf != null) {
                                    mainScroll = trf.GetComponent<ScrollRect>();
                                    if (mainScroll == null) {
                                        trf = transform.parent.parent.parent.parent.parent;
                                        if (trf != null) {
                                            mainScroll = trf.GetComponent<ScrollRect>();
                                            if (mainScroll == null) {
                                                trf = transform.parent.parent.parent.parent.parent.parent;
                                                if (trf != null) {
                                                    mainScroll = trf.GetComponent<ScrollRect>();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void OnScroll(PointerEventData data) {
        // When no ScrollRect was found, the event is dropped here.
        if (mainScroll != null) {
            mainScroll.OnScroll(data);
        }
    }
}
