/*
 * Drives the local player's action bar for a card table. UpdateInfo takes each game model and
 * decides whether the panel shows. When it does, it refreshes the hand and its points, then shows
 * either the button set matching nextMoveType (on this seat's turn) or a hint naming the seat to
 * move. Button clicks leave as OPTION_* integers through _actionCallback. Card selections from the
 * hand component go through validMeld, which tests the selection alone and against every player's
 * sets supplied by updatePlayersMeldSets. Awake must run before any other call, since it creates
 * the lists and wires the hand.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class actions : GameMonoBehaviour
{
		/// <summary>
		/// Each button listener in init passes one of these OPTION_* values to _actionCallback;
		/// while that callback is null, clicks do nothing.
		/// </summary>
		public const int OPTION_OPTOUT = 1;
		public const int OPTION_ANTE 	= 2; 
		public const int OPTION_PICK_DECK = 3;
		public const int OPTION_PICK_DUMP = 4;
		public const int OPTION_DUMP_CARD = 5;
		public const int OPTION_MELD = 6;
		public const int OPTION_DRAW = 7;
		public const int OPTION_FOLD = 8;
		public const int OPTION_FIGHT = 9;
		public const int OPTION_TONGITS = 10;

		/// <summary>
		/// SET_* values are matched against _gm.nextMoveType by showSet and kept in _curActionSet;
		/// hideAllSets returns it to SET_NONE.
		/// </summary>
		public const int SET_NONE 	= 0;
		public const int SET_ANTE 	= 1; 
		public const int SET_PICK 	= 2;
		public const int SET_MELD 	= 3; 
		public const int SET_FIGHT 	= 4;

	    public GameObject myHand;
        /// <summary>
        /// Taken from myHand in Awake. Its card-selection event is routed to onHandCardSelected,
        /// and its curHand is what handPoints and updatePlayHandMeld read.
        /// </summary>
        private hand myHandScript;

	    public GameObject actionContainer;
	    public GameObject anteActionSet;
	    public GameObject pickActionSet;
	    public GameObject fightActionSet;
	    public GameObject meldDumpActionSet;
	    public GameObject pointsContainer;
	    public GameObject turnHintContainer;
	    public GameObject sendActionHintContainer;
	    public Text turnHintPlayerTxt;
	    public Text turnHintActionTxt;

	    // buttons.
	    public Button orderBtn;
		public Button autoBtn;
	    public Button optoutBtn;
	    public Button anteBtn;
	    public Button pickDeckBtn; 
	    public Button pickDumpBtn; 
	    public Button dumpCardBtn;
	    public Button meldBtn;
	    public Button drawBtn;
	    public Button foldBtn;
	    public Button fightBtn;
	    public Text pointsTxt;	    

	    // callbacks
	    public UnityAction<int> _actionCallback;
		public UnityAction _autoCallback;
	    /// <summary>
	    /// Called with null to clear highlights, or with the ids from Melder.connectHandList when a
	    /// selection extends existing sets.
	    /// </summary>
	    public UnityAction<List<string>> _connectsHighLightCallback;


        private GameMdl _gm;
    	/// <summary>
    	/// Rebuilt from scratch on every selection event; updatePlayHandMeld consumes it and
    	/// cardsSelectedList exposes it.
    	/// </summary>
    	private List<CardMdl> _cardsSelectedList;
    	private int _curActionSet;

        private Melder _melder;
        /// <summary>
        /// Replaced by validMeld with the melder's result; a non-empty list means the selection
        /// attaches to some set already on the table.
        /// </summary>
        private List<string> connectHandListIds;

        /// <summary>
        /// Written only through handPoints, so the points label and this value stay in step.
        /// </summary>
        private int _handStrength;
        /// <summary>
        /// Seat position to that seat's melded sets; updatePlayersMeldSets replaces the whole
        /// dictionary rather than merging.
        /// </summary>
        Dictionary<int,List<TongitsHandMdl>> _playersSetsDict;



		public GameObject pickOptionsCardsContainer;
		public Button pickOptionCardDeckBtn; 
		public Button pickOptionCardDumpBtn; 
	    /// <summary>
	    /// Set by validMeld: true only when three or more selected cards form a meld by themselves,
	    /// not via another set.
	    /// </summary>
	    private bool ownHandMeld;






        //---//
        protected override void Awake()
        {
            base.Awake();
	        _playersSetsDict = new Dictionary<int, List<TongitsHandMdl>>();

            // The melder is initialised here, before init or any update can ask it for strengths
            // or meld checks.
            _melder = Singleton<Melder>.Instance;
            _melder.init();

			// Flips orderType between 0 and 1 on each click. For example, 0 becomes 1 and 1
			// becomes 0, while any other value such as 2 becomes 1. myHandScript is read at click
			// time, so assigning it later in Awake is enough.
			orderBtn.onClick.AddListener(()=> {
				int o = myHandScript.orderType;
				o = o == 1 ? 0 : 1;
				myHandScript.orderHand(o);
			});

			autoBtn.onClick.AddListener(()=> {
				if (_autoCallback != null) {
					_autoCallback();
				}
			});

            myHandScript = myHand.GetComponent<hand>();
            // Every selection change in the hand now reaches this class, which is what drives meld
            // and dump button state.
            myHandScript.onCardSelectedEvent = onHandCardSelected;

            connectHandListIds = new List<string>();

            init();
        }

	    public void updatePlayersMeldSets(Dictionary<int,List<TongitsHandMdl>> playersSetsDict) {
	    	_playersSetsDict = playersSetsDict;
	    }
        
	    public void UpdateInfo(GameMdl gm) {
	    	// Cleared first, so a watcher, a non-playing table or a null model reports a strength
	    	// of 0. With a null model the label keeps its old text, because the field is set
	    	// directly.
	    	_handStrength = 0;

	        if (gm!=null) {
		        _gm = gm;

		        // On this seat's own turn with a pending move, old sets and hints are removed
		        // before showOptions shows the current one.
		        if (_gm!=null && _gm.nextMoveType>=0 && _gm.nextMovePos>0 && _gm.tp==_gm.nextMovePos) {
		        	hideAllSets();
		        }

				// The panel appears only for a logged-in player who is not watching a table in
				// play; any other case hides it and zeroes the points.
				if (!_gm.watcher && _accProfile.logged && _gm.tableStatusPlaying) {
					showActionPanel(true);

			        GamePlayerMdl gmPlayer = _gm.MyPlayerInstance;
			        TongitsHandMdl myhand = gmPlayer.tongits_hand.playerFullPlayHand;

			        updatePlayHand(myhand);
					showOptions();

				} else {
					showActionPanel(false);
				}
			}
	    }

		public void closeActions() {
			hideAllSets();
        }


	    public void reset() {
	    	closeActions();
	    	_cardsSelectedList.Clear();

	        TongitsHandMdl myhand = null;
	        if (myHandScript!=null) myHandScript.UpdateInfo(myhand);
	    }




	    /// PRIVATE ///

		private void showOptions() {
			// A negative nextMoveType means no move is pending, so neither the hint nor a set
			// changes.
			if (_gm!=null && _gm.nextMoveType>=0) {
				setTurnHint();

				if (_gm.tp==_gm.nextMovePos) { // if my turn then show options....
			        showSet(_gm.nextMoveType);
				}
			}
		}

		private void updatePlayHand(TongitsHandMdl myhand, bool checkHndStart = true) {
	        if (!_gm.watcher) { // update my hand info only if not watcher.

				// With checkHndStart true, handStart is raised only when the last move was
				// "ante-start" and is otherwise left as it is. With false it is forced off, as
				// after a meld.
				if (checkHndStart) {
					if (_gm.lastMove!=null && _gm.lastMove.moveType=="ante-start") {
						myHandScript.handStart = true;
					}
				} else {
					myHandScript.handStart = false;
				}


	            myHandScript.UpdateInfo(myhand);
				// Lowered right after the update, so handStart affects only this single UpdateInfo
				// call on the hand.
				myHandScript.handStart = false;

	            // An empty or missing hand scores 0 without asking the melder.
	            if (myHandScript.curHand!=null && myHandScript.curHand.cards!=null && myHandScript.curHand.cards.Count>0) {
                	handPoints = _melder.getHandStrength(myHandScript.curHand);	
	            } else {
                	handPoints = 0;	
				}
				

	            // Right after this seat picks, the picked deck card gets focus in the hand.
	            if (_gm.nextMovePos==_gm.tp && _gm.lastMove!=null && _gm.lastMove.moveType=="pick") {
		        	myHandScript.focusPickedCard(_gm.pickedDeckCard);
				}
			}
		}

		private void showActionPanel(bool show) {
        	// The auto button is hidden in both branches; nothing in this class shows it again.
        	autoBtn.gameObject.SetActive(false);

        	if (show) {
        		actionContainer.gameObject.SetActive(true);
        		pointsContainer.gameObject.SetActive(true);
        		orderBtn.gameObject.SetActive(true);
        	} else {
        		actionContainer.gameObject.SetActive(false);
        		pointsContainer.gameObject.SetActive(false);
	        	orderBtn.gameObject.SetActive(false);
	        	handPoints = 0;
	        	hideAllSets();
			}
		}

		private void initPickOptionsCards() {
        	// The pick-option cards start hidden. Their listeners are added here and are not
        	// cleared by removeBtnsListeners.
        	pickOptionsCardsContainer.SetActive(false);

			pickOptionCardDeckBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_PICK_DECK);
			});
			pickOptionCardDumpBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_PICK_DUMP);
			});
		}

		private void showPickOptionsCards(int opt) {
			// opt 1 shows only the deck card and opt 2 shows both deck and dump. Any other value,
			// such as the 0 used by hideAllSets, hides all three.
			switch(opt) {
				case 1:
		        	pickOptionsCardsContainer.SetActive(true);
	        		pickOptionCardDeckBtn.gameObject.SetActive(true);
		        	pickOptionCardDumpBtn.gameObject.SetActive(false);
				break;

				case 2:
		        	pickOptionsCardsContainer.SetActive(true);
	        		pickOptionCardDeckBtn.gameObject.SetActive(true);
		        	pickOptionCardDumpBtn.gameObject.SetActive(true);
				break;

				default:
		        	pickOptionsCardsContainer.SetActive(false);
	        		pickOptionCardDeckBtn.gameObject.SetActive(false);
		        	pickOptionCardDumpBtn.gameObject.SetActive(false);
				break;
			}

		}

		private void init() {
			_cardsSelectedList = new List<CardMdl>();

			showActionPanel(false);

			initPickOptionsCards();

			// Clearing first keeps each button at exactly one listener even if init runs more than
			// once.
			removeBtnsListeners();

			optoutBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_OPTOUT);
			});

			anteBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_ANTE);
			});

			pickDeckBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_PICK_DECK);
			});

			pickDumpBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_PICK_DUMP);
			});

			dumpCardBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_DUMP_CARD);
			});

			meldBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_MELD);
			});

			drawBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_DRAW);
			});

			foldBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_FOLD);
			});

			fightBtn.onClick.AddListener(()=> {
				if (_actionCallback!=null) _actionCallback(OPTION_FIGHT);
			});
        }

        private int handPoints {
        	set { 
        		_handStrength = value;
        		// Negative strengths show as "--". For example, -1 displays "--" and 12 displays
        		// "12".
        		pointsTxt.text = _handStrength >= 0 ? _handStrength.ToString() : "--"; 
			}
        }
        public int handStrength {
        	get { return _handStrength; }
        }


		private void hideAllSets() {
   		    anteActionSet.gameObject.SetActive(false);
		    pickActionSet.gameObject.SetActive(false);
		    fightActionSet.gameObject.SetActive(false);
		    meldDumpActionSet.gameObject.SetActive(false);
		    turnHintContainer.gameObject.SetActive(false);
		    sendActionHintContainer.gameObject.SetActive(false);
        	showPickOptionsCards(0);
		    // Every set-changing path goes through here, so _curActionSet is SET_NONE until
		    // showSet assigns a new value.
		    _curActionSet = SET_NONE;
		}

		private void setTurnHint() {
		    // Cleared first so a previous player's name never stays on screen when the condition
		    // below fails.
		    turnHintContainer.gameObject.SetActive(false);
		    turnHintPlayerTxt.text = string.Empty;
		    turnHintActionTxt.text = string.Empty;
			// Only a non-watcher sees this, and only while another seat (nextMovePos not equal to
			// tp, and not negative) has a pending move. players is indexed by that seat position.
			if (_gm!=null && !_gm.watcher && _gm.nextMoveType>=0 && _gm.tp!=_gm.nextMovePos && _gm.nextMovePos>=0) {
				hideAllSets();
				string player = _gm.players[_gm.nextMovePos].playerName;
				string act = _gm.nextMoveAction;

			    turnHintContainer.gameObject.SetActive(true);
			    turnHintPlayerTxt.text = player;
			    turnHintActionTxt.text = act;
			}
		}

		public void showTurnHint(bool show) {
		    turnHintContainer.gameObject.SetActive(show);
		}

		public void showSendActionHint(bool show) {
		    sendActionHintContainer.gameObject.SetActive(show);
		}

        private void showSet(int set) {
        	// A set value outside the four cases leaves only the empty action container visible,
        	// with _curActionSet still recording that value.
        	hideAllSets();
        	actionContainer.gameObject.SetActive(true);
        	showPickOptionsCards(0);

        	switch(set) {
        		case SET_ANTE:
        			anteActionSet.gameObject.SetActive(true);
        		break;

        		case SET_FIGHT:
        			fightActionSet.gameObject.SetActive(true);
        		break;

        		case SET_MELD:
        			// Both start disabled; onHandCardSelected turns them on once the selection
        			// justifies it.
        			dumpCardBtn.interactable = false;
        			meldBtn.interactable = false;

        			meldDumpActionSet.gameObject.SetActive(true);
        		break;

        		case SET_PICK:
        			// Picking from the dump is allowed only after a dump move, while this player
        			// still holds at least two cards, when picked_card is neither empty nor "__",
        			// and when the melder accepts the dumped card against the hand.
        			pickDumpBtn.interactable = false;

	                if (_gm.lastMove.moveType == "dump" && _gm.MyPlayerInstance.tongits_hand.playerPlayHand.cards.Count >= 2 && _gm.lastMove.picked_card != string.Empty && _gm.lastMove.picked_card != "__") {
						CardMdl c = new CardMdl();
						c.cardId = _gm.lastMove.dump_card;
						
						pickDumpBtn.interactable = _melder.validPickDumpCard(c,_gm.MyPlayerInstance.tongits_hand.playerPlayHand);
				    } 

				    pickActionSet.gameObject.SetActive(true);

				    // Draw is enabled only when the server offers a "call-show" next move.
				    if (_gm.nextMoves.ContainsKey("call-show")) {
				        drawBtn.interactable = true;
				    } else {
				        drawBtn.interactable = false;
				    }

				    // The pick-option cards follow pickDumpBtn: both cards when the dump can be
				    // taken, otherwise the deck card only.
				    if (pickDumpBtn.interactable) {
				    	showPickOptionsCards(2);
				    } else {
				    	showPickOptionsCards(1);
				    }

		    	break;

			}
        	_curActionSet = set;
        }







	    // hand card selected....
        private void onHandCardSelected(List<Card> cards) {
        	// Old highlights are cleared before recomputing, so deselecting cards also removes
        	// stale highlights.
        	connectHandListIds.Clear();
 			if (_connectsHighLightCallback!=null) _connectsHighLightCallback(null);
			
        	_cardsSelectedList.Clear();
        	foreach(Card card in cards) {
				_cardsSelectedList.Add(card.cardMdl);
        	}

	    	switch(_curActionSet) {
	    		case SET_MELD:
					// Dumping needs exactly one selected card.
					dumpCardBtn.interactable = _cardsSelectedList.Count==1 ? true : false;
					bool valid = validMeld(_cardsSelectedList);
        			// Meld needs a valid selection that also melds on its own. For example, two
        			// cards that only extend someone's set make valid true while ownHandMeld stays
        			// false, so highlights appear but meld stays disabled.
        			meldBtn.interactable = valid && ownHandMeld ? true : false;
        			if (valid && connectHandListIds.Count>0) {
 						if (_connectsHighLightCallback!=null) _connectsHighLightCallback(connectHandListIds);
        			} else if (_connectsHighLightCallback!=null) _connectsHighLightCallback(null);
				break;

				default:
				break;
	        }
        }

        private bool validMeld(List<CardMdl> _crdsList) {
        	bool accepted = false;
        	bool ownCardsAccepted = false;
			ownHandMeld = false;

	        // Fewer than three cards can never meld on their own; they can only be accepted by
	        // connecting to existing sets below.
	        if (!_gm.watcher && _crdsList.Count>=1) {
	            TongitsHandMdl s = new TongitsHandMdl();
	            s.setCards(_crdsList);

	            if (_crdsList.Count>=3) {
		            // Checks run in this order and stop at the first match; isSecret also receives
		            // the game model.
		            if (_melder.isOneOfAKind(s)) {
		                accepted = true;
		            } else if (_melder.isStraightFlush(s)) {
		                accepted = true;
		            } else if (_melder.isSecret(_gm, s)) {
		                accepted = true;
		            }

					ownHandMeld = accepted;
				}

	            bool nextValid = true;
	            List<TongitsHandMdl> handsList = new List<TongitsHandMdl>();
	            // Collects the sets of every seated player into one list. Union drops entries that
	            // compare equal.
	            foreach (int position in _gm.players.Keys) {
	            	if (_playersSetsDict.ContainsKey(position)) {
		            	if (_playersSetsDict[position]!=null && _playersSetsDict[position].Count>0) {
		            		handsList = handsList.Union(_playersSetsDict[position]).ToList();
		            	}
	            	}
	            }

				// After a pick from the dump, connections count only once the dumped card already
				// sits in some set. With no sets on the table at all, nextValid stays false.
				if (_gm.lastMove!=null && _gm.lastMove.picked_from==GameLastMoveMdl.PICK_DUMP) {
					nextValid = false;
					if (handsList.Count>0) {
						CardMdl c = new CardMdl();
						c.cardId = _gm.lastMove.picked_card;
						bool dumpUsed = _melder.dumpCardUsed(c,_playersSetsDict);
						nextValid = dumpUsed ? true : false;
					}
				}
	
				if (nextValid) {
		            TongitsHandsMdl allSetsHand = new TongitsHandsMdl();
		            if (handsList.Count > 0) {
		                allSetsHand.setHands(handsList);
		                connectHandListIds.Clear();
		                // The melder returns the set card ids this selection connects to; that
		                // list becomes the highlight list used by onHandCardSelected.
		                connectHandListIds = _melder.connectHandList(s, allSetsHand);            
		                ownCardsAccepted = connectHandListIds.Count > 0 ? true : false;
		            }
				}

				if (!accepted && ownCardsAccepted) {
					accepted = true;
				}
	        }

	        return accepted; 
        }

		public void updatePlayHandMeld() {
			// Each selected card is removed by cardId from the hand's own card list, which changes
			// that list in place.
			List<CardMdl> crdsLst = myHandScript.curHand.cards;
			foreach (CardMdl crdMdl in _cardsSelectedList) {
				int index = crdsLst.FindIndex(x => x.cardId == crdMdl.cardId);
				crdsLst.RemoveAt(index);
			}

			TongitsHandMdl myhand = new TongitsHandMdl();
			myhand.setCards(crdsLst);
			// Passing false forces handStart off, so the redraw after a meld never counts as a
			// hand start.
			updatePlayHand(myhand,false);

	    	_cardsSelectedList.Clear();
	    	// Selection is cleared before the options are re-shown, so the meld buttons are
	    	// rebuilt against an empty selection.
	    	showOptions();
		}

	    public List<CardMdl> cardsSelectedList {
	    	get { return _cardsSelectedList; }
	    }

	    private void removeBtnsListeners() {
			// Covers the action buttons added in init; order, auto and pick-option listeners are
			// not touched here.
			optoutBtn.onClick.RemoveAllListeners();
			anteBtn.onClick.RemoveAllListeners();
			pickDeckBtn.onClick.RemoveAllListeners();
			pickDumpBtn.onClick.RemoveAllListeners();
			dumpCardBtn.onClick.RemoveAllListeners();
			meldBtn.onClick.RemoveAllListeners();
			drawBtn.onClick.RemoveAllListeners();
			foldBtn.onClick.RemoveAllListeners();
			fightBtn.onClick.RemoveAllListeners();
	    }




		/// destory. ///
        public override void Delete()
        {
        	// Also clears the order and auto listeners from Awake, which removeBtnsListeners
        	// leaves alone.
        	removeBtnsListeners();
	        orderBtn.onClick.RemoveAllListeners();
		    autoBtn.onClick.RemoveAllListeners();
            base.Delete();
        }
}
