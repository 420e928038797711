/*
 * Coordinates one card-table screen. Awake gathers the sibling components on the same GameObject
 * and wires their callbacks to this class. Each server game model enters through UpdateInfo, which
 * picks a path (a tutorial check, then the ante "vs" animation, the result sequence or a direct
 * update) that ends in ProcessUpdateInfo; that method stores the model in _gm and passes it to
 * every component. Player choices come back through the actions component into processMoveAction,
 * which checks the dump-pile rules, builds a SendCommand with a pipe-separated move-details string
 * and sends it through _gameEvntMgr. Static events tell outside listeners when the player leaves,
 * when arena info changes and when the player asks for the lobby.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using EZ_Pooling;
using Facebook.Unity;

/// <summary>
/// Every component this class drives must sit on the same GameObject: Awake fetches them with
/// GetComponent, and initTable and initialize dereference them at once, so a missing one throws
/// during startup.
/// </summary>
public class table : GameMonoBehaviour
{
    /// <summary>
    /// Component references are filled once in Awake and never reassigned afterwards.
    /// </summary>
    private GameInfo gameInfoScript;
    private JoinTable joinTableScript;
    private Players playersScript;
    private PotController potControllerScript;
    private actions actionsScript;
    private strategyArea strategyAreaScript;
    private loadChips loadChipsScript;
    private playerAnteBets playerAnteScript;

    private tablePlayersHandSets playersMeldsScript;
    private hitter hitterScript;

    private playersVs playersVsScript;

    private GameResultSummary gmRstScript;
    private avatarCompanionHelp avatarCompanionScript;
    private chat chatScript;

    private TableTutorial tutorial;

    /// <summary>
    /// Latest game model from the server. It is null before the first UpdateInfo and again after
    /// initialize. SetGameModel may copy the previous model's next-move data into it. Most handlers
    /// read it, so they expect a model to be present.
    /// </summary>
    private GameMdl _gm;

    /// <summary>
    /// -1 means no seat has been chosen. onJoinClick sets it and hands it to the load-chips panel.
    /// </summary>
    private int seatIdSelected = -1;

    /// <summary>
    /// modalObj is handed to ModalDialogManager when a dialog is built. _modalContainer is the
    /// parent of the dialogs, and its active flag shows or hides the whole modal layer.
    /// </summary>
    public Transform modalObj;
    public GameObject _modalContainer;

    /// <summary>
    /// The login panel opens when the player confirms the login prompt. It closes through its close
    /// button or on a login-success event.
    /// </summary>
    public GameObject _loginContainer;
    public Button _loginCloseBtn;
    /// <summary>
    /// Only processTutorialResponse sets this flag, and it follows the latest model. It changes
    /// join, chat, turn-hint and outgoing command behaviour.
    /// </summary>
    private bool isTutorial;

    /// <summary>
    /// The three static events are shared by every table instance, so subscribers receive calls
    /// from all of them.
    /// </summary>
    public delegate void leaveTableEvent(int tableId);
    public static event leaveTableEvent onLeaveTableEvent;

    public delegate void tableUpdateEvent(TableArenaInfoMdl tableInfo);
    public static event tableUpdateEvent onTableUpdateEvent;

    public delegate void toLobbyEvent();
    public static event toLobbyEvent onToLobbyEvent;

    /// <summary>
    /// Keys 0, 2 and 1 are created once in initTable. The values are refilled from the players'
    /// profile sprites before the vs screen and the result summary are shown.
    /// </summary>
    private Dictionary<int, Sprite> playersAvatarSpriteDict;
    /// <summary>
    /// Starting hand shared with playersMeldsScript. setStartHand clears it on an "ante" move or a
    /// declared result and fills it on an "ante-start" move.
    /// </summary>
    private TongitsHandMdl startHnd;
    /// <summary>
    /// Compare id of the player set that last saw the ante vs animation. While later ante-over
    /// updates carry the same players, the animation is skipped.
    /// </summary>
    private string _prevAntePlayersCompareId = string.Empty;

    /// <summary>
    /// base.Awake runs first. Then every component reference is collected before initTable wires
    /// callbacks into them, because the wiring dereferences each one.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        this.gameInfoScript = gameObject.GetComponent<GameInfo>();
        this.joinTableScript = gameObject.GetComponent<JoinTable>();
        this.playersScript = gameObject.GetComponent<Players>();
        this.potControllerScript = gameObject.GetComponent<PotController>();
        this.actionsScript = gameObject.GetComponent<actions>();
        this.strategyAreaScript = gameObject.GetComponent<strategyArea>();
        this.loadChipsScript = gameObject.GetComponent<loadChips>();
        this.playerAnteScript = gameObject.GetComponent<playerAnteBets>();
        this.playersMeldsScript = gameObject.GetComponent<tablePlayersHandSets>();
        this.hitterScript = gameObject.GetComponent<hitter>();

        this.playersVsScript = gameObject.GetComponent<playersVs>();

        this.gmRstScript = gameObject.GetComponent<GameResultSummary>();
        this.avatarCompanionScript = gameObject.GetComponent<avatarCompanionHelp>();

        this.chatScript = gameObject.GetComponent<chat>();

        this.tutorial = gameObject.GetComponent<TableTutorial>();

        this.initTable();
    }

    /// <summary>
    /// Connects each component's callback slot to a handler here. Delete clears most of them,
    /// including the static Login subscription, so the order of setup matters only in that
    /// initialize runs last, after all wiring is done.
    /// </summary>
    private void initTable()
    {
        this.gameInfoScript.leaveBtnEvent = this.onLeaveTableBtnEvent;
        this.gameInfoScript.lobbyBtnEvent = this.onToLobby;

        this.joinTableScript.onJoinEvent = this.onJoinClick;

        this.loadChipsScript.onJoinTableRequestEvent = this.onLoadchips;
        this.loadChipsScript.onCloseEvent = this.onLoadChipsCloseEvent;

        this.actionsScript._actionCallback = this.processMoveAction;
        this.actionsScript._connectsHighLightCallback = this.onMeldsHighlight;

        Login.onLoginSuccessEvent += onLoginEventFn;
        // Closing the login panel re-renders the join options from the current model, so the seat
        // choices come back.
        this._loginCloseBtn.onClick.AddListener(() =>
        {
            this._loginContainer.SetActive(false);
            this.joinTableScript.UpdateInfo(_gm);
        });

        // Preallocates the three seat keys so later code can assign by index without Add throwing
        // on a duplicate key.
        this.playersAvatarSpriteDict = new Dictionary<int, Sprite>();
        this.playersAvatarSpriteDict.Add(0, null);
        this.playersAvatarSpriteDict.Add(2, null);
        this.playersAvatarSpriteDict.Add(1, null);

        this.playersMeldsScript.onHandClickEvent = this.onHandConnectClick;
        this.playersMeldsScript.onHandChangeEvent = this.onPlayerHandChange;

        this.chatScript.sendMessageCallback = this.sendChatMessage;

        // Reset runs after all callbacks are attached, so every component starts from its idle
        // state.
        this.initialize();
    }

    /// <summary>
    /// Puts the table back to an empty, unjoined view: it drops the model, leaves tutorial mode,
    /// hides modals and login, and resets every component. It runs at startup and at the end of
    /// onLeaveTable.
    /// </summary>
    public void initialize()
    {
        this._gm = null;
        isTutorial = false;

        //Hide Modal
        this._modalContainer.SetActive(false);
        this._loginContainer.SetActive(false);

        //Chat
        this.chatScript.showChatButton(false);

        this.loadChipsScript.hide();
        this.joinTableScript.showJoinOption(true);

        //ante bet player
        this.playerAnteScript.resetAnteAll();

        //play and watchers instances
        this.playersScript.reset();

        //avatar dialogs
        this.avatarCompanionScript.initCompanion();

        //tongits sets
        this.playersMeldsScript.reset();

        //play actions
        this.actionsScript.closeActions();
        // Closes the action panel before resetting it, so no open action UI survives the reset.
        this.actionsScript.reset();

        //pot-controller
        this.potControllerScript.init();

        //hitter
        this.hitterScript.reset();

        //Tutorial
        this.tutorial.reset();

        //chat layout
        this.chatScript.reset();
    }

    /// <summary>
    /// The position argument is not used. Any change to any hand rebuilds the selectable meld sets
    /// from every player's sets.
    /// </summary>
    private void onPlayerHandChange(int position)
    {
        //update play action meld cards selectables
        this.actionsScript.updatePlayersMeldSets(this.playersMeldsScript.getPlayersHandSets());
    }

    /// <summary>
    /// Clicking a meld on the table tries to attach the selected cards to that meld.
    /// </summary>
    private void onHandConnectClick(int position, TongitsHandMdl hnd)
    {
        this.processMeldAction(position, hnd);
    }

    /// <summary>
    /// When the last pick came from the dump pile, Melder.validDumpCardMeld must accept the
    /// selected cards with that picked card against the current sets. If it refuses, a modal
    /// explains and nothing is melded. Any other pick skips the check. After a meld, an empty hand
    /// triggers a CLOSE command.
    /// </summary>
    private void processMeldAction(int position, TongitsHandMdl hnd)
    {
        bool dumpCheckRes = false;

        if (this._gm.lastMove.picked_from == (int)TongitsDictionary.PiledFrom.DumpPile)
        {

            List<CardMdl> vsCrds = this.actionsScript.cardsSelectedList;
            Dictionary<int, List<TongitsHandMdl>> vsPlrsHndSets = this.playersMeldsScript.getPlayersHandSets();
            // The validator gets a CardMdl that carries only the picked card's id.
            CardMdl dmpCrd = new CardMdl();
            dmpCrd.cardId = this._gm.lastMove.picked_card;

            dumpCheckRes = Singleton<Melder>.Instance.validDumpCardMeld(dmpCrd, vsCrds, vsPlrsHndSets);

            if (!dumpCheckRes)
            {
                //set modal message
                this.showDumpCardMessage(dmpCrd);
            }
        }
        else
        {
            dumpCheckRes = true;
        }

        if (dumpCheckRes)
        {
            List<CardMdl> vsCards = this.actionsScript.cardsSelectedList;

            // Attaches the selected cards to hnd at the given position. When processMoveAction's
            // CLOSE path calls this method, hnd is null.
            this.playersMeldsScript.meldHand(position, vsCards, hnd);
            this.actionsScript.updatePlayHandMeld();
            this.updateTableArenaInfo();

            // After a successful meld, a hand of zero cards makes the client send a CLOSE move to
            // the server.
            List<CardMdl> crds_crntHand = this.actionsScript.myHand.GetComponent<hand>().curHand.cards;

            if (crds_crntHand.Count == 0)
            {
                //Close game
                Debug.Log("Send tongits");
                SendCommand sc = new SendCommand();
                // Uses the same command property as every move command in this class.
                sc.commandProperty = 07;
                sc.tableId = _gm.tableId;
                sc.tableGrid = _gm.handId;
                sc.movePos = _gm.tp;
                // The amount comes from the DUMP entry of nextMoves, so that entry must be present
                // at this point.
                sc.moveAmt = this._gm.nextMoves[TongitsDictionary.ActionGroup.DUMP].amount;
                sc.moveId = (int)TongitsDictionary.ActionType.CLOSE;
                // Move details are built as for a MELD, not for CLOSE: the prefix "__|" plus the
                // melds and the remaining hand.
                sc.moveDetails = this.getMoveActionDetails((int)TongitsDictionary.ActionType.MELD);

                _gameEvntMgr.SendClientCommand(sc);
            }
        }
    }
    /// <summary>
    /// Shows the picked card as its rank followed by its suit symbol, for example "7" plus a heart
    /// symbol.
    /// </summary>
    private void showDumpCardMessage(CardMdl dmpCrd)
    {
        string modalHdr = "Invalid Action";
        string modalMsg = "You need to use the card picked from the dump pile [" + dmpCrd.rank + dmpCrd.getSuitUnicode() + "] first on a Meld. You can not connect any other card as well until you use the card you picked";

        bool modalBg = true;
        this.showModalInfo(modalHdr, modalMsg, modalBg);
    }

    // Use this for initialization
    private void Start()
    {

        // All three seats share the same timer handlers. Each handler acts only when nextMovePos
        // equals _gm.tp.
        this.playersScript.getPlayerMdl(0)._timerCallback = this.onTimer;
        this.playersScript.getPlayerMdl(0)._timesAlertCallback = this.onTimesAlert;
        this.playersScript.getPlayerMdl(0)._timesUpCallback = this.onTimesUp;

        this.playersScript.getPlayerMdl(2)._timerCallback = this.onTimer;
        this.playersScript.getPlayerMdl(2)._timesAlertCallback = this.onTimesAlert;
        this.playersScript.getPlayerMdl(2)._timesUpCallback = this.onTimesUp;

        this.playersScript.getPlayerMdl(1)._timerCallback = this.onTimer;
        this.playersScript.getPlayerMdl(1)._timesAlertCallback = this.onTimesAlert;
        this.playersScript.getPlayerMdl(1)._timesUpCallback = this.onTimesUp;
    }

    /// <summary>
    /// Passes the remaining time to the arena info only during the turn that matches _gm.tp; other
    /// seats' timers are ignored.
    /// </summary>
    private void onTimer(int time)
    {
        if (_gm != null && _gm.nextMovePos.Equals(_gm.tp))
        {
            this.updateTableArenaInfo(time);
        }
    }
    /// <summary>
    /// -2 is the value that updateTableArenaInfo turns into timedOut = true.
    /// </summary>
    private void onTimesUp()
    {
        if (_gm != null && _gm.nextMovePos.Equals(_gm.tp))
        {
            this.updateTableArenaInfo(-2);
        }
    }
    /// <summary>
    /// Lets the avatar companion warn that time is almost up, only on the turn that matches _gm.tp.
    /// </summary>
    private void onTimesAlert()
    {
        if (_gm != null && _gm.nextMovePos.Equals(_gm.tp))
        {
            this.avatarCompanionScript.timesUpSoonAlert();
        }
    }

    #region SEND_CLIENT_TABLE_ACTION

    /// <summary>
    /// Does nothing when the action name is null or empty, or when there is no player instance.
    /// initRequest must come before the Add calls. The basic table data is flattened into key-value
    /// pairs, and the balance is attached only when requested.
    /// </summary>
    private void sendTableAnalytic(string action, bool sendBalance = false)
    {
        if (action != null && action != string.Empty && this._gm.MyPlayerInstance != null)
        {
            this._analyticService.initRequest();

            AnalyticTableDataBasic adb = new AnalyticTableDataBasic();
            adb.tid = this._gm.tableId;
            adb.hand = this._gm.handId;
            adb.table = this._gm.gameInfo.tableName;
            adb.ante = this._gm.gameInfo.ante;

            this._analyticService.Add(GameAnalytics.PARAM_SCOPE, GameAnalytics.SCOPE_TABLE);

            adb.ToDictionary().ToList().ForEach((x) =>
            {
                this._analyticService.Add(x.Key, x.Value);
            });

            if (sendBalance)
            {
                this._analyticService.setBalance(this._accProfile.balance);
            }

            this._analyticService.sendRequest(action);
        }
    }

    #endregion

    #region SEND_CLIENT_TABLE_ACTION
    /// <summary>
    /// Maps the UI action to a nextMoves group key and a numeric move id. It sends only when the
    /// group is non-empty, the action is not CLOSE and the server's nextMoves contains that group.
    /// Example: FOLD gives group SHOW and id 4; if nextMoves has SHOW, the command carries that
    /// entry's amount.
    /// </summary>
    private void processMoveAction(int moveId)
    {
        this._gameSndMgr.PlayFx(GameSoundManager.FX_TABLE_ACTION_CLICK, 0f);

        string moveActGroup = string.Empty;
        int moveTongitsAct = 0;

        // Any action clears the meld highlights first.
        this.playersMeldsScript.highlightHandsNone();

        switch (moveId)
        {
            case (int)TongitsDictionary.ActionType.ANTE:
                moveActGroup = TongitsDictionary.ActionGroup.ANTE;
                moveTongitsAct = 17;
                this.sendTableAnalytic(GameAnalytics.ACTION_TABLE_ANTE, true);
                break;

            case (int)TongitsDictionary.ActionType.SHOW:
                // SHOW looks up the literal key "call-show" in nextMoves, not a dictionary
                // constant.
                moveActGroup = "call-show";
                moveTongitsAct = 38;
                this.sendTableAnalytic(GameAnalytics.ACTION_TABLE_DRAW, false);
                break;

            case (int)TongitsDictionary.ActionType.DUMP:

                // Dumping is allowed directly unless the last pick came from the dump pile; then
                // that card must already sit in a meld.
                if (this._gm.lastMove == null || this._gm.lastMove.picked_from != (int)TongitsDictionary.PiledFrom.DumpPile)
                {
                    moveActGroup = TongitsDictionary.ActionGroup.DUMP;
                }
                else
                {
                    bool dumpCheckRes = false;
                    Dictionary<int, List<TongitsHandMdl>> vsPlrsHndSets = this.playersMeldsScript.getPlayersHandSets();
                    CardMdl dmpCrd = new CardMdl();
                    dmpCrd.cardId = this._gm.lastMove.picked_card;

                    dumpCheckRes = Singleton<Melder>.Instance.dumpCardUsed(dmpCrd, vsPlrsHndSets);

                    if (dumpCheckRes)
                    {
                        moveActGroup = TongitsDictionary.ActionGroup.DUMP;
                    }
                    else
                    {
                        //set modal message
                        this.showDumpCardMessage(dmpCrd);
                    }
                }
                // The move id is set even when the dump is refused. It has no effect then, because
                // the empty group blocks the send.
                moveTongitsAct = 6;
                break;

            // CLOSE keeps an empty group and is handled below through the meld path.
            case (int)TongitsDictionary.ActionType.CLOSE:
                break;
            // Both pick actions share the PICK group and the same move id. They differ only in the
            // "deck-" or "dump-" prefix of the move details.
            case (int)TongitsDictionary.ActionType.PICK_DECK:
                moveActGroup = TongitsDictionary.ActionGroup.PICK;
                moveTongitsAct = 5;
                break;
            case (int)TongitsDictionary.ActionType.PICK_DUMP:
                moveActGroup = TongitsDictionary.ActionGroup.PICK;
                moveTongitsAct = 5;
                break;
            case (int)TongitsDictionary.ActionType.FIGHT:
                moveActGroup = TongitsDictionary.ActionGroup.SHOW;
                moveTongitsAct = (int)MoveType.MO_SHOW;
                this.sendTableAnalytic(GameAnalytics.ACTION_TABLE_FIGHT, false);
                break;
            case (int)TongitsDictionary.ActionType.FOLD:
                moveActGroup = TongitsDictionary.ActionGroup.SHOW;
                moveTongitsAct = 4;
                this.sendTableAnalytic(GameAnalytics.ACTION_TABLE_FOLD, false);
                break;
        }

        // nextMoves acts as the server's list of currently allowed groups. An action whose group
        // is absent is not sent.
        if (moveActGroup != string.Empty && moveId != (int)TongitsDictionary.ActionType.CLOSE && this._gm.nextMoves.ContainsKey(moveActGroup))
        {
            SendCommand sc = new SendCommand();
            sc.commandProperty = 07;
            sc.tableId = _gm.tableId;
            sc.tableGrid = _gm.handId;
            sc.movePos = _gm.tp;
            sc.moveAmt = this._gm.nextMoves[moveActGroup].amount;
            sc.moveId = moveTongitsAct;
            sc.moveDetails = this.getMoveActionDetails(moveId);
            //For tutorial only
            if (this.isTutorial)
            {
                sc.tutorialHasNewMeld = this.playersMeldsScript.playerHasNewMeld(_gm.MyPlayerInstance.position);
                sc.tutorialHasNewConnect = this.playersMeldsScript.playerHasNewConnect(1);

                List<CardMdl> d_crds = this.actionsScript.cardsSelectedList;
                sc.tutorialDumpCard = (d_crds.Count > 0) ? d_crds[0].cardId : "__";

                if (moveId == (int)TongitsDictionary.ActionType.PICK_DUMP)
                {
                    sc.tutorialPickCard = this._gm.lastMove.dump_card;
                }
            }

            this._gameEvntMgr.SendClientCommand(sc);
            // After sending, the action panel closes and the send hint stays until the next
            // UpdateInfo hides it.
            this.actionsScript.closeActions();
            this.actionsScript.showSendActionHint(true);
        }
        else if (moveId == (int)TongitsDictionary.ActionType.CLOSE)
        {
            // CLOSE runs the meld flow at _gm.tp with no target meld, so the empty-hand check
            // there decides whether a close is sent.
            this.processMeldAction(_gm.tp, null);
        }
        else if (moveId != (int)TongitsDictionary.ActionType.DUMP)
        {
            //show invalid action
            string modalHdr = "Invalid Action";
            string modalMsg = "Sorry, looks like you are trying to do something out of the rules :|";
            this.showModalInfo(modalHdr, modalMsg, true, 3);
        }

        // LEAVE is checked on its own after the send logic and does not depend on nextMoves.
        if (moveId == (int)TongitsDictionary.ActionType.LEAVE)
        {//leave table
            this.onLeaveTable();
        }
    }

    /// <summary>
    /// Despawns every child of the container back into the EZ pool before building a new info
    /// dialog, so only one such dialog is shown. A delay value is passed through to the dialog
    /// manager.
    /// </summary>
    private void showModalInfo(string title, string msg, bool modalBg, int delay = 0)
    {
        this._modalContainer.SetActive(true);

        foreach (Transform transform in this._modalContainer.transform)
        {
            EZ_PoolManager.Despawn(transform);
        }

        Singleton<ModalDialogManager>.Instance.Info(modalObj, this._modalContainer.transform,
            title, msg, modalBg, delay
        );
    }

    /// <summary>
    /// Chat uses its own command property and sends only the table id and the text, with no move
    /// fields.
    /// </summary>
    private void sendChatMessage(string message)
    {
        SendCommand sc = new SendCommand();
        sc.commandProperty = 16;
        sc.tableId = _gm.tableId;
        sc.message = message;
        this._gameEvntMgr.SendClientCommand(sc);
    }

    /// <summary>
    /// Builds "prefix|ownMelds:hand|opponentMelds|EOM". The prefix depends on the action: DUMP
    /// gives "cardId|", PICK_DECK gives "deck-__|", PICK_DUMP gives "dump-card|", and SHOW, FIGHT
    /// or MELD give "__|". Example: a DUMP of X with no own melds and hand [A, X, B] gives "X|" +
    /// CurrentHand-A,B + "|" + opponent melds + "|EOM". Any other move id returns an empty string.
    /// </summary>
    private string getMoveActionDetails(int moveId)
    {
        string retVal = string.Empty;
        bool isClientCheck = false;
        string checkCrd = string.Empty;
        switch (moveId)
        {
            case (int)TongitsDictionary.ActionType.DUMP:

                List<CardMdl> selectedCards = this.actionsScript.cardsSelectedList;
                // With no card selected the dump id is "__", and the hand filter then compares
                // against "__".
                checkCrd = (selectedCards.Count > 0) ? selectedCards[0].cardId : "__";

                retVal = checkCrd + "|";
                isClientCheck = true;
                break;
            case (int)TongitsDictionary.ActionType.PICK_DECK:
                retVal = "deck-__|";
                isClientCheck = true;
                break;
            case (int)TongitsDictionary.ActionType.PICK_DUMP:
                retVal = "dump-" + this._gm.lastMove.dump_card + "|";
                isClientCheck = true;
                break;

            case (int)TongitsDictionary.ActionType.SHOW:
            case (int)TongitsDictionary.ActionType.FIGHT:
            case (int)TongitsDictionary.ActionType.MELD:
                retVal = "__|";
                isClientCheck = true;
                break;
        }

        if (isClientCheck)
        {
            string allws = string.Empty;
            List<CardMdl> cards_crntHand = this.actionsScript.myHand.GetComponent<hand>().curHand.cards;
            // checkCrd stays empty except for DUMP, so the hand list keeps every card unless a
            // dump card is being excluded.
            allws = (cards_crntHand.Count > 0) ? this.mdListCardsIds(cards_crntHand, checkCrd) : string.Empty;

            string mldCrdsMyHands = this.playersMeldsScript.getMeldsMoveDetails(this._gm.tp, false);
            // The colon separates own melds from the hand list and is added only when own melds
            // exist.
            mldCrdsMyHands += (mldCrdsMyHands != string.Empty) ? ":" : string.Empty;

            string mldCrdsMyOppnts = this.playersMeldsScript.getMeldsMoveDetails(this._gm.tp, true);

            retVal = retVal + mldCrdsMyHands + allws + "|" + mldCrdsMyOppnts + "|EOM";
        }

        return retVal;
    }

    /// <summary>
    /// Drops every card whose id equals dumpCrdId, keeping all of them when dumpCrdId is empty. It
    /// returns an empty string when no card remains. Otherwise the ids are joined with SEP_CRD
    /// after the CurrentHand pile value and a hyphen.
    /// </summary>
    private string mdListCardsIds(List<CardMdl> crds, string dumpCrdId)
    {
        string retVal = string.Empty;

        List<string> allws = new List<string>();

        if (crds != null && crds.Count > 0)
        {
            foreach (CardMdl card in crds)
            {
                if (dumpCrdId != string.Empty && card.cardId != dumpCrdId)
                {
                    allws.Add(card.cardId);
                }
                else if (dumpCrdId == string.Empty)
                {
                    allws.Add(card.cardId);
                }
            }
        }

        if (allws.Count > 0)
        {
            retVal = (int)TongitsDictionary.PiledFrom.CurrentHand + "-" + string.Join(TongitsDictionary.SEP_CRD, allws.ToArray());
        }

        return retVal;
    }

    #endregion
    #region onLeaveTable
    /// <summary>
    /// Only a seated player at a table in play must confirm. Watchers, or anyone at a table not in
    /// play, leave at once.
    /// </summary>
    private void onLeaveTableBtnEvent()
    {
        if (this._gm !=null && this._gm.tableStatusPlaying && !this._gm.watcher)
        {
            string modalHdr = "Leave Battle";
            string modalMsg = "Are you sure you want to leave this Battle?";
            string btnYesStr = "Leave";
            string btnNoStr = "No";

            this.showModalConfirm(modalHdr, modalMsg, this.leaveTableConfirmEvent, btnYesStr, btnNoStr, true);
        }
        else
        {
            this.onLeaveTable();
        }
    }
    /// <summary>
    /// Any answer closes the modal. Only YES leaves the table.
    /// </summary>
    private void leaveTableConfirmEvent(int confirm)
    {
        this.hideModal();

        if (confirm == (int)GMTypes.yesno.YES)
        {
            this.onLeaveTable();
        }
    }
    /// <summary>
    /// Sends a leave move: move id 9, amount 0 and empty details. It then refreshes the join panel,
    /// raises onLeaveTableEvent and sends analytics. initialize comes last because the analytics
    /// step still reads _gm.
    /// </summary>
    public void onLeaveTable()
    {
        // Before the first update there is no table to tell; the view only resets.
        if (this._gm == null)
        {
            this.initialize();
            return;
        }
        SendCommand sc = new SendCommand();
        sc.commandProperty = 07;
        sc.moveAmt = 0;
        sc.movePos = this._gm.tp;
        sc.moveId = 9;
        sc.moveDetails = string.Empty;
        sc.tableId = this._gm.tableId;
        sc.tableGrid = this._gm.handId;

        //send to server
        this._gameEvntMgr.SendClientCommand(sc);

        this.joinTableScript.UpdateInfo(_gm);

        //update table manager
        if (onLeaveTableEvent != null && _gm != null)
        {
            onLeaveTableEvent(_gm.tableId);
        }

        //send table analytic 
        if (!this._gm.watcher && this._gm.tableStatusPlaying)
        {
            this.sendTableAnalytic(GameAnalytics.ACTION_TABLE_LEAVE, true);
        }

        this.initialize();
    }
    #endregion
    /// <summary>
    /// Raises the lobby event only when someone has subscribed, because invoking a null event
    /// throws.
    /// </summary>
    private void onToLobby()
    {
        if (onToLobbyEvent != null)
        {
            onToLobbyEvent();
        }
    }

    #region ShowChatMessage

    /// <summary>
    /// Compares the sender with the shown name of seats 0 to 2. The first match picks the bubble: 0
    /// is top, 1 is right, 2 is left. A sender who matches no seat gets no bubble.
    /// </summary>
    public void ShowChatMessage(GameMessage gm)
    {
        PlayerInfo plr;
        for (int i = 0; i < 3; i++)
        {
            plr = this.playersScript.getPlayerMdl(i);
            if (plr != null && gm.player.CompareTo(plr.playerNameTxt.text) == 0)
            {
                switch (i)
                {
                    case 0:
                        this.chatScript.ShowBubble(this.chatScript.ChatTop, this.chatScript.ChatTopText, gm.message, gm.player);
                        break;
                    case 1:
                        this.chatScript.ShowBubble(this.chatScript.ChatRight, this.chatScript.ChatRightText, gm.message, gm.player);
                        break;
                    case 2:
                        this.chatScript.ShowBubble(this.chatScript.ChatLeft, this.chatScript.ChatLeftText, gm.message, gm.player);
                        break;

                }
                break;
            }
        }
    }
    #endregion
    #region UpdateInfo
    /// <summary>
    /// Clears tutorial state on every update, then turns it on again only when the table id is the
    /// tutorial table id, so the flag always follows the latest model.
    /// </summary>
    private void processTutorialResponse(GameMdl gm)
    {
        //do it first to reset vars
        this.isTutorial = false;
        this.tutorial.reset();

        if (gm.tableId == (int)GameTableDictionary.TutorialInit.TABLE_ID)
        {
            //forward response to tutorial
            this.isTutorial = true;
            this.tutorial.show();
            this.tutorial.processGame(gm);
        }
     
    }

    /*Start of all processing*/
    public void UpdateInfo(GameMdl gm)
    {
        //tutorial check
       
        this.processTutorialResponse(gm);

        // Hides the send-action hint that processMoveAction showed, so the hint lasts only until
        // the server answers.
        this.actionsScript.showSendActionHint(false);

        // Loading chips belongs to watchers joining. A seated player's update closes the panel.
        if (!gm.watcher)
        {
            this.loadChipsScript.hide();
        }

        // An ante-over update that follows an existing model plays the vs animation only when the
        // player set has changed. A declared result runs the timed result sequence. Anything else
        // clears the result summary and updates directly. Example: the same three players starting
        // another game keep the same compare id, so no animation plays.
        if (gm.anteOver && this._gm !=null && this._gm.players != null)
        {
            string plyrCompId = TableManager.getPlayersCompareId(gm.players);

            if (plyrCompId.Equals(this._prevAntePlayersCompareId))
            {
                this.ProcessUpdateInfo(gm);
            }
            else
            {
                this._prevAntePlayersCompareId = plyrCompId;
                // The coroutine is started by name, with the model as its single argument.
                StartCoroutine("ProcessUpdateInfoWithAnteAnimation", gm);
            }
        }
        else if (gm.gameResult != null && gm.gameResult.declared)
        {
            StartCoroutine("ProcessGameResultInfo", gm);
            // The actions are reset at once, while the result coroutine keeps running over the
            // next seconds.
            this.actionsScript.reset();

            //send game outcome analytic
            this.sendTableOutcomeAnalytic(gm);
        }
        else
        {
            this.gmRstScript.UpdateInfo(null, null);
            //update non ante animation scene items
            this.ProcessUpdateInfo(gm);
        }
    }

    /// <summary>
    /// A win reports the winner's points and amount. A loss takes the only summary entry, or else
    /// entry 0 when the player's name matches entry 0 and entry 1 otherwise. The loss amount is
    /// always reported as negative: 150 or -150 both become -150.
    /// </summary>
    private void sendTableOutcomeAnalytic(GameMdl _gm)
    {
        if (_gm.MyPlayerInstance != null)
        {
            this._analyticService.initRequest();

            AnalyticTableSummaryData ats = new AnalyticTableSummaryData();

            if (_gm.MyPlayerInstance.position == _gm.gameResult.winnerPosition)
            {
                ats.outcome = AnalyticTableSummaryData.OUTCOME_WIN;
                ats.points = _gm.gameResult.winnerTongitsPoints;
                ats.amount = _gm.gameResult.winnerAmount;
            }
            else
            {
                ats.outcome = AnalyticTableSummaryData.OUTCOME_LOSE;

                int loserTongitsPoints = 999;
                double ttl_lose_amt = 0;

                if (_gm.gameResult.winSummaryData.Count == 1)
                {
                    loserTongitsPoints = _gm.gameResult.winSummaryData[0].tongitsPoints;
                    ttl_lose_amt = _gm.gameResult.winSummaryData[0].ttl_lose_amt;
                }
                else
                {
                    int winPos = _gm.MyPlayerInstance.playerName == _gm.gameResult.winSummaryData[0].playerName ? 0 : 1;

                    loserTongitsPoints = _gm.gameResult.winSummaryData[winPos].tongitsPoints;
                    ttl_lose_amt = _gm.gameResult.winSummaryData[winPos].ttl_lose_amt;
                }

                ttl_lose_amt = Math.Abs(ttl_lose_amt) * -1;
                ats.points = loserTongitsPoints;
                ats.amount = ttl_lose_amt;
            }

            this._analyticService.setBalance(this._accProfile.balance);


            ats.tid = _gm.tableId;
            ats.hand = _gm.handId;
            ats.table = _gm.gameInfo.tableName;
            ats.ante = _gm.gameInfo.ante;

            this._analyticService.Add(GameAnalytics.PARAM_SCOPE, GameAnalytics.SCOPE_TABLE);

            ats.ToDictionary().ToList().ForEach((x) =>
            {
                this._analyticService.Add(x.Key, x.Value);
            });

            this._analyticService.sendRequest(GameAnalytics.ACTION_TABLE_OUTCOME);
        }
    }

    /// <summary>
    /// Handles only the insufficient-balance code of the game command. It asks the server for a
    /// fresh balance and shows a modal. Other codes and commands are ignored.
    /// </summary>
    public void onRespFail(ResponseCommand resp)
    {
        if (resp.commandProperty == (int)ServerCommands.RESP_CG_GAME)
        {
            int respRstVal = resp.commandRst;
            switch (respRstVal)
            {
                case (int)ClientRespCodes.INSUFICIENT_BALANCE:
                    SendCommand sc = new SendCommand();
                    sc.commandProperty = (int)ServerCommands.GS_REQ_BALANCE;
                    _gameEvntMgr.SendClientCommand(sc);
                    this.showModalInfo("Join Battle", "Looks like you don't have enough credits to join this battle as you requested... (╥_╥)", true);
                    break;
            }
        }
    }

    /*Wait 1.5 seconds, then show win popup*/
    IEnumerator ProcessGameResultInfo(GameMdl gm)
    {
        // Timeline: apply the model without a companion update, wait 1.5 s, show the summary and
        // pay the pot, wait 5 s, then hide the summary, reset the melds, pay the ante display and
        // update the companion. The whole sequence takes about 6.5 s.
        this.ProcessUpdateInfo(gm, false);
        yield return new WaitForSeconds(1.5f);

        // Seat sprites are gathered by position, TP_A into 0, TP_C into 2 and TP_B into 1, so they
        // match the keys preset in initTable.
        this.playersAvatarSpriteDict[0] = this.playersScript.getPlayerProfileSprite((int)TongitsDictionary.GameStatus.TP_A);
        this.playersAvatarSpriteDict[2] = this.playersScript.getPlayerProfileSprite((int)TongitsDictionary.GameStatus.TP_C);
        this.playersAvatarSpriteDict[1] = this.playersScript.getPlayerProfileSprite((int)TongitsDictionary.GameStatus.TP_B);

        this.gmRstScript.UpdateInfo(gm, this.playersAvatarSpriteDict);

        this.potControllerScript.PayPotToWinner(gm);
        yield return new WaitForSeconds(5f);
        this.gmRstScript.hide();
        this.playersMeldsScript.reset();
        this.playerAnteScript.PayPotToWinner(gm);
        this.avatarCompanionScript.UpdateInfo(gm);
    }

    /// <summary>
    /// Shows the vs screen using the model stored before this update, not the incoming one. It
    /// waits for the length of the current state on animator layer 0, then hides the screen and
    /// applies the new model.
    /// </summary>
    IEnumerator ProcessUpdateInfoWithAnteAnimation(GameMdl gm)
    {
        this.playersAvatarSpriteDict[0] = this.playersScript.getPlayerProfileSprite((int)TongitsDictionary.GameStatus.TP_A);
        this.playersAvatarSpriteDict[2] = this.playersScript.getPlayerProfileSprite((int)TongitsDictionary.GameStatus.TP_C);
        this.playersAvatarSpriteDict[1] = this.playersScript.getPlayerProfileSprite((int)TongitsDictionary.GameStatus.TP_B);

        this.playersVsScript.UpdateInfo(this._gm, this.playersAvatarSpriteDict);
        float duration = this.playersVsScript.playerVsContainer.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;

        yield return new WaitForSeconds(duration);

        this.playersVsScript.playerVsContainer.SetActive(false);
        this.ProcessUpdateInfo(gm);
    }

    /// <summary>
    /// Returns true only when the incoming model lacks a valid next move and the previous model had
    /// nextMovePos of 0 or more. In that case the previous nextMoves and nextMovePos are carried
    /// over. Example: previous position 2 and a join update with -1 give the new model position 2
    /// and return true. A declared result or a valid next move just replaces the model and returns
    /// false.
    /// </summary>
    private bool SetGameModel(GameMdl gm)
    {
        Boolean retVal = false;

        if (gm.gameResult != null && gm.gameResult.declared)
        {
            this._gm = gm;
            return retVal = false;
        }

        if (gm != null && gm.nextMoveType >= 0 && gm.nextMovePos > -1)
        {
            this._gm = gm;
        }
        else
        {
            // Keeps the previous model so its turn data can be copied after _gm is overwritten.
            GameMdl tmpGM = _gm;
            this._gm = gm;

            if (tmpGM != null)
            {
                // nextMoves is copied whenever a previous model exists, even when its position is
                // negative.
                gm.SetNextMoveWhenOtherPlayerJoin(tmpGM.nextMoves);
                if (tmpGM.nextMovePos >= 0)
                {
                    retVal = true;
                    this._gm.SetNextMovePosWhenOtherPlayerJoin(tmpGM.nextMovePos);
                }
            }
        }

        return retVal;
    }
    /// <summary>
    /// hintMyTurn is set when, outside the tutorial, the new model repeats the previous turn (same
    /// position and same move type, both at least 0) and that position equals gm.tp. The model is
    /// then stored, and the info, join, player and pot components always update.
    /// </summary>
    private void ProcessUpdateInfo(GameMdl gm, bool avtrCompanionUpdate = true)
    {
        /*if current move == client move then check for turn logic*/
        Boolean hintMyTurn = false;
        if (
               !this.isTutorial 
            && _gm != null 
            && gm.nextMovePos == gm.tp
            && gm.nextMovePos == _gm.nextMovePos
            && gm.nextMoveType == _gm.nextMoveType
            && gm.nextMovePos > -1
            && gm.nextMoveType > -1
        )
        {
            hintMyTurn = true;
        }
        /*END check for turn logic*/


        /*	if  action done JOIN or LEAVE then
        			* if its ante OVER(Game Start) then isNewAntePos=false(do not update ante)
        			* if move JOIN new game model dump center point to old game model because new joiner does not have nextMovePos and nextMoveType (It can be fixed only thing)
        */

        Boolean isNewAntePos = false;
        // True means a merged update that carried over the previous turn data, as SetGameModel
        // describes.
        isNewAntePos = this.SetGameModel(gm);

        this.gameInfoScript.UpdateInfo(this._gm);
        this.joinTableScript.UpdateInfo(this._gm);
        this.playersScript.UpdateInfo(this._gm);
        this.potControllerScript.UpdateInfo(this._gm);

        // Any last move other than join or leave hides the turn and send hints. Joins and leaves
        // by others leave the hints in place.
        if (
                this._gm != null
                && this._gm.lastMove != null
                && this._gm.lastMove.moveType != null
                && this._gm.lastMove.moveType != "join"
                && this._gm.lastMove.moveType != "leave"
            )
        {
            this.actionsScript.showTurnHint(false);
            this.actionsScript.showSendActionHint(false);
        }

        // A merged update skips the actions, ante and meld components, so their current turn state
        // is not overwritten by data that only came from a join.
        if (!isNewAntePos)
        {
            this.actionsScript.UpdateInfo(this._gm);
            this.playerAnteScript.UpdateInfo(this._gm);
            this.playersMeldsScript.UpdateInfo(this._gm, hintMyTurn);
        }


        //Hitter
        this.hitterScript.UpdateInfo(this._gm);

        //AvatarCompanion
        if (avtrCompanionUpdate)
        {
            this.avatarCompanionScript.UpdateInfo(this._gm);
        }

        updateTableArenaInfo();

        // A broke seated player is offered the load-chips panel after a 1.5 s delay.
        if (this._gm.MyPlayerInstance != null && this._gm.MyPlayerInstance.isBroke)
        {
            StartCoroutine("ProcessBroke", this._gm);
        }

        /*Watch out the LINE*/
        setStartHand();

        this.showChatOption(this._gm);
    }
    /// <summary>
    /// Reads _gm, not the parameter. Watchers get no chat button. Seated players see it, and it is
    /// disabled during the tutorial.
    /// </summary>
    private void showChatOption( GameMdl gm )
    {
        if (this._gm.watcher)
        {
            if (this.chatScript != null)
            {
                this.chatScript.showChatButton(false);
            }
        }
        else
        {
            if (this.chatScript != null)
            {
                this.chatScript.showChatButton(true);
                if (!this.isTutorial)
                {
                    this.chatScript.ChatBtn.enabled = true;
                }
                else
                {
                    this.chatScript.ChatBtn.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so the hand clears on an "ante" move or on any declared
    /// result. An "ante-start" move with a play hand then sets the hand again, and that second
    /// check wins if both apply.
    /// </summary>
    private void setStartHand()
    {
        //For Deal: Animated zero index starting hand (Top one card at first row(0-index))
        //Start hand is zero index
        //Reset hand and join panel to default
        if (_gm.lastMove != null && _gm.lastMove.moveType == "ante" || _gm.gameResult != null && _gm.gameResult.declared)
        {
            startHnd = null;
            this.playersMeldsScript.startHnd = startHnd;
        }

        if (_gm.lastMove != null && _gm.lastMove.moveType == "ante-start"
            && _gm.MyPlayerInstance != null
            && _gm.MyPlayerInstance.tongits_hand != null
            && _gm.MyPlayerInstance.tongits_hand.playerPlayHand != null
        )
        {
            startHnd = _gm.MyPlayerInstance.tongits_hand.playerPlayHand;
            this.playersMeldsScript.startHnd = startHnd;
        }
    }

    /// <summary>
    /// Uses the model captured when it was started, so a later update does not change the seat or
    /// data passed to the panel.
    /// </summary>
    IEnumerator ProcessBroke(GameMdl _gm)
    {
        yield return new WaitForSeconds(1.5f);
        this.loadChipsScript.show(_gm.tp, _gm);
    }
    #endregion

    #region updateTableArenaInfo

    /// <summary>
    /// Updates the table arena info -> use updateTableArenaInfo(int TimerVal)
    /// </summary>
    private void updateTableArenaInfo(int TimerVal = -1)
    {
        // Builds the info only when someone has subscribed and a model exists. TimerVal is -1 when
        // there is no timer, -2 on timeout, or the seconds passed in by onTimer.
        if (onTableUpdateEvent != null && _gm != null)
        {
            TableArenaInfoMdl tableArenInfo = new TableArenaInfoMdl();
            tableArenInfo.tableName = this._gm.gameInfo.tableName;
            tableArenInfo.tableId = this._gm.tableId;
            tableArenInfo.myTurnTimer = TimerVal;
            tableArenInfo.timedOut = (TimerVal == -2) ? true : false;
            tableArenInfo.myPoints = 0;
            tableArenInfo.watcher = _gm.watcher;

            Dictionary<int, PlayerInfo> plrsVs = this.playersScript.getOpponents();

            if (!_gm.watcher)
            {
                int i = 0;
                // A seated player's opponents fill vs1 first, and every later opponent writes vs2,
                // in the order the opponents dictionary enumerates. Card counts and the player's
                // hand strength are included.
                foreach (PlayerInfo plr in plrsVs.Values)
                {
                    if (i == (int)TongitsDictionary.OpponentGap.PLR_VS_1)
                    {
                        tableArenInfo.vs1AvatarProfileSprite = plr.avatarProfilePic;
                        tableArenInfo.vs1ttlCards = plr.remainCards;
                    }
                    else
                    {
                        tableArenInfo.vs2AvatarProfileSprite = plr.avatarProfilePic;
                        tableArenInfo.vs2ttlCards = plr.remainCards;
                    }
                    i++;
                }
                tableArenInfo.myPoints = this.actionsScript.handStrength;
            }
            else
            {
                // A watcher sees seats 1, 0 and 2 as vs1, vs2 and vs3. Only seats that are present
                // are filled, with no card counts and zero points.
                if (plrsVs.ContainsKey(0))
                {
                    tableArenInfo.vs2AvatarProfileSprite = plrsVs[0].avatarProfilePic;
                }
                if (plrsVs.ContainsKey(2))
                {
                    tableArenInfo.vs3AvatarProfileSprite = plrsVs[2].avatarProfilePic;
                }
                if (plrsVs.ContainsKey(1))
                {
                    tableArenInfo.vs1AvatarProfileSprite = plrsVs[1].avatarProfilePic;
                }
            }
            onTableUpdateEvent(tableArenInfo);
        }
    }
    #endregion

    #region onJoinClick
    /// <summary>
    /// Hides the join options and remembers the seat. A logged-in player, or any tutorial, goes
    /// straight to loading chips. Otherwise a login prompt appears, whose answer goes to
    /// loginBattle.
    /// </summary>
    private void onJoinClick(int seatId)
    {
        this.showJoin(false);
        this.seatIdSelected = seatId;

        if (this._accProfile.logged || this.isTutorial)
        {
            //logged in
            this.loadChipsScript.show(this.seatIdSelected, this._gm);
        }
        else
        {
            if (!this.isTutorial)
            {
                string modalHdr = "Join Battle";
                string modalMsg = "Please log in first to join this battle!";
                string btnYesStr = "Login";
                string btnNoStr = "Not now";

                this.showModalConfirm(modalHdr, modalMsg, this.loginBattle, btnYesStr, btnNoStr, true);
            }
        }
    }
    #endregion

    #region show modals

    /// <summary>
    /// Shows the modal.
    /// </summary>
    /// <param name="hdr">Hdr.</param>
    /// <param name="content">Content.</param>
    /// <param name="fn">Fn. 1--yes 0--no</param>
    /// <param name="isModal">If set to <c>true</c> is modal.</param>
    protected void showModalConfirm(string hdr, string content, UnityAction<int> fn, string yesStr = "Yes", string noStr = "No", bool isModal = false)
    {
        // Unlike showModalInfo, this does not despawn existing children first. The callback
        // receives the yes/no value, and callers close the dialog themselves through hideModal.
        this._modalContainer.SetActive(true);
        Singleton<ModalDialogManager>.Instance.Confirm(modalObj, this._modalContainer.transform,
            hdr, content, fn, yesStr, noStr, true);
    }

    /// <summary>
    /// Hides modal.
    /// </summary>
    private void hideModal()
    {
        // Only deactivates the container. Spawned dialogs stay as its children until the next
        // showModalInfo despawns them.
        this._modalContainer.SetActive(false);
    }
    #endregion

    #region login modals
    /// <summary>
    /// Logins the battle.
    /// </summary>
    /// <param name="confirm">Confirm. 0-Cancel 1-OK</param>
    private void loginBattle(int confirm)
    {
        // YES opens the login panel only when the player is not logged in. NO gives watchers the
        // join options back.
        this.hideModal();

        if (confirm == (int)GMTypes.yesno.YES)
        {
            //login action
            if (this._accProfile.logged)
            {

            }
            else
            {
                //not logged in
                this._loginContainer.SetActive(true);
            }
        }
        else
        {
            if (this._gm.watcher)
            {
                this.showJoin(true);
            }
        }
    }
    #endregion

    /// <summary>
    /// When the load-chips panel asks to join, the seat picker stays hidden.
    /// </summary>
    private void onLoadchips()
    {
        this.showJoin(false);
    }

    /// <summary>
    /// true re-renders the join options from the current model, and false hides them.
    /// </summary>
    private void showJoin(bool show)
    {
        if (show)
        {
            this.joinTableScript.UpdateInfo(this._gm);
        }
        else
        {
            this.joinTableScript.showJoinOption(false);
        }
    }

    /*
	 * When user is broke and click close or back button on "lod chips"
	 * This event will be fired to check user status first
	 */
    private void onLoadChipsCloseEvent()
    {
        // Only watchers get the join options back. A seated player who closes the panel keeps the
        // table view.
        if (this._gm.watcher)
        {
            this.showJoin(true);
        }
    }

    /// <summary>
    /// Runs for every login success raised through the static event. It hides the login panel and,
    /// for a watcher, refreshes the join options now that the account is logged in.
    /// </summary>
    protected void onLoginEventFn()
    {
        if (this._loginContainer != null)
        {
            this._loginContainer.SetActive(false);
            if (this._accProfile.logged && this._gm != null && this._gm.watcher)
            {
                this.joinTableScript.UpdateInfo(this._gm);
            }
        }
    }

    /// <summary>
    /// A null or empty list clears every highlight. Otherwise only the hands matching the given ids
    /// are highlighted.
    /// </summary>
    private void onMeldsHighlight(List<string> idsList)
    {
        if (idsList != null && idsList.Count > 0)
        {
            this.playersMeldsScript.highlightHands(idsList);
        }
        else
        {
            this.playersMeldsScript.highlightHandsNone();
        }
    }

    /// <summary>
    /// Thin pass-throughs to the meld component's hand-set lookups.
    /// </summary>
    private List<TongitsHandMdl> getPlayerHandSets(int position)
    {
        return this.playersMeldsScript.getPlayerHandSets(position);
    }

    private Dictionary<int, List<TongitsHandMdl>> getPlayersHandSets()
    {
        return this.playersMeldsScript.getPlayersHandSets();
    }

    /// <summary>
    /// base.Delete runs first, then the callback slots are cleared and the static Login
    /// subscription is removed, so the static event no longer calls into a deleted table.
    /// </summary>
    public override void Delete()
    {
        base.Delete();

        this.gameInfoScript.leaveBtnEvent = null;
        this.gameInfoScript.lobbyBtnEvent = null;

        this.joinTableScript.onJoinEvent = null;

        this.loadChipsScript.onJoinTableRequestEvent = null;
        this.loadChipsScript.onCloseEvent = null;

        this.actionsScript._actionCallback = null;
        this.actionsScript._connectsHighLightCallback = null;

        this.playersMeldsScript.onHandClickEvent = null;

        Login.onLoginSuccessEvent -= onLoginEventFn;
        this._loginCloseBtn.onClick.RemoveAllListeners();
    }

    public Transform DebugLogContainer;
}
