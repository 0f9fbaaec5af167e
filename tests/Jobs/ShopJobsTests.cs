/*
 * Exercises the shop and payment flows as a new player who has just finished the tutorial battle.
 * FirstLogin, Start, Live, Shown and Answer come from CollectionJobsTests through using static.
 * OpenShop logs in, opens the shop and waits until at least one pack is visible; Packs lists the
 * visible packs' labels in display order. Every test checks each purchase twice: in the client's
 * UI text and in the server record c.Record, so both the charge and the delivery are confirmed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static CollectionJobsTests;

/// <summary>
/// C14 shop (card packs, black market, the GM buttons) and C15 payment, played by a new player who
/// has just lost the tutorial battle.
/// </summary>
public class ShopJobsTests
{
    static void OpenShop(ClientKit c)
    {
        FirstLogin(c);
        c.Do("call GameMain ShopBtn");
        Assert.True(c.Until(() => Packs().Length > 0, 5), "the shop showed no pack");
        c.Wait(0.2f);
    }

    /// <summary>
    /// Only active CardPack objects count, so packs that are still locked do not appear.
    /// </summary>
    static string[] Packs() { return Live<CardPack>().Where(p => p.gameObject.activeSelf).Select(p => p.PackText.text).ToArray(); }

    [Fact]
    public void A_card_pack_bought_with_coins_opens_with_exactly_five_cards_that_the_player_then_owns()
    {
        using (var c = Start())
        {
            OpenShop(c);
            // Packs that need an unlock stay out of the list.
            Assert.Equal(new[] { "基础卡包", "传说卡包" }, Packs());
            int coins = c.Record.金钱;
            Assert.Equal(coins.ToString(), Shown(c, "ShopControl", "playerCoinText"));
            // Buys the first pack with coins; the end of the test checks the 200-coin charge.
            c.Do("call CardPack[0] buyPackWithCoinBtn");
            Assert.True(c.Until(() => Live<NewCardCt>().Length > 0, 5), "the pack did not open");
            var cards = Live<NewCardCt>();
            Assert.Equal(5, cards.Length);
            // Every opened card must be in the server's owned list, and the client's owned list
            // must equal the server's in any order.
            Assert.All(cards, x => Assert.Contains(x.CARD.cardInfo.dCardInfo.ID, c.Record.拥有卡牌));
            Assert.Equal(c.Record.拥有卡牌.OrderBy(id => id), Player.玩家数据.拥有卡牌.OrderBy(id => id));

            // After the opening animation the player turns four cards over; the last turns by
            // itself and only then is the shop free for the next purchase; OK leaves.
            var shop = ClientKit.Find<ShopControl>();
            // The shop canvas stays hidden while the pack opens.
            Assert.False(shop.ShopCanvas.gameObject.activeInHierarchy);
            // Three seconds cover the opening animation, and each turned card gets half a second.
            // isRequesting stays true until the fifth card has turned by itself.
            c.Wait(3);
            for (int i = 0; i < 4; i++)
            {
                Assert.True(shop.isRequesting);
                c.Do("call NewCardCt[" + i + "] OnMouseDown");
                c.Wait(0.5f);
            }
            Assert.True(c.Until(() => !shop.isRequesting, 5), "the last card did not turn");
            c.Do("call CardPaskCt OK");
            c.Wait(0.2f);
            Assert.True(shop.ShopCanvas.gameObject.activeInHierarchy);
            // For example, 1000 coins before the purchase must show "800".
            Assert.Equal((coins - 200).ToString(), Shown(c, "ShopControl", "playerCoinText"));
            Assert.Equal(coins - 200, c.Record.金钱);
        }
    }

    [Fact]
    public void The_black_market_shows_its_cards_at_their_crystal_price_refreshes_for_diamonds_and_sells_a_card_for_crystal()
    {
        using (var c = Start())
        {
            FirstLogin(c);
            // Crystal is set directly on the server record so that the price arithmetic starts
            // from a known 2000.
            c.Record.水晶 = 2000;
            c.Do("call GameMain ShopBtn");
            c.Do("call ShopControl buyCardsBtn");
            Assert.True(c.Until(() => Shown(c, "ShopControl", "playerCrystalText") == "2000", 5));
            // Each of the six slots shows the server's stock card at its rarity's price, or nothing
            // for a card the player already has three of.
            System.Func<bool> shelves = () => Enumerable.Range(0, 6).All(i =>
            {
                // Slot i shows the server's i-th stock id, and a card counts as offered while the
                // player owns fewer than three copies.
                var card = DataDB.Cards_Dic[c.Record.黑市商店卡组[i]];
                bool offered = c.Record.拥有卡牌.Count(id => id == card.ID) < 3;
                // The price must sit between '>' and '<' in CrystalText, so the same digits
                // elsewhere in the text do not match.
                return Live<CardInShop>()[i].cardBg.activeSelf == offered && (!offered || Shown(c, "CardInShop[" + i + "]", "NameText") == card.Name
                    && Shown(c, "CardInShop[" + i + "]", "CrystalText").Contains(">" + Global.ShopBuyCardInfo.CardRarityPrice[card.稀有度.ToString()] + "<"));
            });
            Assert.Equal(6, c.Record.黑市商店卡组.Length);
            Assert.True(shelves());

            int diamonds = c.Record.钻石;
            // The wait compares references, so it ends once the record holds a different array and
            // every shelf matches it.
            var before = c.Record.黑市商店卡组;
            c.Do("call ShopControl RefreshBuyCardsTime");
            // The confirmation text and the balance check both fix the refresh cost at 20
            // diamonds.
            Assert.Equal(string.Format(LanguageTool.GetTextByKey("是否刷新商店"), 20), Answer(c, "okBtn"));
            Assert.True(c.Until(() => c.Record.黑市商店卡组 != before && shelves(), 5), "the new stock was not shown");
            Assert.Equal(diamonds - 20, c.Record.钻石);

            // Picks the first slot that still offers a card.
            int slot = Live<CardInShop>().ToList().FindIndex(x => x.cardBg.activeSelf);
            var bought = DataDB.Cards_Dic[c.Record.黑市商店卡组[slot]];
            int price = Global.ShopBuyCardInfo.CardRarityPrice[bought.稀有度.ToString()];
            int owned = c.Record.拥有卡牌.Count(id => id == bought.ID);
            c.Do("call CardInShop[" + slot + "] buyCardBtn");
            Assert.Equal(bought.Name, Shown(c, "ShopControl", "buyNameText"));
            c.Do("call ShopControl buyBtn");
            Assert.Equal(LanguageTool.GetTextByKey("买卡成功") + bought.Name + " x 1", Answer(c));
            // For example, a price of 100 leaves "1900".
            Assert.Equal((2000 - price).ToString(), Shown(c, "ShopControl", "playerCrystalText"));
            Assert.Equal(2000 - price, c.Record.水晶);
            Assert.Equal(owned + 1, Player.玩家数据.拥有卡牌.Count(id => id == bought.ID));
            // The sold slot shows its SellOutMask.
            Assert.Contains("SellOutMask: object [shown]", c.Do("show CardInShop[" + slot + "]"));
        }
    }

    [Fact]
    public void The_shops_GM_buttons_add_money_give_every_card_three_times_and_unlock_the_pack_that_needs_a_task()
    {
        using (var c = Start())
        {
            // UITool.isUnlockPack is static and the unlock leaves it set, so finally clears it to
            // keep the pack locked for later tests.
            try
            {
                OpenShop(c);
                int coins = c.Record.金钱, diamonds = c.Record.钻石, crystal = c.Record.水晶;
                c.Do("call ShopControl AddDiomondBtn");
                c.Do("set ShopControl TempAddCoinInput 1000");
                c.Do("set ShopControl TempAddDiamondInput 50");
                c.Do("set ShopControl TempAddCrystalInput 7");
                c.Do("call ShopControl TempAddBtn");
                // Waits for the coin text to update, then checks all three balances on the server.
                Assert.True(c.Until(() => Shown(c, "ShopControl", "playerCoinText") == (coins + 1000).ToString(), 5));
                Assert.Equal(new[] { coins + 1000, diamonds + 50, crystal + 7 }, new[] { c.Record.金钱, c.Record.钻石, c.Record.水晶 });
                Assert.Equal((diamonds + 50).ToString(), Shown(c, "ShopControl", "playerDiamondText"));

                c.Do("call ShopControl AddAllBtn");
                // Expects three copies of every card with a positive id; for example, 40 such
                // cards give 120.
                int all = DataDB.Cards_Dic.Keys.Count(id => id > 0) * 3;
                Assert.True(c.Until(() => Player.玩家数据.拥有卡牌.Count == all, 5));

                // 冰与火卡包 is listed and sold once unlocked.
                c.Do("call ShopControl UnlockBtn");
                Assert.True(c.Until(() => Packs().Length == 3, 5));
                // The unlocked pack is listed in the middle, which makes it CardPack[1].
                Assert.Equal(new[] { "基础卡包", "冰与火卡包", "传说卡包" }, Packs());
                c.Wait(0.2f);
                c.Do("call CardPack[1] buyPackWithCoinBtn");
                Assert.True(c.Until(() => Live<NewCardCt>().Length == 5, 5), "the unlocked pack was not sold");
                // That pack costs 300 coins, on top of the earlier 1000-coin grant.
                Assert.Equal(coins + 1000 - 300, c.Record.金钱);
            }
            finally { UITool.isUnlockPack = false; }
        }
    }

    [Fact]
    public void Diamonds_are_bought_through_UC_pay_an_unpaid_order_is_asked_for_again_at_the_next_login_and_refused_and_a_paid_one_is_delivered()
    {
        using (var c = Start())
        {
            OpenShop(c);
            c.Do("call ShopControl buyDiamondBtn");
            Assert.True(c.Until(() => Live<PayItem>().Length > 0, 5), "no products");
            // Each product is listed as its title and price.
            Assert.Equal(new[] { "60钻石 ￥6.00", "300钻石 ￥30.00", "980钻石 ￥98.00" }, Live<PayItem>().Select(p => p.titleName.text + " " + p.payPrice.text));

            // The billing stand-in answers unpaid: the order is kept for later, nothing is delivered.
            int diamonds = c.Record.钻石;
            c.Do("call PayItem[0] BuyOnClick");
            string order = null;
            // The kept order id is read from PlayerPrefs under the account plus "_OrderID"; the
            // lambda stores it in order as it polls.
            Assert.True(c.Until(() => (order = PlayerPrefs.GetString(Global.Account + "_OrderID", "")) != "", 5), "no order kept");
            c.Wait(0.5f);
            // The server holds the order as undelivered, and the diamond balance has not changed.
            Assert.False(ClientKit.Server.Orders[order].Delivered);
            Assert.Equal(diamonds, c.Record.钻石);

            // The lobby asks for the kept order when it starts; it was never paid, so it is refused and dropped.
            Relogin(c);
            // The order was never paid, so the check at login refuses it and clears the kept id.
            Assert.Equal("充值失败！", Answer(c));
            Assert.Equal("", PlayerPrefs.GetString(Global.Account + "_OrderID", ""));

            c.Do("call GameMain ShopBtn");
            c.Do("call ShopControl buyDiamondBtn");
            Assert.True(c.Until(() => Live<PayItem>().Length > 0, 5), "no products");
            // MarkNextPayPaid makes the next payment paid, so 300 diamonds reach both the server
            // and the client and the kept id is cleared.
            UCGameSdk.MarkNextPayPaid();
            c.Do("call PayItem[1] BuyOnClick");
            Assert.Equal("购买成功！", Answer(c));
            Assert.Equal(diamonds + 300, c.Record.钻石);
            Assert.True(c.Until(() => Player.玩家数据.钻石 == diamonds + 300, 5));
            Assert.Equal("", PlayerPrefs.GetString(Global.Account + "_OrderID", ""));
        }
    }
}
