/*
 * Drives the game through its UI to check the player enhance panel, the jewel shop, the movie
 * reward button, the options screen and the escape exit popup. The tests assert both what the
 * screen shows and the state behind it, such as gold, levels, PlayerPrefs and store requests. Each
 * test starts the game through the base class, presses buttons by object and handler name, and
 * moves time on with Wait or taps. Two tests start the game a second time to prove that a change
 * survived. The helpers at the top close the opening character comment, send Escape for one frame,
 * read a Text by object name and fail with every collected engine error.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>Player enhance, jewel shop, movie reward, options, exit popup; and the rules under them.</summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// Most tests open with this because the character comment popup is up at start, and the escape
    /// test shows that Escape does nothing while that popup is showing.
    /// </summary>
    void StartAndCloseComment()
    {
        StartGame();
        Press("Popup_CharacterComment", "OnClick_Exit");
    }

    /// <summary>
    /// A frame is stepped after queuing the key so that the game's input handling sees the key down
    /// before the caller asserts.
    /// </summary>
    void Escape() { Input.AddKeyDown(KeyCode.Escape); EngineLoop.Frame(); }

    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so a wrong name fails here
    /// with a null reference rather than with a failed assertion.
    /// </summary>
    static Text Find(string name) { return GameObject.Find(name).GetComponent<Text>(); }

    /// <summary>
    /// Joining the errors into the message makes a failure print each logged error, one per line.
    /// </summary>
    void NoErrors() { Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors)); }

    [Fact]
    public void EnhanceUpgradesAttackAndBuysAnEngineForGoldAndKeepsThem()
    {
        StartAndCloseComment();
        // The target is 516: the 16 fee for the first attack level plus the 500 engine price, both
        // paid below.
        Assert.True(TapUntil(() => GM.resourceManager.getCurGold() >= 16 + 500, 3000));
        Press("btn_main_menu", "onClick_PLAYER_ENHANCE_BUTTON");
        // Gold is read after the tapping so the later checks can compare exact deductions to three
        // decimals: 16 for the upgrade, then 500 more for the engine.
        double gold = GM.resourceManager.getCurGold();
        Assert.Equal("16", Find("EnhanceItemPanel_attack/FeeDisplay").text);

        Press("EnhanceItemPanel_attack", "upgrade_thisEnhanceItem");
        Assert.Equal(1, GM.upgradeManager.getLevel((int)UpgradeTag.attack));
        Assert.Equal(gold - 16, GM.resourceManager.getCurGold(), 3);
        // After one level the fee rises from 16 to 40 and the displayed attack reads 2.
        Assert.Equal("40", Find("EnhanceItemPanel_attack/FeeDisplay").text);
        Assert.Equal("2", Find("txt_player_attack").text);

        Press("UI_PlayerEnhance", "OnClickBuyEngineButton");
        Assert.Equal(gold - 16 - 500, GM.resourceManager.getCurGold(), 3);
        Assert.Equal("소형 엔진", Find("txt_CurEngine_Name").text);
        // The engine lifts displayed attack from 2 to 2.2, which is 2 x 1.1.
        Assert.Equal("2.2", Find("txt_player_attack").text);
        // Waiting before the error check also catches errors from work that runs over the next
        // frames.
        Wait(2f);
        NoErrors();

        // A second start must rebuild attack level 1, engine number 1 and damage 2.2, which shows
        // all three were persisted.
        StartGame();
        Assert.Equal(1, GM.upgradeManager.getLevel((int)UpgradeTag.attack));
        Assert.Equal(1, GM.GetComponent<EngineManager>().SaveData.engineNumber);
        Assert.Equal(2.2, GM.player.damage, 5);
    }

    [Fact]
    public void JewelShopListsSixProductsTheStoreAnswersUnpaidAndAPaidJewel6Hides()
    {
        StartAndCloseComment();
        Press("btn_main_menu", "onClick_JEWEL_SHOP_SELECT");
        UI_Shop shop = GM.uiManager.UI_Jewel_Shop.GetComponent<UI_Shop>();
        // Six shop rows are active at first; the paid purchase below brings this down to five.
        Assert.Equal(6, shop.list_ui_JewelShopItems.Count(r => r.activeSelf));

        // Unpaid, both buy buttons only send a request: the last two requests must be jewel_1 and
        // drill_drone, while jewels and the drone level stay at 0.
        Press("Item_List_Jewl_shop(Clone)", "OnClick_buyJewelButton");
        Press("_panel_DrillDroneShop", "OnClick_Buy");
        Assert.Equal(new[] { "jewel_1", "drill_drone" }, StoreStandIn.Requests.Skip(StoreStandIn.Requests.Count - 2));
        Assert.Equal(0, GM.resourceManager.getCurJewel());
        Assert.Equal(0, GM.GetComponent<DrillDroneManager>()._saveData.drillDrone_Level);

        // PayForTests is reset in finally so that a failing purchase cannot leave later tests
        // paying automatically.
        StoreStandIn.PayForTests = true;
        try { shop.list_ui_JewelShopItems[5].GetComponent<Item_List_Jewl_shop>().OnClick_buyJewelButton(); }
        finally { StoreStandIn.PayForTests = false; }
        // The sixth row grants 3000 jewels and, once paid, is hidden.
        Assert.Equal(3000, GM.resourceManager.getCurJewel());
        Assert.False(shop.list_ui_JewelShopItems[5].activeSelf);
        Assert.Equal(5, shop.list_ui_JewelShopItems.Count(r => r.activeSelf));
        NoErrors();
    }

    [Fact]
    public void MovieButtonTurnsActiveAfterItsCooldownShowsTheAdAndStartsAgain()
    {
        PlayerPrefs.SetFloat("AdsTimer", 890);   // a previous session counted 890 of the 900 seconds
        StartGame();
        Button button = GameObject.Find("btn_movie_reward").GetComponent<Button>();
        // With 10 of 900 seconds left, the button is disabled and shows its cooldown label; the 10
        // second wait finishes the count.
        Assert.False(button.interactable);
        Assert.Equal("1분 후 가능", Find("btn_movie_reward/txt_CoolTime").text);

        Wait(10f);
        Assert.True(button.interactable);
        Assert.Equal("활성화", Find("btn_movie_reward/txt_CoolTime").text);

        // Ad showings are counted from the current total, so the check holds however many ads were
        // shown before.
        int shown = Advertisement.Shown.Count;
        Press("btn_movie_reward", "OnClickButton");
        Assert.Equal(shown + 1, Advertisement.Shown.Count);
        Assert.False(button.interactable);
        // Showing the ad resets the stored AdsTimer to 0, so ten seconds later the label shows a
        // full cooldown again.
        Assert.Equal(0f, PlayerPrefs.GetFloat("AdsTimer"));
        Wait(10f);
        Assert.Equal("15분 후 가능", Find("btn_movie_reward/txt_CoolTime").text);
        NoErrors();
    }

    [Fact]
    public void OptionsKeepMusicAndEffectSoundOffAcrossStartsAndOpenTheCommunity()
    {
        StartAndCloseComment();
        Press("btn_main_menu", "onClick_INFO_BUTTON");
        Press("UI_Option", "OnClick_Background_SoundOff");
        Press("UI_Option", "OnClick_Effect_SoundOff");
        Press("UI_Option", "OnClick_GoPublicCafe");
        // The community button must be the last URL opened.
        Assert.Equal("http://cafe.example/game-community", Application.OpenedUrls.Last());
        // With music off, the background-on button is greyed to 0.3, 0.3, 0.3.
        Assert.Equal(new Color(0.3f, 0.3f, 0.3f), GameObject.Find("btn_bg_on").GetComponent<Image>().color);
        Press("btn_exit", "onClick");

        StartGame();
        // After the restart both AudioSources on SoundManager start muted. Index 0 follows the
        // background setting, because turning background sound back on unmutes only index 0 and
        // leaves the effect source muted.
        AudioSource[] sound = GameObject.Find("SoundManager").GetComponents<AudioSource>();
        Assert.True(sound[0].mute && sound[1].mute);
        Assert.Equal(1, PlayerPrefs.GetInt("BackgroundOff"));
        Press("Popup_CharacterComment", "OnClick_Exit");
        Press("btn_main_menu", "onClick_INFO_BUTTON");
        Press("UI_Option", "OnClick_Background_SoundOn");
        Assert.False(sound[0].mute);
        Assert.True(sound[1].mute);
        Assert.Equal(0, PlayerPrefs.GetInt("BackgroundOff"));
        NoErrors();
    }

    [Fact]
    public void EscapeOpensTheExitPopupWithReviewOtherGameAndQuit()
    {
        StartGame();
        GameObject popup = GM.popupManager.popup_Exit;
        Escape();
        Assert.False(popup.activeSelf);   // not over the opening comment
        Press("Popup_CharacterComment", "OnClick_Exit");
        Escape();
        Assert.True(popup.activeSelf);
        Wait(4f);

        // URLs are counted only from here; the review and other-game buttons must open two
        // different store detail pages.
        int opened = Application.OpenedUrls.Count;
        Press("popup_Exit", "OnClick_WriteReview");
        Press("popup_Exit", "OnClick_GrowMonster");
        Assert.Equal(2, Application.OpenedUrls.Skip(opened).Distinct().Count(u => u.StartsWith("https://play.google.com/store/apps/details?id=")));
        Press("popup_Exit", "OnClick_popup_exit");
        Assert.False(popup.activeSelf);

        // Escape reopens the closed popup. The quit button must set QuitRequested, and finally
        // clears it so the flag does not carry into other tests.
        Escape();
        try
        {
            Press("popup_Exit", "OnClick_GameExit");
            Assert.True(Application.QuitRequested);
        }
        finally { Application.QuitRequested = false; }
        NoErrors();
    }

    [Fact]
    public void EnhanceTextsShowEachPotionByItsTagAndPreviewAttackWithTheEngine()
    {
        StartAndCloseComment();
        // 100000 gold covers every purchase below without tapping.
        GM.resourceManager.updateGold(100000, true);
        Press("btn_main_menu", "onClick_PLAYER_ENHANCE_BUTTON");
        Press("EnhanceItemPanel_potion_hyper", "upgrade_thisEnhanceItem");
        Press("EnhanceItemPanel_potion_gold", "upgrade_thisEnhanceItem");
        Press("EnhanceItemPanel_potion_gold", "upgrade_thisEnhanceItem");
        // Gold potion is upgraded twice and hyper once so that their specs differ. Each label must
        // match its own tag's spec, and the two labels must differ, so a label read from the wrong
        // tag fails.
        Assert.Equal(NumberChanger.Get_Percentage_number(GM.upgradeManager.getSpec((int)UpgradeTag.potion_gold)), Find("txt_potion_gold_percent").text);
        Assert.Equal(NumberChanger.Get_Percentage_number(GM.upgradeManager.getSpec((int)UpgradeTag.potion_hyper)), Find("txt_potion_hyper_percent").text);
        Assert.NotEqual(Find("txt_potion_gold_percent").text, Find("txt_potion_hyper_percent").text);

        // With the small engine (+10% attack) one more attack level adds 1 x 1.1, as the player's damage rises.
        Press("UI_PlayerEnhance", "OnClickBuyEngineButton");
        Press("EnhanceItemPanel_attack", "upgrade_thisEnhanceItem");
        double before = GM.player.damage;
        // Before the second level the spec text shows level 1 and a gain of 1.1, which matches the
        // damage rise measured right after.
        Assert.Equal("<color=red>Lv1</color> +<color=white>1.1</color>", Find("EnhanceItemPanel_attack/SpecDisplay").text);
        Press("EnhanceItemPanel_attack", "upgrade_thisEnhanceItem");
        Assert.Equal(1.1, GM.player.damage - before, 5);
        NoErrors();
    }
}
