using static TestGame;
using System;
using UnityEngine;
using Xunit;

// The shop, the backpack, the start window's items, payments and gifts, each run from its screen's own
// entry on the objects the menu scene holds; results read back from the save and the server stand-in.
public class ShopTests
{
    /// <summary>
    /// Id returned by the tourist login in Menu; ServerGold, Gold and Reload all key on it, so they
    /// only work after Menu.
    /// </summary>
    string uid;
    /// <summary>
    /// Root of the shop window built by Shop; it stays null in tests that never call Shop.
    /// </summary>
    GameObject shopping;


    /// <summary>
    /// A path ending in '#' gets a text mesh and one ending in '*' a sprite; tests reach this
    /// prefab's instances through Clone.
    /// </summary>
    static GameObject Prefab(string name, params string[] paths) { return Kids(Player.CreatePrefab(name), paths); }
    static GameObject Scene(string name, params string[] paths) { return Kids(TestGame.Obj(name), paths); }
    /// <summary>
    /// Looks up a descendant by a '/'-separated path relative to go and returns its component of
    /// type T.
    /// </summary>
    static T Get<T>(GameObject go, string path) where T : Component { return go.transform.Find(path).GetComponent<T>(); }
    static T Add<T>(GameObject go, string path) where T : Component { return go.transform.Find(path).gameObject.AddComponent<T>(); }
    static string Text(GameObject go, string path) { return Get<tk2dTextMesh>(go, path).text; }
    /// <summary>
    /// Unity names an instantiated copy after its prefab plus "(Clone)", and GameObject.Find sees
    /// only active objects, so a null here means no open copy of that window.
    /// </summary>
    static GameObject Clone(string prefab) { return GameObject.Find(prefab + "(Clone)"); }

    int ServerGold { get { lock (TestGame.Server.State) return TestGame.Server.State.Accounts[uid].Gold; } }

    /// <summary>
    /// Sets the balance on both sides at once, so a purchase can be checked against the same
    /// starting figure in the server and in UserMgr.
    /// </summary>
    void Gold(int n)
    {
        lock (TestGame.Server.State) TestGame.Server.State.Accounts[uid].Gold = n;
        JMFUtils.UserMgr.goldCoin = n;
    }

    // Reads the user's save back into the managers.
    void Reload() { JMFUtils.ahiveMgr.SetCurSaveData(uid); }

    /// <summary>After the tourist login, the menu's profile bar, pop-up block and tip layer with its pop-ups.</summary>
    void Menu()
    {
        TestGame.Boot();
        // The returned id is kept so later balance checks and reloads hit this account.
        uid = TestGame.Login();
        Scene("RightUI", "messageBtn/mailNbr*");
        Scene("Left", "Star/LvTxt#");
        GameObject top = Scene("Top", "goldCoin/txtnum#", "silverCoin/txtnum#", "Lives/LvTxt#", "Lives/txtCountDownTime#");
        // Clicking the lives counter opens the quantity window for the lives pack, which the
        // not-enough-gold test relies on.
        Add<ShopEvent2>(top, "Lives");
        TestGame.Obj("UserData").AddComponent<UserDataUI>();
        GameObject block = Prefab("block");
        block.AddComponent<SpriteRenderer>();
        // The overlay shows as "block(Clone)" behind an open dialog; the activation-code test
        // checks that it goes away with the dialog.
        TestGame.Obj("PopUp").AddComponent<PopUpBlock>().block = block;

        // Each tip prefab is stored on GameTipUI with its controller added, so the clones the
        // tests find carry the component whose click methods they call.
        GameTipUI tips = TestGame.Obj("GameTipUI").AddComponent<GameTipUI>();
        tips.comconTip = Prefab("commonTip", "TipsTxt#", "sureBtn", "cancelBtn");
        tips.comconTip.AddComponent<CommonTip>();
        tips.propTip = Prefab("propTip", "UseBtn", "TipsTxt#", "TipBg*");
        tips.propTip.AddComponent<PropTip>();
        Add<OnClickUseBtn>(tips.propTip, "UseBtn");
        tips.shopingTipObj = Prefab("shopingTip", "propImg*", "surebtn/coinTxt#", "buyNumTxt#", "propNameTxt#", "myGold/goldNumTxt#", "buyTotalTxt#");
        tips.shopingTipObj.AddComponent<ShopingTips>();
        tips.shopingBackTipObj = Prefab("backTip", "successImg", "failImg");
        tips.shopingBackTipObj.AddComponent<BuyBackTip>();
        tips.onGameShopTipUI = Prefab("onGameTip", "propImg*", "propNameTxt#", "describeTxt#", "surebtn/coinTxt#", "myGold/goldNumTxt#");
        tips.onGameShopTipUI.AddComponent<onGameShopingTip>();
        tips.GiftTip = Prefab("giftTip", "title*", "closeBtn", "bg*", "description#", "deluxeGift", "newbieGift", "buyBtn*");
        tips.GiftTip.AddComponent<GiftTip>();
        // "codeTip" is the activation-code dialog; its text input is where the last test types the
        // code.
        tips.firstLoginPushTip = Prefab("codeTip", "giftCode/TextInput");
        tips.firstLoginPushTip.AddComponent<firstLoginPushTip>();
        Add<tk2dUITextInput>(tips.firstLoginPushTip, "giftCode/TextInput");
        // Two frames let the new components run their first updates before a test starts clicking.
        Player.RunFrames(2);
    }

    /// <summary>The shop window with its three tabs: bundles-row list, prop slots and coin packs.</summary>
    void Shop()
    {
        Scene("Shop", "OutPos", "IntPos").AddComponent<ShopUI>();
        // ListItems0 is the bundles tab, ListItems1 the prop tab and ListItems2 the coin packs.
        shopping = Scene("Shopping", "ItemFirstPos", "shopbg/comboBtn*", "shopbg/propBtn*", "shopbg/coinbtn*", "ListItems/ListItems0/FreeGold");
        // Three bundle rows and three coin packs share one loop index; each row has room for three
        // entries.
        for (int i = 0; i < 3; i++)
        {
            string row = "ListItems/ListItems0/Rowcombo" + i, coin = "ListItems/ListItems2/OneCoin" + i;
            Kids(shopping, row + "/pricetxt#", row + "/comboBg*", row + "/Onecombo0/imgcombo*", row + "/Onecombo1", row + "/Onecombo2", coin + "/cointxt#", coin + "/rmbtxt#");
            Add<ShopEvent2>(shopping, row);
            Add<ShopEvent2>(shopping, coin);
        }
        for (int i = 0; i < 9; i++)
        {
            string slot = "ListItems/ListItems1/oneProp" + i;
            Add<ShopEvent2>(Kids(shopping, slot + "/propimg*", slot + "/pricetxt#", slot + "/TextMesh#"), slot);
        }
        // ShopUIControl is added only after every row, slot and pack exists, so the children it
        // fills are in place.
        shopping.AddComponent<ShopUIControl>();
        Player.RunFrames(1);
    }

    static AndroidCall LastPay()
    {
        lock (AndroidJavaObject.Calls) return AndroidJavaObject.Calls.FindLast(c => c.Method == "pay");
    }

    [Fact]
    public void ShopTabsShowTheTableAndAPropIsBoughtWithGoldInTheQuantityWindow()
    {
        Menu();
        Shop();
        Gold(100);
        GameObject shopBtn = TestGame.Obj("shopBtn");
        // Opening the shop assigns JMFUtils.shopUiControl, which is what the wait below watches
        // for.
        shopBtn.AddComponent<OpenShop>().Click();
        TestGame.Run(() => JMFUtils.shopUiControl != null);
        // The first bundle row costs 60 and shows prop_5 first; its third entry stays inactive
        // because the row holds fewer than three.
        Assert.Equal("60", Text(shopping, "ListItems/ListItems0/Rowcombo0/pricetxt"));
        Assert.Equal("prop_5", Get<tk2dSprite>(shopping, "ListItems/ListItems0/Rowcombo0/Onecombo0/imgcombo").CurrentSprite.name);
        Assert.False(Get<Transform>(shopping, "ListItems/ListItems0/Rowcombo0/Onecombo2").gameObject.activeSelf);
        // The coin tab hides the bundles list, so GameObject.Find no longer finds ListItems0.
        JMFUtils.shopUiControl.ItemBtnClick2();
        Assert.Equal("100金币", Text(shopping, "ListItems/ListItems2/OneCoin0/cointxt"));
        Assert.Null(GameObject.Find("ListItems0"));
        JMFUtils.shopUiControl.ItemBtnClick1();
        // The prop tab's nine slots: the eight props in order, then the lives pack.
        Assert.Equal("能量瓶 X 1", Text(shopping, "ListItems/ListItems1/oneProp7/TextMesh"));
        Assert.Equal("体力包 X 5", Text(shopping, "ListItems/ListItems1/oneProp8/TextMesh"));

        // The first prop slot opens the quantity window for prop id 1.
        Get<ShopEvent2>(shopping, "ListItems/ListItems1/oneProp0").clickAction();
        GameObject qty = Clone("shopingTip");
        Assert.Equal("魔法棒", Text(qty, "propNameTxt"));
        // One press raises the quantity from 1 to 2, and the price shown becomes 40, that is 2 ×
        // 20 gold.
        qty.GetComponent<ShopingTips>().AddNumClick();
        Assert.Equal("40", Text(qty, "surebtn/coinTxt"));
        // Buying spends 40 of the 100 gold, leaving 60 in UserMgr and on the server, and brings
        // prop 1 to a count of 2.
        qty.GetComponent<ShopingTips>().SureClick();
        TestGame.Run(() => JMFUtils.propDataMgr.GetPropNumFromID(1) == 2);
        Assert.Equal(60, JMFUtils.UserMgr.goldCoin);
        Assert.Equal(60, ServerGold);
        Assert.True(Get<Transform>(Clone("backTip"), "successImg").gameObject.activeSelf);
        // On success both the result tip and the quantity window close without a click.
        TestGame.Run(() => Clone("backTip") == null && Clone("shopingTip") == null);

        shopBtn.GetComponent<OpenShop>().Close();
        TestGame.Run(() => !shopping.activeSelf);
        // Reloading after the shop closes shows that the purchase was saved.
        Reload();
        Assert.Equal(2, JMFUtils.propDataMgr.GetPropNumFromID(1));
        Assert.Equal(60, JMFUtils.UserMgr.goldCoin);
        // Debug.Errors collects logged errors; the whole flow must log none.
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void WithoutEnoughGoldTheFailureTipStaysUntilClosedAndNothingIsSpent()
    {
        Menu();
        Gold(10);
        // The lives counter opens the quantity window for the lives pack (id 8, 30 gold).
        GameObject.Find("Lives").GetComponent<ShopEvent2>().clickAction();
        // Confirming right away tries to buy a single unit with too little gold.
        Clone("shopingTip").GetComponent<ShopingTips>().SureClick();
        GameObject back = Clone("backTip");
        Assert.True(Get<Transform>(back, "failImg").gameObject.activeSelf);
        Assert.False(Get<Transform>(back, "successImg").gameObject.activeSelf);
        // Unlike the success tip, the failure tip is still open after 200 frames and only goes on
        // CloseClick.
        Player.RunFrames(200);
        Assert.NotNull(Clone("backTip"));
        back.GetComponent<BuyBackTip>().CloseClick();
        TestGame.Run(() => Clone("backTip") == null);
        // The server balance stays at 10 and no prop was granted.
        Assert.Equal(10, ServerGold);
        Assert.Equal(0, JMFUtils.propDataMgr.GetPropNumFromID(10));
    }

    [Fact]
    public void TheSilverCoinButtonSellsTenThousandSilverAUnitForGold()
    {
        Menu();
        Gold(100);
        GameObject top = GameObject.Find("Top");
        // hackcoin opens the quantity window for silver, 10000 per unit.
        Add<ShopEvent2>(top, "silverCoin").hackcoin();
        GameObject qty = Clone("shopingTip");
        Assert.Equal("x10000", Text(qty, "buyTotalTxt"));
        // Two units give 20000 silver for 20 gold, 10 gold per unit, so the balance goes from 100
        // to 80.
        qty.GetComponent<ShopingTips>().AddNumClick();
        Assert.Equal("x20000", Text(qty, "buyTotalTxt"));
        Assert.Equal("20", Text(qty, "surebtn/coinTxt"));
        qty.GetComponent<ShopingTips>().SureClick();
        TestGame.Run(() => JMFUtils.UserMgr.silverCoin == 20000);
        Assert.Equal(80, ServerGold);
        Assert.Equal(80, JMFUtils.UserMgr.goldCoin);
        Assert.Equal("20000", Text(top, "silverCoin/txtnum"));
        Reload();
        Assert.Equal(20000, JMFUtils.UserMgr.silverCoin);
    }

    [Fact]
    public void AGoldPackForMoneyArrivesOnlyOnceThePlatformPaidAndTheOrderIsMarkedPaid()
    {
        Menu();
        Shop();
        TestGame.Obj("shopBtn").AddComponent<OpenShop>().Click();
        TestGame.Run(() => JMFUtils.shopUiControl != null);
        JMFUtils.shopUiControl.ItemBtnClick2();
        ShopEvent2 coin = Get<ShopEvent2>(shopping, "ListItems/ListItems2/OneCoin0");

        // The platform says it was paid, but the order on the server is not: 8101 PAY is refused.
        TestGame.NewOrderSecond();
        coin.clickAction();
        AndroidCall pay = LastPay();
        // Args[1] and Args[2] both carry the pack's price, "100", and Args[3] carries the order
        // id.
        Assert.Equal(new object[] { "100", "100" }, new[] { pay.Args[1], pay.Args[2] });
        string order = (string)pay.Args[3];
        TestGame.Run(() => TestGame.OrderKnown(order));
        // The success reply has the form "0|price|order", but the order was never marked paid on
        // the server, so no gold arrives.
        TestGame.Platform("LTpayonSuccess", "0|100|" + order);
        TestGame.Run(() => Debug.Logs.Contains("购买失败"));
        Assert.Equal(0, ServerGold);
        Assert.Equal(0, JMFUtils.UserMgr.goldCoin);

        TestGame.NewOrderSecond();
        coin.clickAction();
        order = (string)LastPay().Args[3];
        TestGame.Run(() => TestGame.OrderKnown(order));
        // This time the order is marked paid before the same reply, and the 100 gold reaches the
        // client, the server and the save.
        Assert.True(TestGame.Server.MarkOrderPaid(order));
        TestGame.Platform("LTpayonSuccess", "0|100|" + order);
        TestGame.Run(() => JMFUtils.UserMgr.goldCoin == 100);
        Assert.Equal(100, ServerGold);
        Reload();
        Assert.Equal(100, JMFUtils.UserMgr.goldCoin);
    }

    [Fact]
    public void AFailedPaymentShowsItsTipWhichGoesByItselfAndGivesNothing()
    {
        Menu();
        GameObject activity = Scene("Activity", "newbieBtn", "deluxeBtn");
        // A frame lets the gift tip appear before its buy button is pressed.
        activity.AddComponent<ActivityGiftBtn>().NewbieGiftBtnClick();
        Player.RunFrames(1);
        TestGame.NewOrderSecond();
        Clone("giftTip").GetComponent<GiftTip>().BuyBtnClick();
        AndroidCall pay = LastPay();
        // The newbie gift's price, 109, is in Args[2].
        Assert.Equal("109", pay.Args[2]);

        // A reply starting with 1 shows a tip without a sure button, which closes by itself
        // together with the gift tip.
        TestGame.Platform("LTpayonFailed", "1|109|" + pay.Args[3]);
        GameObject tip = Clone("commonTip");
        Assert.Equal("支付失败", Text(tip, "TipsTxt"));
        Assert.False(Get<Transform>(tip, "sureBtn").gameObject.activeSelf);
        TestGame.Run(() => Clone("commonTip") == null && Clone("giftTip") == null);
        // With no "NG" key in PlayerPrefs and server gold still 0, nothing was granted.
        Assert.False(PlayerPrefs.HasKey("NG"));
        Assert.Equal(0, ServerGold);
    }

    [Fact]
    public void TheNewbieGiftIsBoughtOnceOnly()
    {
        Menu();
        ActivityGiftBtn activity = Scene("Activity", "newbieBtn", "deluxeBtn").AddComponent<ActivityGiftBtn>();
        activity.NewbieGiftBtnClick();
        Player.RunFrames(1);
        TestGame.NewOrderSecond();
        Clone("giftTip").GetComponent<GiftTip>().BuyBtnClick();
        string order = (string)LastPay().Args[3];
        TestGame.Run(() => TestGame.OrderKnown(order));
        Assert.True(TestGame.Server.MarkOrderPaid(order));
        TestGame.Platform("LTpayonSuccess", "0|109|" + order);
        // After a paid order the "NG" key is set, the gift tip closes and the client's gold
        // matches the server's, which is above zero.
        TestGame.Run(() => PlayerPrefs.HasKey("NG") && Clone("giftTip") == null && JMFUtils.UserMgr.goldCoin == ServerGold);
        Assert.True(ServerGold > 0);

        // Earlier tips must be gone first, so the commonTip found below is the one the second
        // click opens.
        TestGame.Run(() => Clone("commonTip") == null && Clone("backTip") == null);
        activity.NewbieGiftBtnClick();
        Player.RunFrames(1);
        // A second click opens no gift tip, only the common tip saying the gift was already
        // bought; BgClick closes it.
        Assert.Null(Clone("giftTip"));
        GameObject tip = Clone("commonTip");
        Assert.Contains("已经购买过", Text(tip, "TipsTxt"));
        tip.GetComponent<CommonTip>().BgClick();
        TestGame.Run(() => Clone("commonTip") == null);
    }

    [Fact]
    public void TheDeluxeGiftShowsTheDeluxePack()
    {
        Menu();
        // The gift tip opens at once, with only the deluxe section active.
        Scene("Activity", "newbieBtn", "deluxeBtn").AddComponent<ActivityGiftBtn>().DeluxeGiftBtnClick();
        GameObject tip = Clone("giftTip");
        Assert.True(Get<Transform>(tip, "deluxeGift").gameObject.activeSelf);
        Assert.False(Get<Transform>(tip, "newbieGift").gameObject.activeSelf);
    }

    [Fact]
    public void TheConfirmTipBuysOnSureAndNothingOnCancel()
    {
        Menu();
        Gold(50);
        ShopEvent item = TestGame.Obj("item").AddComponent<ShopEvent>();
        // Item 4 asks for confirmation in the common tip before buying.
        item.itemID = 4;
        item.clickAction();
        GameObject tip = Clone("commonTip");
        Assert.Equal("确定要购买吗？", Text(tip, "TipsTxt"));
        // Cancel closes the tip, leaves JMFUtils.gameTip null and buys nothing.
        tip.GetComponent<CommonTip>().CancelClick();
        TestGame.Run(() => Clone("commonTip") == null);
        Assert.Null(JMFUtils.gameTip);

        item.clickAction();
        // Sure buys one prop 5 for 20 gold, so 50 becomes 30 on both sides.
        Clone("commonTip").GetComponent<CommonTip>().SureClick();
        TestGame.Run(() => JMFUtils.propDataMgr.GetPropNumFromID(5) == 1);
        Assert.Equal(30, ServerGold);
        Assert.Equal(30, JMFUtils.UserMgr.goldCoin);
    }

    [Fact]
    public void ThePackListsThePropsShowsTheirTipsAndUsesTheEnergyBottle()
    {
        Menu();
        // Prop 8 with a count of 2 and prop 4 with a count of 1 are held before the pack opens.
        JMFUtils.propDataMgr.SetProp(8, 2, false);
        JMFUtils.propDataMgr.SetProp(4, 1, false);
        GameObject pack = Scene("Pack", "InPos", "OutPos");
        for (int i = 0; i < 3; i++)
        {
            string slot = "PackWindow/PropLst/oneProp" + i;
            // There are three slots but only two props are held, so the third slot stays inactive.
            Add<OnClickPropEvent>(Kids(pack, slot + "/propimg*", slot + "/numtxt#"), slot);
        }
        pack.AddComponent<PackUIControl>();
        OpenPack open = TestGame.Obj("packBtn").AddComponent<OpenPack>();
        Player.RunFrames(1);
        open.Click();
        Assert.True(Get<Transform>(pack, "PackWindow").gameObject.activeSelf);
        Assert.Equal("2", Text(pack, "PackWindow/PropLst/oneProp0/numtxt"));
        Assert.Equal("prop_4", Get<tk2dSprite>(pack, "PackWindow/PropLst/oneProp1/propimg").CurrentSprite.name);
        Assert.False(Get<Transform>(pack, "PackWindow/PropLst/oneProp2").gameObject.activeSelf);

        // The add-moves prop is only for levels: its tip has no use button.
        Get<OnClickPropEvent>(pack, "PackWindow/PropLst/oneProp1").OnClickProp();
        Assert.False(Get<Transform>(Clone("propTip"), "UseBtn").gameObject.activeSelf);
        Get<OnClickPropEvent>(pack, "PackWindow/PropLst/oneProp0").OnClickProp();
        Player.RunFrames(1);
        GameObject tip = Clone("propTip");
        Assert.Equal("恢复5点体力", Text(tip, "TipsTxt"));
        // Using the bottle adds 5 vigor and drops its count from 2 to 1; the tip closes a frame
        // later.
        int vigor = JMFUtils.UserMgr.GetVigorNum();
        Get<OnClickUseBtn>(tip, "UseBtn").UseClick();
        Assert.Equal(vigor + 5, JMFUtils.UserMgr.GetVigorNum());
        Assert.Equal("1", Text(pack, "PackWindow/PropLst/oneProp0/numtxt"));
        Player.RunFrames(1);
        Assert.Null(Clone("propTip"));

        // A second Click closes the pack, and the reload shows that both the lower count and the
        // extra vigor were saved.
        open.Click();
        TestGame.Run(() => !Get<Transform>(pack, "PackWindow").gameObject.activeSelf);
        Reload();
        Assert.Equal(1, JMFUtils.propDataMgr.GetPropNumFromID(8));
        Assert.Equal(vigor + 5, JMFUtils.UserMgr.GetVigorNum());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AStartWindowItemIsBoughtWithGoldAndGivenBackWhenTheWindowCloses()
    {
        Menu();
        Gold(100);
        LevelUIControl window = TestGame.Map();
        GameObject levels = window.gameObject;
        Shop();

        // Pressing level 8's button opens the start window with that level's buy list.
        JMFUtils.UserMgr.curLevelId = 8;
        TestGame.PressLevel(8);
        StartWindowItemEvent item = Get<StartWindowItemEvent>(levels, "GameStartWindow/buyItemLst/OneTem1");
        // The first buy slot sells one prop 5 for 28 gold, so 100 goes to 72.
        Assert.Equal(new[] { 5, 28, 1 }, new[] { item.ItemID, item.price, item.num });
        item.BuyClick();
        TestGame.Run(() => item.haveBuy);
        Assert.Equal(72, ServerGold);
        Assert.Equal(72, JMFUtils.UserMgr.goldCoin);
        Assert.Equal(1, JMFUtils.propDataMgr.GetPropNumFromID(5));

        // Closing the start window refunds the item: gold returns to 100 on both sides, haveBuy is
        // cleared and the reload shows no prop 5.
        window.CloseStartWindowClick();
        TestGame.Run(() => JMFUtils.UserMgr.goldCoin == 100 && !Get<Transform>(levels, "GameStartWindow").gameObject.activeSelf);
        Assert.False(item.haveBuy);
        Assert.Equal(100, ServerGold);
        Reload();
        Assert.Equal(0, JMFUtils.propDataMgr.GetPropNumFromID(5));
        Assert.Equal(100, JMFUtils.UserMgr.goldCoin);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AnActivationCodeGivesItsRewardOnce()
    {
        Menu();
        TestGame.Obj("activity").AddComponent<activityMgr>().OnClickActivity();
        GameObject codeTip = Clone("codeTip");
        // A fresh Guid gives a code the server has not seen in this run.
        Get<tk2dUITextInput>(codeTip, "giftCode/TextInput").Text = "code-" + Guid.NewGuid().ToString("N");
        codeTip.GetComponent<firstLoginPushTip>().getClick();
        TestGame.Run(() => Clone("commonTip") != null);
        Assert.Equal("激活码兑换成功", Text(Clone("commonTip"), "TipsTxt"));
        // The reward is 100 gold and 10 of prop 4, and the success tip closes by itself.
        TestGame.Run(() => JMFUtils.UserMgr.goldCoin == 100 && Clone("commonTip") == null);
        Assert.Equal(100, ServerGold);
        Assert.Equal(10, JMFUtils.propDataMgr.GetPropNumFromID(4));

        // Sending the same code again gets the invalid-code tip.
        codeTip.GetComponent<firstLoginPushTip>().getClick();
        TestGame.Run(() => Clone("commonTip") != null);
        Assert.Equal("激活码无效", Text(Clone("commonTip"), "TipsTxt"));
        Assert.Equal(10, JMFUtils.propDataMgr.GetPropNumFromID(10));

        // The back key closes the dialog and the overlay behind it.
        Assert.NotNull(GameObject.Find("block(Clone)"));
        Input.SetKey(KeyCode.Escape, true);
        // Two frames with Escape held are enough for both to go.
        Player.RunFrames(2);
        Assert.Null(Clone("codeTip"));
        Assert.Null(GameObject.Find("block(Clone)"));
    }
}
