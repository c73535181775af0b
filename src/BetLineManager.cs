/*
 * Evaluates the bet lines after each spin and steps through the winning ones so each is shown and
 * paid. Start gathers the child BetLine components once. UpdateBetLineLights switches lines on and
 * off, and PostMan messages in OnMessage drive everything else. A "BonusManagerFinished" message
 * triggers CheckBetLineWins, which totals the wins of the lit lines. On a win it freezes all lines
 * and closes both blendes, and CycleShowWin then moves on by one line per
 * "BetLinesFinishedWithWin" or "BetlineWinFinished" message. gameState and betLineIndex carry the
 * state between these steps, and "SpinStart" clears it again.
 */
using UnityEngine;
using System.Collections.Generic;


//-------------------------------------------------------------------------
//
// BetLine Manager
//
//-------------------------------------------------------------------------
public class BetLineManager : MsgReceiver
{
	/// <summary>
	/// States of the win display: NOTHING when idle, CHECK_WIN during the first pass over winning
	/// lines while wins are credited, and CYCLE_SHOW_WIN for later passes that only replay them.
	/// </summary>
	const int NOTHING = 0;
	const int CHECK_WIN = 1;
	const int CYCLE_SHOW_WIN = 2;

	public Color activeColor;
	public Color inactiveColor;
    public Color winColor;

	public StreetBlende blendeLinks;
	public StreetBlende blendeRechts;

	private int reels = 3;
	private GameObject slotMachine;

	public int gameState;
    private int betLineIndex;
	private int gesamtGewinn;
    private int winAmount;
    /// <summary>
    /// All child bet lines in hierarchy order; winLineList holds the subset that won on the last
    /// check, in the same order.
    /// </summary>
    private List<BetLine> betLineList = new List<BetLine>();
    private List<BetLine> winLineList = new List<BetLine>();
    private int winLineCounter;

    //-------------------------------------------------------------------------
    //
    // Start
    //
    //-------------------------------------------------------------------------
	void Start() 
    {
		// Each child transform is expected to carry a BetLine, which is collected here in child
		// order.
		foreach( Transform child in transform)
		{
			betLineList.Add(child.GetComponent<BetLine>());
		}

        // The SlotMachine object supplies the BetManager multiplier and the Data component used
        // when crediting wins.
        slotMachine = GameObject.Find( "SlotMachine");

        PostMan.Register(this);
	}

    //-------------------------------------------------------------------------
    //
    // Init
    //
    //-------------------------------------------------------------------------
    void Init() 
    {
		ResetBetLines();
	}
	
    //-------------------------------------------------------------------------
    //
    // Update
    //
    //-------------------------------------------------------------------------
	void Update () 
    {
		switch(gameState)
		{
		case NOTHING:
			break;

		case CHECK_WIN:
			break;
	
		case CYCLE_SHOW_WIN:
			break;
		} 
	}

    //-------------------------------------------------------------------------
    //
    // UpdateBetLineLights
    //
    //-------------------------------------------------------------------------
    public void UpdateBetLineLights( int activeBetLines)
	{
        if( Debug.isDebugBuild)
        Debug.Log( name + " UpdateBetLineLights ... activeBetLines = " + activeBetLines);

		for ( int i = 0; i < betLineList.Count; i++)
		{
			// A line is lit when its ID is at most the active count, so with activeBetLines 3 a
			// line with ID 3 turns on and one with ID 4 turns off.
			if ( betLineList[i].GetID() <= activeBetLines)
			{
				betLineList[i].SetOn( true);	
			}
			else
			{
				betLineList[i].SetOn( false);	
			}
		}

        // Changing the lit lines drops any win display in progress before others are told through
        // UpdateBetLines.
        Reset();

		PostMan.SendMessage( "UpdateBetLines");
	}	

    //-------------------------------------------------------------------------
    //
    // Reset
    //
    //-------------------------------------------------------------------------
    void Reset() 
    {
        gameState = NOTHING;
        ResetBetLines();
    }

    //-------------------------------------------------------------------------
    //
    // ResetBetLines
    //
    //-------------------------------------------------------------------------
    void ResetBetLines() 
    {
		gameState = NOTHING;
        foreach( BetLine line in betLineList)
        {
            line.Reset();
        }
        blendeLinks.Open();
		blendeRechts.Open();
	}

    //-------------------------------------------------------------------------
    //
    // CheckBetLineWins
    //
    //-------------------------------------------------------------------------
    void CheckBetLineWins() 
    {
        if( Debug.isDebugBuild)
		Debug.Log( "betlineManager -- checkBetLineWins");

		winLineList.Clear();
		winLineCounter = 0;
        winAmount = 0;
		gesamtGewinn = 0;

		int activeBetLines = 0;

		for( int i = 0; i < betLineList.Count; i++)
		{
			// Lines that are off are skipped, so they never add to the total.
			if( !betLineList[i].on) continue;
		
			activeBetLines++;
			winAmount = betLineList[i].CheckWin();

            if( winAmount > 0)
			{
				// Example: two lit lines returning 5 and 10 give gesamtGewinn 15 and two entries
				// in winLineList, while winAmount keeps only the last line's result.
				gesamtGewinn += winAmount;
				winLineCounter++;
				winLineList.Add( betLineList[i]);
                if( Debug.isDebugBuild)
                Debug.Log( "************* betLineWin = " + i + " / " + winAmount + " ******************");
			}
		}

		if( gesamtGewinn > 0)
		{	
            // The total sent here is the raw line sum; each line is credited with the coin
            // multiplier later, in CycleShowWin.
            PostMan.SendMessage( "FreezeCars");
            PostMan.SendMessage( "BetLinesFinishedWithWin", gesamtGewinn);

            foreach( BetLine line in betLineList)
            {
                line.SetFreeze(true);
            }

			blendeLinks.Close();
            blendeRechts.Close();

			// CHECK_WIN with betLineIndex 0 makes the next CycleShowWin call start crediting from
			// the first winning line.
			gameState = CHECK_WIN;
			
			betLineIndex = 0;
            if( Debug.isDebugBuild)
            Debug.Log( "************* gesamtWin = " + gesamtGewinn + " ****************** winLineCount = " + winLineList.Count + " activeBetlines = " + activeBetLines + "/" + betLineList.Count);
		}
		else
		{	
            gameState = NOTHING;
			// Without a win no cycle starts, and listeners learn that bet-line handling is done.
			PostMan.SendMessage( "BetLineManagerFinished");
            if( Debug.isDebugBuild)
            Debug.Log( "------------ no Win ------------- activeBetlines = " + activeBetLines + "/" + betLineList.Count);
		}
	}

    //-------------------------------------------------------------------------
    //
    // CycleShowWin
    //
    //-------------------------------------------------------------------------
    void CycleShowWin() 
    {
		if( gameState == NOTHING) return;

		if( winLineList.Count == 0)
		{
			gameState = NOTHING;
			return;
		}

		// Wrapping past the last winning line ends the first pass, and the state becomes
		// CYCLE_SHOW_WIN. From then on each pass only replays the display and never credits a line
		// again.
		if( betLineIndex >= winLineList.Count)
        {
			betLineIndex = 0;

			if( gameState == CHECK_WIN)
			{
				if( winLineList.Count > 0)
				{
					gameState = CYCLE_SHOW_WIN;
                    if( Debug.isDebugBuild)
                    Debug.Log( name + " first win cycle finished + ------------------");
					PostMan.SendMessage( "FirstWinCycleFinished");
				}
				else
				{
					gameState = NOTHING;
					return;
				}
			}
		}
		
		try 
        {
			winLineList[ betLineIndex > 0 ? betLineIndex - 1 : winLineList.Count - 1].SetFreeze( true);
		}
		catch( System.ArgumentOutOfRangeException)
		{
            if( Debug.isDebugBuild)
            Debug.Log( "cycleBetlineManager out of range ****************************************************************************************************");
            if( Debug.isDebugBuild)
            Debug.Log( "betLineIndex " + betLineIndex + " winLineListCount " + winLineList.Count + " gameState " + gameState);
		}

        winLineList[ betLineIndex].ShowWin( gameState == CHECK_WIN);

        // Win b is subject to the actual bet multiplier
        if( gameState == CHECK_WIN)
        {
            // Example: a line win of 10 with 2 coins and the double booster gives 10 × 4 = 40,
            // which is added to both the win and the score.
            int winEffective = winLineList[ betLineIndex].GetWinAmount() * slotMachine.GetComponent<BetManager>().GetWinMultiplier();
            slotMachine.GetComponent<Data>().IncWin( winEffective);
            slotMachine.GetComponent<Data>().AddScore( winEffective);
            FindObjectOfType<OnScreenDisplay>().ShowText( string.Empty + winEffective, 0.15f, 1.0f, 0.15f);
        }

		// The index is advanced only after showing, so the wrap check at the top sees how many
		// lines have already been shown.
		betLineIndex++;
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
		// Clears the displayed win on the slot machine's Data when the spin ends.
		case "AllSpinFinished":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
			slotMachine.GetComponent<Data>().SetWin(0);
			break;

		case "BonusManagerFinished":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
			// Counters start from zero so that wins from an earlier round do not carry into this
			// evaluation.
			betLineIndex = 0;
			gesamtGewinn = 0;
			CheckBetLineWins();
			break;

		case "BetLinesFinishedWithWin":
        case "BetlineWinFinished":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
            // Each of these messages advances the display by one winning line.
            CycleShowWin();
			break;

		case "SpinStart":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
			Reset();
			break;

		case "InitReelManager":
            if( Debug.isDebugBuild)
            Debug.Log( name + "/" + GetType() + " OnMessage: " + msg.type);
			Init();
			break;
		}
		// Every message, handled or not, returns false.
		return false;
	}
}
