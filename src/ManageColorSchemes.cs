/*
 * Builds a table of 24 colour schemes from two public material lists, sets hex and health bar
 * colours for the first eight, then parses every hex into a Color. Init must run first because it
 * fetches General, which both refresh methods read, and it returns before that when either list is
 * empty. RefreshAllPlayersColors resets players to scheme 0, hands out colours by position among
 * eligible players, may swap a co-op human off scheme 2 with an AI, then redraws health bars once
 * the map exists.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using System.Linq;

public class ManageColorSchemes : MonoBehaviour
{
    General general;

    ManageUI manageUI;

    /// <summary>
    /// Each list needs at least one material, or Init logs an error and builds no schemes.
    /// </summary>
    public List<Material> playerColorMaterials = new List<Material>();
    public List<Material> playerColorMaterialsTransparent = new List<Material>();
    public List<ColorScheme> colorSchemes = new List<ColorScheme>();

    public void Init()
    {
        if (playerColorMaterials.Count <= 0 || playerColorMaterialsTransparent.Count <= 0)
        {
            Debug.LogError("playerColorMaterials.Count: " + playerColorMaterials.Count + " playerColorMaterialsTransparent.Count: " + playerColorMaterialsTransparent.Count);
            return;
        }

        general = GetComponent<General>();
        manageUI = GetComponent<ManageUI>();

        for (int i = 0; i < 24; i++)
        {
            // Indices past the end of a list reuse its last material: with 8 opaque materials,
            // schemes 8 to 23 all use material 7. Clamp and Min agree here because i is never
            // negative.
            int mcm = Mathf.Clamp(i, 0, playerColorMaterials.Count - 1);
            int mct = Mathf.Min(i, playerColorMaterialsTransparent.Count - 1);

            // Every scheme starts with hex 13B4A8 and a white colour and health bar, and schemes 8
            // to 23 keep that hex.
            colorSchemes.Add(new ColorScheme(i, playerColorMaterials[mcm], playerColorMaterialsTransparent[mct], "13B4A8", Color.white, Color.white));
        }

        // Default

        ColorScheme defaultScheme = colorSchemes[0];
        defaultScheme.hex = "437b00";
        defaultScheme.healthBarColor = ManageUI.HexToColor("EEEEEEFF");

        // Team 1

        ColorScheme team1Scheme = colorSchemes[1];
        team1Scheme.hex = "3665BD";
        team1Scheme.healthBarColor = ManageUI.HexToColor("5791ffff");

        // Team 2

        ColorScheme team2Scheme = colorSchemes[2];
        team2Scheme.hex = "ff0000";

        // Team 3

        ColorScheme team3Scheme = colorSchemes[3];
        team3Scheme.hex = "13B4A8";

        // Team 4

        ColorScheme team4Scheme = colorSchemes[4];
        team4Scheme.hex = "FE8A0EFF";

        // Team 5

        ColorScheme team5Scheme = colorSchemes[5];
        team5Scheme.hex = "5714b8ff";
        team5Scheme.healthBarColor = ManageUI.HexToColor("ab71ffff");

        // Team 6

        ColorScheme team6Scheme = colorSchemes[6];
        team6Scheme.hex = "eeff36ff";

        // Team 7

        ColorScheme team7Scheme = colorSchemes[7];
        team7Scheme.hex = "3fff36ff";

        // Process ColorScheme Hex's

        PostProcess();
    }

    void PostProcess()
    {
        for (int i = 0; i < colorSchemes.Count; i++)
        {
            ColorScheme colorScheme = colorSchemes[i];
            colorScheme.color = ManageUI.HexToColor(colorScheme.hex);
            // White means no health bar colour was set, so the scheme colour is used instead; team
            // 2's bar becomes its parsed ff0000.
            if (colorScheme.healthBarColor == Color.white)
            {
                colorScheme.healthBarColor = colorScheme.color;
            }
        }
    }

    public void RefreshThingColors()
    {
        foreach (Thing t in general.manageMatch.battleThings)
        {
            if (general.manageMatch.ThingNotNull(t) > 0)
            {
                t.SetDefaultOrInvisibleMaterial(1);
            }
        }
    }

    public void RefreshAllPlayersColors()
    {
        if (general.players == null || general.players.Count <= 0)
        {
            return;
        }

        List<Player> localPlayers = new List<Player>();

        foreach (Player pl in general.players)
        {
            if (pl == null)
            {
                continue;
            }
            // Everyone is reset to the default scheme first, so players skipped below stay on
            // scheme 0.
            pl.colorScheme = colorSchemes[0];
        }

        foreach (Player p in general.players)
        {
            if (p == null)
            {
                continue;
            }

            // Players without a setup team are left out, except player id 0.
            if (p.teamDuringSetup <= 0 && p.id != 0)
            {
                continue;
            }

            if (p.playerNet != null && p.playerNet.isDedicatedServerHost > 0)
            {
                continue;
            }

            localPlayers.Add(p);
        }

        // Each eligible player gets its index in the filtered list, so skipped players shift later
        // ones down by one.
        for (int i = 0; i < localPlayers.Count; i++)
        {
            localPlayers[i].RefreshColors(i);
        }

        if (general.coopMode > 0)
        {
            foreach (Player p in localPlayers)
            {
                // Schemes are compared by reference. Only the first human on scheme 2 is handled,
                // paired with the first AI whose id reaches firstPlayerIdThatsHumanOrAI.
                if (p.isHumanPlayer > 0 && p.colorScheme == colorSchemes[2])
                {
                    foreach (Player p2 in localPlayers)
                    {
                        if (p2.isAIPlayer > 0 && p2.id >= general.firstPlayerIdThatsHumanOrAI)
                        {
                            if (Application.isEditor)
                            {
                                Debug.Log("Switching colors between: " + p.id + " " + p.name + " scheme.id = " + p.colorScheme.id + " and " + p2.id + " " + p2.name + " scheme.id= " + p2.colorScheme.id);
                            }

                            // The id is read before p2 is refreshed, so p receives p2's earlier
                            // scheme while p2 takes 2.
                            int previousP2Color = p2.colorScheme.id;
                            p2.RefreshColors(2);
                            p.RefreshColors(previousP2Color);
                            break;
                        }
                    }
                    break;
                }
            }
        }

        // Health bars are refreshed only after map generation, and only for things of the players
        // in the filtered list.
        if (general.mapGenerationDone > 0)
        {
            foreach (Player p in localPlayers)
            {
                if (p.thingsBattle != null)
                {
                    foreach (Thing t in p.thingsBattle)
                    {
                        if (general.manageMatch.ThingNotNull(t) > 0)
                        {
                            t.UpdateHealthBar();
                        }
                    }
                }
            }
        }
    }
}
