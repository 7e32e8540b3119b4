/*
 * Keeps a deck count on a text label; AddCard, RemoveCard and Reset all go through the DeckCount
 * setter, which also rewrites the label.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Deck Panel")]
public class CombatDeckPanel : MonoBehaviour
{
	public tk2dTextMesh DeckCountLabel;
	
	private int _deckCount;
	
	public int DeckCount 
	{
		get 
		{
			return _deckCount;
		}
		set 
		{
			// Clamped to 0–99, so RemoveCard at 0 stays 0 and AddCard at 99 stays 99.
			_deckCount = Mathf.Clamp( value, 0, 99 );
			DeckCountLabel.text = _deckCount.ToString();
		}
	}
	
	void Start ()
	{
		DeckCountLabel.text = string.Empty;
	}
	
	void Update ()
	{
	}
	
	public void AddCard()
	{
		DeckCount++;
	}
	
	public void RemoveCard()
	{
		DeckCount--;
	}
	
	public void Reset()
	{
		DeckCount = 0;
	}
}
