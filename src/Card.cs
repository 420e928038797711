/*
 * Shows one playing card as a UI image and, when made interactive, lets the player toggle it
 * between raised and lowered. setCard builds a fresh CardMdl from the card string and picks a
 * sprite from _cardSprites through _cardIdxDict. Any string not in that table falls back to the
 * face-down sprite. setAsInteractive adds or removes a Button whose click listener flips
 * _selected, moves the card and passes the current model to onCardSelectedEvent, and the selected
 * setter drives that same listener. animateToHandSetRoutine hides the CardBg child, places the
 * card high, shows it again and tweens it down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class Card : GameMonoBehaviour {
	/// <summary>
	/// Index of the face-down sprite in _cardSprites; it also catches any card string that is
	/// missing from the dictionary.
	/// </summary>
	protected const int IDX_FACEDOWN=36;
	public Image _cardImg;
	public Sprite[] _cardSprites;
	protected CardMdl _cardMdl;
	protected Dictionary<string,int> _cardIdxDict;
	private  bool _selected;
	private  bool isInteractive;
	public UnityEngine.Events.UnityAction<CardMdl> onCardSelectedEvent;
	
	protected override void  Awake (){		
		base.Awake();
		_cardMdl=new CardMdl(null);

		initDict();
	}

	/// <summary>
	/// Maps rank letter plus suit letter to a position in _cardSprites, so the inspector array must
	/// hold at least 53 sprites in this same order, with the face-down sprite between the aces and
	/// the jacks. For example, "3H" gives 6 and "TS" gives 52. Add throws on a duplicate key, so
	/// each string may appear only once.
	/// </summary>
	protected void initDict(){
        _cardIdxDict = new Dictionary<string, int>();
        _cardIdxDict.Add("2C", 0);
        _cardIdxDict.Add("2D", 1);
        _cardIdxDict.Add("2H", 2);
        _cardIdxDict.Add("2S", 3);
        _cardIdxDict.Add("3C", 4);
        _cardIdxDict.Add("3D", 5);
        _cardIdxDict.Add("3H", 6);
        _cardIdxDict.Add("3S", 7);
        _cardIdxDict.Add("4C", 8);
        _cardIdxDict.Add("4D", 9);
        _cardIdxDict.Add("4H", 10);
        _cardIdxDict.Add("4S", 11);
        _cardIdxDict.Add("5C", 12);
        _cardIdxDict.Add("5D", 13);
        _cardIdxDict.Add("5H", 14);
        _cardIdxDict.Add("5S", 15);
        _cardIdxDict.Add("6C", 16);
        _cardIdxDict.Add("6D", 17);
        _cardIdxDict.Add("6H", 18);
        _cardIdxDict.Add("6S", 19);
        _cardIdxDict.Add("7C", 20);
        _cardIdxDict.Add("7D", 21);
        _cardIdxDict.Add("7H", 22);
        _cardIdxDict.Add("7S", 23);
        _cardIdxDict.Add("8C", 24);
        _cardIdxDict.Add("8D", 25);
        _cardIdxDict.Add("8H", 26);
        _cardIdxDict.Add("8S", 27);
        _cardIdxDict.Add("9C", 28);
        _cardIdxDict.Add("9D", 29);
        _cardIdxDict.Add("9H", 30);
        _cardIdxDict.Add("9S", 31);
        _cardIdxDict.Add("AC", 32);
        _cardIdxDict.Add("AD", 33);
        _cardIdxDict.Add("AH", 34);
        _cardIdxDict.Add("AS", 35);
        _cardIdxDict.Add("__", IDX_FACEDOWN);
        _cardIdxDict.Add("JC", 37);
        _cardIdxDict.Add("JD", 38);
        _cardIdxDict.Add("JH", 39);
        _cardIdxDict.Add("JS", 40);
        _cardIdxDict.Add("KC", 41);
        _cardIdxDict.Add("KD", 42);
        _cardIdxDict.Add("KH", 43);
        _cardIdxDict.Add("KS", 44);
        _cardIdxDict.Add("QC", 45);
        _cardIdxDict.Add("QD", 46);
        _cardIdxDict.Add("QH", 47);
        _cardIdxDict.Add("QS", 48);
        _cardIdxDict.Add("TC", 49);
        _cardIdxDict.Add("TD", 50);
        _cardIdxDict.Add("TH", 51);
        _cardIdxDict.Add("TS", 52); 
	}

	public string setCard{

		set{
			// Covers a setter call made before Awake has run, so the dictionary exists before the
			// sprite lookup below.
			if(_cardMdl==null){
				_cardMdl=new CardMdl(null);
				initDict();
			}


			// A new model each time, so a pooled card shown again leaves the model that a
			// selection or a meld still holds as it was.
			_cardMdl=new CardMdl(value);
	
			if(_cardMdl.facedown==false){
				_cardImg.sprite=getCardSprite(value);
			}else{
				_cardImg.sprite=getFacedownCardSprite();
			}
		}
	}

	protected Sprite getFacedownCardSprite(){
		return _cardSprites[IDX_FACEDOWN];
	}
	
	protected Sprite getCardSprite(string cardStr){
		Sprite _spriteImg=new Sprite();
		// A string that is not in the table gives -1 and so the face-down sprite; "1X", for
		// example, shows the card back.
		int idx=_cardIdxDict.ContainsKey(cardStr)?_cardIdxDict[cardStr]:-1;

		if (idx>=0) {
			_spriteImg=_cardSprites[idx];
		}else{
			_spriteImg=_cardSprites[IDX_FACEDOWN];
		}

		return _spriteImg;
	}

	
	public override void Delete(){
		base.Delete();		
		// Only an interactive card has a Button listener added by setAsInteractive.
		if(isInteractive){
			gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
		}
	}

	
	// Set card as action 
	public bool setAsInteractive{

		set{
			isInteractive=false;
			// A card made interactive again, as a pooled card is, starts unselected with one
			// Button and one listener.
			_selected=false;
			if (value) {
				isInteractive=true;

				if(gameObject.GetComponent<Button>()==null){
					gameObject.AddComponent<Button>();
				}
				gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
				gameObject.GetComponent<Button>().onClick.AddListener ( () => {
					
					if(_selected==false){
						// Raises the card to local y 18 when selecting and returns it to 0 when
						// deselecting; x and z are kept.
						gameObject.transform.localPosition=new Vector3(gameObject.transform.localPosition.x,18,gameObject.transform.localPosition.z);
					}else{
						gameObject.transform.localPosition=new Vector3(gameObject.transform.localPosition.x,0,gameObject.transform.localPosition.z);
					}
					
					_selected=!_selected;
					
					if(onCardSelectedEvent!=null){
						onCardSelectedEvent(_cardMdl);
					}
					
				});




			}else if(gameObject.GetComponent<Button>()!=null){
				// Turning interactivity off strips the listener and the Button itself, so a later
				// setAsInteractive=true adds a fresh one.
				gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
				Destroy(gameObject.GetComponent<Button>());
			}
		}
	}

	public bool selected{
		get{
			return _selected;
		}
		set{
			// On a card that is not interactive only the flag changes: the card does not move and
			// no event fires.
			_selected=value;
			// On an interactive card the click handler flips _selected to the value set, lifts or
			// lowers the card and fires the event.
			if(isInteractive){
				_selected=!value;
				gameObject.GetComponent<Button>().onClick.Invoke();
			}
		}
	}

	public CardMdl cardMdl{
		get{
			return _cardMdl;
		}
	}

	public string cardId{
		get{
			return _cardMdl.cardId;
		}
	}

	// Animate card going back to hand 
	public void animateToHandSet(){
		hide();

		StartCoroutine (animateToHandSetRoutine ());
	}

	private IEnumerator animateToHandSetRoutine(){

		yield return new WaitForSeconds (0f);


		// After one yield, the hidden card jumps at once to local y 120, is shown 0.05 s later,
		// and then waits 0.5 s before tweening down to y 80 over 0.5 s.
		iTween.MoveTo(gameObject,iTween.Hash("y",120f,"islocal",true ,"time",0f));
		yield return new WaitForSeconds (0.05f);
		show ();
		iTween.MoveTo(gameObject,iTween.Hash("y",80f,"islocal",true,"time",0.5f,"delay",0.5f));
	}
	
	/// <summary>
	/// show and hide need a child named CardBg; without that child, Find returns null.
	/// </summary>
	public void show(){
		gameObject.transform.Find("CardBg").gameObject.SetActive(true);
	}

	public void hide(){
		gameObject.transform.Find("CardBg").gameObject.SetActive(false);
	}
		
}
