/*
 * Holds the player's bet as a coin count from 1 to 3 and a line count from 1 to 5, whose product
 * is the bet, and charges that bet when a spin starts. Button messages cycle these values or set
 * them to their maximum, then refresh the display and the coin and line lights and save the values
 * under this object's name. Init runs once, on the first "ReelManagerReady" or "IntroFinished",
 * and must come before any light update because it builds the light arrays. The betIsPayed flag
 * limits deduction to once per round until "RoundFinished" clears it. A "BonusWheelReady" message
 * puts the manager in WAIT, where bet changes and payment are ignored.
 */
using UnityEngine;


//-------------------------------------------------------------------------
//
// BetManager
//
//-------------------------------------------------------------------------
public class BetManager : MsgReceiver
{
	/// <summary>
	/// WAIT blocks bet changes and payment; SLOTMACHINE is entered each time the reels or the intro
	/// report ready.
	/// </summary>
	const int NOTHING = 0;
    const int WAIT = 1;
    const int SLOTMACHINE = 2;

	private const string TXT_BANKRUPT = "Not enough coins!\nPlease reduce your bet\nor buy new coins.\n";

	public int gameState;

    /// <summary>
    /// coins and lines stay within their min and max bounds: loading clamps them, and every change
    /// either wraps around or jumps between the limits.
    /// </summary>
    private int coins = 1;
    private int minCoins = 1;
    private int maxCoins = 3;

    private int lines = 1;
    private int minLines = 1;
    private int maxLines = 5;

    /// <summary>
    /// True until Init has run once; after that, ready messages only refresh the lights.
    /// </summary>
    private bool start = true;

    private BetDisplay betDisplay;

	public Transform coinDisplayLightParent;
	public Transform lineDisplayLightParent;

    private Transform[] coinLights;
    private Transform[] lineLights;

	public Color coinLightColorOn;
	public Color coinLightColorOff;

	private bool tripleBooster;

	public Camera overlayCamera;

	private GameObject popupWindow;
	/// <summary>
	/// Set once the bet for the current round is settled, and cleared by Reset on RoundFinished.
	/// </summary>
	private bool betIsPayed;

    void Start() 
    {
        PostMan.Register(this);
	}

    //-----------------------------------------------------------------------------
    //
    // Init
    //
    // -----------------------------------------------------------------------------
    void Init() 
    {
        LoadBetData();

		// fetch light objects
		coinDisplayLightParent = GameObject.Find( "coinDisplayLightParent").transform;
		lineDisplayLightParent = GameObject.Find( "lineDisplayLightParent").transform;

        betDisplay = GameObject.Find("displayBet").GetComponent<BetDisplay>();
        betDisplay.SetDisplay( GetBet());

        int index = 0;
		// Light arrays are sized from the parents' child counts and filled in hierarchy order, so
		// light i is the i-th child.
		coinLights = new Transform[ coinDisplayLightParent.childCount];
		foreach( Transform child in coinDisplayLightParent)
		{
			coinLights[index++] = child;
		}

        index = 0;
		lineLights = new Transform[ lineDisplayLightParent.childCount];
		foreach( Transform child in lineDisplayLightParent)
		{
			lineLights[index++] = child;
		}

        UpdateCoinLights();
        UpdateLineLights();

        PostMan.SendMessage("BetManagerSetupDone");
        // Clearing start makes later ready messages refresh the lights instead of running Init
        // again.
        start = false;
    }
	
    //-------------------------------------------------------------------------
    //
    // LoadBetData
    //
    //-------------------------------------------------------------------------
    void LoadBetData()
    {
		Data data = FindObjectOfType<Data>();
		// Saved values are clamped to the allowed range, so a stored 9 lines loads as 5 and a
		// stored 0 coins as 1.
		lines = Mathf.Clamp( data.LoadFromPlayerPrefs( name + "_lines", minLines), minLines, maxLines);
		coins = Mathf.Clamp( data.LoadFromPlayerPrefs( name + "_coins", minCoins), minCoins, maxCoins);
    }

    //-------------------------------------------------------------------------
    //
    // SaveBetData
    //
    //-------------------------------------------------------------------------
    void SaveBetData()
    {
		Data data = FindObjectOfType<Data>();
        data.SaveToPlayerPrefs( name + "_lines", lines);
        data.SaveToPlayerPrefs( name + "_coins", coins);
    }

	//------------------------------------------------------------------------
	//
	// UpdateCoinLights
	//
	// -----------------------------------------------------------------------
	void UpdateCoinLights()
	{
		for ( int i = 0; i < coinLights.Length; i++)
		{
            if( Debug.isDebugBuild)
			Debug.Log( coinLights[i].name + "  " + i + "/" + coins);

			// Light i is on while i + 1 ≤ coins, so with 2 coins lights 0 and 1 are on and the
			// rest are off.
			if ( (i+1) <= coins)
			{
				coinLights[i].GetComponent<SpriteRenderer>().color =  coinLightColorOn;
			}
			else
			{	
				coinLights[i].GetComponent<SpriteRenderer>().color =  coinLightColorOff;
			}
		}
    }

	//------------------------------------------------------------------------
	//
	// UpdateLineLights
	//
	// -----------------------------------------------------------------------
    void UpdateLineLights()
	{
		for ( int i = 0; i < lineLights.Length; i++)
		{
			if ( (i+1) <= lines)
			{
				// Line lights reuse the coin light colours.
				lineLights[i].GetComponent<SpriteRenderer>().color =  coinLightColorOn;
			}
			else
			{	
				lineLights[i].GetComponent<SpriteRenderer>().color =  coinLightColorOff;
			}
		}

		// Also lights the matching bet lines on the reels, which resets the bet-line win display.
		FindObjectOfType<BetLineManager>().UpdateBetLineLights( lines);
	}

    //-------------------------------------------------------------------------
    //
    // UpdateCoins
    //
    //-------------------------------------------------------------------------
    void UpdateCoins()
    {
        if( gameState == WAIT) return; 

        // Cycles 1, 2, 3 and back to 1.
        coins = coins < maxCoins ? coins + 1 : minCoins;
        betDisplay.SetDisplay( GetBet());
        UpdateCoinLights();
        SaveBetData();
	}

    //-------------------------------------------------------------------------
    //
    // UpdateLines
    //
    //-------------------------------------------------------------------------
    void UpdateLines()
    {
        if( gameState == WAIT) return; 

        // Cycles 1 to 5 and back to 1.
        lines = lines < maxLines ? lines + 1 : minLines;
        betDisplay.SetDisplay( GetBet());
        UpdateLineLights();
        SaveBetData();
    }

    //-------------------------------------------------------------------------
    //
    // UpdateMax
    //
    //-------------------------------------------------------------------------
    private void UpdateMax()
    {
        if( gameState == WAIT) return; 

        if ( (coins + lines) < (maxCoins + maxLines))
        {
            coins = maxCoins;
            lines = maxLines;
        }
        else
        {
            coins = minCoins;
            lines = minLines;
        }

        betDisplay.SetDisplay( GetBet());
        UpdateCoinLights();
        UpdateLineLights();
        SaveBetData();
    }

    //-------------------------------------------------------------------------
    //
    // GetWinMultiplier
    //
    //-------------------------------------------------------------------------
    public int GetWinMultiplier()
    {
		int multi = 1;

		// The double booster doubles the coin count, so 3 coins with the booster give a multiplier
		// of 6; the line count has no effect here.
		if( GetComponent<BonusManager>().IsDoubleBooster()) multi *= 2;

		return coins * multi;
    }

    //-------------------------------------------------------------------------
    //
    // GetBet
    //
    //-------------------------------------------------------------------------
    public int GetBet()
    {
		// Example: 2 coins on 4 lines make a bet of 8.
		return coins * lines;
    }

    //-------------------------------------------------------------------------
    //
    // GetCoins
    //
    //-------------------------------------------------------------------------
    public int GetCoins()
    {
		return coins;
    }

    //-------------------------------------------------------------------------
    //
    // GetLines
    //
    //-------------------------------------------------------------------------
    public int GetLines()
    {
		return lines;
    }

	//-------------------------------------------------------------------------
	//
	// PayBet
	//
	//-------------------------------------------------------------------------
	public void PayBet()
	{
		if( gameState == WAIT) return;
	
		// A free spin counts as paid without checking or deducting the score.
		if( GetComponent<BonusManager>().IsFreeSpin())
		{
			betIsPayed = true;
			PostMan.SendMessage("BetIsPayed");
			return;
		}

		int score = GetComponent<Data>().GetScore();
		int bet = GetBet();

		// With too little score, BetIsPayed is not posted and betIsPayed stays unchanged, so the
		// spin gets no go-ahead from here.
		if( score < bet)
		{
            if( Debug.isDebugBuild)
			Debug.Log( "betManager --- not enough coins! ----------------  score = " + score + " bet = " + bet);

			PostMan.SendMessage("NotEnoughCoins", score);
			return;
		}


		// The flag keeps a repeated start from deducting the bet twice in one round, while
		// BetIsPayed is still posted each time.
		if( !betIsPayed)
		{	
			betIsPayed = true;

            // Unity's SendMessage calls SubScore on the components of this GameObject, as opposed
            // to the PostMan messages around it.
            SendMessage("SubScore", GetBet());

            PostMan.SendMessage("PayBet");
             if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " pay bet ...");
		}
		PostMan.SendMessage("BetIsPayed");
	}

    //-----------------------------------------------------------------------------
    //
    // Reset
    //
    //-----------------------------------------------------------------------------
    void Reset()
    {
		betIsPayed = false;
	}

    //-------------------------------------------------------------------------
    //
    // OnMessage
    //
    //-------------------------------------------------------------------------
	public override bool OnMessage( Msg msg)
	{
		switch( msg.type)
		{
		case "CoinButtonUp":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
			UpdateCoins();
			break;

		case "LineButtonUp":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
			UpdateLines();
			break;

		case "MaxButtonUp":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
            UpdateMax();
			break;

		case "StartButtonDown":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
			PayBet();
			break;

		case "RoundFinished":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
			// Clearing the paid flag at the end of the round makes the next round charge again.
			Reset();
			SaveBetData();
			break;

		case "InitGame":
			break;

        case "ReelManagerReady":
        case "IntroFinished":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
            if( start)
            {
                Init();
            }
            else
            {
                UpdateCoinLights();
                UpdateLineLights();
            }
            gameState = SLOTMACHINE;
			break;

		case "BonusWheelReady":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
            // Bet changes and payment are ignored until a ready message sets SLOTMACHINE again.
            gameState = WAIT;
			break;
		}

		return false;
	}
}
