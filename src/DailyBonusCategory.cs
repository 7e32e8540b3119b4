/*
 * Shows one day of the daily bonus streak: the background sprite switches between two sprite
 * names, and a check mark object is shown or hidden.
 */
using UnityEngine;


[AddComponentMenu("Tyrant/Daily Bonus/Daily Bonus Category")]
public class DailyBonusCategory : MonoBehaviour {
		public tk2dSprite CheckMark;
		public tk2dSprite Background;
		
		public string BGSpriteName="dailyrewardBG";
		public string BGSelectedSpriteName;
		
		// Use this for initialization
		void Awake () {

		}
		
		// Use this for initialization
		void Start () {
		
		}
		
		public void Select(){
			// Each call looks up the sprite id by name, so BGSelectedSpriteName needs a value set
			// in the inspector.
			this.Background.spriteId=this.Background.GetSpriteIdByName(BGSelectedSpriteName);	
		}	
	
		public void Deselect(){
			this.Background.spriteId=this.Background.GetSpriteIdByName(BGSpriteName);	
		}
		
		public void CheckOff(){
			CheckMark.gameObject.SetActive(true);			
		}
		
		public void Uncheck(){
			CheckMark.gameObject.SetActive(false);			
		}

}
