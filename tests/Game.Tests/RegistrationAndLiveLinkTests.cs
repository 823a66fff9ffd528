/*
 * Tests for three things: the socket.io packet text format, the scene 0 registration flow (flag,
 * side, Yes or No) against the test GameServer or with no server, and the lobby's live link, where
 * server answers fill WebDB, chat posts from other devices reach the banner, and the top bar
 * counts up with sounds. Each registration or lobby test that talks to a server creates a
 * GameServer in a using declaration, so the server is disposed when the test ends.
 */
using socket.io;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SocketPacketTests
    {
        [Fact]
        public void PacketWithNamespaceIdAndBodySurvivesEncodeAndDecode()
        {
            // The packet sets both the namespace and the id, so the round trip covers every
            // optional part of the text form.
            var packet = new Packet(EnginePacketTypes.MESSAGE, SocketPacketTypes.EVENT, "[\"chat\",{\"msg\":\"hi\"}]") { nsp = "/chat", id = 7 };

            string text = packet.Encode();
            Packet back = text.Decode();

            // The expected text is the engine type digit, the socket type digit, "/chat" and a
            // comma, the id 7, then the JSON body with no separator before it.
            Assert.Equal("42/chat,7[\"chat\",{\"msg\":\"hi\"}]", text);
            Assert.Equal(EnginePacketTypes.MESSAGE, back.enginePktType);
            Assert.Equal(SocketPacketTypes.EVENT, back.socketPktType);
            Assert.Equal("/chat", back.nsp);
            Assert.Equal(7, back.id);
            Assert.Equal(packet.body, back.body);
        }

        [Fact]
        public void PacketsWithoutIdOrMessageKeepNoIdAndTheirBody()
        {
            // A text with no namespace or id must decode with both flags false and encode back to
            // the same string. An engine-level OPEN text keeps its whole JSON as the body.
            Packet eventPacket = "42[\"countrydata\",\" \"]".Decode();
            Packet open = "0{\"sid\":\"abc\"}".Decode();

            Assert.False(eventPacket.HasId);
            Assert.False(eventPacket.HasNamespace);
            Assert.Equal("42[\"countrydata\",\" \"]", eventPacket.Encode());
            Assert.Equal(EnginePacketTypes.OPEN, open.enginePktType);
            Assert.Equal("{\"sid\":\"abc\"}", open.body);
            // A packet built from an engine type alone encodes as that single digit, with no
            // socket type after it.
            Assert.Equal("2", new Packet(EnginePacketTypes.PING).Encode());
        }
    }

    public class RegistrationTests
    {
        [Fact]
        public void FlagSideAndYesRegisterThenASecondRegistrationIsWelcomedBack()
        {
            using var server = new GameServer();
            World.Start(0);
            World.Run(0.1f);

            // Flag opens the confirm panel, Police shows only the police panel, and Yes posts and
            // is expected to load scene 1 within 10 seconds.
            World.Click("Flag");
            Assert.True(World.Find("ConfirmPanel").activeSelf);
            World.Click("Police");
            Assert.True(World.Find("PoliceP").activeSelf);
            Assert.False(World.Find("ThiefP").activeSelf);
            World.Click("Yes");
            World.RunUntil(() => EngineHost.ActiveScene == 1, 10, "the lobby");

            // A successful first registration logs "Succ", stores flag "13" and tendency "P", and
            // leaves a NetworkManager on the WebDB object.
            Assert.True(World.Logged("Succ"));
            Assert.Equal("13", PlayerPrefs.GetString("MYFlag"));
            Assert.Equal("P", PlayerPrefs.GetString("UserTendency"));
            Assert.NotNull(Object.FindObjectOfType<WebDB>().GetComponent<NetworkManager>());

            // The second pass clicks no side, and the server is expected to answer "Welcome Back",
            // after which the stored tendency reads "T".
            World.Start(0);
            World.Run(0.1f);
            World.Click("Flag");
            World.Click("Yes");
            World.RunUntil(() => EngineHost.ActiveScene == 1, 10, "the lobby again");
            Assert.True(World.Logged("Welcome Back"));
            Assert.Equal("T", PlayerPrefs.GetString("UserTendency"));

            // Setting MapInfo is expected to write through to PlayerPrefs at once, with no save
            // step.
            Object.FindObjectOfType<DataConroller>().MapInfo = 5;
            Assert.Equal(5, PlayerPrefs.GetInt("MapInfo"));
        }

        [Fact]
        public void NoClosesThePanelAndAnUnansweredYesStaysOnTheScreen()
        {
            // No server is available here, so the post made by Yes fails.
            World.NoServer();
            World.Start(0);
            World.Run(0.1f);

            World.Click("Flag");
            // No hides the panel, and clicking Flag again opens it for the second try.
            World.Click("No");
            Assert.False(World.Find("ConfirmPanel").activeSelf);

            World.Click("Flag");
            World.Click("Yes");
            // The test waits for the failed post to log something, then runs one more second to
            // show that the scene stays 0 and the panel stays open.
            World.RunUntil(() => World.Log.Count > 0, 10, "the failed post");
            World.Run(1);
            Assert.Equal(0, EngineHost.ActiveScene);
            Assert.True(World.Find("ConfirmPanel").activeSelf);
        }
    }

    public class LiveLinkTests
    {
        [Fact]
        public void TheServersAnswersFillWebDBAndChatScrollsThroughTheBanner()
        {
            using var server = new GameServer();
            World.RegisterIntoLobby();
            WebDB webdb = Object.FindObjectOfType<WebDB>();
            // The WebDB getters are read only after the connector count reads "1", which shows
            // that the server's answers have arrived.
            World.RunUntil(() => webdb.GetConnectorsCount() == "1", 10, "the connectors");

            Assert.Equal("10000", webdb.GetUserInfoMST().u_coins);
            Assert.Equal(3, webdb.CallCountryData().Count);
            Assert.Equal("Korea", webdb.GetMyCountryInfo().CountryNameE);

            // Posts from two other devices, a gold gain and a new thief from country 7. The second
            // is expected to appear as banner text, with the strip at x 1000 when it does.
            server.Post("/gainGold", ("DeviceInfo", "someone"), ("gainGold", "5"), ("u_flag", "13"));
            server.Post("/Init", ("DeviceInfo", "another device"), ("my_country", "7"), ("u_Tendency", "T"));
            World.RunUntil(() => World.TextOf("Message") == "A new thief joined Brazil", 30, "the chat message in the banner");
            Assert.Equal(1000, World.Find("Strip").transform.position.x, 0.001);
        }

        [Fact]
        public void TopBarCountsUpToTheServersFiguresWithItsSounds()
        {
            using var server = new GameServer();
            World.RegisterIntoLobby();
            // The asserts expect index 1 to hold the "wage" clip and index 0 to hold the coin
            // sound that plays while coins count up.
            AudioSource[] sounds = Object.FindObjectOfType<UISoundMM>().C_AudioSource;

            // The wage counter leaves "0" first, then the coin sound starts, and the coins counter
            // may take up to 60 seconds to reach 10000.
            World.RunUntil(() => World.TextOf("MyWageDataText") != "0", 10, "the wage count");
            Assert.Equal("wage", sounds[1].clip.name);
            World.RunUntil(() => sounds[0].isPlaying, 10, "the coin sound");
            World.RunUntil(() => World.TextOf("MyCoinsDataText") == "10000", 60, "the coins count");

            Assert.Equal("200", World.TextOf("MyWageDataText"));
            Assert.Equal("Theives", World.TextOf("MyTendencyDataText"));
            Assert.Equal("3 / 2", World.TextOf("PoliceAndAnit_MoneyDataText"));
            Assert.Equal("Connectors : 1", World.TextOf("connectorsCount"));
            // Once counting has finished, the coin sound must stop within 0.2 seconds.
            World.Run(0.2f);
            Assert.False(sounds[0].isPlaying);
        }
    }
}
