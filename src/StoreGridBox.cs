/*
 * Renders one store tile from either a WarBondData or a StoreData and routes taps back to the
 * store. UpdateElement resets the tile, destroys child sprites left by earlier data, and then sets
 * the image source, cost display, countdown, discount ribbon and special icon. Web images load
 * asynchronously into ImageLoaded, which keeps a sprite only if it still matches _webImage. A
 * LocalTimer, added once per tile, calls UpdateTime to refresh the countdown.
 */
using System.Collections;
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;
using System;
using Tyrant.Data;

public class StoreGridBox : SwipeElement
{
    #region SerializeFields


    public tk2dSprite image;
    public tk2dSprite wbIcon;
    public tk2dSprite costIcon;
    public tk2dSprite discountRibbon;
    public tk2dSprite specialIcon;
    public tk2dSprite timeLeftRibbon;
    public tk2dTextMesh titleLabel;
    public tk2dTextMesh costLabel;
    public tk2dTextMesh bundleCostLabel;
    public tk2dTextMesh discountLabel;
    public tk2dTextMesh timeLeftLabel;
    public tk2dSprite blackOut;
    public InventoryCard cardDetails;

    public AudioClip buttonTappedSound;
    public StoreController storeController;
    public float refreshInterval;
    #endregion

    /// <summary>
    /// Created the first time data has an end time and then kept, so later data reuses the same
    /// timer.
    /// </summary>
    private LocalTimer _timer;
    private long endTime;
    private float _titleScale;
    /// <summary>
    /// storeData and wbData keep the last data of their kind, and isWarBondPackage tells OnTapped
    /// which one to use.
    /// </summary>
    private StoreData storeData;
    private bool isWarBondPackage;
    private WarBondData wbData;
    /// <summary>
    /// Name of the web sprite the tile is waiting for; it is null when the tile waits for none, so
    /// any late load is discarded.
    /// </summary>
    private string _webImage;

    public void Awake()
    {
        // Read once so that later shrinking is always relative to the prefab's scale rather than
        // compounding.
        _titleScale = titleLabel.transform.localScale.x;
    }

    /// <summary>
    /// Tiles are reused for different data, so every visual that one branch sets must first be
    /// reset here.
    /// </summary>
    public override void UpdateElement(int index, DataObject data)
    {
        // Hide everything first. If need be, we'll activate it below.
        timeLeftRibbon.gameObject.SetActive(false);
        discountRibbon.gameObject.SetActive(false);
        specialIcon.gameObject.SetActive(false);
        costIcon.gameObject.SetActive(false);
        if (cardDetails != null) cardDetails.gameObject.SetActive(false);

        Managers.Sprite.SwapSprite(this.GetComponent<tk2dSprite>(), TSprite.UI, "button_tile_store_item");
        image.scale = Vector3.one;
        _webImage = null;

        string discountString;
        string iconSprite;

        // Children of image are leftovers from earlier animated or web images, and their sprite
        // collections are destroyed along with them.
        foreach (Transform child in image.transform)
        {
            tk2dSprite sprite = child.gameObject.GetComponent<tk2dSprite>();
            if ( sprite != null )
            {
                Destroy(sprite.Collection.gameObject);
            }
            Destroy(child.gameObject);
        }

        // This is an exact type comparison; any other data is cast to StoreData.
        if (data.GetType() == typeof(WarBondData))
        {
            wbData = (WarBondData)data;
            isWarBondPackage = true;
            wbIcon.gameObject.SetActive(true);
            bundleCostLabel.gameObject.SetActive(false);
            titleLabel.text = string.Empty + wbData.WarBondAmount;
            titleLabel.transform.localScale = new Vector3(_titleScale,_titleScale,_titleScale);
            // A WebPicture of "0" counts as no picture, the same as null or empty.
            if (!string.IsNullOrEmpty(wbData.WebPicture) && wbData.WebPicture != "0"){
                Managers.Sprite.SwapSprite(image, TSprite.UI, "blank_pixel");
                _webImage = wbData.WebPicture;
                Managers.Sprite.LoadCachedSprite(wbData.WebPicture, ImageLoaded, true);
            }else{
                image.gameObject.SetActive(true);
                Managers.Sprite.SwapSprite(image, TSprite.UI, wbData.WarBondIcon);
            }
            costLabel.text = string.Empty + wbData.WarBondCost;
            iconSprite = wbData.SpecialIcon;
            discountString = wbData.Discount;
            // War bond tiles never show a countdown.
            endTime = 0;
        }
        else
        {
            storeData = (StoreData)data;
            isWarBondPackage = false;
            wbIcon.gameObject.SetActive(false);
            titleLabel.text = storeData.ItemTitle;
            costLabel.text = storeData.Cost;

            // Hack in Tutorial markers for the two purchase buttons
            if (storeData.PackID == 1 || storeData.PackID == 100)
            {
                // Packs 1 and 100 get fixed tutorial element IDs. Every other tile clears the ID
                // so that a reused tile does not keep one. The tile needs a TutorialElement
                // component.
                TutorialElement tut = gameObject.GetComponent<TutorialElement>();
                tut.ElementID = storeData.PackID == 1 ? "buyCardButton" : "buySilverPackButton";
                tut.OverrideMessagePosition = true;
                tut.MessagePosition = tk2dBaseSprite.Anchor.LowerCenter;
                tut.MessageOffset.y = 170f;
            }
            else
            {
                gameObject.GetComponent<TutorialElement>().ElementID = string.Empty;
            }

            // CostIcon must be non-null here; StoreController sets it for every tile it builds.
            if (storeData.CostIcon.Length > 0)
            {
                Managers.Sprite.SwapSprite(costIcon, TSprite.UI, storeData.CostIcon);
                costIcon.gameObject.SetActive(true);
            }
            else
            {
                costIcon.gameObject.SetActive(false);
            }

            // Bundle styling
            if(storeData.Bundle != null && storeData.Bundle.Length > 0)
            {
                // A bundle shows the IAP price instead of the cost icon, and a blank label while
                // that price is unknown; StoreGrid refreshes on IAP_ITEMS_UPDATED so the price can
                // appear later.
                Managers.Sprite.SwapSprite(this.GetComponent<tk2dSprite>(), TSprite.UI, "button_tile_store_featured_item");
                costIcon.gameObject.SetActive(false);
                bundleCostLabel.gameObject.SetActive(true);
                IAPManager iap = (IAPManager)Managers.IAP;
                string itemPrice = iap.GetSkuCost(storeData.Bundle);
                if(itemPrice != null)
                {
                    bundleCostLabel.text = string.Empty + itemPrice;
                }
                else
                {
                    bundleCostLabel.text = string.Empty; // No price is known at this moment!
                }
            }
            else
            {
                bundleCostLabel.gameObject.SetActive(false);
            }

            // Titles longer than 13 characters shrink to three quarters of the base scale, so a
            // base of 1.0 gives 0.75.
            if (titleLabel.text.Length > 13)
			{
				var ts = _titleScale * 0.75f;
				titleLabel.transform.localScale = new Vector3(ts,ts,ts);
			}
			else
			{
				titleLabel.transform.localScale = new Vector3(_titleScale,_titleScale,_titleScale);
			}

            iconSprite = storeData.SpecialIcon;
            discountString = storeData.DiscountString;
            endTime = storeData.EndTime;

            if (!string.IsNullOrEmpty(storeData.AnimImage)) {
                Managers.Sprite.SwapSprite(image, TSprite.UI, "blank_pixel");
                // Loads a prefab by name from Resources under Game Objects/Store and parents it to
                // the image. A child sprite wider than 320 or taller than 200 halves the prefab,
                // and one wider than 250 or taller than 140 sets it to 0.75; a later child
                // overrides an earlier one.
                Transform animated = UnityEngine.Object.Instantiate(Resources.Load("Game Objects/Store/" + storeData.AnimImage, typeof(Transform))) as Transform;
                animated.parent = image.transform;
                animated.localPosition = Vector3.zero;
                foreach(Transform child in animated.transform) {
                    tk2dSprite sprite = child.GetComponent<tk2dSprite>();
                    if (sprite != null) {
                        Bounds spriteBounds = sprite.GetBounds();
                        if (spriteBounds.size.x > 320 || spriteBounds.size.y > 200) { animated.localScale = new Vector3(0.5f, 0.5f, 0.5f); }
                        else if (spriteBounds.size.x > 250 || spriteBounds.size.y > 140) { animated.localScale = new Vector3(0.75f, 0.75f, 0.75f); }
                    }
                }
            }
            else if (!string.IsNullOrEmpty(storeData.WebImage))
            {
                Managers.Sprite.SwapSprite(image, TSprite.UI, "blank_pixel");
                _webImage = storeData.WebImage;
                Managers.Sprite.LoadCachedSprite(storeData.WebImage, ImageLoaded, true);
            }
            else
            {
                // For example, a 300 by 120 sprite is wider than 250 but within 320 by 200, so it
                // is drawn at 0.75.
                Managers.Sprite.SwapSprite(image, TSprite.UI, storeData.ItemImage);
                Bounds imageBounds = image.GetBounds();
                if (imageBounds.size.x > 320 || imageBounds.size.y > 200){
                    image.scale = new Vector3(0.5f, 0.5f, 0.5f);
                }else if (imageBounds.size.x > 250 || imageBounds.size.y > 140){
                    image.scale = new Vector3(0.75f, 0.75f, 0.75f);
                }
            }

            ServicePromoItemData promo = Managers.Store.GetPromoItem(storeData.PromoID);

            // The card preview shows only when the promo's CardID names a card that the card
            // manager knows.
            if (promo){
                int cardID = promo.CardID;

                if (Managers.Card.GetCardByID(cardID) != null) {
                    cardDetails.gameObject.SetActive(true);
                    cardDetails.LoadCard(cardID);
                }
            }
        }

        // A timed offer shows the ribbon, fills it at once instead of waiting for the first timer
        // tick, and uses the featured background.
        if (endTime > 0)
        {
            timeLeftRibbon.gameObject.SetActive(true);
            if (_timer == null)
            {
                _timer = gameObject.AddComponent<LocalTimer>();
                _timer.Interval = refreshInterval;
                _timer.NotifyMethod = "UpdateTime";
                _timer.StartTimer();
            }
            UpdateTime();
            Managers.Sprite.SwapSprite(this.GetComponent<tk2dSprite>(), TSprite.UI, "button_tile_store_featured_item");
        }
        
        if (discountString != null && discountString.Length > 0)
        {
            discountRibbon.gameObject.SetActive(true);
            discountLabel.text = discountString;
        }

        if (iconSprite != null && iconSprite.Length > 0)
        {
            this.specialIcon.gameObject.SetActive(true);
            Managers.Sprite.SwapSprite(specialIcon, TSprite.UI, iconSprite);
        }

        // Side elements of the swipe grid are dimmed, and OnTapped ignores them.
        if (_isSide)
            blackOut.gameObject.SetActive(true);
        else
            blackOut.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs when the web sprite has finished loading. It uses the same size limits as the sprite
    /// images do. A sprite of an image that the tile no longer shows is destroyed with its
    /// collection.
    /// </summary>
    private void ImageLoaded(GameObject sprite) {
        if (sprite.name != _webImage) {
            Destroy(sprite.GetComponent<tk2dSprite>().Collection.gameObject);
            Destroy(sprite);
            return;
        }
        // A kept sprite becomes a child of image, so the next UpdateElement destroys it along with
        // the other leftovers.
        sprite.transform.parent = image.transform;
        sprite.transform.localPosition = Vector3.zero;
        tk2dSprite spriteData = sprite.GetComponent<tk2dSprite>();
        Bounds spriteBounds = spriteData.GetBounds();
        if (spriteBounds.size.x > 320 || spriteBounds.size.y > 200) {
            spriteData.scale = new Vector3(0.5f, 0.5f, 0.5f);
        } else if (spriteBounds.size.x > 250 || spriteBounds.size.y > 140) {
            spriteData.scale = new Vector3(0.75f, 0.75f, 0.75f);
        }
    }
	
	private void UpdateTime()
	{
		// For example, an end time 3600 ahead of game time passes 3600 to TimeConcise.
		var timeleft = endTime - AbstractManagers.GameTime.seconds;
        timeLeftLabel.text = FormatUtils.TimeConcise(timeleft) + " left";
	}

    public override void OnTapped()
    {
        // Do nothing if not enabled or if we're a side element.
        if (!buttonEnabled || _isSide) return;

        if(isWarBondPackage) 
        {
            Messenger<WarBondData>.Broadcast("STORE_WB_ITEM_SELECTED", wbData);
        }
        else
        {
            // Packs are checked before promos, and a tile with neither ID is the war bond entry.
            if (storeData.PackID > 0)
            {
                storeController.BuyPack(storeData.PackID);
            } else if (storeData.PromoID > 0)
            {
                storeController.BuyPromoItem(storeData.PromoID);
            }
            else
            {
                storeController.AddWarBondsTapped();
            }
        }
        
        Managers.Audio.PlaySound(buttonTappedSound);

        // The tween target is captured before the 8 percent bump below, so the tile pops up and
        // eases back to its size over 0.1 seconds.
        Hashtable BuyScaleHash = new Hashtable();
        BuyScaleHash.Add("scale", this.transform.localScale);
        BuyScaleHash.Add("time", 0.1);
        iTween.ScaleTo(this.gameObject, BuyScaleHash);
        transform.localScale *= 1.08f;
    }
}
