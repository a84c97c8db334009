/*
 * Pairs a token with the ability or thing type that owns it, so a token change can trigger a stats
 * recalculation in that owner. Each constructor fills only one owner field, and tokenCategory
 * selects which one is used.
 */
using UnityEngine;

class TokenWithParent
{
    public Token token;
    public TokenCategory tokenCategory;
    public Ability ability;
    public ThingType thingType;

    public TokenWithParent(Token token, TokenCategory tokenCategory, Ability ability)
    {
        this.token = token;
        this.tokenCategory = tokenCategory;
        this.ability = ability;
    }

    public TokenWithParent(Token token, TokenCategory tokenCategory, ThingType thingType)
    {
        this.token = token;
        this.tokenCategory = tokenCategory;
        this.thingType = thingType;
    }

    public void TriggerCalcStatsInParent(Player p)
    {
        switch (this.tokenCategory)
        {
            case TokenCategory.ability:
                this.ability.CalcStatsWithTokens();
                break;
            case TokenCategory.thingType:
                this.thingType.CalcStatsWithTokens(p);
                break;
            // Any other category is only logged, and no recalculation happens.
            default:
                Debug.LogError("Tokencategory not covered: " + this.tokenCategory);
                break;
        }
    }
}
