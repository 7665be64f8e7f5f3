/*
 * Drives the Lobby scene with scripted UI commands (click, type, press, release, hit, wait) and
 * checks a text dump of the screen, where each node line holds its path and a quoted label, a
 * sprite or a texture. Most tests first set up server state through Game.Api: accounts, games,
 * scores, saved maps, mail and purchases. They then enter the lobby with Known for that account,
 * or with Fresh for a new one, and both close the tutorial popup first. Game.Until waits for a
 * substring or predicate to hold, while each Assert checks the screen as Run left it. Static state
 * in GlobalManager, PlayerPrefs and the singletons is read directly for effects the screen doesn't
 * show.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The Lobby's jobs, through the example's Lobby scene against the server stand-in.</summary>
public class LobbyTests
{
    /// <summary>Logged in with the ID the server already knows, the tutorial closed.</summary>
    static Game Known(string id)
    {
        // known: true logs in as the account Game.Account registered, so whatever Game.Api seeded
        // for that id is what the lobby loads; every assertion then starts from the lobby with the
        // tutorial popup gone.
        var game = Game.InLobby(id, known: true);
        game.Run("click turorial/btnClose");
        return game;
    }

    static Game Fresh()
    {
        // Used by tests that rely on a new account's starting state, as asserted below: zero
        // diamonds, five beads and one Welcome mail.
        var game = Game.InLobby();
        game.Run("click turorial/btnClose");
        return game;
    }

    [Fact]
    public void BeadLabelSwitchesToTheTimerAndABeadComesBackInFiveMinutes()
    {
        var game = Fresh();
        Assert.Contains("lbDia  \"0\"", game.Screen);
        // Right after login the bead label shows a countdown rather than a count; the pattern
        // accepts 4:40 to 4:59, so a five-minute refill that has already run a few seconds still
        // matches.
        game.Until(() => Regex.IsMatch(game.Screen, "lbBead  \"4:[45]\\d\""));
        // The same label later shows the count, 5, instead of the timer.
        game.Until("lbBead  \"5\"");
        // Dropping the per-frame sleep to zero lets the five-minute refill that takes BeadCount
        // from 5 to 6 arrive sooner in real time.
        game.host.frameSleepMs = 0;
        game.Until(() => GlobalManager.BeadCount == 6, 120);
        // Closing the tutorial in Fresh leaves 1 stored in PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial "));
    }

    [Fact]
    public void StagesShowClearsRanksAndTheNextStageAndGuardTheStart()
    {
        string id = Game.NewId();
        int user = Game.Account(id);
        int gameNo = (int)Game.Api($"game/{user}/1")["GameNo"];
        // A score of 1000000 on the stage-1 game clears stage 1 and ranks first, shown as top1.
        Game.Api("score", new { UserId = user, StageNo = gameNo, Score = 1000000 });
        // Four stage-2 games with no score leave stage 2 uncleared; with the stage-1 game that
        // makes five, spending the five beads, so Start below is refused.
        for (int i = 0; i < 4; i++) Game.Api($"game/{user}/2");

        var game = Known(id);
        Assert.Contains("stage_1/objClear", game.Screen);
        Assert.DoesNotContain("stage_2/objClear", game.Screen);
        Assert.Contains("stage_1/spRankingView  sprite top1", game.Screen);
        Assert.Contains("stage_2/LobbyBall1(Clone)", game.Screen);
        Assert.Equal(-150, GameObject.Find("UI Root/Camera/Stages").transform.localPosition.y);

        // Stage 3 lies beyond the uncleared stage 2, so it is locked and a one-button notice
        // opens; btnOneYes closes it.
        game.Run("click stage_3/stagebutton");
        Assert.Contains("Please complete the previous steps.", game.Screen);
        game.Run("click btnOneYes");
        game.Run("click stage_2/stagebutton");
        // GoalLabel exists only while the stage start popup is open, and stage 2's goal shows as
        // 30.
        Assert.Contains("GoalLabel  \"30\"", game.Screen);
        game.Run("click StartButton");
        Assert.Contains("There is not enough beads.", game.Screen);
        game.Run("click btnOneYes");
        // Leaving through LobbyButton closes the popup and resets GlobalManager.StageNum to 0, so
        // no stage remains selected.
        game.Run("click LobbyButton");
        Assert.DoesNotContain("GoalLabel", game.Screen);
        Assert.Equal(0, GlobalManager.StageNum);
    }

    [Fact]
    public void BottomTabsShowOnePageAtATimeAndScrollTheStages()
    {
        var game = Fresh();
        // Star is the current tab on entry; opening a tab through its X0 button shows its X1 state
        // and its objX page.
        Assert.Contains("bottomPan/Star1", game.Screen);
        game.Run("click Info0");
        Assert.Contains("objInfo/lbNickname", game.Screen);
        Assert.Contains("bottomPan/Info1", game.Screen);
        // The stage scroll buttons exist only while the Star tab is current.
        Assert.DoesNotContain("btnStageMoveUp", game.Screen);
        game.Run("click Mail0");
        Assert.Contains("objMail/gridMailList/Mail(Clone)", game.Screen);
        // Opening a page removes the one before it, so only one page is on screen at a time.
        Assert.DoesNotContain("objInfo/", game.Screen);
        game.Run("click Shop0");
        Assert.Contains("objShop/btnBead", game.Screen);
        game.Run("click Custom0");
        Assert.Contains("objCustom/btnCustomMaking", game.Screen);
        Assert.DoesNotContain("objShop/", game.Screen);
        game.Run("click Star0");
        Assert.DoesNotContain("objCustom/", game.Screen);
        // Back on Star, no page and no objPageBack remain.
        Assert.DoesNotContain("objPageBack", game.Screen);

        Transform stages = GameObject.Find("UI Root/Camera/Stages").transform;
        float y = stages.localPosition.y;
        game.Run("click btnStageMoveUp");
        // Whatever y the column starts at, moving up subtracts exactly 3000 and moving down
        // restores it, e.g. -150 to -3150 and back.
        Assert.Equal(y - 3000, stages.localPosition.y);
        game.Run("click btnStageMoveDown");
        Assert.Equal(y, stages.localPosition.y);
    }

    [Fact]
    public void ShopSellsBeadsForDiamondsAndDiamondsOnlyWhenPaid()
    {
        // Signs up from the login screen in LIVEMODE instead of using Fresh; a new id as nickname
        // keeps it unused.
        var game = Game.AtLogin(SSGameMode.GameMode.LIVEMODE);
        game.Run("click btnGoogleLogin");
        game.Until("inputNickname");
        game.Run("type inputNickname " + Game.NewId());
        game.Run("click btnNicknameCheck");
        // Reaching the Lobby scene isn't enough, so clicks wait until the loading image is gone
        // too.
        game.Until(() => game.Screen.StartsWith("scene Lobby") && !game.Screen.Contains("objImageLoading"));
        game.Run("click turorial/btnClose");

        game.Run("click Shop0");
        // The bead tab lists bead packs only; 10+1 is ten beads plus one.
        Assert.Contains("lbShopItemName  \"Bead\\n(5)\"", game.Screen);
        Assert.Contains("lbShopItemName  \"Bead\\n(10+1)\"", game.Screen);
        Assert.DoesNotContain("Diamond\\n", game.Screen);
        game.Run("click ShopItem(Clone)/btnItem");
        // The first bead pack costs 5 diamonds, and with 0 diamonds Yes is refused.
        Assert.Contains("ShopBuyItemPopupPanel(Clone)/lbPrice  \"5\"", game.Screen);
        game.Run("click ShopBuyItemPopupPanel(Clone)/btnYes");
        Assert.Contains("There is not enough diamond.", game.Screen);
        game.Run("click btnOneYes");

        game.Run("click objShop/btnDia");
        Assert.Contains("lbShopItemName  \"Diamond\\n(10)\"", game.Screen);
        Assert.DoesNotContain("Bead\\n", game.Screen);
        game.Run("click ShopItem(Clone)/btnItem");
        // Tapping a diamond item only starts the store purchase; 0.2 s later nothing is paid, so
        // diamonds stay 0 and no completion notice shows.
        game.Run("wait 0.2");
        Assert.Contains("lbDia  \"0\"", game.Screen);
        Assert.DoesNotContain("Your purchase is complete.", game.Screen);

        // A token the store never marked paid buys nothing; a paid one, once, for diamonds alone.
        UnityEngine.Purchasing.UnityPurchasing.Pay("cash1", Game.NewId());
        game.Until("Purchase failed.");
        game.Run("click btnOneYes");
        string token = Game.NewId();
        GameServer.MarkPaid(token);
        UnityEngine.Purchasing.UnityPurchasing.Pay("cash1", token);
        game.Until("Your purchase is complete.");
        // cash1 credits 10 diamonds, matching the Diamond (10) item.
        Assert.Contains("lbDia  \"10\"", game.Screen);
        game.Run("click btnOneYes");
        // Sending the already used token straight to store/IAP gives Result 0 for item 1, and
        // marking it paid again still gives 0 for item 13.
        Assert.Equal(0, (int)Game.Api("store/IAP", new { UserId = GlobalManager.UserId, ItemNo = 1, PurchaseToken = token })["Result"]);
        GameServer.MarkPaid(token);
        Assert.Equal(0, (int)Game.Api("store/IAP", new { UserId = GlobalManager.UserId, ItemNo = 13, PurchaseToken = token })["Result"]);

        game.Run("click objShop/btnBead");
        game.Run("click ShopItem(Clone)/btnItem");
        game.Run("click ShopBuyItemPopupPanel(Clone)/btnYes");
        game.Until("Your purchase is complete.");
        // Worked numbers: 10 diamonds minus the 5-diamond Bead (5) pack leaves 5, and the pack
        // takes beads from 5 to 10.
        Assert.Contains("lbDia  \"5\"", game.Screen);
        Assert.Equal(10, GlobalManager.BeadCount);
    }

    [Fact]
    public void MailListsDetailsReceivesAndDeletes()
    {
        var game = Fresh();
        game.Run("click Mail0");
        // A new account has one unreceived Welcome mail with icon item_1, so it offers Receive and
        // not Remove.
        Assert.Contains("Mail(Clone)/lbTitle  \"Welcome\"", game.Screen);
        Assert.Contains("Mail(Clone)/spIcon  sprite item_1", game.Screen);
        Assert.Contains("Mail(Clone)/btnReceive", game.Screen);
        Assert.DoesNotContain("Mail(Clone)/btnRemove", game.Screen);

        game.Run("click Mail(Clone)/btnDetails");
        Assert.Contains("MailPopupPanel(Clone)/lbContent  \"Welcome to the game!\"", game.Screen);
        // x30 is the mail's diamond amount, which lbDia shows once received.
        Assert.Contains("MailItem(Clone)/count  \"x30\"", game.Screen);
        Assert.DoesNotContain("objReceipt", game.Screen);
        // Receiving from the detail popup adds the receipt mark, switches the icon to item_3 and
        // replaces Receive with Remove in the list.
        game.Run("click btnGetItem");
        game.Until("lbDia  \"30\"");
        Assert.Contains("objReceipt", game.Screen);
        Assert.Contains("Mail(Clone)/spIcon  sprite item_3", game.Screen);
        Assert.Contains("Mail(Clone)/btnRemove", game.Screen);
        Assert.DoesNotContain("Mail(Clone)/btnReceive", game.Screen);
        game.Run("click MailPopupPanel(Clone)/btnClose");
        Assert.DoesNotContain("MailPopupPanel", game.Screen);

        // Removing the received mail drops it from the screen and from
        // GlobalManager.UserMailDataList, leaving that list empty.
        game.Run("click Mail(Clone)/btnRemove");
        game.Until(() => !game.Screen.Contains("Mail(Clone)"));
        Assert.Empty(GlobalManager.UserMailDataList);
    }

    [Fact]
    public void AttendanceIsCheckedOnceADayAndItsRewardComesByMail()
    {
        string id = Game.NewId();
        // InLobby with an id but without known creates that account, so this first login shows the
        // attendance board.
        var game = Game.InLobby(id);
        game.Run("click turorial/btnClose");
        // The board shows each day's reward: day 1 as x1, day 2 as a jewel sprite.
        Assert.Contains("attendance/day1/itemcount  \"x1\"", game.Screen);
        Assert.Contains("attendance/day2/itemicon  sprite market_jewel_1", game.Screen);
        game.Run("click btnAttend");
        // The reward goes to the mailbox; while the notice is open, day 1 already shows its check.
        game.Until("Please check your mail.");
        Assert.Contains("attendance/day1/objCheck", game.Screen);
        game.Run("click btnOneYes");
        Assert.DoesNotContain("attendance/", game.Screen);
        game.Run("click Mail0");
        game.Until("lbTitle  \"Attendance\"");

        // A second login with the same id in the same test shows no board, since day 1 is already
        // checked.
        game = Known(id);
        Assert.DoesNotContain("attendance/", game.Screen);
    }

    [Fact]
    public void OthersMapsAreListedPlayedAndLikedOnce()
    {
        string other = Game.NewId();
        int otherUser = Game.Account(other);
        // Another account saves a two-object map, so the custom list holds a stage under a known
        // nickname.
        Game.Api("stage/Update", new { UserId = otherUser, StageObjList = new[] { new { Num = 0, X = 5, Y = 14 }, new { Num = 1, X = 3, Y = 8 } } });

        var game = Fresh();
        game.Run("click Custom0");
        game.Until("UserCustomStage(Clone)");
        // Sorting by update date brings this newest map into view.
        game.Run("click btnUpdateDate");
        game.Until($"UserCustomStage(Clone)/lbNickname  \"{other}\"");
        // The trailing newline pins the recommend button's sprite text to plain button, with no
        // suffix such as (disabled).
        Assert.Contains("objCustom/btnRecommend  sprite button_recommend, button\n", game.Screen);
        // Going to page 2 and back to page 1 reloads the list, and the map shows again.
        game.Run("click btnRight");
        Assert.Contains("labelPage  \"2\"", game.Screen);
        game.Run("click btnLeft");
        game.Until($"UserCustomStage(Clone)/lbNickname  \"{other}\"");

        game.Run("click UserCustomStage(Clone)/btnUserStage");
        Assert.Contains($"lbUsername  \"User name : {other}\"", game.Screen);
        // A custom map plays with its placed objects and no skill counter.
        game.Run("click btnPlay");
        game.Until("BallStart/Ball1(Clone)");
        Assert.Contains("Object1(Clone)", game.Screen);
        Assert.DoesNotContain("skillCountView", game.Screen);

        game.Run("press Ball1(Clone)");
        game.Run("release Ball1(Clone)");
        // Press, release and a hit on the exit's playMod end the run and open the recommend popup
        // at count 0.
        game.Run("hit ExitObject(Clone)/playMod");
        game.Until("lbrecommendcount  \"0\"");
        game.Run("click btnNice");
        // Nice raises the count to 1 and turns its own sprite disabled.
        game.Until("lbrecommendcount  \"1\"");
        Assert.Contains("btnNice  sprite button_nice, button (disabled)", game.Screen);
        // Replay closes the popup and restarts the run, so isGameEnd is false again.
        game.Run("click btnReplay");
        Assert.DoesNotContain("RecommendPopupPanel", game.Screen);
        Assert.False(GameManager.Instance.isGameEnd);
        game.Run("press Ball1(Clone)");
        game.Run("release Ball1(Clone)");
        game.Run("hit ExitObject(Clone)/playMod");
        // A second finish still shows 1 with Nice disabled, so a player can like a map only once.
        game.Until("lbrecommendcount  \"1\"");
        Assert.Contains("button (disabled)", game.Screen);
        game.Run("click RecommendPopupPanel(Clone)/btnLobby");
        game.Until("scene Lobby");
        // The server's RecoCnt for the map is 1 as well.
        Assert.Equal(1, (int)Game.Api("stage/GetList/2/1")["StageList"][0]["RecoCnt"]);
    }

    [Fact]
    public void MakeMyMapOpensTheEditorWithMyField()
    {
        string id = Game.NewId();
        int user = Game.Account(id);
        // The player's own saved field: object number 3 at (2, 4).
        Game.Api("stage/Update", new { UserId = user, StageObjList = new[] { new { Num = 3, X = 2, Y = 4 } } });
        var game = Known(id);
        game.Run("click Custom0");
        game.Run("click btnCustomMaking");
        game.Until("pal_Object1");
        // The editor places it at (1.79, 4.24…) with its off sprite; the open prefix leaves
        // further digits free.
        Assert.Contains("Object3(Clone)  sprite object3_off at (1.79, 4.24", game.Screen);
        Assert.True(GlobalManager.IsCustom);
        Assert.Equal(eMod.Custom, GlobalManager.CustomRoomGameMod);
        Assert.DoesNotContain("notPlaced", game.Screen);
    }

    [Fact]
    public void MyInfoShowsTopRanksAndChangesTheBall()
    {
        string id = Game.NewId();
        int user = Game.Account(id);
        int gameNo = (int)Game.Api($"game/{user}/1")["GameNo"];
        // Score 2000000 on stage 1 lists the player as top1 for stage 1 in My Info.
        Game.Api("score", new { UserId = user, StageNo = gameNo, Score = 2000000 });
        var game = Known(id);

        game.Run("click Info0");
        Assert.Contains($"objInfo/lbNickname  \"{id}\"", game.Screen);
        Assert.Contains("top1(Clone)  \"stage 1\"", game.Screen);
        Assert.DoesNotContain("texUserImage  texture", game.Screen);
        game.Run("click objInfo/btnBallChange");
        // Prefixing the count turns a failed match into a message showing the real count; three
        // skins are listed.
        Assert.Contains("BeadSkin(Clone)#3", "BeadSkin(Clone)#" + Regex.Matches(game.Screen, "BeadSkin\\(Clone\\)/spIcon").Count);
        // The current ball is the plain ball, and the first skin costs 20 diamonds.
        Assert.Contains("spCurrentBallType  sprite ball\n", game.Screen);
        Assert.Contains("BeadSkin(Clone)/btnBuy/lbItemPrice  \"20\"", game.Screen);

        game.Run("click BallChangePopupPanel(Clone)/btnExit");
        game.Run("click Mail0");
        // Receiving the welcome mail gives 30 diamonds, enough for the 20-diamond skin.
        game.Run("click Mail(Clone)/btnReceive");
        game.Until("lbDia  \"30\"");
        game.Run("click Info0");
        game.Run("click objInfo/btnBallChange");
        // Buy swaps the ball popup for the purchase confirmation.
        game.Run("click BeadSkin(Clone)/btnBuy");
        Assert.DoesNotContain("BallChangePopupPanel", game.Screen);
        game.Run("click ShopBuyItemPopupPanel(Clone)/btnYes");
        game.Until("Your purchase is complete.");
        game.Run("click btnOneYes");

        game.Run("click objInfo/btnBallChange");
        // After the purchase only one skin still shows a Buy button.
        Assert.Single(Regex.Matches(game.Screen, "BeadSkin\\(Clone\\)/btnBuy "));
        game.Run("click BeadSkin(Clone)#2/btnSkin");
        Assert.Contains("objSelect", game.Screen);
        // Applying skin #2 sets the pool's ballType to BeadType_2, the info button to button_ball2
        // and the next stage's lobby ball from LobbyBall1 to LobbyBall2.
        game.Run("click BallChangePopupPanel(Clone)/btnBallChange");
        game.Until("spCurrentBallType  sprite ball_type_2");
        Assert.Equal(eItemType.BeadType_2, MonoSingleton<ObjectPoolManager>.Instance.ballType);
        Assert.Contains("objInfo/btnBallChange  sprite button_ball2", game.Screen);
        Assert.Contains("stage_2/LobbyBall2(Clone)", game.Screen);
    }

    [Fact]
    public void SettingsToggleAndStoreTheSoundsAndRedeemCoupons()
    {
        var game = Fresh();
        game.Run("click btnSetting");
        Assert.Contains("btnBackgroundSound/on", game.Screen);
        // Switching background sound off stores 1 under Background and stops BGMSource; a second
        // click starts it again.
        game.Run("click btnBackgroundSound");
        Assert.Contains("btnBackgroundSound/off", game.Screen);
        Assert.Equal(1, PlayerPrefs.GetInt("Background"));
        Assert.False(MonoSingleton<SoundManager>.Instance.BGMSource.isPlaying);
        game.Run("click btnBackgroundSound");
        Assert.True(MonoSingleton<SoundManager>.Instance.BGMSource.isPlaying);
        // Effect and push alarm follow the same rule: off stores 1 under Effect or Alarm.
        game.Run("click btnSoundEffect");
        Assert.False(GlobalManager.isEffectSound);
        Assert.Equal(1, PlayerPrefs.GetInt("Effect"));
        game.Run("click btnPushAlarm");
        Assert.Equal(1, PlayerPrefs.GetInt("Alarm"));
        Assert.Contains("btnPushAlarm/off", game.Screen);

        game.Run("click btnTermsConditions");
        // Terms open a URL ending in /2, and the notice opens an https address.
        Assert.EndsWith("/2", Application.lastOpenedURL);
        game.Run("click btnNotice");
        Assert.StartsWith("https://", Application.lastOpenedURL);
        game.Run("click btnServiceCenter");
        Assert.StartsWith("mailto:service@support.example?subject=", Application.lastOpenedURL);
        // The service-center mail link carries the player's nickname.
        Assert.Contains(GlobalManager.Nickname, Application.lastOpenedURL);

        game.Run("click btnCoupon");
        // An unknown code gives an invalid-coupon notice.
        game.Run("type CouponPopupPanel(Clone)/input nothing");
        game.Run("click btnOk");
        game.Until("Invalid coupon.");
        game.Run("click btnOneYes");
        game.Run("click btnCoupon");
        // welcome followed by a newline is still accepted.
        game.Run("type CouponPopupPanel(Clone)/input welcome\n");
        game.Run("click btnOk");
        game.Until("Please check your mailbox!");
        game.Run("click btnOneYes");
        game.Run("click SettingPopupPanel(Clone)/btnExit");
        Assert.DoesNotContain("SettingPopupPanel", game.Screen);
        game.Run("click Mail0");
        // The coupon reward arrives as mail titled Coupon.
        game.Until("lbTitle  \"Coupon\"");
    }

    [Fact]
    public void RewardedAdPaysThroughMailAndSkippingPaysNothing()
    {
        var game = Fresh();
        game.Run("click btnGifticon");
        // The counter starts at 10 / 10 and drops to 9 / 10 after one paid view.
        Assert.Contains("lbAdsCount  \"10 / 10\"", game.Screen);
        // With ads not initialized, Yes shows no loading image.
        UnityEngine.Advertisements.Advertisement.initialized = false;
        game.Run("click UnityAdsPopupPanel(Clone)/btnYes");
        Assert.DoesNotContain("objImageLoading", game.Screen);
        UnityEngine.Advertisements.Advertisement.initialized = true;

        game.Run("click btnGifticon");
        // A skipped ad closes the popup, shows no loading image and pays nothing.
        UnityEngine.Advertisements.Advertisement.nextResult = UnityEngine.Advertisements.ShowResult.Skipped;
        game.Run("click UnityAdsPopupPanel(Clone)/btnYes");
        Assert.DoesNotContain("objImageLoading", game.Screen);
        Assert.DoesNotContain("UnityAdsPopupPanel", game.Screen);

        UnityEngine.Advertisements.Advertisement.nextResult = UnityEngine.Advertisements.ShowResult.Finished;
        game.Run("click btnGifticon");
        game.Run("click UnityAdsPopupPanel(Clone)/btnYes");
        // A finished ad shows the paid notice, then the reward arrives as mail titled Ad reward,
        // and the loading image is gone.
        game.Until("The reward has been paid.");
        game.Until(() => GlobalManager.UserMailDataList.Exists(m => m.Title == "Ad reward"));
        Assert.DoesNotContain("objImageLoading", game.Screen);
        game.Run("click btnOneYes");

        game.Run("click btnGifticon");
        Assert.Contains("lbAdsCount  \"9 / 10\"", game.Screen);
        game.Run("wait 1.1");
        // After one paid view, 1.1 s later the wait shows between 2:50 and 2:59, and Yes stays
        // hidden.
        Assert.Matches("lbTime  \"2:5\\d\"", game.Screen);
        Assert.DoesNotContain("UnityAdsPopupPanel(Clone)/btnYes", game.Screen);
    }

    [Fact]
    public void GiftPopupCountsGifticonsAndShowsTheEventDates()
    {
        string id = Game.NewId();
        int user = Game.Account(id);
        // Beads for nine games, from the welcome mail's diamonds; every third game carries a gifticon, of each type in turn.
        Game.Api("mail/GetItem", new { UserMailNoList = new[] { (int)Game.Api($"mail/GetList/{user}")["MailList"][0]["MailNo"] } });
        Game.Api("store/Buy", new { UserId = user, ItemNo = 7 });
        for (int i = 1; i <= 9; i++)
        {
            var g = Game.Api($"game/{user}/1");
            int type = (int)g["GifticonType"];
            // GifticonType is non-zero only on games that carry one, and reporting it through
            // gifticon credits that type.
            if (type != 0) Game.Api("gifticon", new { UserId = user, GameNo = (int)g["GameNo"], Type = type });
        }
        var game = Known(id);
        // Gift counts exist only while the gift popup is open.
        Assert.DoesNotContain("count1", game.Screen);
        game.Run("click btnGiftCount");
        // Nine games with a gifticon every third give three, one of each type, so each count reads
        // x1.
        game.Until("count1  \"x1\"");
        Assert.Contains("count2  \"x1\"", game.Screen);
        Assert.Contains("count3  \"x1\"", game.Screen);
        Assert.Contains("icon1  texture gifticon_1", game.Screen);
        // The event period shows as year.month.day ~ year.month.day.
        Assert.Matches("lbEventTime  \"\\d{4}\\.\\d+\\.\\d+ ~ \\d{4}\\.\\d+\\.\\d+\"", game.Screen);
        game.Run("click gifticon/btnExit");
        Assert.DoesNotContain("count1", game.Screen);
    }
}
