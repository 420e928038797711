/*
 * Models a deck of CardMdl entries built from suit-plus-value codes; the deck is shuffled on
 * creation and on each reset, and cards are dealt from the front.
 */
using System;
using System.Collections.Generic;

public class TSDeck
{
	private List<CardMdl> _DeckList;
	private List<CardMdl> _DumpedList;
	private CardMdl _DumpedCard;
	private System.Random rng = new System.Random ();
	
	public TSDeck(){
		reset ();
	}
	
	public void reset(){
		_DeckList = newDeck ();
		_DumpedList = new List<CardMdl> ();
		_DumpedCard = null;
		shuffle ();
	}
	
	private List<CardMdl> newDeck(){
		string[] values = new string[]{ "A", "2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K" };
		string[] suites = new string[]{ "S", "H", "D", "C" };
		List<CardMdl> dlst = new List<CardMdl> ();
		// A card coded "__" goes in before the 52 suit-value cards, so a fresh deck holds 53.
		// Codes are suit then value, such as "SA" or "HT".
		dlst.Add (new CardMdl("__"));
		foreach (string val in values) {
			foreach (string su in suites) {
				dlst.Add (new CardMdl(su + val));
			}
		}
		return dlst;
	}
	
	public void shuffle(){
		int n = _DeckList.Count;  
		while (n > 1) 
		{  
			n--;  
			// Fisher-Yates shuffle: k ranges over 0..n, so position n swaps either with itself or
			// with an earlier position.
			int k = rng.Next(n + 1);  
			CardMdl value = _DeckList[k];  
			_DeckList[k] = _DeckList[n];  
			_DeckList[n] = value;  
		} 
	}
	
	public List<CardMdl> DeckCards{
		get{
			return _DeckList;
		}
	}
	
	public List<CardMdl> DumpedList{
		get{
			return _DumpedList;
		}
	}
	
	public CardMdl DumpedCard{
		get{
			return _DumpedCard;
		}
	}
	
	public CardMdl deal(){
		CardMdl card = null;
		if (_DeckList.Count > 0) {
			card = _DeckList[0];
			_DeckList.RemoveAt(0);
		}
		return card;
	}

}
