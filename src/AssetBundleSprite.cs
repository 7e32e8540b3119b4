using UnityEngine;

public class AssetBundleSprite : MonoBehaviour {
	protected tk2dBaseSprite sprite;
	protected string spriteName;
	protected int bundle_id;	

	void Awake(){
		sprite = gameObject.GetComponent<tk2dBaseSprite>();
	}

	void OnDestroy(){
		// Decrements even if handleSpriteLoaded never incremented for this bundle, so counts stay
		// balanced only when a load happened.
		Managers.Sprite.decrementReferenceCount(bundle_id);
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
		}
	}
}
