using UnityEngine;

public class AssetBundleSprite : MonoBehaviour {
	protected tk2dBaseSprite sprite;
	protected string spriteName;
	protected int bundle_id;	
	// The bundle handleSpriteLoaded counted this sprite in; 0 until a load.
	protected int counted_bundle_id;

	void Awake(){
		sprite = gameObject.GetComponent<tk2dBaseSprite>();
	}

	void OnDestroy(){
		// Only the bundle this sprite was counted in is released, so counts stay balanced.
		if( counted_bundle_id > 0 ){
			Managers.Sprite.decrementReferenceCount(counted_bundle_id);
		}
	}

	public void updateSprite(string spriteName, int bundle_id){
		this.spriteName = spriteName;
		this.bundle_id = bundle_id;
	}

	public void handleSpriteLoaded(string spriteName, tk2dSpriteCollectionData collection){
		//if our name is contained in the loaded sprite string then we need to use it
		if( this.spriteName.StartsWith( spriteName ) && sprite != null ){
			sprite.SetSprite(collection, collection.GetSpriteIdByName(spriteName));
			Managers.Sprite.incrementReferenceCount(bundle_id);
			counted_bundle_id = bundle_id;
		}
	}
}
