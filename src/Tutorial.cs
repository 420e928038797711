/*
 * Runs a scripted, offline Tongits tutorial. It prebuilds one response per step, each a full game
 * state with fixed hands, plus a matching hint text, both indexed by the STEP_ constants.
 * initTutorial sends step 0 through GameEventManager, and each later command from the player goes
 * to handleCommand, which checks the action the current step asks for. A wrong action posts a
 * corrective admin message and resends the state the player acted on; a correct action, or any
 * command in the unchecked early steps, sends the next state. curStep is the index of the next
 * response, so it runs one ahead of the state on screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : Singleton<Tutorial> {
    /// <summary>
    /// One prebuilt response for each STEP_ constant, in order, so a step value doubles as the list
    /// index.
    /// </summary>
    private List<ResponseCommand> _responseList;
    /// <summary>
    /// Parallel to _responseList: hint n describes what to do in the state of response n.
    /// </summary>
    private List<string> _hintStepList;
    private int tableId = Tables.TABLE_TUTORIAL_ID;
    /// <summary>
    /// The local player's table position in every scripted state; the opponents sit at 0 and 1.
    /// </summary>
    private int tutTp = 2;
    /// <summary>
    /// Index of the next response to send; after initTutorial it is 1.
    /// </summary>
    private int curStep ;

    public const int STEP_START_TABLE = 0;
    public const int STEP_JOIN_TABLE = 1;
    public const int STEP_ANTE = 2;
    public const int STEP_PICK = 3;
    public const int STEP_MELD = 4;
    public const int STEP_PICK_DUMP = 5;
    public const int STEP_PICK_DUMP_MELD = 6;
    public const int STEP_CONNECT = 7;
    public const int STEP_SUMMARY = 8;

    private string defaultPlayername = "Guest";
    /// <summary>
    /// Opponent names are this text plus their position, e.g. "Senpai0".
    /// </summary>
    private string defaultOpponentName = "Senpai";
    private int defaultAvatarId = 1;


    public delegate void tableEvent (ResponseCommand resp);
    public static event tableEvent onTableRespEvent;
    protected Tutorial() { }

	/// <summary>
	/// Unity calls Awake once when the object loads, and init here fills both lists.
	/// </summary>
	protected void Awake() {
		this.init();
	}

    public void init() {
        this._hintStepList = new List<string>();
        // Writes the default name into the shared AccountProfile when none is set, so the states
        // built below carry a name.
        Singleton<AccountProfile>.Instance.username = (Singleton<AccountProfile>.Instance.username == null || Singleton<AccountProfile>.Instance.username == string.Empty) ? defaultPlayername : Singleton<AccountProfile>.Instance.username;

        this.curStep = 0;
        this._responseList = new List<ResponseCommand>();

        // Every response is built now, so the names and avatars read from AccountProfile are fixed
        // at this point; the only later rebuild is of STEP_PICK_DUMP_MELD, in handleCommand.
        var _start = this.getTutorialDefaultRespCommand(true, STEP_START_TABLE);
        this._responseList.Add(_start);

        this._hintStepList.Add("Welcome to Battle Arena Tongits tutorial." +
            " To start press on the Join option & just press ok to continue" +
            " or press the Leave option anytime to leave this tutorial");

        var _join = this.getTutorialDefaultRespCommand(true, STEP_JOIN_TABLE);
        this._responseList.Add(_join);

        this._hintStepList.Add("You can press on the Hint option to show the Arena Information. Now press Ante to start."
            +" You have a limited time to end your turn, in tutorial mode this limit is just a visual reference but on a real battle you need to complete your action before it runs out."
        );

        var _ante = this.getTutorialDefaultRespCommand(true, STEP_ANTE);
        this._responseList.Add(_ante);

        this._hintStepList.Add("You can pick a card from the deck or from the dump stack if it can form a meld with your hand cards."
            + " The Draw option when available will let you challenge your opponents to bet on who has the lowest points on hand");

        var _pick = this.getTutorialDefaultRespCommand(true, STEP_PICK);
        this._responseList.Add(_pick);

        this._hintStepList.Add("To create a Meld select 3 or more cards which form a same suit straight set or one of a kind set." 
            +" Select J♣,Q♣ & K♣ then press Meld and then dump K♦ to end your turn."
            +" The goal is to have the minimum points possible or zero points which will form a Tongits and get a better reward.");

        var _meld = this.getTutorialDefaultRespCommand(true, STEP_MELD);
        this._responseList.Add(_meld);

        this._hintStepList.Add("Press pick dump to get the last dump card which will let you create a Meld with 9♠ & T♠");

        var _pickDump = this.getTutorialDefaultRespCommand(true, STEP_PICK_DUMP);
        this._responseList.Add(_pickDump);

        this._hintStepList.Add("Meld 8♠,9♠ & 10♠ set and dump 9♥." 
            +" For various Melds you need to select each set and press " 
            +"the Meld option and then continue to the next set.");

        var _pickDumpMeld = this.getTutorialDefaultRespCommand(true, STEP_PICK_DUMP_MELD);
        this._responseList.Add(_pickDumpMeld);

        this._hintStepList.Add("To connect card(s) to any sets on the table you need to continue the same suit straight set " 
            +"or one of a kind set. Press 7♥ card and then press the set to connect to add the card on it then dump 5♥");

        var _connect = this.getTutorialDefaultRespCommand(true, STEP_CONNECT);
        this._responseList.Add(_connect);

        this._hintStepList.Add("On a challenge the goal is to see who has the less points on hand, you can either Fight to accept the challenge or fold and lose the hand but will lose less coins. Press Fight to continue");

        var _show = this.getTutorialDefaultRespCommand(true, STEP_SUMMARY);
        this._responseList.Add(_show);

        this._hintStepList.Add("Congratulation completing this tutorial, now you can start on real battles. Remember to play regularly for our progressive daily bonus. Good Luck!!!");
    }

    public void initTutorial() {
        this.curStep = 0;
        // Sends the welcome state and leaves curStep at 1, so the player's next command brings the
        // join state.
        Singleton<GameEventManager>.Instance.TutorialMessage(this._responseList[this.curStep++]);
    }

    private TongitsHandsMdl getDefaultHandMdl()
    {
        // Each call returns a new model, so no two players share a hands object.
        TongitsHandsMdl hmdl = new TongitsHandsMdl();
        hmdl.processData(string.Empty);
        hmdl.SetMyHandSTR(string.Empty);
        return hmdl;
    }

        /// <summary>
        /// Moves are offered at the local player's position, except "wait", which gets position -1
        /// and a wait_id.
        /// </summary>
        private GameNextMoveMdl getDefaultNextMoveMdl(string MoveId)
        {
            GameNextMoveMdl gnm = new GameNextMoveMdl();
            gnm.position = (MoveId == "wait") ? -1: this.tutTp;
            gnm.moveType = MoveId;
            gnm.amount = 0;
            if (MoveId == "wait")
            {
                gnm.wait_id = 45;
            }
            return gnm;
        }



        /// <summary>
        /// Builds the response for one step. Every step seats two opponents at positions 0 and 1. A
        /// non-zero step also seats the local player at tutTp and sets the last move, the allowed
        /// next moves and each player's hand, all fixed by the switch. Step 0 therefore shows a
        /// table without the local player. The result is marked OK; customCommand is QUEUE_TO_JOIN
        /// when newTable is true, as in every call here, and JOINED_TABLE otherwise.
        /// </summary>
        private ResponseCommand getTutorialDefaultRespCommand(bool newTable = false,int tutorialId = 0){
        

        GameMdl data = this.getDefaultGameMdl();
        data.tutorialId = tutorialId;

        GamePlayerMdl _plyr0 = this.getPlayerData(0,false);
        GamePlayerMdl _plyr1 = this.getPlayerData(1,false);

        GamePlayerProfileMdl _prf0 = this.getPlayerProfile(_plyr0.position);
        GamePlayerProfileMdl _prf1 = this.getPlayerProfile(_plyr1.position);

        // A single "main" pot holding 0 in every step.
        data.gamePots = new Dictionary<string, double>();
        data.gamePots.Add("main", 0);


        if (tutorialId!=0) {


                data.tp = this.tutTp;

                GamePlayerMdl _myPlyr = this.getPlayerData(this.tutTp, true);

                TongitsHandsMdl hm = getDefaultHandMdl();
                TongitsHandsMdl hm0 = getDefaultHandMdl();
                TongitsHandsMdl hm1 = getDefaultHandMdl();

                // Each player gets its own hands model before the switch fills the hands for the
                // step.
                _myPlyr.setTongitsHand(hm);

                _plyr0.setTongitsHand(hm0);
                _plyr1.setTongitsHand(hm1);

                GamePlayerProfileMdl _myPrf = this.getPlayerProfile(_myPlyr.position);

                
                GameLastMoveMdl lmove = new GameLastMoveMdl();
                lmove.position = this.tutTp;
                // Falls back to the default name for a null or empty username, while getPlayerData
                // and the summary fall back only on null.
                lmove.playerName = (Singleton<AccountProfile>.Instance.username != null && Singleton<AccountProfile>.Instance.username != string.Empty) ? Singleton<AccountProfile>.Instance.username : defaultPlayername;
                lmove.amount = 0;
                data.nextMoves = new Dictionary<string, GameNextMoveMdl>();
                // Every scripted step gives the turn to the local player; only the summary clears
                // it to -1.
                data.nextMovePos = this.tutTp;

                // Each case sets the last move, the moves allowed next and the hands; the dump
                // pile card and the hands match the hint with the same index.
                switch (tutorialId)
                {
                    // After joining, the player may ante or opt out.
                    case STEP_JOIN_TABLE:
                        lmove.moveType = "join";

                            GameNextMoveMdl ante = this.getDefaultNextMoveMdl("ante");
                            GameNextMoveMdl _optOut = this.getDefaultNextMoveMdl("opt-out");
                            data.nextMoves.Add(ante.moveType, ante);
                            data.nextMoves.Add(_optOut.moveType, _optOut);
                        break;
                    // First dealt state: the local player gets a fixed hand, and the ante phase is
                    // marked over.
                    case STEP_ANTE:
                        lmove.moveType = "ante-start";

                            GameNextMoveMdl _pick = this.getDefaultNextMoveMdl("pick");
                            data.nextMoves.Add(_pick.moveType, _pick);

                        data.anteOver = true;

                        _myPlyr.tongits_hand.processData("16-4C'QC'JC'9S'2S'KC'AS'9H'KD'3H'5H'TS");
                        _plyr0.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__'__'__'__");
                        _plyr1.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__'__'__'__");

                        break;
                    // The player has drawn 7H from the deck and must now dump; the hand already
                    // includes 7H.
                    case STEP_PICK:

                        data.gameInfo.deckInfo.dumped_card = "2D";

                        lmove.moveType = "pick";
                        lmove.picked_from = GameLastMoveMdl.PICK_DECK;
                        lmove.picked_card = "7H";

                            GameNextMoveMdl _dump = this.getDefaultNextMoveMdl("dump");
                            data.nextMoves.Add(_dump.moveType, _dump);

                        _myPlyr.tongits_hand.processData("16-4C'QC'JC'9S'2S'KC'AS'9H'KD'3H'5H'TS'7H");
                        _plyr0.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__'__'__'__");
                        _plyr1.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__'__'__'__");

                        break;
                    // The opponent at position 1 has dumped 8S, which the next hint asks the
                    // player to pick, and the next move is pick.
                    case STEP_MELD:
                        data.gameInfo.deckInfo.dumped_card = "8S";

                        lmove.moveType = "dump";
                        lmove.position = 1;
                        lmove.picked_from = GameLastMoveMdl.PICK_DECK;
                        lmove.dump_card = "8S";


                            GameNextMoveMdl _pick1 = this.getDefaultNextMoveMdl("pick");
                            data.nextMoves.Add(_pick1.moveType, _pick1);


                        _myPlyr.tongits_hand.processData("16-4C'9S'2S'AS'9H'3H'5H'TS'7H:66-JC'QC'KC");
                        _plyr0.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__'__'__'__");
                        _plyr1.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__'__'__'__");

                        break;
                    // The hand now holds the picked 8S, and the next move is dump.
                    case STEP_PICK_DUMP:
                        
                        data.gameInfo.deckInfo.dumped_card = "2D";

                        lmove.moveType = "pick";
                        lmove.position = this.tutTp;
                        lmove.picked_from = GameLastMoveMdl.PICK_DECK;
                        lmove.dump_card = "2D";

                            GameNextMoveMdl _dump2 = this.getDefaultNextMoveMdl("dump");
                            data.nextMoves.Add(_dump2.moveType, _dump2);

                        _myPlyr.tongits_hand.processData("16-4C'9S'2S'AS'9H'3H'5H'TS'7H'8S:66-JC'QC'KC");
                        _plyr0.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__'__'__'__");
                        _plyr1.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__'__'__'__");

                        break;
                    // The last move is credited to position 1, while the local player's next move
                    // is dump.
                    case STEP_PICK_DUMP_MELD:
                        
                        data.gameInfo.deckInfo.dumped_card = "9D";

                        lmove.moveType = "pick";
                        lmove.position = 1;
                        lmove.picked_from = GameLastMoveMdl.PICK_DECK;
                        lmove.dump_card = "9D";

                            GameNextMoveMdl _dump3 = this.getDefaultNextMoveMdl("dump");
                            data.nextMoves.Add(_dump3.moveType, _dump3);


                        _myPlyr.tongits_hand.processData("16-4C'2S'AS'3H'5H'7H:66-JC'QC'KC:66-8S'9S'TS");
                        _plyr0.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__'__'__'__");
                        _plyr1.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__:66-8H'9H'TH");

                        break;
                    // The offered move is "show", and the summary check accepts only MO_SHOW as
                    // the player's answer to this state.
                    case STEP_CONNECT:
                        
                        data.gameInfo.deckInfo.dumped_card = "5H";

                        lmove.moveType = "pick";
                        lmove.position = this.tutTp;
                        lmove.picked_from = GameLastMoveMdl.PICK_DECK;
                        lmove.dump_card = "5H";



                            GameNextMoveMdl _show = this.getDefaultNextMoveMdl("show");
                            data.nextMoves.Add(_show.moveType, _show);

                        _myPlyr.tongits_hand.processData("16-4C'2S'AS'3H:66-JC'QC'KC:66-8S'9S'TS");
                        _plyr0.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__'__'__'__");
                        _plyr1.tongits_hand.processData("16-__'__'__'__'__'__'__'__'__'__:66-7H'8H'9H'TH");

                        break;
                    // Final state: a declared result with the local player as winner, the two
                    // opponents' point totals, and no one to move.
                    case STEP_SUMMARY:
                        lmove.moveType = "show";
                        lmove.position = this.tutTp;


                            GameNextMoveMdl _wait = this.getDefaultNextMoveMdl("wait");
                            data.nextMoves.Add(_wait.moveType, _wait);

                        GameResultMdl gr = new GameResultMdl();
                        gr.declared = true;
                        gr.TotalNet = 0;
                        gr.TotalRake = 0;
                        gr.TotalWon = 0;
                        gr.winByTongits = false;
                        gr.winMethod = GameResultMdl.WIN_TYPE_DEFAULT;
                        gr.winnerAmount = 0;
                        gr.winnerName =  (Singleton<AccountProfile>.Instance.username != null) ?
 Singleton<AccountProfile>.Instance.username : defaultPlayername;
                        gr.winnerPosition = this.tutTp;
                        gr.winnerTongitsPoints = 10;
                        List<WinSummaryMdl> wlist = new List<WinSummaryMdl>();
                        WinSummaryMdl ws = new WinSummaryMdl();
                        ws.playerName = defaultOpponentName + "0";
                        ws.tongitsPoints = 81;
                        ws.ttl_lose_amt = 0;
                        WinSummaryMdl ws0 = new WinSummaryMdl();
                        ws0.playerName = defaultOpponentName + "1";
                        ws0.tongitsPoints = 67;
                        ws0.ttl_lose_amt = 0;
                        wlist.Add(ws);
                        wlist.Add(ws0);
                        gr.winSummaryData = wlist;

                        data.gameResult = gr;

                        _myPlyr.tongits_hand.processData("16-4C'2S'AS'3H:66-JC'QC'KC:66-8S'9S'TS");
                        _plyr0.tongits_hand.processData("16-3D'4D'6H'JH'QC'9C'AH'2H'7S'JS'KS'4S'5C");
                        _plyr1.tongits_hand.processData("16-2D'AD'6S'7C'8D'8C'TC'QS'5H'KH:66-7H'8H'9H'TH");

                        data.nextMovePos = -1;

                        break;

                }


                data.lastMove = lmove;


                // The local player is added first. Positions 2, 0 and 1 are distinct, which
                // Dictionary.Add requires.
                data.players.Add(_myPlyr.position, _myPlyr);
                data.playersProfile.Add(_myPrf.position, _myPrf);
                data.tableStatusPlaying = true;


                data.watcher = false;


       }

        // Opponents are added in every step, including step 0.
        data.players.Add(_plyr0.position, _plyr0);
        data.players.Add(_plyr1.position, _plyr1);


        data.playersProfile.Add(_prf0.position, _prf0);
        data.playersProfile.Add(_prf1.position, _prf1);


        return new ResponseCommand(string.Empty) {
            commandProperty = 888,
            customCommandRst = ConstantUtils.CMDRST_OK,
            customCommand = (!newTable) ? (int)ResponseEvents.JOINED_TABLE : (int)ResponseEvents.QUEUE_TO_JOIN,
            customGameMdl = data
        };
    }
    /// <summary>
    /// step must be from 0 to 8; the List indexer throws outside that range.
    /// </summary>
    public string getHintStepTxt(int step) {
        return this._hintStepList[step]; 
    }

    /// <summary>
    /// Opponents get avatar pos+2 and the name "Senpai" plus pos. The local player gets the profile
    /// avatar when it is above 0, otherwise 1, and the profile name unless it is null.
    /// </summary>
    private GamePlayerMdl getPlayerData(int pos, bool isme = false) {
        return new GamePlayerMdl() {
            avatarId = !isme ? pos + 2 : (Singleton<AccountProfile>.Instance.avatar > 0) ? Singleton<AccountProfile>.Instance.avatar : this.defaultAvatarId,
            position = pos,
            worth = 0,
            bet = 0,
            playerName = (!isme) ? this.defaultOpponentName + pos.ToString() : (Singleton<AccountProfile>.Instance.username != null) ? Singleton<AccountProfile>.Instance.username : defaultPlayername,
            statusVal = 0,
            gender = 1
        };
    }

    private GamePlayerProfileMdl getPlayerProfile(int pos) {    
            return new GamePlayerProfileMdl() {
            site_id =0,
            position = pos
        };
    }

    private GameMdl getDefaultGameMdl() {
        GameMdl data = new GameMdl();
        // initData runs first, so the values written after it hold for every step: e.g. 3 players,
        // no ante, no jackpot and a clockwise direction.
        data.initData();
        data.tableId = this.tableId;
        data.handId = 1;
        data.gameInfo.tableName = "Tutorial 101";
        data.gameInfo.type = 2;
        data.maxPlayers = 3;
        data.minPlayers = 3;
        data.elapsedTime = 0;
        data.gameResult.TotalRake = 0;
        data.gameInfo.ante = 0;
        data.gameInfo.rml = 0;
        data.gameInfo.mjp_fee = 0;
        data.gameInfo.gameDirection = GameInfoMdl.GAME_DIRECTION_CLOCKWISE;
        data.jackpot = 0;
        data.gameInfo.game_jackpot = 0;
        data.gameInfo.bonusCard = "K";

        return data;
    }

    /// <summary>
    /// Null or empty text sends nothing; any other text goes to GameEventManager as a broadcast in
    /// the local player's name.
    /// </summary>
    private void SendAdminMessage(string msg) {
        if (msg != null && msg != string.Empty)
        {
            GamePlayerMdl _myPlyr = this.getPlayerData(this.tutTp, true);
            GameMessage gm = new GameMessage();
            gm.player = _myPlyr.playerName;
            gm.type = "broadcast";
            gm.id = -999;
            gm.message = msg;
            Singleton<GameEventManager>.Instance.SendAdminMessage(gm);
        }
    }

    public void handleCommand(SendCommand sndCmd) {
        string aMsg = string.Empty;
        // Only commands for the tutorial table count, and emoticons never move the script on.
        if (sndCmd != null && sndCmd.tableId == this.tableId && sndCmd.moveId != (int)EmoticonType.EMOTICON)
        {
            // Any earlier corrective message is closed before the new command is checked.
            Singleton<GameEventManager>.Instance.CloseAdminMessage();
            // curStep is one past the state the player acted on, so case STEP_MELD checks the
            // action asked for in the STEP_PICK state: the meld and the K♦ dump. Steps 0 to 3 have
            // no case, so any command moves them on.
            switch (this.curStep)
            {
                case STEP_MELD:
                    if (!sndCmd.tutorialHasNewMeld || sndCmd.tutorialDumpCard != "KD")
                    {
                        aMsg = "Please meld J♣,Q♣ & K♣ and then select K♦ card to dump";
                        SendAdminMessage(aMsg);
                        // Stepping back makes the send below repeat the state just acted on; e.g.
                        // from 4 it resends response 3, and curStep returns to 4.
                        this.curStep--;
                    }
                    break;
                case STEP_PICK_DUMP:
                    if (sndCmd.tutorialPickCard != "8S")
                    {
                        aMsg = "Please pick dump card";
                        SendAdminMessage(aMsg);
                        this.curStep--;
                    }
                    break;
                case STEP_PICK_DUMP_MELD:
                    if (!sndCmd.tutorialHasNewMeld || sndCmd.tutorialDumpCard != "9H")
                    {
                        aMsg = "Please meld 8♠,9♠ & T♠ and then select 9♥ card to dump";
                        SendAdminMessage(aMsg);
                        this.curStep--;
                    }
                    break;
                case STEP_CONNECT:
                    if (!sndCmd.tutorialHasNewConnect || sndCmd.tutorialDumpCard != "5H")
                    {
                        aMsg = "Please connect 7♥ to 8♥,9♥ & T♥ and then select 5♥ card to dump";
                        SendAdminMessage(aMsg);

                        // Response 6 is replaced with a freshly built one before it is resent, so
                        // the resend does not reuse the object sent earlier.
                        var _pickDumpMeld = this.getTutorialDefaultRespCommand(true, STEP_PICK_DUMP_MELD);
                        this._responseList[STEP_PICK_DUMP_MELD] = _pickDumpMeld;

                        this.curStep--;
                    }
                    break;
                case STEP_SUMMARY:
                    // The summary moves on only for the show (Fight) move; anything else repeats
                    // the challenge state.
                    if (sndCmd.moveId != (int)MoveType.MO_SHOW)
                    {
                        aMsg = "Try Fight";
                        SendAdminMessage(aMsg);
                        this.curStep--;
                    }
                    break;
            }



            // Sends only while curStep is below the list size of 9. Once the summary has gone out,
            // curStep is 9 and later commands send nothing.
            if (this.curStep + 1 <= this._responseList.Count)
            {
                Singleton<GameEventManager>.Instance.TutorialMessage(this._responseList[this.curStep++]);
            }
        }
    }
}
