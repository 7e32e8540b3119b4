/*
 * Shows either a named sprite or an image loaded by name from a cache or the web. A loaded image
 * becomes a child sprite object, and the own sprite shows a blank pixel while the load is pending.
 * The scale and color setters copy their values onto any child. The child and its sprite
 * collection are destroyed when a newer image replaces them or the component is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
[AddComponentMenu("Tyrant/UI/Web Loading Sprite")]
public class WebLoadingSprite : MonoBehaviour {
	protected GameObject _webSprite;
	protected string _webImage;

	tk2dSprite _spriteComponent;
	/// <summary>
	/// Looks up the component once on first use and keeps the reference.
	/// </summary>
	protected tk2dSprite _sprite {
		get {
			if(_spriteComponent == null) {
				_spriteComponent = GetComponent<tk2dSprite>();
			}
			return _spriteComponent;
		}
	}

	public Vector3 scale {
		get {
			return _sprite.scale;
		}
		set {
			_sprite.scale = value;
			if(_webSprite != null) {
				_webSprite.GetComponent<tk2dSprite>().scale = _sprite.scale;
			}
		}
	}

	public Color color {
		get {
			return _sprite.color;
		}
		set {
			_sprite.color = value;
			if(_webSprite != null) {
				_webSprite.GetComponent<tk2dSprite>().color = _sprite.color;
			}
		}
	}

	public void SetSprite(TSprite spriteType, string name, string webImage, bool cached = true) {

		// A repeat request for the same non-empty image returns at once, so nothing reloads. An
		// empty image name always goes through and falls back to the named sprite.
		if(!string.IsNullOrEmpty(webImage) && webImage == _webImage) {
			return;
		}

		_webImage = webImage;
		ClearWebSprite();

		if(!string.IsNullOrEmpty(webImage)) {
			Managers.Sprite.SwapSprite(_sprite, TSprite.UI, "blank_pixel", 0);
			if(cached) {
				Managers.Sprite.LoadCachedSprite(webImage, ImageLoaded, true);
			} else {
				Managers.Sprite.LoadWebSprite(webImage, ImageLoaded, true);
			}
		} else {
			Managers.Sprite.SwapSprite(_sprite, spriteType, name, 0);
		}
	}

	void ImageLoaded(GameObject sprite) {
		// A load for an image no longer asked for, or for a destroyed sprite, is dropped with its
		// collection; a load that lands replaces the child shown.
		if(this == null || sprite.name != _webImage) {
			Destroy(sprite.GetComponent<tk2dSprite>().Collection.gameObject);
			Destroy(sprite);
			return;
		}
		ClearWebSprite();
		sprite.transform.parent = transform;
		sprite.transform.localPosition = Vector3.zero;
		sprite.transform.localScale = Vector3.one;
		tk2dSprite newSprite = sprite.GetComponent<tk2dSprite>();
		// The setters only reach an existing child, so a newly attached child copies the current
		// scale and color here.
		newSprite.scale = _sprite.scale;
		newSprite.color = _sprite.color;
		sprite.SetActive(true);
		_webSprite = sprite;
	}

	void ClearWebSprite() {
		if(_webSprite != null){
			// The collection is null-checked before it is destroyed along with the child.
			tk2dSpriteCollectionData collection = _webSprite.GetComponent<tk2dSprite>().Collection;
			if(collection != null){
				Destroy(collection.gameObject);
			}
			Destroy(_webSprite);
			_webSprite = null;
		}
	}

	void OnDestroy()
	{
		ClearWebSprite();
	}
}
