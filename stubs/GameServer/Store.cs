// Stand-in for the game server: the store (getStoreData, buyPackGold, buyPackTokens,
// buyStorePromoGold, buyStorePromoTokens), the salvage of commons (salvageL1CommonCards), the energy
// refill (buyEnergyRefillTokens), and the War Bonds and bundles sold for real money
// (getPurchaseIdentifiers, and what verifyPurchase credits). Not the real server; written from what
// the client sends and reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
	/// <summary>
	/// A pack on sale, for gold or for War Bonds: it gives Count cards drawn from its card set.
	/// </summary>
	public class Pack
	{
		public int Id;
		public string Name;
		public string Picture;
		public int Gold;
		public int WarBonds;
		public int Set;
		public int Count;
	}

	/// <summary>
	/// A box of cards sold one draw at a time for War Bonds: its rows (card id to copies), drawn row
	/// after row; a box of one row is a plain gacha (item type 8), of several a multi-gacha (10).
	/// </summary>
	public class Box
	{
		public int Id;
		public string Name;
		public int WarBonds;
		public Dictionary<int, int>[] Rows;
	}

	/// <summary>
	/// What a real-money product gives; a hidden one (a bundle) is not listed among the War Bond
	/// packs.
	/// </summary>
	public class Product
	{
		public string Id;
		public int WarBonds;
		public string Icon;
		public string Discount;
		public bool Hidden;
		public int[] Cards = new int[0];
	}

	public partial class Player
	{
		/// <summary>
		/// Box id to the copies drawn from each of its rows (card id to copies).
		/// </summary>
		public Dictionary<int, Dictionary<int, int>[]> Draws = new Dictionary<int, Dictionary<int, int>[]>();
	}

	public partial class Server
	{
		public const int EnergyRefillCost = 10;

		/// <summary>
		/// The promos: the card 6 for gold, the supply box and the veteran boxes, and the starter
		/// bundle, sold for real money.
		/// </summary>
		public const int CardPromo = 11, SupplyBox = 12, VeteranBoxes = 13, BundlePromo = 14;
		public const int CardPromoGold = 500;

		public static readonly Pack[] Packs =
		{
			new Pack { Id = 1, Name = "Core Pack", Picture = "pack_core", Gold = 100, Set = 1, Count = 3 },
			new Pack { Id = 2, Name = "Core Crate", Picture = "pack_crate", Gold = 400, Set = 1, Count = 5 },
			new Pack { Id = 3, Name = "Elite Pack", Picture = "pack_elite", WarBonds = 20, Set = 1, Count = 3 }
		};

		public static readonly Box[] Boxes =
		{
			new Box { Id = SupplyBox, Name = "Supply Box", WarBonds = 10, Rows = new[] { new Dictionary<int, int> { { 4, 2 }, { 5, 1 } } } },
			new Box
			{
				Id = VeteranBoxes, Name = "Veteran Boxes", WarBonds = 15,
				Rows = new[] { new Dictionary<int, int> { { 1, 1 }, { 3, 1 } }, new Dictionary<int, int> { { 6, 1 } } }
			}
		};

		public static readonly Product[] Products =
		{
			new Product { Id = "wb_100", WarBonds = 100, Icon = "graphic_wb_1" },
			new Product { Id = "wb_550", WarBonds = 550, Icon = "graphic_wb_3", Discount = "10% more" },
			new Product { Id = "bundle_starter", WarBonds = 50, Hidden = true, Cards = new[] { 6, 4 } }
		};


		void RegisterStore()
		{
			_messages["getStoreData"] = GetStoreData;
			_messages["buyPackGold"] = BuyPack;
			_messages["buyPackTokens"] = BuyPack;
			_messages["buyStorePromoGold"] = BuyPromo;
			_messages["buyStorePromoTokens"] = BuyPromo;
			_messages["salvageL1CommonCards"] = SalvageCommons;
			_messages["buyEnergyRefillTokens"] = BuyEnergyRefill;
			_messages["getPurchaseIdentifiers"] = GetPurchaseIdentifiers;
		}

		/// <summary>
		/// getStoreData: the offer, which init sends too, and the cards to buy back.
		/// </summary>
		JsonObject GetStoreData(Call call)
		{
			return new JsonObject { ["store_packs"] = StorePacks(), ["store_promos"] = StorePromos(call.Player), ["buyback_data"] = call.Player.BuybackData() };
		}

		static JsonArray StorePacks()
		{
			JsonArray packs = new JsonArray();
			foreach (Pack pack in Packs)
			{
				packs.Add(new JsonObject
				{
					["id"] = pack.Id, ["name"] = pack.Name, ["desc"] = pack.Count + " cards of the " + pack.Name,
					["picture"] = pack.Picture, ["gold_cost"] = pack.Gold, ["wb_cost"] = pack.WarBonds
				});
			}
			return packs;
		}

		/// <summary>
		/// The promos as the player sees them: the boxes with the copies drawn so far, the bundle
		/// with the cards it gives, for a day from now.
		/// </summary>
		JsonArray StorePromos(Player player)
		{
			JsonArray promos = new JsonArray
			{
				new JsonObject
				{
					["item_id"] = CardPromo, ["item_type"] = 2, ["name"] = "Warden", ["desc"] = "The Warden, at once",
					["picture"] = "promo_warden", ["gold_cost"] = CardPromoGold, ["card"] = 6, ["discount"] = "20% off"
				}
			};
			foreach (Box box in Boxes)
			{
				JsonObject promo = new JsonObject
				{
					["item_id"] = box.Id, ["id"] = box.Id, ["item_type"] = box.Rows.Length == 1 ? 8 : 10, ["name"] = box.Name,
					["picture"] = "promo_box", ["wb_cost"] = box.WarBonds
				};
				Dictionary<int, int>[] drawn = Drawn(player, box);
				if (box.Rows.Length == 1)
				{
					promo["card"] = BoxCards(box.Rows[0]);
					promo["cards_received"] = Received(drawn[0]);
				}
				else
				{
					JsonArray rows = new JsonArray();
					JsonObject received = new JsonObject();
					for (int row = 0; row < box.Rows.Length; row++)
					{
						rows.Add(new JsonObject { ["card"] = BoxCards(box.Rows[row]) });
						received[(row + 1).ToString()] = Received(drawn[row]);
					}
					promo["subbox"] = rows;
					promo["cards_received"] = received;
				}
				promos.Add(promo);
			}
			Product bundle = Products.First(p => p.Hidden);
			promos.Add(new JsonObject
			{
				["item_id"] = BundlePromo, ["name"] = "Starter Bundle", ["desc"] = bundle.WarBonds + " War Bonds and two cards",
				["picture"] = "promo_bundle", ["display_price"] = 5, ["google_bundle"] = bundle.Id, ["end_time"] = Now + 86400,
				["available_cards"] = new JsonArray(bundle.Cards.Select(c => (JsonNode)c.ToString()).ToArray())
			});
			return promos;
		}

		static JsonArray BoxCards(Dictionary<int, int> row)
		{
			return new JsonArray(row.Select(c => (JsonNode)new JsonObject { ["id"] = c.Key, ["count"] = c.Value }).ToArray());
		}

		/// <summary>
		/// {"&lt;cardId&gt;":"copies drawn"} for each card of the row (the client reads strings).
		/// </summary>
		static JsonObject Received(Dictionary<int, int> drawn)
		{
			JsonObject received = new JsonObject();
			foreach (KeyValuePair<int, int> card in drawn)
			{
				received[card.Key.ToString()] = card.Value.ToString();
			}
			return received;
		}

		static Dictionary<int, int>[] Drawn(Player player, Box box)
		{
			if (!player.Draws.TryGetValue(box.Id, out Dictionary<int, int>[] drawn))
			{
				player.Draws[box.Id] = drawn = box.Rows.Select(r => r.Keys.ToDictionary(c => c, c => 0)).ToArray();
			}
			return drawn;
		}

		/// <summary>
		/// buyPackGold / buyPackTokens (pack_id): the pack's price in its currency for its cards.
		/// </summary>
		JsonObject BuyPack(Call call)
		{
			Pack pack = Packs.FirstOrDefault(p => p.Id == call.IntArg("pack_id"));
			if (pack == null)
			{
				return Refused("This pack is not on sale");
			}
			bool gold = call.Message == "buyPackGold";
			JsonObject refusal = Pay(call.Player, gold ? pack.Gold : 0, gold ? 0 : pack.WarBonds, pack.Count);
			if (refusal != null)
			{
				return refusal;
			}
			XmlElement[] cards = LoadData("cards.xml").DocumentElement.SelectNodes("card").Cast<XmlElement>()
				.Where(c => Int(c, "set") == pack.Set && Int(c, "card_type") == 0).ToArray();
			int[] given = Enumerable.Range(0, pack.Count).Select(i => Int(cards[_random.Next(cards.Length)], "id")).ToArray();
			return Bought(call, pack.Id, given);
		}

		/// <summary>
		/// buyStorePromoGold / buyStorePromoTokens (item_type, item_id, expected_cost): the card
		/// promo, sold for gold, gives its card; a box, sold for War Bonds, one copy drawn from its
		/// first row that has copies left.
		/// </summary>
		JsonObject BuyPromo(Call call)
		{
			int id = call.IntArg("item_id");
			Box box = Boxes.FirstOrDefault(b => b.Id == id);
			if (id != CardPromo && box == null)
			{
				return Refused("This item is not sold for gold or War Bonds");
			}
			if ((call.Message == "buyStorePromoGold") != (box == null))
			{
				return Refused("This item is not sold for this currency");
			}
			if (box == null)
			{
				return Pay(call.Player, CardPromoGold, 0, 1) ?? Bought(call, id, new[] { 6 });
			}
			Dictionary<int, int>[] drawn = Drawn(call.Player, box);
			int row = 0;
			while (row < box.Rows.Length && box.Rows[row].All(c => drawn[row][c.Key] >= c.Value))
			{
				row++;
			}
			if (row == box.Rows.Length)
			{
				return Refused("This box is empty");
			}
			JsonObject refusal = Pay(call.Player, 0, box.WarBonds, 1);
			if (refusal != null)
			{
				return refusal;
			}
			int[] left = box.Rows[row].SelectMany(c => Enumerable.Repeat(c.Key, c.Value - drawn[row][c.Key])).ToArray();
			int card = left[_random.Next(left.Length)];
			drawn[row][card]++;
			return Bought(call, id, new[] { card });
		}

		/// <summary>
		/// Takes the price, or refuses: too little gold or War Bonds, or no room for the cards
		/// (too_many_cards; cap_exclude cards do not count).
		/// </summary>
		JsonObject Pay(Player player, int gold, int warBonds, int cards)
		{
			if (player.Gold < gold)
			{
				return Refused("Not enough gold");
			}
			if (player.WarBonds < warBonds)
			{
				return Refused("Not enough War Bonds");
			}
			if (CardsOwned(player) + cards > player.MaxCards)
			{
				JsonObject refusal = Refused("Your collection is full");
				refusal["too_many_cards"] = 1;
				return refusal;
			}
			player.Gold -= gold;
			player.WarBonds -= warBonds;
			return null;
		}

		int CardsOwned(Player player)
		{
			HashSet<int> excluded = new HashSet<int>(LoadData("cards.xml").DocumentElement.SelectNodes("card").Cast<XmlElement>()
				.Where(c => Int(c, "cap_exclude") == 1).Select(c => Int(c, "id")));
			return player.Cards.Where(c => !excluded.Contains(c.Key)).Sum(c => c.Value);
		}

		JsonObject Bought(Call call, int productId, int[] cards)
		{
			call.Player.AddCards(cards);
			return new JsonObject
			{
				["request"] = new JsonObject { ["message"] = call.Message, ["product_id"] = productId },
				["new_cards"] = new JsonArray(cards.Select(c => (JsonNode)c).ToArray()),
				["user_cards"] = call.Player.UserCards(),
				["store_promos"] = StorePromos(call.Player)
			};
		}

		/// <summary>
		/// salvageL1CommonCards: every copy of the unfused level 1 commons that are neither locked
		/// nor no_salvage goes, from the decks too, for a salvage point each (up to max_salvage).
		/// </summary>
		JsonObject SalvageCommons(Call call)
		{
			Player player = call.Player;
			int salvaged = 0;
			foreach (XmlElement card in LoadData("cards.xml").DocumentElement.SelectNodes("card"))
			{
				int id = Int(card, "id");
				if (Int(card, "rarity") == 1 && Int(card, "level") == 1 && Int(card, "fusion_level") == 0 && Int(card, "no_salvage") == 0
					&& !player.LockedCards.Contains(id) && player.Cards.TryGetValue(id, out int owned))
				{
					salvaged += owned;
					player.Cards.Remove(id);
					player.Decks.ForEach(d => d.Cards.Remove(id));
				}
			}
			player.SalvagePoints = Math.Min(player.MaxSalvage, player.SalvagePoints + salvaged);
			return new JsonObject { ["user_cards"] = player.UserCards(), ["user_decks"] = player.UserDecks() };
		}

		/// <summary>
		/// buyEnergyRefillTokens: the energy filled up for EnergyRefillCost War Bonds.
		/// </summary>
		JsonObject BuyEnergyRefill(Call call)
		{
			Player player = call.Player;
			if (player.WarBonds < EnergyRefillCost)
			{
				return Refused("Not enough War Bonds");
			}
			player.WarBonds -= EnergyRefillCost;
			player.Energy = player.MaxEnergy;
			player.EnergyUpdateTime = Now;
			return new JsonObject { ["max_energy"] = player.MaxEnergy, ["wb_energy_cost"] = EnergyRefillCost };
		}

		/// <summary>
		/// getPurchaseIdentifiers (platform): the real-money products, whatever the platform.
		/// </summary>
		JsonObject GetPurchaseIdentifiers(Call call)
		{
			JsonArray identifiers = new JsonArray();
			foreach (Product product in Products)
			{
				identifiers.Add(new JsonObject
				{
					["identifier"] = product.Id, ["war_bonds"] = product.WarBonds, ["icon"] = product.Icon ?? string.Empty,
					["discount"] = product.Discount ?? string.Empty, ["hidden"] = product.Hidden
				});
			}
			return new JsonObject { ["identifiers"] = identifiers };
		}

		/// <summary>
		/// What a paid receipt (the billing stand-in's purchase JSON) gives: its product's War Bonds
		/// and cards (new_cards).
		/// </summary>
		JsonObject CreditPurchase(Call call)
		{
			string productId = (string)JsonNode.Parse(call.Arg("receipt_data"))["productId"];
			Product product = Products.FirstOrDefault(p => p.Id == productId);
			if (product == null)
			{
				return Refused("Unknown product");
			}
			call.Player.WarBonds += product.WarBonds;
			call.Player.AddCards(product.Cards);
			return new JsonObject
			{
				["product_id"] = product.Id, ["quantity"] = product.WarBonds,
				["new_cards"] = new JsonArray(product.Cards.Select(c => (JsonNode)c).ToArray()),
				["user_cards"] = call.Player.UserCards()
			};
		}
	}
}
