/*
 * Holds one player colour scheme: an id, opaque and transparent materials, a hex string, its
 * parsed colour and a health bar colour.
 */
using UnityEngine;

public class ColorScheme
{
    public int id;
    public Material material;
    public Material transparentMaterial;
    public string hex;
    /// <summary>
    /// Stays as passed until ManageColorSchemes.PostProcess sets it from hex.
    /// </summary>
    public Color color;
    public Color healthBarColor;

    public ColorScheme(int id, Material material, Material transparentMaterial, string hex, Color color, Color colorHealthBar)
    {
        this.id = id;
        this.material = material;
        this.transparentMaterial = transparentMaterial;
        this.hex = hex;
        this.color = color;
        this.healthBarColor = colorHealthBar;
    }
}
