using System.Collections.Generic;
using System.Text.RegularExpressions;
using JalbeTix.UIControllerExamples.Popup;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class CountryPopUpTests
    {
        [Fact]
        public void CountryButtonOpensThePopupAndCommittedSupportReachesTheServer()
        {
            // Disposing kills the node process at the end of the test; the constructor has already
            // pointed GAME_SERVER at it.
            using var server = new GameServer();
            World.RegisterIntoLobby();

            World.Click("Country");
            World.RunUntil(() => World.Find("CountryPopUp").activeSelf, 10, "the popup");
            // The popup holds the user and country the server sent during registration: country 13
            // and 10000 coins.
            Assert.Equal("13. Korea", World.TextOf("countryName"));
            Assert.Equal("My Coins : 10000(0)", World.TextOf("myCoins"));
            Assert.Equal("13", World.Find<UnityEngine.UI.Image>("Flag").sprite.name);

            World.Click("Commit");
            Assert.True(World.Logged("Path Nothing"));

            World.Click("SupportCountry");
            World.Click("SupportCountry");
            // Reset drops the two supports and hides the extra figure, so the next two clicks
            // count from zero and show +2000, not +4000.
            World.Click("Reset");
            Assert.False(World.Find("CountryMoneyExtraText").activeSelf);
            World.Click("SupportCountry");
            World.Click("SupportCountry");
            Assert.Equal("+2000", World.TextOf("CountryMoneyExtraText"));
            World.Click("Commit");
            Assert.True(World.Find("LoadingBackImg").activeSelf);

            World.RunUntil(() => World.TextOf("LoadingText") == "My Power Up", 20, "My Power Up");
            World.Click("Matching");
            World.Run(2.5f);
            Assert.True(World.Find("LoadingBackImg").activeSelf);
            World.RunUntil(() => World.TextOf("countryMoney") == "2000 Coins", 20, "the country's new coins");
            // The 10000 coins from registration, less the 2000 given, leave 8000 on the server.
            Assert.Equal(8000, server.Coins());
        }

        /// <summary>A lobby with no live link, so only the figures set here count.</summary>
        static CountryPopUpC PopupWith(string tpCount, string tnCount, string coins)
        {
            // Comes before Start so the scenes' requests go to a port where nothing listens, not
            // to a server an earlier test left in GAME_SERVER.
            World.NoServer();
            World.Start(0);
            // Scene 1 is entered without registering; the WebDB fields are set after it, so the
            // popup gets only these figures.
            SceneManagerLoad(1);
            var info = new MstCountryInfo { CountryFlag = "13", CountryNameE = "Korea", TPCount = tpCount, TNCount = tnCount };
            WebDB.MSTcountryList = new List<MstCountryInfo> { info };
            WebDB.TuserInfo = new UserInfo { u_coins = coins };
            CountryPopUpC popup = World.Find<CountryPopUpC>("CountryPopUp");
            popup.PutD_countryData(info, WebDB.TuserInfo);
            return popup;
        }

        static void SceneManagerLoad(int scene)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            World.Run(0.1f);
        }

        [Fact]
        public void SupportIsCappedByTheCoinsAndEachCountCosts2000()
        {
            CountryPopUpC popup = PopupWith("5", "0", "3000");

            // Four supports against 3000 coins stay at 3000, the user's coins.
            for (int i = 0; i < 4; i++) popup.SupportToCountry();
            Assert.Equal(3000, popup.givingGold);
            Assert.Equal("+3000", World.TextOf("CountryMoneyExtraText"));

            popup.ResetAllText();
            // With TNCount 0, police support takes nothing: the path stays empty and no coins are
            // given.
            popup.SupportToPolice();
            Assert.Equal(string.Empty, popup.updatePath);
            Assert.Equal(0, popup.givingGold);

            // With TPCount 5, two anti-police supports move one count from tp to tn for 2000
            // coins, shown as +1 for tn and -1 for tp; the path names the side that gained.
            popup.SupportToAntiPolice();
            popup.SupportToAntiPolice();
            Assert.Equal("tn", popup.updatePath);
            Assert.Equal(2000, popup.givingGold);
            Assert.Equal(1, popup.tnCount);
            Assert.Equal(-1, popup.tpCount);
            Assert.Equal("+ 1", World.TextOf("Anti_PrisonersCountExtraDataText"));
        }

        [Fact]
        public void ACountIsTakenOnlyWhileTheOtherSideHasOne()
        {
            CountryPopUpC popup = PopupWith("0", "1", "10000");

            // TPCount is 0, so anti-police support takes nothing.
            popup.SupportToAntiPolice();
            Assert.Equal(0, popup.givingGold);

            // TNCount is 1, so two police supports move that one count to tp for 2000 coins.
            popup.SupportToPolice();
            popup.SupportToPolice();
            Assert.Equal("tp", popup.updatePath);
            Assert.Equal(1, popup.tpCount);
            Assert.Equal(2000, popup.givingGold);
        }
    }

    public class MatchingTests
    {
        [Fact]
        public void MatchingShowsTheServersCountdownUntilClosedAndEscapeAsksToQuit()
        {
            using var server = new GameServer();
            World.RegisterIntoLobby();
            WebDB webdb = Object.FindObjectOfType<WebDB>();

            World.Click("Matching");
            World.Run(0.1f);
            Assert.Equal("Loading...", World.TextOf("LoadingText"));
            World.RunUntil(() => World.Find("TimerPanel").activeSelf, 20, "the timer panel");
            Assert.True(World.Find<Animator>("TimerPanel").GetBool("showTimer"));
            // Waits for a countdown of the form mm:ss with minutes 00 or 01, other than 00:00, so
            // a value from the server has been shown.
            World.RunUntil(() => Regex.IsMatch(World.TextOf("Countdown") ?? "", @"^0[01]:[0-5]\d$") && World.TextOf("Countdown") != "00:00", 20, "the countdown");
            Assert.True(webdb.GetMatchingInfo());

            World.Click("CloseMatching");
            // Checked before any frame runs: a countdown reply still on its way may land after the close.
            Assert.Equal("00:00", webdb.GetMathcingCountDown());
            World.Run(1.1f);
            Assert.False(World.Find("TimerPanel").activeSelf);
            Assert.False(webdb.GetMatchingInfo());
            World.Click("Matching");
            World.RunUntil(() => World.Find("TimerPanel").activeSelf, 20, "the timer panel again");
            World.Click("CloseMatching");
            World.Run(1.1f);
            Assert.False(webdb.GetMatchingInfo());

            // Escape opens the exit panel and NoExit hides it; after a second Escape, ExitGame
            // asks the engine to quit.
            Input.PressKey(KeyCode.Escape);
            World.Run(0.1f);
            Assert.True(World.Find("ExitPanel").activeSelf);
            World.Click("NoExit");
            Assert.False(World.Find("ExitPanel").activeSelf);
            Input.PressKey(KeyCode.Escape);
            World.Run(0.1f);
            World.Click("ExitGame");
            Assert.True(EngineHost.QuitRequested);
        }
    }

    public class PurchaseTests
    {
        [Fact]
        public void SupportPurchaseFailsUnpaidAndAPaidOneSends50000Gold()
        {
            using var server = new GameServer();
            World.RegisterIntoLobby();

            // The stub store answers unpaid unless told otherwise, so this purchase fails.
            World.Click("SupportDeveloper");
            Assert.True(World.Logged("OnPurchaseFailed"));
            World.Click("Restore");
            Assert.True(World.Logged("Not supported on this platform"));

            // The paid switch is static; the finally turns it off even if the click throws, so
            // later tests still see unpaid purchases.
            UnityPurchasing.AnswerPaid(true);
            try { World.Click("SupportDeveloper"); }
            finally { UnityPurchasing.AnswerPaid(false); }
            World.RunUntil(() => World.Logged("Success"), 20, "the gold to reach the server");
            // The 10000 coins from registration plus the 50000 gold sent by the paid purchase.
            Assert.Equal(60000, server.Coins());
        }
    }

    public class UIControllerExample8Tests
    {
        [Fact]
        public void ShowShowsThePanelAndHidesItsChildPopups()
        {
            World.NoServer();
            World.Start(1);
            World.Run(0.1f);
            Assert.True(World.Find("Square").activeSelf);

            World.Click("ShowPopup8");

            Assert.True(World.Find("Popup8").activeSelf);
            Assert.False(World.Find("Square").activeSelf);
        }
    }
}
