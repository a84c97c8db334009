/*
 * Draws a health bar as four sprite segments in a row. Segments below the current HP are colored
 * full, the boundary segment gets a blend of colorFull and colorEmpty, and the rest are empty.
 * Init builds the segments and must run before Refresh, which recolors them from hp and hpMax.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HealthBarSegmented : MonoBehaviour
{
    public List<BarSegment> barSegments = new List<BarSegment>();

    public GameObject healthBarSegmentPref;
    public Transform segmentsParent;

    float segmentWidth;
    int segmentCount;

    public Color colorFull;
    public Color colorEmpty;

    public void Init( Color colorFull, int hp, int hpMax)
    {
        this.colorFull = colorFull;
        segmentCount = 4;
        segmentWidth = .2f;

        for (int i = 0; i < segmentCount; i++)
        {
            GameObject newBarSegment = Instantiate(healthBarSegmentPref, segmentsParent);

            // Centres the row on its parent: four segments of width 0.2 sit at x = -0.3, -0.1, 0.1
            // and 0.3.
            float xPos = (i * segmentWidth) - ((segmentCount * segmentWidth) / 2) + (segmentWidth * .5f);
            newBarSegment.transform.localPosition = new Vector2(xPos, newBarSegment.transform.localPosition.y);

            BarSegment bs = newBarSegment.GetComponent<BarSegment>();
            // Each Init call appends four new segments to barSegments, and Refresh recolors every
            // entry in the list.
            barSegments.Add(bs);
        }        

        Refresh(hp, hpMax);
    }

    public void Refresh(int hp, int hpMax)
    {
        // Integer division, floored at 1. hpMax must be nonzero, or the integer division on the
        // next line throws.
        float hpPerSegment = Mathf.Max(hpMax / segmentCount, 1);

        // For hp 60 and hpMax 100, 4*60/100 = 2, so this is 3. Segments 0 and 1 are full, segment
        // 2 gets fullness (60-50)/25 = 0.4, and segment 3 clamps to 0 and shows empty.
        int lastFilledSegmentIndex = 1 + Mathf.Clamp(segmentCount * hp / hpMax,0, segmentCount);


        for ( int i = 0; i < barSegments.Count; i++)
        {
            BarSegment thisBarSeg = barSegments[i];


            if (i <= lastFilledSegmentIndex)
            {
                if (i < lastFilledSegmentIndex - 1)
                {
                    thisBarSeg.spriteRenderer.color = colorFull;
                }
                else
                {
                    float hpRelevant = hp - (i * hpPerSegment);
                    float fullness = Mathf.Max(0f, hpRelevant / hpPerSegment);

                    Color filled = colorFull;
                    Color empty = colorEmpty;

                    // Blends each channel linearly; the new Color gets alpha 1.
                    float r = fullness * filled.r + (1 - fullness) * empty.r;
                    float g = fullness * filled.g + (1 - fullness) * empty.g;
                    float b = fullness * filled.b + (1 - fullness) * empty.b;

                    thisBarSeg.spriteRenderer.color = new Color(r, g, b);
                }
            }
            else
            {
                thisBarSeg.spriteRenderer.color = colorEmpty;
            }
        }
        


    }
}
