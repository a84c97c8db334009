/*
 * Places a badge over an area in the world view. Init picks its sprite by area type, and Update
 * shows it only when the camera is zoomed out far enough and the area is ungenerated or its first
 * circle is undiscovered. The badge also has to be inside the camera view, and it grows with zoom.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreaBadge : MonoBehaviour
{
    public GameObject visualGroup;
    public Text text;
    public Image image;
    public Color colorTreasure;
    public Color colorDanger;
    public Color colorGoalArea;
    public Sprite spriteTreasure;
    public Sprite spriteTreasureLegendary;
    public Sprite spriteHunterArea;
    public Sprite spriteGoalArea;
    public Area area;
    private float initialScale;
    private int dontShowForRegularArea;

    private General general;
    private LocalizationManager localizationManager;

    public void Init(Area area)
    {
        this.area = area;
        GameObject managerGO = GameObject.Find("Manager");
        general = managerGO.GetComponent<General>();
        localizationManager = managerGO.GetComponent<LocalizationManager>();

        RefreshContent();
        // Taken from the x axis only and then applied evenly to all three axes.
        initialScale = visualGroup.transform.localScale.x;
    }

    private void Update()
    {
        if (general.viewID == ViewID.world && dontShowForRegularArea <= 0 && Camera.main.orthographicSize >= general.cameraMoves.worldCameraDistanceMin) {
            // Short-circuits, so worldCircles[0] is read only for generated areas, which need at
            // least one circle.
            if (area.generated <= 0 || area.worldCircles[0].discovered <= 0) {
                if (general.cameraMoves.WorldV3IsInCamera(transform.position) > 0) {
                    visualGroup.SetActive(true);

                    // Zoom is capped at 100. For example, with initialScale 1, size 40 and a max
                    // distance of 200, the scale is 1 * 40 / 200 * 5 = 1.
                    float camScale = Mathf.Min(Camera.main.orthographicSize,100);
                    float scale = initialScale * camScale / general.cameraMoves.worldCameraDistanceMax * 5;

                    visualGroup.transform.localScale = new Vector3(scale, scale, scale);
                    
                    // Returning keeps the badge shown; every other path falls through to hiding
                    // it.
                    return;
                }
            }
        }
        visualGroup.SetActive(false);
    }

    public void RefreshContent()
    {
        // Priority order: legendary treasure, then treasure, then hostile, then the goal area.
        if (area.isTreasureArea > 0) {
            if (area.isLegendaryTreasureArea > 0) {
                image.sprite = spriteTreasureLegendary;
            } else {
                image.sprite = spriteTreasure;
            }
        } else if (area.isHostileArea > 0) {
            image.sprite = spriteHunterArea;
        } else if (general.areaGenerator.goalArea != null && area.id == general.areaGenerator.goalArea.id) {
            image.sprite = spriteGoalArea;
        } else {
            // Hides only the image object; visualGroup stays under Update's control.
            image.gameObject.SetActive(false);
        }
    }
}
