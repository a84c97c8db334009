/*
 * Holds the state of one token market: its rows of stock, how many rows and columns are shown, a
 * freshness counter, a reroll price and a timed discount on one column. After construction,
 * ResetAndFill must run to build the stock. It always creates rowsMax rows sized to maxColumns,
 * while rows and columns only limit what is displayed. EndWorldTurn counts down the discount and
 * freshness, restocks rows while the market is fresh and may start a new discount.
 * ApplyTokensBeforeOpeningMarket recomputes the display limits from the starting values each time,
 * so world-token effects do not build up across openings.
 */
using System.Collections.Generic;
using UnityEngine;

public class TokenMarket
{
    public int id;
    public string techName;

    public int startRows;
    public int startColumns;

    public int rows;
    public int columns;

    public List<TokenMarketRow> tokenMarketRows = new List<TokenMarketRow>();

    public int turnsBeforeStale;
    public int turnsBeforeStalePerDiscovery;

    public int reRollPrice;
    public int reRollPriceStarting;

    public int discountPriceFactor;
    public int discountTurnsRemaining;
    public int discountColumnIndex;
    public int discountMaxDuration;
    public int discountMaxDurationStarting;

    General general;

    public TokenMarket(int id, General general, string techName, int startRows, int startColumns)
    {
        this.id = id;
        this.general = general;
        // Appends the id, so "basic" with id 0 becomes "basic_0". LoadData assigns the saved name
        // as it is, without appending again.
        this.techName = techName + "_"+ id.ToString();
        this.startRows = startRows;
        this.startColumns = startColumns;
        rows = startRows;
        columns = startColumns;

        discountMaxDurationStarting = 3;
        turnsBeforeStalePerDiscovery = 3;
        reRollPriceStarting = 250;
    }
    public void ResetAndFill()
    {
        GenerateFullNewMarketContent();

        // 1000 means full price, and discount factors are read in thousandths.
        discountPriceFactor = 1000;
        discountTurnsRemaining = 0;
        discountColumnIndex = 0;
        turnsBeforeStale = 10;
    }
    public void GenerateFullNewMarketContent()
    {
        ClearTokenMarketRows();


        for (int i = 0; i < general.manageTokenMarket.rowsMax; i++)
        {
            CreateTokenMarketRow(i, 1);
        }
    }
    private void CreateTokenMarketRow(int i, int fill)
    {
        TokenMarketRow tmr = new TokenMarketRow(i, general.manageTokenMarket.maxColumns, general, this);
        if (fill > 0)
        {
            tmr.FillEmptyNodes();
        }
        tokenMarketRows.Add(tmr);
    }
    private void ClearTokenMarketRows()
    {
        tokenMarketRows.Clear();
    }
    public void EndWorldTurn()
    {
        // Decremented every turn, even when stale, so it goes negative once a discount ends. A
        // discount lasting 2 turns reads 1, then 0, then -1.
        discountTurnsRemaining--;

        if(turnsBeforeStale > 0)
        {
            turnsBeforeStale--;

            foreach (TokenMarketRow tmr in tokenMarketRows)
            {
                tmr.NewTurnNewTokens();
            }

            int oneInAmountChanceToStartDiscount = 1;
            // A new discount can only be considered while the counter is negative, that is, at
            // least one turn after the previous discount ended.
            if (discountTurnsRemaining < 0 && general.rnd.Range("tokenmarket.endworldturn", 0, oneInAmountChanceToStartDiscount - Mathf.Abs(discountTurnsRemaining)) < 1)
            {
                StartDiscount();
            }
        }

        
    }
    private void StartDiscount()
    {
        int baseDiscountPriceFactor = 500;

        discountMaxDuration = discountMaxDurationStarting;
        // The duration is drawn between 2 and discountMaxDuration + 1, then lengthened by each
        // world token's duration bonus.
        discountTurnsRemaining = general.rnd.Range("StartDiscount", 2, discountMaxDuration+1);
        foreach(Token t in general.locallyControlledPlayer.worldTokens.tokens)
        {
            if (t != null && t.tokenType.tokenCategory == TokenCategory.world)
            {
                discountTurnsRemaining += t.CalcDiscountDurationBonus();
            }
        }

        // The integer Random.Range gives 0 to 4, so the factor is 500, 600, 700, 800, or 900
        // clamped to 800. That is 50 to 20 percent off.
        discountPriceFactor = Mathf.Clamp(baseDiscountPriceFactor + Mathf.FloorToInt(Random.Range(0, 5)) * 100, baseDiscountPriceFactor, 800);

        // With 3 columns this draws index 0 or 1.
        discountColumnIndex = Mathf.FloorToInt(Random.Range(0, columns-1));
    }
    public void ApplyTokensBeforeOpeningMarket()
    {
        rows = startRows;
        columns = startColumns;
        reRollPrice = reRollPriceStarting;

        if (general.locallyControlledPlayer == null)
            return;

        foreach (Token t in general.locallyControlledPlayer.worldTokens.tokens)
        {
            if(t != null && t.tokenType.tokenCategory == TokenCategory.world)
            {
                // Each world token adds its row and column bonus in turn, and the running totals
                // stay between 1 and the maximums set in ManageTokenMarket.
                rows = Mathf.Clamp(rows + t.CalcMarketRows(), 1, general.manageTokenMarket.rowsMax);
                columns = Mathf.Clamp(columns + t.CalcMarketColumns(), 1, general.manageTokenMarket.maxColumns);
                if(t.tokenType.worldTokenType.reRollPriceFactor != 1000)
                {
                    // The reroll price is scaled in thousandths and kept at 50 or more. For
                    // example, 250 with a factor of 800 becomes 200.
                    reRollPrice = Mathf.Clamp(reRollPrice * t.CalcReRollPriceFactor() / 1000, 50, 1073741823);
                }
            }
        }
    }
    public void LoadData(TokenMarketData d)
    {
        id = d.id;
        techName = d.techName;

        startRows = d.startRows;
        startColumns = d.startColumns;
        rows = d.rows;
        columns = d.columns;

        // The saved row count overrides the saved rows value.
        rows = d.tokenMarketRowDatas.Length;
        // Rebuilds rowsMax fresh rows, then replaces the token lists of the first saved rows. The
        // saved row count must not exceed rowsMax, and rows beyond it keep freshly generated
        // stock.
        GenerateFullNewMarketContent();
        for(int i = 0; i < d.tokenMarketRowDatas.Length; i++)
        {
            TokenMarketRowData tmrdata = d.tokenMarketRowDatas[i];
            tokenMarketRows[i].tokenList = general.worldSaving.LoadTokenList(tmrdata.tokenListData, tokenMarketRows[i].tokenList);
        }

        turnsBeforeStale = d.turnsBeforeStale;
        turnsBeforeStalePerDiscovery = d.turnsBeforeStalePerDiscovery;

        reRollPrice = d.reRollPrice;
        reRollPriceStarting = d.reRollPriceStarting;

        discountPriceFactor = d.discountPriceFactor;
        discountTurnsRemaining = d.discountTurnsRemaining;
        discountColumnIndex = d.discountColumnIndex;
        discountMaxDuration = d.discountMaxDuration;
        discountMaxDurationStarting = d.discountMaxDurationStarting;
    }
}
