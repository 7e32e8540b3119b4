/*
 * Loads the static card data at startup and answers queries about cards, skill types, unit types,
 * card levels, upgrade and fusion chains, skill text and buyback costs. Startup runs the LoadData
 * coroutine, and OnDataLoaded finishes loading only once both the general data and the cards are
 * in. In JSON mode those two halves arrive by separate paths and in either order. _Cards and
 * cardLookup are shared by every query and are kept in step, with the first card of each ID kept.
 * The card list can also be written to and read from a versioned binary file in persistent
 * storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Synapse.Utils;
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;
using Random = System.Random;

using Runtime = System.Runtime;

[AddComponentMenu("Tyrant/Managers/Card Manager")]
public partial class CardManager : GameManager
{
	
    public bool LoadFromJSON;//used mainly for debug but possibly whther loading from json should be option for live
    public int SaveDataVersion = 1;
    public String SaveCardLocation;

    /// <summary>
    /// Full path of the binary card file, which is SaveCardLocation under the platform's persistent
    /// data folder.
    /// </summary>
    public String Filename {
        get {
            return Application.persistentDataPath + "/" + SaveCardLocation;
        }
    }

    private List<Card> _Cards;
    private List<CardSet> _CardSets;
    private List<SkillType> _SkillTypes;
    private List<UnitType> _UnitTypes;
    private List<CardLevel> _CardLevels;

    private StaticDataProvider<Card, CardMapper> _CardDS;
    private StaticDataProvider<CardSet, CardSetMapper> _CardSetDS;
    private StaticDataProvider<SkillType, SkillTypeMapper> _SkillTypeDS;
    private StaticDataProvider<UnitType, UnitTypeMapper> _UnitTypeDS;
    private StaticDataProvider<CardLevel, CardLevelMapper> _CardLevelDS;

    /// <summary>
    /// Maps a card ID to the first Card loaded with that ID; GetCardByID tries it before searching
    /// _Cards.
    /// </summary>
    Dictionary <int,Card> cardLookup;

    /// <summary>
    /// Keyed by "fusionLevel.level" as GetDominionLevelData builds it, for example fusion 2, level
    /// 3 gives "2.3".
    /// </summary>
    Dictionary<string, ServiceDominionLevelData> dominionLevelData;

    /// <summary>
    /// Completion flags for the two halves of loading; OnDataLoaded needs both set before it
    /// finishes.
    /// </summary>
    private bool _isDataLoaded;
    private bool _isCardLoaded;

    // Use this for initialization
    public override void Startup()
    {
        _status = TManagerStatus.Initializing;
        // Hands over the raw cards and levels documents, with OnDataLoaded as the callback that
        // runs when the coroutine ends.
        StartCoroutine(LoadData(Managers.Data.GetData("cardsdata"), Managers.Data.GetData("levelsdata"), OnDataLoaded));

    }
    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    /// <summary>
    /// The cards document holds the card sets, skill types, unit types and cards; the levels
    /// document the card levels. The cards of each extra card file the server listed are added
    /// after the main ones, the first card of an ID winning. With LoadFromJSON the cards come from
    /// getCardData through onCardData instead, and OnDataLoaded waits for both halves.
    /// </summary>
    private IEnumerator LoadData(string cardsXml, string levelsXml, Callback callback)
    {
        Debug.Log("card data starting to load...");

        if (LoadFromJSON)
        {
            // The service request runs alongside this coroutine, and its callback onCardData fills
            // _Cards and cardLookup on its own schedule.
            StartCoroutine(_service.GetCardData(onCardData));
        }

        var doc = XMLParser.ToXmlDoc(cardsXml);

        // Yields between steps so that parsing is spread over several frames rather than blocking
        // one.
        yield return null;

        _CardSetDS = new StaticDataProvider<CardSet, CardSetMapper>(doc);
        _CardSets = _CardSetDS.SelectAll();
        _SkillTypeDS = new StaticDataProvider<SkillType, SkillTypeMapper>(doc);
        _SkillTypes = _SkillTypeDS.SelectAll();
        _UnitTypeDS = new StaticDataProvider<UnitType, UnitTypeMapper>(doc);
        _UnitTypes = _UnitTypeDS.SelectAll();

        yield return null;

        // In JSON mode the cards in the XML are skipped and _isCardLoaded stays false until
        // onCardData sets it.
        if (!LoadFromJSON)
        {
            _CardDS = new StaticDataProvider<Card, CardMapper>(doc);
            _Cards = new List<Card>();
            // The lookup must exist before addCardData, which checks it to skip repeated IDs.
            cardLookup = new Dictionary<int, Card>();
            addCardData(_CardDS.SelectAll());

            if (Managers.Data.cardFileKeys != null)
            {
                foreach (string key in Managers.Data.cardFileKeys)
                {
                    // Yields once before each extra file is parsed. The files are merged in list
                    // order, so an earlier file wins on a shared ID.
                    yield return null;
                    addCardData(new StaticDataProvider<Card, CardMapper>(Managers.Data.GetOptionalData(key)).SelectAll());
                }
            }

            Debug.Log(_Cards.Count + " cards loaded");
            _isCardLoaded = true;

            yield return null;
        }

        // The levels provider is built from the raw levels string rather than from the parsed
        // cards document.
        _CardLevelDS = new StaticDataProvider<CardLevel, CardLevelMapper>(levelsXml);
        _CardLevels = _CardLevelDS.SelectAll();

        _isDataLoaded = true;
        // OnDataLoaded returns without effect here if the JSON cards have not arrived yet, and it
        // runs again from onCardData when they do.
        callback();
    }


    /// <summary>
    /// Appends only cards whose ID is not yet in cardLookup, keeping the list and lookup in step.
    /// For example, if the main file and an extra file both hold ID 5, the main file's card stays.
    /// Both collections must already be created.
    /// </summary>
    public void addCardData(List<Card> cards)
    {
        foreach (Card card in cards)
        {
            if (!cardLookup.ContainsKey(card.ID))
            {
                
                this._Cards.Add(card);
                cardLookup.Add(card.ID, card);
            }
        }
    }

    /// <summary>
    /// Replaces _Cards with the response's list and rebuilds the lookup. Dictionary.Add throws if
    /// the response repeats an ID, unlike addCardData.
    /// </summary>
    public void onCardData(GetCardsDataResponse response)
    {
        _Cards = response.Cards;
        
        Debug.Log("JSON Parsing itself took: " + response.LoadTime + "seconds");

        Synapse.Utils.AppUtil.LogDebug("card list created");

        //populate hash table
        cardLookup = new Dictionary<int, Card>();
        foreach (Card card in _Cards)
        {   
            cardLookup.Add(card.ID, card);
        }

 
        Synapse.Utils.AppUtil.LogDebug(_Cards.Count + " cards loaded");
        _isCardLoaded = true;
        // This finishes loading only if LoadData has already set _isDataLoaded; otherwise
        // LoadData's own callback finishes it later.
        OnDataLoaded();
    }

    /// <summary>
    /// Copies each fused card's set from its previous direct fusion. Because the cards are visited
    /// in list order, a parent that is itself fused passes on its own set only if it was visited
    /// earlier. A parent ID of zero or less means no previous fusion.
    /// </summary>
    public void InheritCardSets()
    {
        foreach (Card card in _Cards)
        {
                // first fusionable card upgrades to next fusion level and inherits card set
                if (card.FusionLevel > 0)
                {
                    int fusionParentId = Managers.Fusion.GetPrevDirectFusion(card.ID);
                    if (fusionParentId > 0)
                        card.CardSet = Managers.Card.GetCardByID(fusionParentId).CardSet;
                }
        }
    }

    public List<UnitType> getUnitTypes()
    {

        return this._UnitTypes;
    }
    public List<SkillType> getSkillTypes()
    {
        return this._SkillTypes;
    }

    public string GetCardTypeName(int cardTypeID)
    {
        // This text is returned when no unit type has the given ID.
        string cardTypeName = "Incorrect Type";
        UnitType type = _UnitTypes.Find(t => t.ID == cardTypeID);
        if (type != null)
            cardTypeName = type.Name;
        return cardTypeName;
    }

    private void OnDataLoaded()
    {   
        // Returns until both halves are loaded, so the body runs once for each pair of flags.
        if (!(_isDataLoaded && _isCardLoaded))
        {
            return;
        }

        Debug.Log("cards loaded");

        // Clears the flags so that a second call cannot finish loading again.
        _isDataLoaded = false;
        _isCardLoaded = false;

        if (Managers.Initialization.LastResponse.extraCards != null)
        {
            // Cards from the initialization response go through addCardData, so they never replace
            // a card whose ID was already loaded.
            addCardData(Managers.Initialization.LastResponse.extraCards);
        }
        _status = TManagerStatus.Started;
    }

    public List<Card> GetAllCards()
    {

        // Returns a new empty list before loading. After loading it returns the live list, so
        // changes to the result change the manager's cards.
        return _Cards != null ? _Cards : new List<Card>();
    }

    public Card GetCardByID(int cardID)
    {
        // Falls back to a linear search, which covers cards in _Cards but not in the lookup, and
        // returns null if none matches.
        if(cardLookup != null && cardLookup.ContainsKey(cardID))
            return cardLookup[cardID];
        return _Cards.Find(c => c.ID == cardID);
    }

    public SkillType GetSkillTypeByID(string skillTypeID)
    {
        return _SkillTypes.FirstOrDefault(st => st.SkillTypeID == skillTypeID);
    }
    public SkillType GetSkillTypeByStatus(string statusFlag)
    {
        return _SkillTypes.FirstOrDefault(st => st.StatusFlag == statusFlag);
    }
    public UnitType GetUnitTypeByID(int unitTypeID)
    {
        // Searched through the provider rather than through the _UnitTypes list.
        return _UnitTypeDS.FindByID(unitTypeID);
    }

    /// <summary>
    /// Turns inventory entries into Card references, one per unit of quantity, and skips unknown
    /// IDs. For example, {ID 7, quantity 3} gives the same card three times, or once when
    /// ignoreInventory is true. A quantity of zero or less adds nothing in either mode.
    /// </summary>
    public List<Card> BuildFromCardData(List<ServiceCardData> cardDataList, bool ignoreInventory)
    {
        List<Card> cardList = new List<Card>();
        foreach (ServiceCardData cardData in cardDataList)
        {
            Card card = GetCardByID(cardData.CardID);
            if (card == null)
                continue;
            if (ignoreInventory && cardData.Quantity > 0)
                cardList.Add(card);
            else
            {
                for (int i = 0; i < cardData.Quantity; i++)
                    cardList.Add(card);
            }
        }
        return cardList;
    }

    public CardLevel GetCardLevel(Card card)
    {
        // Null when no level row matches both the card's level and its rarity.
        return _CardLevels.FirstOrDefault(cl => cl.Level == card.Level && cl.Rarity == card.Rarity );
    }
    /// <summary>
    /// Needs a level row for the card. The cost is nonzero only when BuybackCost has an entry for
    /// the card's fusion level. With a discount the salvage value is charged instead: Salvage at
    /// fusion 0, otherwise FusionSalvage for that fusion level. For example, BuybackCost[1] = 50
    /// and number 3 with no discount gives 150.
    /// </summary>
    public int GetBuybackCost(Card card,int number)
    {
        bool isDiscountActive = Managers.Buyback.IsDiscountActive(card.ID);

        CardLevel cardLevel = GetCardLevel(card);

        if ((cardLevel.BuybackCost != null) && cardLevel.BuybackCost.ContainsKey(card.FusionLevel))
        {
            if (isDiscountActive)
            {
                if (card.FusionLevel == 0)
                    return cardLevel.Salvage * number;
                else
                    return cardLevel.FusionSalvage[card.FusionLevel] * number;
            }
            return cardLevel.BuybackCost[card.FusionLevel] * number;
        }
        return 0;
    }

    public Card GetNextCardUpgrade(Card card)
    {
        if(card == null)
        {
            return null;
        }

        // An explicit next ID wins; otherwise the first card that names this one as its upgrade
        // parent is used, or null if there is none.
        if (card.NextUpgradeID != 0)
        {
            return GetCardByID(card.NextUpgradeID);
        }
        return _Cards.FirstOrDefault(c => c.UpgradeParentID == card.ID);

    }
    public Card GetFullCardUpgrade(Card card)
    {
        Card tmp = card;
        // Follows next upgrades while the next card converts to true and has a different ID, and
        // returns the last one reached. For example, A to B to C gives C. The chain must end or
        // reach a card that points to itself.
        for (Card next = GetNextCardUpgrade (tmp); next && next.ID != tmp.ID; tmp = next, next = GetNextCardUpgrade (tmp));
        return tmp;
    }

    /// <summary>
    /// Climbs upgrade parents to the root card, whose ParentID equals its own ID, then repeats from
    /// the previous direct fusion. The result is the root of the earliest fusion.
    /// </summary>
    public Card GetBaseFusionCard(Card card)
    {
        while(card.ID != card.ParentID)
        {
            card = GetCardByID(card.UpgradeParentID);
        }
        int fusionID = Managers.Fusion.GetPrevDirectFusion(card.ID);
        if (fusionID > 0)
            return GetBaseFusionCard(Managers.Card.GetCardByID(fusionID));
        return card;
    }

    /// <summary>
    /// The reverse of GetBaseFusionCard: it fully upgrades the card, moves to the next direct
    /// fusion, and repeats, returning the last upgrade of the last fusion.
    /// </summary>
    public Card GetMaxFusionUpgrade(Card card)
    {
        Card tmp = GetFullCardUpgrade(card);
        int nextFusionID = Managers.Fusion.GetNextDirectFusion(tmp.ID);
        if (nextFusionID > 0)
            return GetMaxFusionUpgrade(GetCardByID(nextFusionID));
        return tmp;
    }

    public void SetDominionLevelData(Dictionary<string, ServiceDominionLevelData> data)
    {
        dominionLevelData = data;
    }
    public ServiceDominionLevelData GetDominionLevelData(int fusionLevel, int level)
    {
        string key = String.Empty + fusionLevel + "." + level;
        // Null both before SetDominionLevelData has been called and when the key is missing.
        if (dominionLevelData == null || !dominionLevelData.ContainsKey(key))
            return null;
        return dominionLevelData[key];
    }

    
    /// <summary>
    /// Lists the given card and each upgrade parent up to the root, starting with the given card.
    /// For example, C with parent B and root A gives [C, B, A]. Every ID on the chain must resolve
    /// to a card.
    /// </summary>
    public List<int> GetPrevUpgrades(int card_id)
    {
        List<int> pUpgrades = new List<int>();
        Card card = GetCardByID(card_id);
        while (card.ParentID != card.ID)
        {
            pUpgrades.Add(card.ID);
            card = GetCardByID(card.UpgradeParentID);
        }
        pUpgrades.Add(card.ID);
        return pUpgrades;
    }
    
    public string getSkillIcon(string skillID)
    {
        // For example, "Heal" gives "heal16".
        return skillID.ToLower() + "16";
    }

    /// <summary>
    /// The skill type always comes from skillID, but when altSkillID is given, the card's skill
    /// entry is looked up by altSkillID instead.
    /// </summary>
    public string GetSkillDisplay(int cardID, string skillID, string altSkillID = null)
    {
        Card card = GetCardByID(cardID);
        SkillType skillType = GetSkillTypeByID(skillID);
        if (card == null || skillType == null)
        {
            Debug.LogError("unknown card and skill display. card id: " + cardID + ", skill id: " + skillID);
            return string.Empty;
        }

        CardSkill skill = card.Skills.FirstOrDefault(cs => cs.SkillID == skillID);
        if (!string.IsNullOrEmpty(altSkillID))
            skill = card.Skills.FirstOrDefault(cs => cs.SkillID == altSkillID);
        if (skill == null)
            return string.Empty;

        // A new UnitType stands in when Y names no unit type. Y equal to 0 with an override on the
        // skill type takes the override name.
        UnitType unitType = GetUnitTypeByID(skill.Y) ?? new UnitType();
        if (skill.Y == 0 && !string.IsNullOrEmpty(skillType.UnitOverride))
            unitType.Name = skillType.UnitOverride;

        string s_att = string.Empty;
        // The s and s2 parts appear only when the skill type enables them and they name a known
        // skill type.
        if (!string.IsNullOrEmpty(skill.S) && skillType.EnabledAttributes.Contains("s"))
        {
            SkillType skill_s = GetSkillTypeByID(skill.S);
            if (skill_s)
                s_att = skill_s.Name;
        }
        string s2_att = string.Empty;
        if (!string.IsNullOrEmpty(skill.S2) && skillType.EnabledAttributes.Contains("s2"))
        {
            SkillType skill_s2 = GetSkillTypeByID(skill.S2);
            if (skill_s2)
                s2_att = skill_s2.Name;
        }
        // Empty parts drop out. For example, trigger "play", name "Strike", All 1, N 0, no unit or
        // s names, X 2 and C 0 give "On Play: Strike All 2".
        return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}",
            GetCardTriggerText(skill.Trigger),
            skillType.Name,
            skill.All == 1 ? " All" : string.Empty,
            skill.N > 0 ? " " + skill.N : string.Empty,
            string.IsNullOrEmpty(unitType.Name) ? string.Empty : " " + unitType.Name,
            string.IsNullOrEmpty(s_att) ? string.Empty : " " + s_att,
            string.IsNullOrEmpty(s2_att) ? string.Empty : " to " + s2_att,
            skill.X > 0 ? " " + skill.X : string.Empty,
            skill.C > 0 ? " every " + skill.C : string.Empty,
            skill.CardID > 0 ? GetCardName(skill.CardID) : string.Empty
            );
    }

    private string GetCardName(int cardID)
    {
        Card card = GetCardByID(cardID);
        // The leading space lets the name join the display format directly.
        if (card == null)
            return " ???";
        return " " + card.Name;
    }

    private string GetCardTriggerText(string trigger)
    {
        switch (trigger)
        {
            case "activate":
                return "On Activate: ";
            case "attacked":
                return "On Attacked: ";
            case "death":
                return "On Death: ";
            case "play":
                return "On Play: ";
            // Unknown or null triggers add no prefix.
            default:
                return string.Empty;
        }
    }

    public bool IsVisibleSet(int setID)
    {
        // Set IDs of zero or less are never visible; a positive ID must name a set the provider
        // can find.
        if(setID > 0){
            return (_CardSetDS.FindByID(setID)).Visible;
        }
        return false;
    }

    private IEnumerator SaveCardData()
    {
        if (String.IsNullOrEmpty(Filename))
        {
            yield break;
        }
        Debug.Log(string.Format("{0} : Saving Card data to {1}",
            Time.realtimeSinceStartup,
            Filename));

        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        // FileMode.Create overwrites any earlier file. The write order must match what
        // ReadCardData reads: server version, SaveDataVersion, byte count, then the bytes.
        using (FileStream stream = File.Open(Filename, FileMode.Create))
        {
            using (BinaryWriter writter = new BinaryWriter(stream))
            {
                byte[] arr = ToByteArray(_Cards);
                writter.Write(Managers.Initialization.LastResponse.Response.Version);
                writter.Write(SaveDataVersion);
                writter.Write(arr.Length);
                writter.Write(arr);
                
            }

        }
        // Everything runs before the first yield, so one step of the coroutine does all the work.
        yield break;
    }
    
    /// <summary>
    /// Returns false when there is no file, either version differs, or the stored size is below 1.
    /// Otherwise it replaces _Cards with the saved list.
    /// </summary>
    private bool ReadCardData()
    {
        if (String.IsNullOrEmpty(Filename) || !File.Exists(Filename))
        {
            return false;
        }

        // Open the file written above and read values from it.
        using (FileStream stream = File.Open(Filename, FileMode.Open, FileAccess.Read))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                string dataVersionFile = reader.ReadString();
                float readerData = reader.ReadInt32();
                
                int size = reader.ReadInt32();
                Debug.Log ("Comparing Versions: " + dataVersionFile + " to " + Managers.Initialization.LastResponse.Response.Version + " and " + readerData + " to " + SaveDataVersion);
                //making sure data versions are the same
                if (dataVersionFile != Managers.Initialization.LastResponse.Response.Version
                    || readerData != SaveDataVersion
                    || size < 1)
                {
                    return false;
                }
                
                Debug.Log(string.Format("{0} : Loading Card data from {1}",
                    Time.realtimeSinceStartup,
                    Filename));

                byte[] arr = reader.ReadBytes(size);
                _Cards = ByteArrayToObject<List<Card>>(arr, size);
            }
        }
        return true;
    }
    
    byte[] ToByteArray<T>(T source)
    {
        // A null source gives null rather than an empty array.
        if (source == null)
        {
            return null;
        }

        var formatter = new Runtime.Serialization.Formatters.Binary.BinaryFormatter ();

        using (MemoryStream stream = new MemoryStream ())
        {
            formatter.Serialize(stream, source);
            stream.Close();
            // MemoryStream.ToArray still returns the contents after Close.
            return stream.ToArray();           
        }
    }
    
    T ByteArrayToObject<T>(byte[] arr, int size) where T : new()
    {
        if (arr == null)
        {
            // A null array gives the default value for value types; for reference types such as
            // List<Card> it gives a new instance, so the result is an empty list.
            return default(T) != null ? default(T) : Activator.CreateInstance<T>();
        }
        var formatter = new Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
        using (MemoryStream stream = new MemoryStream (arr))
        {
            return (T)formatter.Deserialize(stream);
        }
    }


}
