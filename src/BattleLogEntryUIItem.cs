/*
 * Fills one prefab row of the battle log from a single entry. The entry's kind selects which icons
 * to show and which localized template to fill through the localization manager's tag-replacing
 * helpers. Most names are wrapped in rich-text color tags using the owning player's color hex, so
 * the row shows who acted and who was hit in their player colors. When a required field is
 * missing, nothing is set and the row shows whatever the prefab holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleLogEntryUIItem : MonoBehaviour
{
    public GameObject imageObject1, imageObject2;
    public Image backGroundImage, image1, image2;
    public Text text;
    private BattleLogEntry b;
    public Sprite newRoundIcon;
    public Color newRoundColor;
    private General general;
    private LocalizationManager localizationManager;


    /// <summary>
    /// Call once right after the row is instantiated; it caches the entry and the localization
    /// manager, then returns from inside whichever case matches, so nothing runs after the switch.
    /// </summary>
    public void Init(BattleLogEntry battleLogEntry, General general)
    {
        b = battleLogEntry;
        this.general = general;
        localizationManager = general.localizationManager;

        switch (b.battleLogEntryType)
        {
            case (BattleLogEntryType.meleeAttack):
                // Both things and both owners are required; if any is null the text and images are
                // not touched.
                if (b.actingThingType != null && b.targetThingType != null && b.actingThingPlayer != null && b.targetThingPlayer != null)
                {
                    image1.sprite = b.actingThingType.spriteSizeFixedForUI;
                    image2.sprite = b.targetThingType.spriteSizeFixedForUI;
                    string actingThingColorPartIn = "<color=#" + b.actingThingPlayer.colorScheme.hex + ">" + b.actingThingType.name + "</color>";
                    string targetThingColorPartIn = "<color=#" + b.targetThingPlayer.colorScheme.hex + ">" + b.targetThingType.name + "</color>";

                    // The amount is stored scaled by 1000, so for example 2500 is shown as 2.5 in
                    // the template's third slot.
                    text.text = localizationManager.RTags3(localizationManager.dictionary["battle_log_melee_attack"], actingThingColorPartIn, targetThingColorPartIn, (((float)b.amount / 1000.0f)).ToString());
                }
                return;
            case (BattleLogEntryType.thingWasKilled):
                if (b.targetThingType != null && b.targetThingPlayer != null)
                {
                    // Falls back to a question mark when no killing player is known, and the first
                    // image then keeps its prefab sprite.
                    string actingThing = "?";
                    if (b.actingThingPlayer != null)
                    {
                        if (b.actingThingType != null)
                        {
                            image1.sprite = b.actingThingType.spriteSizeFixedForUI;
                            actingThing = "<color=#" + b.actingThingPlayer.colorScheme.hex + ">" + b.actingThingType.name + "</color>";
                        } else
                        {
                            // A kill with a player but no thing type, as when the manager stored
                            // only the killing player, hides the first icon and names the player
                            // instead.
                            imageObject1.SetActive(false);
                            actingThing = "<color=#" + b.actingThingPlayer.colorScheme.hex + ">" + b.actingThingPlayer.name + "</color>";
                        }
                    }
                    image2.sprite = b.targetThingType.spriteSizeFixedForUI;
                    string targetThingColorPartIn = "<color=#" + b.targetThingPlayer.colorScheme.hex + ">" + b.targetThingType.name + "</color>";

                    text.text = localizationManager.RTags2(localizationManager.dictionary["battle_log_a_killed_b"], actingThing, targetThingColorPartIn);
                }
                return;
            case (BattleLogEntryType.newRound):
                // Round rows get their own background color and no icons; amount holds the round
                // number recorded by the manager.
                backGroundImage.color = newRoundColor;
                imageObject1.SetActive(false);
                imageObject2.SetActive(false);
                text.text = localizationManager.RTags1(localizationManager.dictionary["battle_log_round_n_started"], b.amount.ToString());
                return;
            case (BattleLogEntryType.abilityFromXHitY):
                if (b.targetThingType != null && b.targetThingPlayer != null && b.ability != null)
                {
                    string actingThing = "?";
                    if (b.actingThingPlayer != null && b.actingThingType != null)
                    {
                        // The first slot shows the ability's icon rather than the caster, and only
                        // when the caster's owner and type are known.
                        image1.sprite = b.ability.iconSprite;
                        actingThing = b.actingThingType.name;
                    }
                    image2.sprite = b.targetThingType.spriteSizeFixedForUI;
                    // Unlike the other cases, names here carry no color tags.
                    string targetThingColorPartIn = b.targetThingType.name;

                    string result = localizationManager.RTags3(localizationManager.dictionary["battle_log_spell_a_casted_by_b_hit_c"], b.ability.name, actingThing, targetThingColorPartIn);
                     
                    text.text = result;

                    if (Application.isEditor)
                    {
                        Debug.Log("result: " + result + " castername: " + actingThing + " targetname: " + targetThingColorPartIn + " b.ability.name: " + b.ability.name);
                    }

                    Debug.Log("tagtest: " + localizationManager.RTags3(localizationManager.dictionary["battle_log_spell_a_casted_by_b_hit_c"], "A", "B", "C"));

                }
                return;
            case (BattleLogEntryType.thingCreate):
                // The same owning player supplies both the thing's color and the player name in
                // the text, and the second icon is hidden.
                if (b.actingThingType != null && b.actingThingPlayer != null)
                {
                    image1.sprite = b.actingThingType.spriteSizeFixedForUI;
                    imageObject2.SetActive(false);
                    string actingThingColorPartIn = "<color=#" + b.actingThingPlayer.colorScheme.hex + ">" + b.actingThingType.name + "</color>";
                    string targetPlayerColorPartIn = "<color=#" + b.actingThingPlayer.colorScheme.hex + ">" + b.actingThingPlayer.name + "</color>";
                    text.text = localizationManager.RTags2(localizationManager.dictionary["battle_log_object_a_was_created_for_player_b"], actingThingColorPartIn, targetPlayerColorPartIn);
                }
                return;
            case (BattleLogEntryType.damageOverTime):
                if (b.targetThingType != null && b.targetThingPlayer != null && b.ability != null)
                {
                    // No caster is shown; the ability icon and name stand for the source of the
                    // damage.
                    image1.sprite = b.ability.iconSprite;
                    image2.sprite = b.targetThingType.spriteSizeFixedForUI;
                    string targetThingColorPartIn = "<color=#" + b.targetThingPlayer.colorScheme.hex + ">" + b.targetThingType.name + "</color>";
                    string abilityInfo = b.ability.name;
                    text.text = localizationManager.RTags2(localizationManager.dictionary["battle_log_a_takes_damage_from_ability_b"],  targetThingColorPartIn, abilityInfo);
                }
                return;
            default:
                // Unknown kinds are reported only inside the editor and leave the row untouched.
                if (Application.isEditor)
                {
                    Debug.LogError("Battle log entry type not handled: " + b.battleLogEntryType.ToString());
                }
                return;
        }
    }

}
