/*
 * Runs the post-spin bonus checks of a slot game as a state machine driven by Update and by
 * messages from PostMan. A "SpinStart" message counts down the free spin, wild bonus and double
 * booster counters kept in the shared Data component, and advances the lap counter. A later
 * "WinfieldCheckFinished" runs the laps check, then the wild check, then the scatter check. Each
 * check either sets the next state directly or parks in SHOW_WIN while a win text shows. The
 * scatter check ends the round by broadcasting "BonusManagerFinished". Init must run on "InitGame"
 * before any spin, because it caches gameData and lapDisplay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusManager : MsgReceiver
{
    /// <summary>
    /// Init overwrites this with the largest value the lap display can show.
    /// </summary>
    public int maxLaps = 100;
    private LapDisplay lapDisplay;
    public TextMesh freeSpinTxt;
    /// <summary>
    /// Free spins added when enough scatter symbols land.
    /// </summary>
    private int freeSpinWin = 5;
    public TextMesh wildBonusTxt;
    /// <summary>
    /// Wild bonus spins granted on every 50th lap that pays no coin tier.
    /// </summary>
    private int wildBonusWin = 5;
    /// <summary>
    /// Number of "mrGambles" symbols that triggers the wild bonus; it also sizes wildList.
    /// </summary>
    private int wildHit = 2;
    /// <summary>
    /// Number of "joker" symbols that grants free spins. scatterList is created with length 3 on
    /// its own, so this must not exceed that length.
    /// </summary>
    private int scatterHit = 3;
    private Symbol[] scatterList = new Symbol[3];
    private Symbol[] wildList;

    private Data gameData;

    /// <summary>
    /// Values for gameState. Update does per-frame work only for the three CHECK states; NOTHING
    /// and SHOW_WIN just wait.
    /// </summary>
    const int NOTHING = 0;
    const int CHECK_LAPS = 1;
    const int CHECK_SCATTER = 2;
    const int SHOW_WIN= 3;
    const int CHECK_WILD = 4;

    public int gameState;
    /// <summary>
    /// State that OnMessage resumes when "WinfieldCheckFinished" arrives while gameState is not
    /// NOTHING. The bonus wheel paths set it.
    /// </summary>
    public int nextGameState;
    private float stateTime;
    /// <summary>
    /// Set by "ReelManagerReady" or "BonusWheelReady". It must be set before
    /// "WinfieldCheckFinished" arrives, because that case calls Equals on it.
    /// </summary>
    private string gameType;

    void Start()
    {
        // Registering makes PostMan deliver broadcasts to OnMessage.
        PostMan.Register(this);
    }
    void Init()
    {
        gameData = FindObjectOfType<Data>();

        UpdateFreeSpinDisplay();
        UpdateWildBonusDisplay();
        UpdateDoubleBoosterDisplay();

        lapDisplay = GameObject.Find("displayLaps").GetComponent<LapDisplay>();
        // A display with 5 digits gives 10^5 - 1 = 99999.
        maxLaps = (int)Mathf.Pow(10, lapDisplay.GetMaxNumbers()) - 1;
        lapDisplay.SetDisplay(gameData.lapsCounter);

        // Allocated here because it depends on wildHit; CheckWild replaces it after each hit.
        wildList = new Symbol[wildHit];
    }
    /// <summary>
    /// Each check sets gameState before it returns, so the chain laps, wild, scatter advances one
    /// step per frame. SHOW_WIN holds the chain until a coroutine or a message moves it on.
    /// </summary>
    void Update()
    {
        switch (gameState)
        {
            case CHECK_LAPS:
                CheckLaps();
                break;
            case CHECK_SCATTER:
                CheckScatter();
                break;
            case CHECK_WILD:
                CheckWild();
                break;
            case SHOW_WIN:
                break;
        }
    }
    /// <summary>
    /// The parameter hides the field of the same name. Holds SHOW_WIN for two seconds, then sets
    /// the given state and tells listeners the win display is over.
    /// </summary>
    IEnumerator SetShowWin(int nextGameState)
    {
        gameState = SHOW_WIN;
        yield return new WaitForSeconds(2.0f);
        gameState = nextGameState;
        PostMan.SendMessage("BonusManagerShowWinFinished");
    }

    /// <summary>
    /// Adds spins to the wild counter, caps it at 99, and returns how many were actually added.
    /// Example: counter 97 plus 5 gives 102; 102 % 99 = 3, so wildWin = 5 - 3 = 2 and the counter
    /// becomes 99.
    /// </summary>
    private int AddWildBonus(int newWildBonus)
    {
        gameData.wildBonusCounter += newWildBonus;

        int wildWin = newWildBonus;
        if (gameData.wildBonusCounter > 99)
        {
            if (Debug.isDebugBuild)
                Debug.Log(name + "/" + GetType() + " add to wild bonus.... new wild bonus > 99 ... set to 99 ... old wild counter = " + gameData.wildBonusCounter + " wildWin = " + newWildBonus);

            wildWin = newWildBonus - (gameData.wildBonusCounter % 99);
            gameData.wildBonusCounter = 99;
        }

        UpdateWildBonusDisplay();

        // Sent on every call, even when the cap let nothing through.
        PostMan.SendMessage("WildBonusOn");

        return wildWin;
    }
    /// <summary>
    /// Same capping arithmetic as AddWildBonus, applied to the double booster counter.
    /// </summary>
    private int AddDoubleBooster(int newDoubleBooster)
    {
        gameData.doubleBoosterCounter += newDoubleBooster;

        int doubleBoosterWin = newDoubleBooster;
        if (gameData.doubleBoosterCounter > 99)
        {
            if (Debug.isDebugBuild)
                Debug.Log(name + "/" + GetType() + " add to doubleBooster.... new doubleBooster > 99 ... set to 99 ... old doubleBoostercounter = " + gameData.doubleBoosterCounter + " doubleBossterWin = " + newDoubleBooster);

            doubleBoosterWin = newDoubleBooster - (gameData.doubleBoosterCounter % 99);
            gameData.doubleBoosterCounter = 99;
        }

        UpdateDoubleBoosterDisplay();

        PostMan.SendMessage("DoubleBoosterOn");

        return doubleBoosterWin;
    }
    /// <summary>
    /// Consumes one wild bonus spin. "WildBonusOff" fires only when the counter moves from 1 to 0.
    /// At zero nothing happens, so the counter never goes negative.
    /// </summary>
    private void UpdateWilds()
    {
        if (gameData.wildBonusCounter > 0)
        {
            gameData.wildBonusCounter--;

            if (gameData.wildBonusCounter == 0)
            {
                PostMan.SendMessage("WildBonusOff");
            }

            UpdateWildBonusDisplay();
        }
    }
    /// <summary>
    /// Runs on every spin start, so lapsCounter counts spins.
    /// </summary>
    private void UpdateLaps()
    {
        gameData.lapsCounter++;
        lapDisplay.SetDisplay(gameData.lapsCounter);
    }
    private void UpdateFreeSpins()
    {
        if (gameData.freeSpinCounter > 0)
        {
            gameData.freeSpinCounter--;

            if (gameData.freeSpinCounter == 0)
            {
                PostMan.SendMessage("FreeSpinFinished");
            }

            UpdateFreeSpinDisplay();
        }
    }
    private void UpdateDoubleBooster()
    {
        if (gameData.doubleBoosterCounter > 0)
        {
            gameData.doubleBoosterCounter--;

            if (gameData.doubleBoosterCounter == 0)
            {
                PostMan.SendMessage("DoubleBoosterFinished");
            }

            UpdateDoubleBoosterDisplay();
        }
    }
    /// <summary>
    /// Tiers are tested from largest to smallest, so a count divisible by several pays only the
    /// first match. Example: 100000 is also divisible by 25000, 10000, 5000 and 1000, but pays
    /// 5000. Lap 0 pays nothing. A multiple of 50 that misses every coin tier, such as 1050, grants
    /// wild spins instead of coins.
    /// </summary>
    private void CheckLaps()
    {
        string strTxt = null;
        int lapsWin = 0;
        int laps = gameData.lapsCounter;

        if (laps > 0)
        {
            if (laps % 1000000 == 0)
            {
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " *************** LAP BONUS *************** " + laps + " laps");

                lapsWin = 1000000;
            }
            else if (laps % 100000 == 0)
            {
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " *************** LAP BONUS *************** " + laps + " laps");

                lapsWin = 5000;
            }
            else if (laps % 25000 == 0)
            {
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " *************** LAP BONUS *************** " + laps + " laps");

                lapsWin = 2500;
            }
            else if (laps % 10000 == 0)
            {
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " *************** LAP BONUS *************** " + laps + " laps");

                lapsWin = 1000;
            }
            else if (laps % 5000 == 0)
            {
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " *************** LAP BONUS *************** " + laps + " laps");

                lapsWin = 500;
            }
            else if (laps % 1000 == 0)
            {
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " *************** LAP BONUS *************** " + laps + " laps");

                lapsWin = 100;
            }
            else if (laps % 50 == 0)
            {
                // With the wild counter full, the check skips the text and the wait and moves
                // straight on to the wild check.
                if (gameData.wildBonusCounter >= 99)
                {//don't add wild -> we have reached max wildBonusScore
                    gameState = CHECK_WILD;
                    return;
                }

                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " *************** LAP BONUS *************** " + laps + " laps");

                int wildWin = AddWildBonus(wildBonusWin);

                // The text shows the capped amount returned by AddWildBonus, not wildBonusWin.
                strTxt = wildWin + "x WILD BONUS";
            }
        }

        if (lapsWin > 0)
        {
            strTxt = "*** " + lapsWin.ToString() + " ***";
            // Coin wins double while the double booster counter is above zero: 500 laps coins
            // become 1000.
            FindObjectOfType<Data>().IncWin(lapsWin * (this.IsDoubleBooster() ? 2 : 1));

            FindObjectOfType<Data>().AddScore(lapsWin * (this.IsDoubleBooster() ? 2 : 1));
        }

        if (strTxt != null)
        {
            PostMan.SendMessage("LapsBonus");
            FindObjectOfType<OnScreenDisplay>().ShowText(strTxt, laps + " Laps!", 0.25f, 1.5f, 0.25f);

            // Any bonus text holds SHOW_WIN for two seconds, then moves on to CHECK_WILD.
            StartCoroutine(SetShowWin(CHECK_WILD));
        }
        else
        {
            gameState = CHECK_WILD;
        }

        if (Debug.isDebugBuild)
            Debug.Log(name + "/" + GetType() + " check laps finished ... laps = " + laps);
    }
    /// <summary>
    /// Scans the winfields for "mrGambles" symbols and stores the first wildHit of them. The bonus
    /// pays only when exactly wildHit are found, and the scan stops at that count.
    /// </summary>
    private void CheckWild()
    {
        int wilds = 0;

        List<Winfield> winfieldList = FindObjectOfType<WinfieldManager>().GetWinfieldList();
        foreach (Winfield winfield in winfieldList)
        {
            if (winfield.GetSymbolType().Equals("mrGambles"))
            {
                if (wilds < wildHit)
                    wildList[wilds] = winfield.GetSymbol();
                wilds++;

                if (wilds == wildHit)
                    break;
            }
        }

        string strTxt = null;

        if (wilds == wildHit)  //bonus...
        {
            if (Debug.isDebugBuild)
                Debug.Log(name + "/" + GetType() + " *************** BONUS ***************");

            // Calls ShowWin(false) on each stored symbol, then allocates a fresh array for the
            // next check.
            foreach (Symbol symbol in wildList)
            {
                symbol.ShowWin(false);
            }
            wildList = new Symbol[wildHit];

            // Reads Data from this GameObject, not the instance that Init cached in gameData.
            if (GetComponent<Data>().bonusWheelMode)
            {
                PostMan.SendMessage("BonusWheelStart");

                GameObject goWheel = Resources.Load("SlotObjects/BonusWheel") as GameObject;
                GameObject goWheelInstantiated = Instantiate(goWheel, goWheel.transform.position, goWheel.transform.rotation) as GameObject;
                goWheelInstantiated.name = goWheel.name;

                strTxt = "BONUS WHEEL";

                FindObjectOfType<OnScreenDisplay>().ShowText(strTxt, 0.25f, 2.5f, 0.25f);

                // The wheel path stays in SHOW_WIN with CHECK_SCATTER queued. OnMessage resumes it
                // later by switching to nextGameState.
                gameState = SHOW_WIN;
                nextGameState = CHECK_SCATTER;
            }
            else
            {
                strTxt = "BONUS " + 10.ToString() + " Coins";
                FindObjectOfType<OnScreenDisplay>().ShowText(strTxt, 0.25f, 2.5f, 0.25f);

                // A fixed 10 coins, doubled while the double booster is active.
                int wildBonus = 10;
                FindObjectOfType<Data>().IncWin(wildBonus * (IsDoubleBooster() ? 2 : 1));

                FindObjectOfType<Data>().AddScore(wildBonus * (IsDoubleBooster() ? 2 : 1));
                gameState = CHECK_SCATTER;
            }
        }
        else
        {
            gameState = CHECK_SCATTER;
        }

        if (Debug.isDebugBuild)
            Debug.Log(name + "/" + GetType() + " check wild finished ... wilds = " + wilds);
    }
    /// <summary>
    /// At 99 free spins the method returns at once: no symbol scan and no "BonusManagerFinished".
    /// </summary>
    private void CheckScatter()
    {
        if (gameData.freeSpinCounter >= 99) //there are no additional free spins -> show maximum free spins
        {
            return;
        }

        int scatters = 0;
        List<Winfield> winfieldList = FindObjectOfType<WinfieldManager>().GetWinfieldList();
        foreach (Winfield winfield in winfieldList)
        {
            if (winfield.GetSymbolType().Equals("joker"))
            {
                // The break at scatterHit keeps this index inside scatterList.
                scatterList[scatters] = winfield.GetSymbol();
                scatters++;

                if (scatters == scatterHit)
                    break;
            }
        }

        string strTxt = null;

        if (scatters == scatterHit)  //bonus...
        {
            if (Debug.isDebugBuild)
                Debug.Log(this.name + " *************** FREE SPIN ***************");

            foreach (Symbol symbol in scatterList)
            {
                symbol.ShowWin(false);
            }
            scatterList = new Symbol[scatterHit];

            PostMan.SendMessage("FreeSpinStart");
            gameData.freeSpinCounter += freeSpinWin;

            int freeSpinLocalWin = freeSpinWin;
            // Example: counter 96 plus 5 gives 101; 101 % 99 = 2, so 3 spins are shown and the
            // counter becomes 99.
            if (gameData.freeSpinCounter > 99)
            {
                freeSpinLocalWin = freeSpinWin - (gameData.freeSpinCounter % 99);
                gameData.freeSpinCounter = 99;
            }

            UpdateFreeSpinDisplay();

            // Parks in SHOW_WIN; "BetLinesFinishedWithWin" later returns it to NOTHING.
            BonusManagerFinished(SHOW_WIN);
            // The "+" appears when spins were already pending. From 2 left, 7 > 5 gives "+5x FREE
            // SPIN". From 0, the text is "5x FREE SPIN".
            strTxt = ((gameData.freeSpinCounter > freeSpinWin) ? "+" : string.Empty) + freeSpinLocalWin.ToString() + "x FREE SPIN";
            FindObjectOfType<OnScreenDisplay>().ShowText(strTxt, 0.25f, 1.0f, 0.25f);
        }
        else
        {
            BonusManagerFinished(NOTHING);
        }

        if (Debug.isDebugBuild)
            Debug.Log(name + "/" + GetType() + " check scatter finished ... scatters = " + scatters);
    }

    /// <summary>
    /// These three queries read the shared Data counters; a counter above zero means that bonus is
    /// active.
    /// </summary>
    public bool IsFreeSpin()
    {
        return gameData.freeSpinCounter > 0;
    }
    public bool IsWildBonus()
    {
        return gameData.wildBonusCounter > 0;
    }
    public bool IsDoubleBooster()
    {
        return gameData.doubleBoosterCounter > 0;
    }

    /// <summary>
    /// Each display updater looks up its scene object by name on every call.
    /// </summary>
    private void UpdateFreeSpinDisplay()
    {
        GameObject.Find("freeSpinDisplay").GetComponent<BonusDisplay>().SetNumber(gameData.freeSpinCounter);
    }
    private void UpdateWildBonusDisplay()
    {
        GameObject.Find("wildBonusDisplay").GetComponent<BonusDisplay>().SetNumber(gameData.wildBonusCounter);
    }
    private void UpdateDoubleBoosterDisplay()
    {
        GameObject.Find("doubleBoosterDisplay").GetComponent<BonusDisplay>().SetNumber(gameData.doubleBoosterCounter);
    }
    private void UpdateTripleBoosterDisplay()
    {
        GameObject.Find("tripleBoosterDisplay").GetComponent<BonusDisplay>().SetNumber(gameData.tripleBoosterCounter);
    }

    /// <summary>
    /// The parameter hides the field, so the assignment needs this.gameState.
    /// </summary>
    private void BonusManagerFinished(int gameState)
    {
        this.gameState = gameState;
        if (Debug.isDebugBuild)
            Debug.Log(this.name + this.GetType() + " BonusManagerFinished");

        PostMan.SendMessage("BonusManagerFinished");
    }

    /// <summary>
    /// Every case falls through to return false, including the early exit for non-reel spins.
    /// </summary>
    public override bool OnMessage(Msg msg)
    {
        switch (msg.type)
        {
            case "WinfieldCheckFinished":
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);

                // Checks start only after reel spins; after "BonusWheelReady", "ReelManagerReady"
                // has to arrive again first.
                if (!gameType.Equals("ReelManager"))
                    return false;

                // An idle manager starts a fresh chain. Otherwise it resumes whatever state was
                // queued in nextGameState.
                if (gameState == NOTHING)
                {
                    gameState = CHECK_LAPS;    //start check...
                }
                else
                {
                    gameState = nextGameState;    //start follow...
                }
                break;
            case "BonusWheelReady":
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
                gameType = "BonusWheel";
                gameState = SHOW_WIN;
                nextGameState = CHECK_SCATTER;
                break;
            case "ReelManagerReady":
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
                gameType = "ReelManager";
                break;
            case "BetLinesFinishedWithWin":
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
                // Returns to idle only from SHOW_WIN; in any other state the message has no
                // effect.
                if (gameState == SHOW_WIN)
                {
                    gameState = NOTHING;
                }
                break;
            case "SpinStart":
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);

                // Counters are consumed for the new spin before the lap advances. Resetting to
                // NOTHING makes the next winfield result start a fresh chain.
                UpdateFreeSpins();
                UpdateWilds();

                UpdateDoubleBooster();

                UpdateLaps();
                gameState = NOTHING;
                break;
            case "InitGame":
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);

                Init();
                break;
            case "ShoppingWildBonus":
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type + " adding wild bonus: " + msg.info_int);
                // Shop purchases share the 99 cap; the returned amount is discarded here.
                AddWildBonus(msg.info_int);
                break;
            case "ShoppingDoubleBooster":
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
                AddDoubleBooster(msg.info_int);
                break;
            case "ShoppingTripleBooster":
                if (Debug.isDebugBuild)
                    Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);

                break;
        }
        return false;
    }
}
