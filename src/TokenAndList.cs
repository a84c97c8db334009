/*
 * Bundles one token with one token list so both can be passed together.
 */
using UnityEngine;

public class TokenAndList
{
    public Token token;
    public TokenList tokenList;

    public TokenAndList(Token token, TokenList tokenList)
    {
        this.token = token;
        this.tokenList = tokenList;
    }
}
