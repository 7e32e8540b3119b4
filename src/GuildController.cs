/*
 * Drives the guild screen: it shows either an in-guild frame or a no-guild frame, switches tabs,
 * fills labels and lists from Managers.Guild, and turns member taps into confirm popups that
 * invite, kick, demote or promote. Data arrives through Messenger events registered in Awake, and
 * each handler reads the current state from Managers.Guild and pushes it into the widgets. The
 * private mode field records which frame is showing (0 before the first update, 1 in a guild, 2
 * without), and it steers where guild lists go and whether chat dragging works. onMemberTapped
 * stores the chosen member's id and name, and the kick and promote flows read them later.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tyrant/Guild/Guild Controller")]
public class GuildController : MonoBehaviour
{
    public GameObject inGuildFrame;
    public GameObject noGuildFrame;
    /// <summary>
    /// Frame state: 0 until onMyGuildUpdated first runs, 1 while in a guild, 2 while not. Only a
    /// change of this value resets the tab, so repeated guild updates leave the user on the tab
    /// they chose.
    /// </summary>
    private int mode = 0;
    /// <summary>
    /// Each tab is selected by comparing its buttonID with the id passed to setTab.
    /// </summary>
    [SerializeField] private List<TabButton> tabs;
    /// <summary>
    /// Indexed by the rank type given to OnGuildRank, so entry 0 is guild rating, 1 war, 2 raid and
    /// 3 conquest.
    /// </summary>
    [SerializeField] private List<tk2dSprite> rankingButtons;
    /// <summary>
    /// Indexed by OnSort in the order rank, rating, points, activity (0 to 3).
    /// </summary>
    [SerializeField] private List<tk2dSprite> sortButtons;
    [SerializeField] private FortressController fortressPanel;
    
    public tk2dTextMesh guildNameLabel;
    public tk2dTextMesh ratingLabel;
    public tk2dTextMesh guildPointsLabel;
    public tk2dTextMesh guildSuppliesLabel;
    public tk2dSprite guildSuppliesIcon;
    public tk2dTextMesh membersLabel;
    public tk2dTextMesh messageLabel;
    public tk2dTextMesh recruitmentStatusLabel;
    public tk2dTextMesh minRatingLabel;
    public MemberList memberList;
    public MemberList recruitsList;
    public GuildList topGuildsList;
    public GuildList recruitingGuildsList;
    public GuildList inviteGuildsList;
    public tk2dTextMesh chatLog;
    public tk2dTextMesh RecruitSearchSlot;

// Verbose clock code
    public tk2dTextMesh timeLabel;
    /// <summary>
    /// Created once in Start and calls UpdateTime every refreshInterval seconds.
    /// </summary>
    private LocalTimer _timer;
    public float refreshInterval = 1.0f;
    
    public GameObject chatButton;
    public GameObject chatInput;
    public tk2dTextMesh chatLabel;
    private string _chatText = "Type chat...";
    
    // Chat drag
    private float _chatDragRate = 1.4f;
    
    /// <summary>
    /// True only while the recruits tab is open, so tapping a non-member offers an invite only
    /// there.
    /// </summary>
    private bool viewingRecruits = false;
    
    /// <summary>
    /// The id and name of the last tapped member, kept for the confirm callbacks that run after the
    /// popup closes.
    /// </summary>
    private string user_id;
    private string memberName;
    
    public tk2dButton editSettingsButton;
    public ConfirmPopup confirmPopup;
    public MemberProfilePopup profilePopup;
    public EditSettingsPopup editSettingsPopup;
    [SerializeField] private tk2dButton donateButton;
    [SerializeField] private Popup donatePopup;
    
    // AUDIO #######################################################################
    public AudioClip TabSound;
    public AudioClip ButtonTappedSound;

    public AudioClip fanfare;
    
    private const string _ratingMessage = "Guild Rating is earned by increasing personal Battle Rating. Each player in the Guild contributes to the Guild Rating.";
    private const string _pointsMessage = "Guild Points are earned through event missions and can be spent on Fortress cards for Wars and Raids.";
    private const string _suppliesMessage = "Guild Supplies are earned by completing Quests. Each player in the Guild contributes to the supply.";

    private void Awake()
    {
        // Both guild updates and invite updates go to onMyGuildUpdated, because its no-guild
        // branch also refreshes the invite list.
        Messenger.AddListener("MY_GUILD_UPDATED", new Callback(onMyGuildUpdated));
        Messenger.AddListener("GUILD_INVITES_UPDATED", new Callback(onMyGuildUpdated));
        Messenger.AddListener("RECRUITS_UPDATED", new Callback(onRecruitsUpdated));
        Messenger.AddListener("GUILD_LIST_UPDATED", new Callback(onGuildListUpdated));
        Messenger.AddListener("GUILD_CHAT_UPDATED", new Callback(onGuildChatUpdated));
    }

    void OnDestroy()
    {
        // Each removal builds a new delegate for the same method and target, which compares equal
        // to the registered one. Any exception thrown here is swallowed.
        try
        {
            Messenger.RemoveListener("MY_GUILD_UPDATED", new Callback(onMyGuildUpdated));
            Messenger.RemoveListener("GUILD_INVITES_UPDATED", new Callback(onMyGuildUpdated));
            Messenger.RemoveListener("RECRUITS_UPDATED", new Callback(onRecruitsUpdated));
            Messenger.RemoveListener("GUILD_LIST_UPDATED", new Callback(onGuildListUpdated));
            Messenger.RemoveListener("GUILD_CHAT_UPDATED", new Callback(onGuildChatUpdated));
        } catch { }
    }
    
    private void Start()
    {
        Managers.Tutorial.SendEvent("nav", "guild");
        Managers.Tutorial.SendEvent("inCombat", "0");
        
        chatButton.SetActive(true);
        chatInput.SetActive(false);

        // Runs before the tab choice below, so the correct frame is active and mode is set when a
        // tab is selected.
        onMyGuildUpdated();
        OnSortRank();

        // Update clock
        if (_timer == null)
        {
            _timer = gameObject.AddComponent<LocalTimer>();
            _timer.Interval = this.refreshInterval;
            _timer.NotifyMethod = "UpdateTime";
            _timer.StartTimer();
        }
        
        UpdateTime();

        string navTarget = null;

        // The screen can be opened with a "guild" parameter naming a target such as "members" or
        // "war".
        if (Managers.ScreenMgr.ScreenParams.ContainsKey("guild"))
        {
            navTarget = Managers.ScreenMgr.ScreenParams["guild"];
        }

        // Priority in a guild: a "members" target first, then an active conquest, raid or war
        // event, and otherwise the info tab.
        if (Managers.Guild.IsInGuild)
        {
            if (navTarget == "members")
            {
                onMembersTapped();
            }
            else if (Managers.Conquest.IsConquestEventActive)
            {
                // Note: We are using Conquest info for raids also
                onWarsTapped();
            }
            else if (Managers.Raid.IsRaidEventActive)
            {
                onWarsTapped();
                // During a raid the fortress panel starts on its right side.
                fortressPanel.StartOnRight();
            }
            else if (Managers.Guild.IsWarEventActive)
            {
                onWarsTapped();

                // A "war" target opens the fortress panel on its right side; any other target
                // opens the war event view.
                if (navTarget == "war")
                {
                    fortressPanel.StartOnRight();
                }
                else
                {
                    fortressPanel.onWarEventTapped();
                }
            }
            else
            {
                onMyGuildInfoTapped();
            }
        }
        else
        {
            onNoGuildInfoTapped();
        }
    }

    private void setTab(string buttonID)
    {
        // Cleared on every tab change; onRecruitsTapped sets it again after calling this.
        viewingRecruits = false;

        // Closing the keyboard and restoring the placeholder stops a half-typed chat message from
        // carrying over to another tab.
        Managers.ScreenMgr.keyboard.cancelKeyboard();
        chatLabel.text = _chatText;

        foreach (TabButton tab in tabs)
        {
            tab.setSelected(tab.buttonID == buttonID);
        }

        PagedGrid.CheckForTop(true);
    }

// NO GUILD !
	
    public void onNoGuildInfoTapped()
    {
        this.setTab("noGuildInfo");
    }
    public void onNoGuildListTapped()
    {
        this.setTab("noGuildList");
        Managers.Guild.loadRecruitingGuilds();
    }
    public void onNoGuildInvitesTapped()
    {
        this.setTab("noGuildInvites");
        Managers.Guild.updateGuild();
        // Fills the recruits list from whatever Managers.Guild already holds, without waiting for
        // the update above.
        this.onRecruitsUpdated();
    }
	
// HAS GUILD !
	
    public void onMyGuildInfoTapped()
    {
        this.setTab("myGuildInfo");
        Managers.Guild.updateGuild();
    }
    public void onMembersTapped()
    {
        this.setTab("membersPanel");
        Managers.Guild.updateGuild();
    }
    public void onTopGuildListTapped()
    {
        this.setTab("topGuildList");
        // Assigning rankType again reloads the ranking that is currently selected and highlights
        // its button.
        this.OnGuildRank(this.topGuildsList.rankType);
    }
    public void onRecruitsTapped()
    {
        this.setTab("recruitsPanel");
        Managers.Guild.updateGuild();
        Managers.Guild.loadRecruits(string.Empty);
        // Set after setTab, because setTab clears it.
        this.viewingRecruits = true;
    }
    public void onWarsTapped()
    {
        this.setTab("warsPanel");
        Managers.Guild.updateGuild();
		// A raid fetches raid info; otherwise the guild's wars are refreshed.
		if (Managers.Raid.IsRaidEventActive) {
			Managers.Raid.getRaidInfo ();
		} else  {
			Managers.Guild.updateWars ();
		}
        Managers.Tutorial.SendEvent("nav", "guildfortress");
    }

    public void leaveGuild()
    {
        // The callback runs only if the user confirms in the popup.
        this.confirmPopup.setConfirmCallback(new Callback(confirmLeaveGuild));
        this.confirmPopup.OpenPopup("Leave Guild", "Are you sure you want to leave this guild?");
    }
    public void confirmLeaveGuild()
    {
        Managers.Guild.leaveGuild();
    }

    public void onEditSettings()
    {
        Managers.ScreenMgr.keyboard.cancelKeyboard();
        chatLabel.text = _chatText;
        this.editSettingsPopup.OpenPopup();
    }

    public void OnSortRank()
    {
        memberList.SortByRank();
        // Rank sorting is the default, and Start applies it before any list data is shown.
        OnSort(0);
    }
    public void OnSortRating()
    {
        memberList.SortByRating();
        OnSort(1);
    }
    public void OnSortPoints()
    {
        memberList.SortByPoints();
        OnSort(2);
    }
    public void OnSortActivity()
    {
        memberList.SortByActivity();
        OnSort(3);
    }

    /// <summary>
    /// Highlights sortButtons[selected] and greys the rest, then re-sends the member data so
    /// MemberList sorts it with the new sort type. An index outside the list throws.
    /// </summary>
    private void OnSort(int selected)
    {
        foreach (tk2dSprite rankButton in sortButtons)
        {
            if (sortButtons[selected] == rankButton)
                rankButton.color = Color.white;
            else
                rankButton.color = Color.grey;
        }
        if (Managers.Guild.IsInGuild) {
            // Skipped without a guild, since myGuildData is read only while IsInGuild is true.
            memberList.setData(Managers.Guild.myGuildData.members);
        }
    }
    public void OnGuildBR()
    {
        this.OnGuildRank(0);
    }
    public void OnWarRank()
    {
        this.OnGuildRank(1);
    }
    public void OnRaidRank()
    {
        this.OnGuildRank(2);
    }
    public void OnConquestRank()
    {
        this.OnGuildRank(3);
    }
    /// <summary>
    /// Highlights the chosen ranking button, then sets topGuildsList.rankType, whose setter starts
    /// loading that ranking.
    /// </summary>
    private void OnGuildRank(int selected)
    {
        foreach (tk2dSprite rankButton in rankingButtons)
        {
            if (rankingButtons[selected] == rankButton)
                rankButton.color = Color.white;
            else
                rankButton.color = Color.grey;
        }
        topGuildsList.rankType = selected;
    }

    public void onMemberTapped(string user_id, string memberName, bool isMember)
    {
        this.user_id = user_id;
        this.memberName = memberName;
        
        if (isMember) 
        {
            // Open the member profile popup dialog
            this.profilePopup.OpenPopup();
            this.profilePopup.setMember(user_id, memberName);
        }
        else 
        {
            // Check for recruitment privileges
            if (Managers.Guild.getMyRank() == 1)
            {
                Managers.ScreenMgr.Say("You do not have Recruitment privileges.");
                return;
            }
            // Outside the recruits tab, tapping a non-member does nothing beyond the log line.
            if (this.viewingRecruits) 
            {
                this.confirmPopup.setConfirmCallback(new Callback(onInviteUser));
                this.confirmPopup.OpenPopup("Invite", "Invite " + memberName + " to your guild?");
            }
        }
        
        Debug.Log("Tapped on user="+user_id);
    }
    
    public void kickUser()
    {
        // Acts on the member stored by the last onMemberTapped. A member (1) gets a kick prompt
        // and an officer (21) gets a demote prompt. Any other rank, such as the leader's 31, opens
        // no popup.
        int userRank = Managers.Guild.getRank(user_id);
        string message = string.Empty;
        switch (userRank)
        {
            case 1:
                message = "Remove " + memberName + " from your guild?";
                this.confirmPopup.setConfirmCallback(new Callback(onKickUser));
                this.confirmPopup.OpenPopup("Kick", message);
                break;
            case 21:
                message = "Demote " + memberName + " to member?";
                this.confirmPopup.setConfirmCallback(new Callback(onDemoteUser));
                this.confirmPopup.OpenPopup("Demote", message);
                break;
        }
    }
    public void promoteUser()
    {
        // A member (1) is offered officer and an officer (21) is offered leader.
        int userRank = Managers.Guild.getRank(user_id);
        string message = string.Empty;
        switch (userRank)
        {
            case 1:
                message = "Make " + memberName + " a Guild Officer?";
                this.confirmPopup.setConfirmCallback(new Callback(onPromoteUserOfficer));
                break;
            case 21:
                message = "Make " + memberName + " the new Guild Leader?";
                this.confirmPopup.setConfirmCallback(new Callback(onPromoteUserLeader));
                break;
            // Other ranks return before the popup opens, so no callback is shown to the user.
            default:
                return;
        }
        this.confirmPopup.OpenPopup("Promote", message);
    }
    
    private void onInviteUser()
    {
        Managers.Guild.invitePlayer(user_id);
    }
    private void onKickUser()
    {
        Managers.Guild.kickPlayer(user_id);
    }
    private void onDemoteUser()
    {
        // Rank values used by these callbacks: 1 member, 21 officer, 31 leader.
        Managers.Guild.setMemberRank(user_id, 1);
    }
    private void onPromoteUserOfficer()
    {
        Managers.Guild.setMemberRank(user_id, 21);
    }
    private void onPromoteUserLeader()
    {
        Managers.Guild.setMemberRank(user_id, 31);
    }

    private const string timePrefix = "Universal Time:\n";

	const int secondsPerDay = 86400;
    private void UpdateTime()
    {
        // Keeps only the remainder within one day; for example 90061 seconds gives 3661, one hour,
        // one minute and one second into the day.
        this.timeLabel.text = timePrefix + FormatUtils.TimeDigital( (DorvaDex.AbstractManagers.GameTime.seconds % GuildController.secondsPerDay), true );
    }

    /// <summary>
    /// Refreshes every in-guild widget from myGuildData, or in the no-guild state shows the invite
    /// list. It also moves the user to the matching info tab when the frame state changes.
    /// </summary>
    public void onMyGuildUpdated()
    {
        if (Managers.Guild.IsInGuild)
        {
            inGuildFrame.gameObject.SetActive(true);
            noGuildFrame.gameObject.SetActive(false);

            guildNameLabel.text = Managers.Guild.myGuildData.name;
            ratingLabel.text = "" + Managers.Guild.myGuildData.totalRating.ToString("#,##0");
			guildPointsLabel.text = Managers.Guild.myGuildData.guildPoints.ToString("#,##0");
            
			minRatingLabel.text = "Minimum Level " + Managers.Guild.myGuildData.minLevel;
			
			int itemID = Managers.Guild.myGuildData.supplyItem;
			// With a supply item id of 0 or less, the supplies label and icon keep whatever they
			// showed before.
			if (itemID > 0)
			{
				string supplySprite = Managers.Item.GetItemByID(itemID).picture;
				guildSuppliesLabel.text = Managers.Guild.getNumItem(itemID).ToString ("#,##0");
				Managers.Sprite.SwapSprite(guildSuppliesIcon, TSprite.UI, supplySprite);
			}

            membersLabel.text = "Members: " + Managers.Guild.myGuildData.numMembers + "/" + Managers.Guild.myGuildData.maxMembers;

            messageLabel.text = "" + Managers.Guild.myGuildData.message;

            memberList.setData(Managers.Guild.myGuildData.members);
            
            onGuildChatUpdated();
            
            // Recruitment Status
            switch (Managers.Guild.myGuildData.recruitmentStatus)
            {
                case 0:
                    this.recruitmentStatusLabel.text = "Recruitment: Open";
                    break;
                case 1:
                    this.recruitmentStatusLabel.text = "Recruitment: Invite-only";
                    break;
                case 2:
                    this.recruitmentStatusLabel.text = "Recruitment: Closed";
                    break;
            }
            
            // Only the leader of the guild can see the edit guild settings button
            this.editSettingsButton.gameObject.SetActive(Managers.Authentication.UserID == Managers.Guild.myGuildData.leader_id);
            this.donateButton.gameObject.SetActive(Managers.Guild.donationsEnabled);
            this.guildSuppliesLabel.gameObject.SetActive(Managers.Guild.suppliesEnabled);
       
            // On the first update, or on joining a guild, the view jumps to the info tab; later
            // updates keep the current tab.
            if (mode != 1)
            {
                onMyGuildInfoTapped();
            }
            
            mode = 1;
        }
        else // state: no guild
        {
            inGuildFrame.gameObject.SetActive(false);
            noGuildFrame.gameObject.SetActive(true);
			// The invites list is only replaced when one has loaded.
			if (Managers.Guild.guildInvites != null) {
				inviteGuildsList.setData(Managers.Guild.guildInvites);
			}
            if (mode != 2)
            {
                onNoGuildInfoTapped();
            }

            mode = 2;
        }
    }

    public void onRecruitsUpdated()
    {
        if (Managers.Guild.recruitsList != null)
        {
            recruitsList.setData(Managers.Guild.recruitsList);
        }
    }

    public void onGuildListUpdated()
    {
        if (Managers.Guild.topGuilds != null)
        {
            // The same topGuilds data fills the top-guilds list in a guild and the recruiting list
            // without one.
            if (mode == 1)
            {
                topGuildsList.setData(Managers.Guild.topGuilds);
            }
            else 
            {
                recruitingGuildsList.setData(Managers.Guild.topGuilds);
            }
        }
    }

    public void onGuildChatUpdated()
    {
        chatLog.text = Managers.Guild.getGuildChat();
        // New chat resets the log to its top position, undoing any drag.
        setChatOffset(0f);
    }

    public void onSendChatTapped()
    {
        // No update callback is passed here, so the chat label does not show typing live, unlike
        // onChatInputTapped.
        Managers.ScreenMgr.keyboard.openKeyboard(string.Empty, null, new CallbackCompleteKeyboard(this.onChatMessageConfirmed), null, 125);
    }

    public void onChatMessageConfirmed(string message)
    {
        Debug.Log("Sending chat message="+message);
        // Square brackets are removed and each ^ is doubled before sending.
        message = message.Replace("[", string.Empty);
        message = message.Replace("]", string.Empty);
        message = message.Replace("^", "^^");
        // A message that becomes empty after stripping, such as "[]", is not sent.
        if (message != null && message.Length > 0)
        {
            Managers.Guild.sendFactionChat(message);
        }
        chatLabel.text = _chatText;
    }
    
    public void onChatInputTapped()
    {
        Managers.ScreenMgr.keyboard.openKeyboard(string.Empty, new CallbackUpdateKeyboard(this.onChatMessageUpdated), new CallbackCompleteKeyboard(this.onChatMessageConfirmed), null, 125);
    }

    /// <summary>
    /// Shows the end of the text being typed. First only the last 30 characters are kept, then two
    /// characters at a time are dropped from the front until the estimated width is 300 or less.
    /// </summary>
    public void onChatMessageUpdated(string message, string cursor)
    {
        if (message.Length > 30) {
            message = message.Substring(message.Length - 30);
        }
        bool chop = true;
        while (chop) {
            if (chatLabel.GetEstimatedMeshBoundsForString(message).size.x > 300) {
                message = message.Substring(2);
            } else {
                chop = false;
            }
        }
        chatLabel.text = message + cursor;
    }

    public void onSearchTextTapped()
    {
        Managers.ScreenMgr.keyboard.openKeyboard(string.Empty, new CallbackUpdateKeyboard(onSearchTextUpdated), new CallbackCompleteKeyboard(onSearchTextCompleted), null, 0);
    }

    public void onSearchTextUpdated(string message, string cursor)
    {
        this.RecruitSearchSlot.text = message + cursor;
    }
    public void onSearchTextCompleted(string message)
    {
        this.RecruitSearchSlot.text = message;
    }

    public void onSearchTextCanceled()
    {
        this.RecruitSearchSlot.text = string.Empty;
    }

    public void onSearchButtonTapped()
    {
        // Closes the keyboard before the slot text is read.
        Managers.ScreenMgr.keyboard.completeKeyboard();
        string searchTerm = this.RecruitSearchSlot.text;
        // An empty search sends nothing; onRecruitsTapped is the path that loads recruits with an
        // empty term.
        if (searchTerm.Length > 0)
        {
            Managers.Guild.loadRecruits(searchTerm);
        }
    }

    public void RatingTapped()
    {
        Managers.ScreenMgr.Say(_ratingMessage);
    }

    public void PointsTapped()
    {
        Managers.ScreenMgr.Say(_pointsMessage);
    }

    public void SuppliesTapped()
    {
        Managers.ScreenMgr.Say(_suppliesMessage);
    }

    public void OnDonateButton()
    {
        this.donatePopup.OpenPopup();
    }

    protected virtual void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled screen gets no drag events.
        FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
    }
    protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        if (mode != 1)
        {
            return;
        }
    }

    protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        // Dragging scrolls the chat log only in the in-guild state.
        if (mode != 1)
        {
            return;
        }

        // The drag is scaled by 1.4 and clamped between 500 minus the chat mesh height and 0. For
        // a mesh 800 high the range is -300 to 0, so a drag of 100 from -50 gives 90, which is
        // clamped to 0. If the mesh is under 500 high, the lower bound is positive and the second
        // clamp pins the log at 0.
        float newY = this.chatLog.transform.localPosition.y + delta.y*_chatDragRate;
        Bounds chatSize = chatLog.GetComponent<MeshFilter>().sharedMesh.bounds;
        if (newY < -chatSize.size.y+500)
        {
            newY = -chatSize.size.y+500;
        }
        
        if (newY > 0)
        {
            newY = 0;
        }

		this.setChatOffset(newY);
    }

	/// <summary>
	/// Changes only the log's local y, keeping its x and z.
	/// </summary>
	private void setChatOffset(float newY) {
		this.chatLog.transform.localPosition = new Vector3(this.chatLog.transform.localPosition.x, newY, this.chatLog.transform.localPosition.z);
	}
	
    protected void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (mode != 1)
        {
            return;
        }
    }
}
