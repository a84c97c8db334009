/*
 * Keeps a catalogue of the usable token types with their win counts, opened by hotkey in world or
 * battle view. CreateTokensForTokenopedia must run before ShowTokenopedia, which otherwise logs an
 * error and returns. Each show destroys the old cells and rebuilds them through TokenAssigningUI
 * in tokenopedia mode. GainToTokenopedia increments a type's wins and records types first won this
 * game, which the slots highlight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tokenopedia : MonoBehaviour
{
    public GameObject tokenOpediaMenu;
    public Transform tokensParent;
    public GameObject debugPanel;

    private TokenList tokenList;

    General general;
    TokenAssigningUI tokenAssigningUI;
    ManageContent manageContent;

    public void Init()
    {
        general = GetComponent<General>();
        manageContent = GetComponent<ManageContent>();
        tokenAssigningUI = GetComponent<TokenAssigningUI>();
        
    }

    void Update()
    {
        // The hotkey opens the menu only after app initialization, while the menu is closed, in
        // world or battle view, with net.myPlayerNet null, no chat being typed and no other menu
        // open.
        if (general.manageContent.appInitializationDone > 0)
        {
            if (!tokenOpediaMenu.activeSelf)
            {
                if (general.viewID == ViewID.world || general.viewID == ViewID.battle)
                {
                    if (Input.GetKeyDown(general.manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "show_tokenopedia")))
                    {
                        if (general.net.myPlayerNet == null)
                        {
                            if (general.manageChat.IsTypingChat() <= 0)
                            {
                                if (general.manageUI.AnyInGameMenuOrWorldMenuIsOpen() <= 0)
                                {
                                    ShowTokenopedia();
                                }
                            }
                        }
                    }
                }
            }
        }

        // While the menu is open, the debug panel follows debugModeCE every frame.
        if (tokenOpediaMenu.activeSelf)
        {
            if (general.debugModeCE > 0)
            {
                debugPanel.SetActive(true);
            }
            else
            {
                debugPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clears only this game's list of new finds; win counts remain.
    /// </summary>
    public void StartNewGame()
    {
        currentGameNewlFoundTokenTypes.Clear();
    }

	public void CreateTokensForTokenopedia()
	{
		//loop through all tokens
		tokenList = new TokenList("tokenopedia", manageContent.tokenTypes.Count, general, TokenCategory.any, null);
		for (int i = 0; i < manageContent.tokenTypes.Count; i++)
		{
			TokenType tt = manageContent.tokenTypes[i];
			// Skips types marked unused or with earliestAppearDay equal to int.MaxValue; each
			// token is built at level 1 with its index in tokenTypes.
			if (tt.notUsed <= 0 && tt.earliestAppearDay != int.MaxValue)
			{
				Token t = new Token(i, tt, 1, general);
				tokenList.AddToken(t, 1);
			}

		}
		tokenList.RemoveNullsAndReduceSlots();
	}

    public List<TokenType> currentGameNewlFoundTokenTypes = new List<TokenType>();

	public void GainToTokenopedia(TokenType tt)
	{
		// A type counts as new only while its wins are still zero before this increment, so each
		// type is listed once per game.
		if (tt.victoryCounts.wins <= 0)
		{
			//brand new token
			currentGameNewlFoundTokenTypes.Add(tt);
		}
		tt.victoryCounts.wins++;
	}

    public void ShowTokenopedia()
    {
        if (tokenList == null)
        {
            Debug.LogError("Tokenopedia not initiated");
            return;
        }

        tokenOpediaMenu.SetActive(true);

        // Old cells are destroyed first, so repeated shows do not stack duplicates.
        foreach (Transform t in tokensParent)
        {
            GameObject.Destroy(t.gameObject);
        }

        tokenAssigningUI.ShowTokenList(tokenList, tokenAssigningUI.tokenUISlotPrefab, tokensParent, TokenUISlotCategory.tokenopedia, int.MaxValue);


    }

	public void Hide()
	{
		tokenOpediaMenu.SetActive(false);
	}

    /// <summary>
    /// Zeroes every type's wins, saves, then redraws; the current game's list of new finds is left
    /// as it is.
    /// </summary>
    public void ResetTokenopediaProgress()
    {
        foreach (TokenType tT in manageContent.tokenTypes)
        {
            tT.victoryCounts.wins = 0;
        }
        general.SaveUnlockedStatusesAndProgress(1);
        Debug.Log("reset tokenopedia and saved progress");

        ShowTokenopedia();
    }
}
