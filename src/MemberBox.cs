/*
 * One member tile in a swipe grid: it shows the member's commander portrait, name, level, points
 * earned and an activity icon, and a row of upgrade icons centred under the portrait. A tap plays
 * a sound, passes the member to GuildController.onMemberTapped and briefly enlarges the tile. The
 * upgrade icon sprites are created lazily, once per tile, and then reused for every member shown.
 */
using System.Collections;
using DorvaDex.Data;
using UnityEngine;

public class MemberBox : SwipeElement
{
    private const int MAX_UPGRADE_LEVELS = 6;

    public tk2dSprite portrait;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh trophyLabel;
    public tk2dTextMesh gpLabel;
    
    // AUDIO #######################################################################
    public AudioClip buttonTappedSound;
    
    private ServiceGuildMemberData memberData;
    public GuildController guildController;
    
    public bool isMember;
    public string alertIconOn;
    public string alertIconOff;
    public tk2dSprite alertIconSprite;

    public string LevelIconOnSprite;
    public string LevelIconOffSprite;
    public Transform LevelIconsCenter;
    public tk2dSprite LevelIconTemplate;
    
    public Vector3 LevelIconOffset;
    
    private tk2dSprite[] _levelIcons;

    public override void UpdateElement(int index, DataObject data)
    {
        _index = index;
        // Expects ServiceGuildMemberData; any other type leaves memberData null and the next line
        // throws.
        memberData = data as ServiceGuildMemberData;

        Tyrant.Data.Card frontTroop = Managers.Card.GetCardByID(memberData.commanderID);
        // Portrait and upgrade icons change only when the card check passes; otherwise they stay
        // as they were.
        if ((DataObject)frontTroop)
        {
            Managers.Sprite.SwapSprite(portrait, TSprite.Card, frontTroop.Picture, frontTroop.BundleID);
            // The total is TotalUpgrades plus one, and icons up to the card's Level are shown
            // filled.
            this.RefreshLevelIcons(frontTroop.Level, frontTroop.TotalUpgrades + 1);
        }

        nameLabel.text = memberData.name;
        trophyLabel.text = "Level " + memberData.level;
        if (this.gpLabel != null)
        {
            this.gpLabel.text = memberData.gpEarned.ToString ("#,##0");
        }
        
        // Activity check
        bool recentlyUpdated = DorvaDex.AbstractManagers.GameTime.seconds - memberData.lastTime < 600;
        if (recentlyUpdated)
        {
            Managers.Sprite.SwapSprite(alertIconSprite, TSprite.UI, alertIconOn);
        }
        else 
        {
            Managers.Sprite.SwapSprite(alertIconSprite, TSprite.UI, alertIconOff);
        }
    }

    void CreateLevelIcons(int totalLevels)
    {
        // Every icon starts with the "off" sprite; RefreshLevelIcons sets the real state.
        _levelIcons = new tk2dSprite[totalLevels];
        for (int i = 0; i < totalLevels; i++)
        {
            tk2dSprite newSprite = Instantiate(this.LevelIconTemplate) as tk2dSprite;
            newSprite.transform.parent = this.LevelIconsCenter;
            Managers.Sprite.SwapSprite(newSprite, TSprite.UI, this.LevelIconOffSprite);
            _levelIcons[i] = newSprite;
        }
    }

    void RefreshLevelIcons(int currentLevel, int totalLevels)
    {
        if (_levelIcons == null || _levelIcons.Length == 0)
        {
            // Always creates MAX_UPGRADE_LEVELS icons, so a card with more levels shows only the
            // first six.
            this.CreateLevelIcons(MAX_UPGRADE_LEVELS);
        }

        if (_levelIcons.Length == 0)
        {
            return;
        }

        this.LevelIconsCenter.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3( this.portrait.GetBounds().center.x + this.LevelIconOffset.x, this.LevelIconsCenter.localPosition.y, this.LevelIconsCenter.localPosition.z));
        
        // Icon width scaled by the tile's x scale and truncated to an int.
        int offset = (int)(this._levelIcons[0].GetBounds().size.x * transform.localScale.x);

        // Starts half a row plus half an icon to the left so the icons centre on 0. With width 20
        // and 4 levels the start is -50 and icons land at -30, -10, 10 and 30.
        int totalLength = offset * totalLevels / 2;
        totalLength += offset / 2;
        Vector3 pos = new Vector3(-totalLength, 0, 0);
        
        int count = 1;
        foreach (tk2dSprite sprite in _levelIcons)
        {
            // Icons beyond this card's level count are hidden.
            if (count > totalLevels)
            {
                sprite.gameObject.SetActive(false);
                continue;
            }
            
            Managers.Sprite.SwapSprite(sprite, TSprite.UI, currentLevel >= count ? this.LevelIconOnSprite : this.LevelIconOffSprite);
            sprite.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(pos.x + offset, pos.y, pos.z));
            sprite.transform.localScale = this.transform.localScale;
            // The next icon is placed one offset to the right of this icon's rounded position.
            pos = sprite.transform.localPosition;
            count += 1;
            sprite.gameObject.SetActive(true);
        }
    }

    public override void OnTapped()
    {
        // Ignores taps while disabled or while the tile is in a side position.
        if (!buttonEnabled || _isSide) return;

        Managers.Audio.PlaySound(buttonTappedSound); // PLAY AUDIO
        
        guildController.onMemberTapped(memberData.userID, memberData.name, this.isMember);
        
        // Pump
        Hashtable array = new Hashtable();
        // The current scale is stored as the tween target before the tile is enlarged by 8%, so it
        // shrinks back over 0.1 seconds.
        array.Add("scale", transform.localScale);
        array.Add("time", 0.1);
        iTween.ScaleTo(gameObject, array);
        transform.localScale = transform.localScale * 1.08f;
    }
}
