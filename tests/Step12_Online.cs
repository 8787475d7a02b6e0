/*
 * Tests that build small Unity scenes through Host.Build, step them with Host.Frame and check
 * three areas of online play. The first is the real-money store, where StoreOptions rows price and
 * buy through BillingService and the grants land in UserDataHandler. The second is sign-in,
 * achievements and the leaderboard, reported to Social from a level that loads a save written
 * under DataPath. The third is the remote packet format and webcam streaming. BuildStore, NewGame
 * and BuildLevel create the scene objects and return the components the assertions need. Tests
 * also set shared static state before or while the scene runs: BillingService.TestPurchasesPay,
 * Social's sign-in, UnlockableSkill points, PlayerPrefs and WebCamTexture.devices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Billing;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class Step12_Online : GameTest
{
    // ---------------------------------------------------------------- J47

    class Store
    {
        public StoreManager manager;
        public UserDataHandler user;
        /// <summary>
        /// Rows are kept in the order their configurers were passed, so rows[i] is the row whose
        /// Name text is "Item" + i.
        /// </summary>
        public List<StoreOptions> rows = new List<StoreOptions>();
    }

    /// <summary>The store panel: the manager, the user data and one row per (type, sub-type) given.</summary>
    static Store BuildStore(params Action<StoreOptions>[] rows)
    {
        var s = new Store();
        // Everything is created inside one Host.Build call, so the manager and every row exist
        // together before the first frame; the Host.Frame at the end runs that frame before the
        // store is returned.
        Host.Build(() =>
        {
            var user = Make("UserDataHandler");
            user.tag = "UserDataHandler";
            s.user = user.AddComponent<UserDataHandler>();
            s.manager = Make("StoreManager").AddComponent<StoreManager>();
            s.manager.purchaseResultPanel = Make("PurchaseResult");
            s.manager.purchaseResultPanel.SetActive(false);
            s.manager.purchaseResultImage = Make("Image", s.manager.purchaseResultPanel).AddComponent<Image>();
            s.manager.purchaseResultText = Make("Text", s.manager.purchaseResultPanel).AddComponent<Text>();
            for (int i = 0; i < rows.Length; i++)
            {
                // Each row's children are created in a fixed order: Icon 0, Name 1, Currency 2,
                // Cost 3, Buy 4 (holding BtnPurchase), Add 5, Sub 6, Quantity 7.
                var row = Make("StoreOption" + i);
                Make("Icon", row).AddComponent<Image>().sprite = new Sprite();
                Make("Name", row).AddComponent<Text>().text = "Item" + i;
                var option = row.AddComponent<StoreOptions>();
                option.itemCurrency = Make("Currency", row).AddComponent<Text>();
                option.costField = Make("Cost", row).AddComponent<InputField>();
                var buy = Make("Buy", row);
                Make("BtnPurchase", buy).AddComponent<Button>();
                option.btnAdd = Make("Add", row).AddComponent<Button>();
                option.btnSub = Make("Sub", row).AddComponent<Button>();
                option.inputField = Make("Quantity", row).AddComponent<InputField>();
                // Every row starts at a quantity of 1, the lowest value, where Sub is expected to
                // be off.
                option.inputField.text = "1";
                // The configurer runs after the default wiring and before the first frame, so it
                // can set the item type and values or even deactivate other objects, as the
                // manager-start test does.
                rows[i](option);
                s.rows.Add(option);
            }
        });
        Host.Frame();
        return s;
    }

    /// <summary>
    /// Reaches BtnPurchase as child 0 of the row's child at index 4, Buy; any change to
    /// BuildStore's child order must move this index too.
    /// </summary>
    static Button PurchaseButton(StoreOptions row) { return row.transform.GetChild(4).GetChild(0).GetComponent<Button>(); }

    [Fact]
    public void J47_RealMoneyStore()
    {
        // One row of each kind: a slime bucket worth 500 with costDefault 0.994, a bones
        // consumable and the no-ads utility.
        var s = BuildStore(
            o => { o.itemType = StoreOptions.ItemType.SLIME; o.slimeType = StoreOptions.SlimeType.BUCKET; o.slimeValue = 500; o.costDefault = 0.994f; },
            o => { o.itemType = StoreOptions.ItemType.CONSUMMABLE; o.consummableType = StoreOptions.ConsummableType.BONES; },
            o => { o.itemType = StoreOptions.ItemType.UTILITY; o.utilityType = StoreOptions.UtilityType.NO_ADS; });
        StoreOptions slime = s.rows[0], bones = s.rows[1], noAds = s.rows[2];
        Assert.Equal("USD", slime.itemCurrency.text);
        Assert.Equal(BillingService.ListPrice, slime.costField.text);
        // At quantity 1 Sub is off, since the count cannot go below 1.
        Assert.False(slime.btnSub.interactable);

        // 98 steps take the quantity from 1 to 99, the top, where Add turns off. costDefault then
        // reads 98.01, which matches 99 × 0.99 and not 99 × 0.994, compared after rounding to two
        // decimals.
        for (int i = 0; i < 98; i++) slime.IncrementPieces();
        Host.Frame();
        Assert.Equal("99", slime.inputField.text);
        Assert.False(slime.btnAdd.interactable);
        Assert.Equal(98.01f, slime.costDefault, 2);
        // 97 steps down from 99 give 2, where both buttons work; one more step reaches 1 and turns
        // Sub off again.
        for (int i = 0; i < 97; i++) slime.DecrementPieces();
        Host.Frame();
        Assert.Equal("2", slime.inputField.text);
        Assert.True(slime.btnAdd.interactable && slime.btnSub.interactable);
        slime.DecrementPieces();
        Host.Frame();
        Assert.False(slime.btnSub.interactable);

        // Bought the way a player buys: the billing stand-in answers unpaid and nothing is granted.
        // A purchase from 99 puts the quantity back to 1, where Add works again.
        for (int i = 0; i < 98; i++) slime.IncrementPieces();
        Host.Frame();
        // The result text is read only after all three calls, so it shows the last row's answer,
        // Item2.
        slime.PurchaseProduct();
        bones.PurchaseProduct();
        noAds.PurchaseProduct();
        Host.Frame();
        Assert.True(slime.btnAdd.interactable);
        Assert.False(slime.btnSub.interactable);
        Assert.Equal("Item2 was not purchased.", s.manager.purchaseResultText.text);
        // Unpaid answers leave every count at zero, removeAds off and the no-ads buy button
        // enabled.
        Assert.Equal(0f, s.user.bought_slime);
        Assert.Equal(0, s.user.bought_bones);
        Assert.False(s.manager.removeAds);
        Assert.True(PurchaseButton(noAds).interactable);

        // Only the test's own call makes the stand-in pay.
        BillingService.TestPurchasesPay = true;
        // The slime row is back at quantity 1, so one bucket grants its slimeValue of 500.
        slime.PurchaseProduct();
        bones.PurchaseProduct();
        noAds.PurchaseProduct();
        Host.Frame();
        Assert.Equal("Item2 purchased.", s.manager.purchaseResultText.text);
        Assert.Equal(500f, s.user.bought_slime);
        Assert.Equal(2, s.user.bought_bones);
        Assert.True(s.manager.removeAds);
        // A paid no-ads purchase turns removeAds on and locks that row's own buy button.
        Assert.False(PurchaseButton(noAds).interactable);
        Assert.Equal(0, s.manager.BonesValue);
        Assert.Empty(Host.Errors);

        // The counts are kept for the next launch, where a new game's Gulgor starts with them in stock.
        BillingService.TestPurchasesPay = false;
        // The pay switch is off again before Host.Reset starts the next launch on the same
        // DataPath, so the bones and slime seen next must come from what the purchases stored.
        Host.Reset(DataPath);
        var player = NewGame();
        Assert.Equal(2, player.stockedPowerUps["bones"].stock);
        // Child 1 of the bones button is its Count text, built after Icon in NewGame.
        Assert.Equal("2", GameObject.Find("bones").transform.GetChild(1).GetComponent<Text>().text);
        Assert.Equal(0, player.stockedPowerUps["tampon"].stock);
        // The 500 bought slime shows as both the total and the remaining skill points.
        Assert.Equal(500f, UnlockableSkill.totalAquiredPoints);
        Assert.Equal(500f, UnlockableSkill.RemainingAquiredPoints);
        Assert.Empty(Host.Errors);
    }

    /// <summary>A new game's level (no save chosen): the handlers, Gulgor, and his bones button.</summary>
    static Player NewGame(Action<GameObject> more = null)
    {
        Player player = null;
        Host.Build(() =>
        {
            var data = Make("GameDataHandler");
            data.tag = "GameDataHandler";
            data.AddComponent<GameData>();
            data.AddComponent<GameDataHandler>();
            var user = Make("UserDataHandler");
            user.tag = "UserDataHandler";
            user.AddComponent<UserDataHandler>();
            var bones = Make("bones");
            bones.AddComponent<Button>();
            Make("Icon", bones);
            Make("Count", bones).AddComponent<Text>();
            // The inventory handler's only power-up button is the bones object, whose Count child
            // shows the stock.
            var inventory = Make("InventoryHandler").AddComponent<ConsumableItemButtonBehavior>();
            inventory.powerUpButtons = new[] { bones };
            var gulgor = Make("Player_Gulgor");
            player = gulgor.AddComponent<Player>();
            player.numberOfLives = Make("Lives").AddComponent<Text>();
            player.gulgorShadow = Make("Shadow", gulgor);
            // The callback runs inside the same build, so anything it adds to Gulgor exists for
            // the first frame.
            more?.Invoke(gulgor);
        });
        Host.Frame();
        return player;
    }

    /// <summary>
    /// A cigarette pack without toMax grants 8 and no nappies; a tampon pack with toMax fills to
    /// 99; the ALL pack grants 99 cigarettes and 99 nappies.
    /// </summary>
    [Theory]
    [InlineData(StoreOptions.ConsummableType.CIG, false, 8, 0)]
    [InlineData(StoreOptions.ConsummableType.TAMPON, true, 99, 0)]
    [InlineData(StoreOptions.ConsummableType.ALL, false, 99, 99)]
    public void PaidConsumable_GrantsItsPackSize(StoreOptions.ConsummableType type, bool toMax, int expected, int others)
    {
        BillingService.TestPurchasesPay = true;
        var s = BuildStore(o => { o.itemType = StoreOptions.ItemType.CONSUMMABLE; o.consummableType = type; o.consummableToMax = toMax; });
        s.rows[0].PurchaseProduct();
        // The tampon case reads bought_tampon and every other case reads bought_cig, so the ALL
        // case is checked through cigarettes and nappies.
        int granted = type == StoreOptions.ConsummableType.TAMPON ? s.user.bought_tampon : s.user.bought_cig;
        // The counts are read without stepping a frame, so the grant is expected to happen within
        // PurchaseProduct itself.
        Assert.Equal(expected, granted);
        Assert.Equal(others, s.user.bought_nappy);
        Assert.Equal(0f, s.user.bought_slime);
    }

    [Fact]
    public void NoAdsCan_GrantsSlimeAndLocksTheRow()
    {
        // A NO_ADS_CAN row carries slimeValue 100, which a paid purchase grants along with
        // removing ads.
        var s = BuildStore(o => { o.itemType = StoreOptions.ItemType.UTILITY; o.utilityType = StoreOptions.UtilityType.NO_ADS_CAN; o.slimeValue = 100; });
        Assert.True(PurchaseButton(s.rows[0]).interactable);
        BillingService.TestPurchasesPay = true;
        s.rows[0].PurchaseProduct();
        Host.Frame();
        Assert.True(s.manager.removeAds);
        Assert.Equal(100f, s.user.bought_slime);
        Assert.False(PurchaseButton(s.rows[0]).interactable);
    }

    [Fact]
    public void StoreRow_StartedBeforeItsManagerShowsAndBuysOnceItIsThere()
    {
        // The configurer deactivates StoreManager inside the build, so the row's first frame runs
        // with no active manager; the extra frame keeps it that way before the manager is turned
        // on.
        var s = BuildStore(o => { o.itemType = StoreOptions.ItemType.SLIME; o.slimeType = StoreOptions.SlimeType.CAN; GameObject.Find("StoreManager").SetActive(false); });
        Host.Frame();
        s.manager.gameObject.SetActive(true);
        Host.Frame();
        // Once the manager is active and a frame has passed, the row shows its currency and can
        // buy.
        Assert.Equal("USD", s.rows[0].itemCurrency.text);
        s.rows[0].PurchaseProduct();
        Host.Frame();
        // TestPurchasesPay is not set in this test, and the unpaid answer is expected.
        Assert.Equal("Item0 was not purchased.", s.manager.purchaseResultText.text);
        Assert.NotNull(s.manager.purchaseResultImage.sprite);
        Assert.Empty(Host.Errors);
    }

    // ---------------------------------------------------------------- J48

    /// <summary>A save whose kill count and play time the level starts from, chosen as the loaded save.</summary>
    void WriteSave(int kills)
    {
        // Writes an inventory file with empty lists and a data file that points to it, both passed
        // through Encryption.Encrypt; PlayerPrefs "dataPath" then selects the data file as the
        // save the level loads.
        Directory.CreateDirectory(DataPath + "/SavedGames");
        string inventory = DataPath + "/SavedGames/slot1_inventory.json";
        string data = DataPath + "/SavedGames/slot1_data.json";
        File.WriteAllBytes(inventory, Encryption.Encrypt("{\"item_picked_up\":[],\"not_spawnable\":[]}"));
        // The play time of 123456 milliseconds is the score the leaderboard is expected to receive
        // at the end of the sign-in test.
        File.WriteAllBytes(data, Encryption.Encrypt("{\"inventory_path\":\"" + inventory + "\",\"player_numberOfKilledEnemies\":" + kills +
            ",\"playedTotalMilliseconds\":123456,\"player_numberEnterLaboratory\":0}"));
        PlayerPrefs.SetString("dataPath", data);
    }

    class Online
    {
        public PlayManager play;
        public GameErrorChecker checker;
        public GameObject panel;
        public Text text;
        public Button achievements;
        public Enemy[] enemies;
        public ContextChanger context;
        public RatKingBehavior ratKing;
    }

    /// <summary>
    /// platformAnswers false leaves PlayManager present but disabled, and playManager false
    /// deactivates its whole object. The save is written before the build, so the level starts from
    /// the given kill count.
    /// </summary>
    Online BuildLevel(int kills, bool platformAnswers = true, bool playManager = true)
    {
        WriteSave(kills);
        var o = new Online();
        Host.Build(() =>
        {
            var play = Make("PlayManager");
            play.tag = "PlayManager";
            o.play = play.AddComponent<PlayManager>();
            o.play.enabled = platformAnswers;
            play.SetActive(playManager);
            var errors = Make("GameErrorChecker");
            o.panel = Make("WarningPanel", errors);
            o.text = Make("WarningText", o.panel).AddComponent<Text>();
            o.checker = errors.AddComponent<GameErrorChecker>();
            o.checker.noInternet = "No internet";
            o.checker.noGooglePlay = "Not signed in";
            // The same button is kept in the handle and given to the checker, so tests see the
            // interactable state the checker sets.
            o.achievements = o.checker.btnAchievement = Make("Achievements").AddComponent<Button>();

            var data = Make("GameDataHandler");
            data.tag = "GameDataHandler";
            data.AddComponent<GameData>();
            data.AddComponent<GameDataHandler>();
            // Three enemies at 5 health each; the tests count a kill by setting one's health to 0.
            o.enemies = new[] { "Rat", "Bat", "Frog" }.Select(n => { var e = Make(n).AddComponent<Enemy>(); e.health = 5; return e; }).ToArray();
            // With a total of 10, the two kills from a saved count of 9 in the sign-in test step
            // past the total.
            Make("EnemyCounter").AddComponent<EnemyCounter>().totalNumberOfEnemies = 10;
            Make("Player_Gulgor");
            var rat = Make("RatKing");
            rat.AddComponent<Animator>();
            o.ratKing = rat.AddComponent<RatKingBehavior>();
            // The Rat King starts at 50 health, so two hits of 30 take it from 50 to 20 and then
            // to −10.
            o.ratKing.maxHealth = o.ratKing.currentHealth = 50;

            var ui = Make("Canvas_InGameUI");
            o.context = ui.AddComponent<ContextChanger>();
            o.context.toFade = ui.AddComponent<CanvasGroup>();
            // ContextChanger gets its canvas group, an empty audio list and a fade speed of 4 for
            // the fade on the way out.
            o.context.gameAudioSources = new AudioSource[0];
            o.context.fadeSpeed = 4;
        });
        Host.Frame();
        return o;
    }

    [Fact]
    public void J48_SignInAchievementsAndLeaderboard()
    {
        Scenes.Register();
        // Sign-in is set before the level is built, so the level sees the player as authenticated
        // from its first frame.
        Social.SetSignedIn(true);
        var o = BuildLevel(9);
        Assert.True(PlayManager.isAuthenticated);
        Assert.True(o.play.hasInternetConnection);
        Assert.False(o.panel.activeSelf);
        Assert.True(o.achievements.interactable);

        // Two kills in one frame step the saved count from 9 past the total of 10.
        Host.Frame();
        // A frame with no kills reports no progress yet.
        Assert.Empty(Social.progress);
        o.enemies[0].health = 0;
        o.enemies[2].health = 0;
        Host.Frame();
        // Unlocked achievements are reported with progress 100.
        Assert.Equal(100d, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);

        // The boss's animator is marked started first; the damage then goes through the IHealth
        // CurrentHealth setter.
        o.ratKing.animator.SetBool("started", true);
        IHealth boss = o.ratKing;
        // 50 − 30 = 20 leaves the boss alive with no achievement; the next 30 takes it to −10 and
        // reports ACHIEVEMENT_ID_RAT_KING.
        boss.CurrentHealth -= 30;
        Assert.False(Social.progress.ContainsKey("ACHIEVEMENT_ID_RAT_KING"));
        boss.CurrentHealth -= 30;
        Assert.Equal(100d, Social.progress["ACHIEVEMENT_ID_RAT_KING"]);

        o.context.ReturnToMainMenu(true);
        // ReturnToMainMenu(true) must reach scene_ending within 5 seconds. The ending reports the
        // save's 123456 ms as a long score, plus two more achievements.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "scene_ending", 5f));
        Assert.Equal(new[] { ("LEADERBOARD_ID_PLACEHOLDER", 123456L) }, Social.scores);
        Assert.Equal(100d, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER_1"]);
        Assert.Equal(100d, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER_2"]);
        Assert.Equal(10, PlayerPrefs.GetInt("SceneToLoad"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SignedOut_ShowsItsPanelAndReportsNothing()
    {
        Scenes.Register();
        var o = BuildLevel(9);
        // With no SetSignedIn call, the level is expected to find the player signed out, show "Not
        // signed in" and disable the achievements button.
        Assert.False(PlayManager.isAuthenticated);
        Assert.True(o.panel.activeSelf);
        Assert.Equal("Not signed in", o.text.text);
        Assert.False(o.achievements.interactable);

        o.enemies[0].health = 0;
        o.ratKing.animator.SetBool("started", true);
        ((IHealth)o.ratKing).CurrentHealth -= 60;
        Host.Frame();
        o.context.ReturnToMainMenu(true);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "scene_ending", 5f));
        Assert.Empty(Social.progress);
        Assert.Empty(Social.scores);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J48_SkillAndNoRecordsAchievements(bool signedIn)
    {
        // All six skills are filled to their required points before the game is built;
        // allUnlockableSkills is static, so they are set outside the build.
        foreach (var name in new[] { "axeChop1", "hammerPound1", "porcuspikeDefense",
                                     "axeGuilottineFinisher", "axeShredderPlusForwardMomentum", "axePlusShredderDamageOvertime" })
            UnlockableSkill.allUnlockableSkills[name].currentPoints = UnlockableSkill.allUnlockableSkills[name].requiredPoints;
        Social.SetSignedIn(signedIn);
        LocationBasedDialogTrigger trigger = null;
        NewGame(gulgor =>
        {
            // Gulgor gets a kinematic body and a collider next to the hall's trigger collider.
            gulgor.AddComponent<Rigidbody2D>().isKinematic = true;
            gulgor.AddComponent<BoxCollider2D>();
            // The Rat King's hall: its dialog trigger, the unpicked power-up and first story item it checks.
            var hall = Make("RatKingDialog");
            hall.AddComponent<BoxCollider2D>().isTrigger = true;
            var stash = Make("Stash");
            // The stash holding the Nappy power-up, the AIChip story item and the dialog is
            // inactive from the start.
            stash.SetActive(false);
            trigger = hall.AddComponent<LocationBasedDialogTrigger>();
            trigger.ratKingEncounterTrigger = true;
            trigger.PowerUpToPick = new[] { Make("Nappy", stash).AddComponent<PowerUp>() };
            trigger.firstStory = Make("AIChip", stash).AddComponent<StoryItem>();
            trigger.conversationProcessor = Make("Dialog", stash).AddComponent<ConversationProcessor>();
            trigger.dialogSource = new TextAsset("Rat King: Who goes there?");
            trigger.delay = 60;
        });
        Host.Frame();
        // After the first frame the hall's trigger collider is off.
        Assert.False(trigger.GetComponent<Collider2D>().enabled);
        var expected = new[] { "ACHIEVEMENT_ID_ALL_MELEE", "ACHIEVEMENT_ID_AXE_COMPLETE", "NO_RECORDS_ACHIEVEMENT_ID" };
        // The keys are sorted, so report order doesn't matter. Signed out, no achievement is
        // reported; signed in, exactly these three are.
        Assert.Equal(signedIn ? expected : new string[0], Social.progress.Keys.OrderBy(k => k));
        Assert.All(Social.progress.Values, v => Assert.Equal(100d, v));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)] // a scene without a PlayManager
    public void NoAnswerFromThePlatform_ShowsNoInternet(bool playManager)
    {
        Social.SetSignedIn(true);
        // Even when signed in, a disabled PlayManager or an inactive PlayManager object makes the
        // panel show "No internet" and turns the achievements button off.
        var o = BuildLevel(0, false, playManager);
        Assert.True(o.panel.activeSelf);
        Assert.Equal("No internet", o.text.text);
        Assert.False(o.achievements.interactable);
        Assert.Empty(Host.Errors);
    }

    // ---------------------------------------------------------------- J49

    [Fact]
    public void J49_RemotePacketsAndWebCamStreaming()
    {
        var stream = new MemoryStream();
        var writer = new PacketWriter();
        writer.BeginMessage(RemoteMessage.WebCamStream);
        writer.Write("Front camera");
        writer.Write(640);
        writer.Write(true);
        writer.EndMessage(stream);

        stream.Position = 0;
        var reader = new BinaryReader(stream);
        Assert.Equal((byte)RemoteMessage.WebCamStream, reader.ReadByte());
        // A message is a type byte and a four-byte size followed by the payload, so the size
        // equals stream.Length − 5, the bytes after that header.
        Assert.Equal(stream.Length - 5, reader.ReadUInt32());
        Assert.Equal("Front camera", reader.ReadCustomString());
        Assert.Equal(640, reader.ReadInt32());
        Assert.True(reader.ReadBoolean());
        // A source that ends before the count is reached stops the copy instead of hanging it.
        var copy = System.Threading.Tasks.Task.Run(() => Utils.CopyToStream(new MemoryStream(new byte[3]), new MemoryStream(), new byte[2], 5));
        Assert.IsType<EndOfStreamException>(Assert.Throws<AggregateException>(() => copy.Wait(2000)).InnerException);

        // The device list is set before the streamer is created, and Devices keeps its order.
        WebCamTexture.devices = new[] { new WebCamDevice("Front camera"), new WebCamDevice("Back camera") };
        var streamer = new WebCamStreamer();
        Assert.Equal(new[] { "Front camera", "Back camera" }, streamer.Devices.Select(d => d.name));
        Assert.True(streamer.StartStream("Front camera", 640, 480, 30));
        // The same camera at a second resolution adds a second texture, so the front device holds
        // two streams and the back device one.
        Assert.True(streamer.StartStream("Front camera", 1280, 720, 30));
        Assert.True(streamer.StartStream("Back camera", 640, 480, 15));
        var front = Streams(streamer.Devices[0]);
        var back = Streams(streamer.Devices[1]);
        Assert.Equal(2, front.Count);
        Assert.All(front.Concat(back), t => Assert.True(t.isPlaying));
        Assert.Equal(new[] { "Back camera" }, back.Select(t => t.deviceName));

        // Stopping a camera by name stops all its textures and leaves the other camera playing;
        // OnDisconnect then stops the rest and empties the back device's streams.
        streamer.StopStream("Front camera");
        Assert.All(front, t => Assert.False(t.isPlaying));
        Assert.True(back[0].isPlaying);
        streamer.OnDisconnect();
        Assert.False(back[0].isPlaying);
        Assert.Empty(Streams(streamer.Devices[1]));
    }

    static List<WebCamTexture> Streams(RemoteWebCamDevice device)
    {
        // Reads the device's private streams dictionary by reflection; if the field is renamed,
        // GetField returns null and the next call throws.
        var field = typeof(RemoteWebCamDevice).GetField("streams", BindingFlags.NonPublic | BindingFlags.Instance);
        return ((Dictionary<string, WebCamTexture>)field.GetValue(device)).Values.ToList();
    }

    [Theory]
    [InlineData("Gulgor")]
    [InlineData("Gülgör – ☺ 슬라임")]
    [InlineData("")]
    public void PacketString_RoundTrips(string text)
    {
        var stream = new MemoryStream();
        var writer = new PacketWriter();
        writer.BeginMessage(RemoteMessage.WebCamStream);
        writer.Write(text);
        writer.Write(7);
        writer.EndMessage(stream);

        // Position 5 skips the type byte and the size. Ending exactly at stream.Length shows the
        // string read consumed only the bytes that were written.
        stream.Position = 5;
        var reader = new BinaryReader(stream);
        Assert.Equal(text, reader.ReadCustomString());
        Assert.Equal(7, reader.ReadInt32());
        Assert.Equal(stream.Length, stream.Position);
    }

    [Fact]
    public void PacketSize_IsLittleEndianAndBeginDropsAnUnfinishedMessage()
    {
        var stream = new MemoryStream();
        var writer = new PacketWriter();
        writer.BeginMessage(RemoteMessage.WebCamStream);
        // The 8 bytes written before the second BeginMessage are dropped. The header is type 1,
        // then size 300 = 0x012C written little-endian as 2C 01 00 00; 305 = 5 + 300 bytes in all,
        // so the array is written raw with no length of its own.
        writer.Write(1L);
        writer.BeginMessage(RemoteMessage.WebCamStream);
        writer.Write(new byte[300]);
        writer.EndMessage(stream);
        Assert.Equal(new byte[] { 1, 0x2C, 0x01, 0, 0 }, stream.ToArray().Take(5));
        Assert.Equal(305, stream.Length);
    }

    [Fact]
    public void UnknownDevice_IsNotStreamed()
    {
        WebCamTexture.devices = new[] { new WebCamDevice("Front camera") };
        var streamer = new WebCamStreamer();
        // Device names match case-sensitively, so "front camera" is refused. Stopping an unknown
        // name raises nothing and leaves the device with no streams.
        Assert.False(streamer.StartStream("front camera", 640, 480, 30));
        streamer.StopStream("Missing");
        Assert.Empty(Streams(streamer.Devices[0]));
    }
}
