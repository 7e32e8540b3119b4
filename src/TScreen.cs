/*
 * Screen values count from 0; None is last, so the default is Start.
 */
using UnityEngine;

public enum TScreen { 
	Start,
	Home,
	EditDeck,
	Commander,
	Mission,
	Battle,
	Hunting,
	Store,
	Upgrade,
	Fusion,
	Guild,
	Conquest,
	Sandbox,
	DebugScreen,
	ResetScreen,
	LostConnection,
	Dominion,
	None
}
