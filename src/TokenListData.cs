/*
 * Turns a token list into a serializable snapshot that refers to its ability, thing type and
 * player by id and stores one TokenData per slot.
 */
using UnityEngine;

[System.Serializable]
public class TokenListData
{
    public TokenData[] tokenDatas;
    public string techName;
    public int maxCount;
    public int expectedTokenCategory;
    public int abilityIdNonBase;
    public int thingTypeIdNonBase;
    public int playerID;

    public TokenListData(TokenList tl)
    {
        if (tl == null)
        {
            Debug.LogError("new tokenlistdata: tokenlist null");
            return;
        }
        this.techName = tl.techName;
        this.maxCount = tl.maxCount;
        this.expectedTokenCategory = (int)tl.expectedTokenCategory;
        // playerID stays -1 without a player, while the ability and thing type ids keep 0 when
        // those are unset.
        this.playerID = -1;

        if (tl.ability != null)
        {
            this.abilityIdNonBase = tl.ability.id;
        }

        if (tl.thingType != null)
        {
            this.thingTypeIdNonBase = tl.thingType.id;
        }

        if (tl.player != null)
        {
            this.playerID = tl.player.id;
        }

        // The array matches the slot count and keeps null for empty slots, so slot positions
        // survive.
        this.tokenDatas = new TokenData[tl.tokens.Count];
        for (int i = 0; i < tl.tokens.Count; i++)
        {
            Token t = tl.tokens[i];
            if (t != null)
            {
                this.tokenDatas[i] = new TokenData(t);
            }
        }
    }

    /// <summary>
    /// Writes null for empty slots and puts ", " after every entry, the last one included.
    /// </summary>
    public string ToStringCustom() {
        string returnString = techName + " (" + tokenDatas.Length + "): ";
        foreach (TokenData t in tokenDatas)
        {
            if (t != null)
            {
                returnString += t.ToStringCustom();
            }
            else
            {
                returnString += "null";
            }
            returnString += ", ";
        }
        return returnString;
    }
}
