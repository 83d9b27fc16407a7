// Part of the console stand-in for the Unity player: the game scene, built in code with the objects
// and fields that the scripts in src/meldario look up (no Unity scene file). Sprites, clips and
// materials are blank placeholders with names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using meldario;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Assembles in code the whole game tree the scripts expect: a tagged camera, an SDK object
    /// carrying network, ad-timing and ad components, audio and music, the canvas UI, the bar of
    /// color pickers, tutorial fingers, the tip view, the game controller, manager, completion
    /// panel and shop, wiring every reference between them before Load. Command maps console words
    /// onto the handlers those buttons would call, gating each button with Hidden and each board
    /// touch with Covered, and turns tap, drag and move into Tap and Drag at screen positions
    /// projected through the main camera. AfterFrame gathers effects across frames by watching root
    /// objects become active, and Screen prints the state and then empties that effect list, so
    /// each effect is reported once. Points and lines are read from the last child of the
    /// controller's transform.
    /// </summary>
    public class GameScene : Scene
    {
        public readonly GameManager Manager;
        public readonly GameController Controller;
        public readonly CompleteController Complete;
        public readonly JiaochengController Jiaocheng;
        public readonly DragHandlerGrid Bar;
        public readonly ShopController Shop;
        public readonly MusicController Music;
        public readonly NetworkController Network;
        public readonly AdsTimeController AdsTime;
        /// <summary>
        /// Filled in the 0–11 loop, so index n holds the button whose rodeId is n; the pipe and
        /// ring commands index them that way.
        /// </summary>
        public readonly List<RodeButtonController> Pipes = new List<RodeButtonController>();
        public readonly List<HuanButtonController> Rings = new List<HuanButtonController>();
        readonly Transform uiParent;
        readonly Text levelText, goldText, tipCountText, priceText;
        readonly GameObject shopUi, shopButton, hardUI, completion, continueButton;
        /// <summary>
        /// Appended by AfterFrame on every frame and emptied by Screen after printing.
        /// </summary>
        readonly List<string> effects = new List<string>();
        /// <summary>
        /// Roots that are active and already counted; a root is removed when it goes inactive, so
        /// reactivating it reports its effect again.
        /// </summary>
        readonly HashSet<GameObject> seenRoots = new HashSet<GameObject>();
        /// <summary>
        /// Whether the chest's gold pile was active on the previous frame, so its gold is reported
        /// once per showing.
        /// </summary>
        bool chestGoldShown;
        /// <summary>
        /// Last ring sprite reported; it is kept while the panel is closed, so the same ring twice
        /// in a row is reported only once.
        /// </summary>
        Sprite chestRingShown;

        /// <summary>
        /// serverUrl is handed straight to NetworkController.url.
        /// </summary>
        public GameScene(string serverUrl)
        {
            var camera = Make<Camera>("Main Camera", null);
            // The MainCamera tag makes Camera.main return this camera, which OnScreen and the tip
            // lookup in Screen project through.
            camera.gameObject.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0, 50, -8);
            camera.transform.localRotation = Quaternion.Euler(60, 0, 0);

            // 管理器：统计、网络、广告
            var sdk = Make("SDK", null);
            var youmeng = sdk.AddComponent<YoumengController>();
            Network = sdk.AddComponent<NetworkController>();
            Network.url = serverUrl;
            AdsTime = sdk.AddComponent<AdsTimeController>();
            var ads = sdk.AddComponent<Ads>();
            var audio = Make<AudioSourceController>("Audio", null);
            var audioPrefab = Make<AudioSource>("AudioSourcePrefab", prefabs.transform);
            // Registered under the same name that AfterFrame uses to recognise sound roots.
            Resources.Register("AudioSourcePrefab", audioPrefab.gameObject);
            Music = Make<MusicController>("Music", null);
            // Screen prints this clip's name next to the music button sprite.
            Music.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "music0" };
            Music.clips = Many<AudioClip>("music", 2);

            // 画布：信息UI、按钮区（颜色按钮条）、商店、完成面板
            var canvas = Make<RectTransform>("Canvas", null);
            canvas.localPosition = new Vector3(540, 960, 0);
            var gameUi = Make<RectTransform>("GameUi", canvas);
            gameUi.localPosition = new Vector3(0, 800, 0);
            var tujianUi = Make<RectTransform>("TujianUi", canvas);
            tujianUi.localPosition = new Vector3(0, 1500, 0);
            var gameButton = Make<RectTransform>("GameButton", canvas);
            // Manager.GameButton is this transform, and Screen treats the shop as shown only while
            // its local y stays below zero.
            gameButton.localPosition = new Vector3(0, -413, 90);
            levelText = Make<Text>("LevelText", gameUi);
            goldText = Make<Text>("GoldText", gameUi);
            Music.musicButton = Make<Image>("MusicButton", gameUi);
            Music.musicOn = new Sprite { name = "musicOn" };
            Music.musicOff = new Sprite { name = "musicOff" };
            hardUI = Make("HardButton", gameUi, false, true);
            shopButton = Make("ShopButton", gameUi, false, true);
            // Kept as Manager.shopRedPoint; Screen adds "•" and "affordable" while it is active.
            var redPoint = Make<Image>("RedPoint", shopButton.transform, false);
            redPoint.gameObject.AddComponent<TwinkleUIController>();
            var tipButton = Make<Image>("TipButton", gameUi);
            // TipCount sits under TipBadge, and Screen prints "tips 0 (ad)" whenever that text is
            // not active in the hierarchy.
            var tipBadge = Make("TipBadge", tipButton.transform, true, true);
            tipCountText = Make<Text>("TipCount", tipBadge.transform);
            // The same mask object goes to both Controller and Manager, and Covered checks it
            // through Controller.
            var uiMask = Make("UiMask", canvas, false, true);

            // The pickers live under UiParent in a two-count grid of 200×200 cells; Screen reports
            // the content rect's offsetMin.x as the bar offset.
            var barPanel = Make<DragHandlerGrid>("BarPanel", gameButton, true, true);
            barPanel.transform.localPosition = new Vector3(0, -820, 0);
            Bar = barPanel;
            var barContent = Make<RectTransform>("BarContent", barPanel.transform);
            var grid = Make<GridLayoutGroup>("UiParent", barContent);
            grid.cellSize = new Vector2(200, 200);
            grid.spacing = new Vector2(45, 20);
            grid.constraintCount = 2;
            uiParent = grid.transform;
            Bar.rect = barContent;
            Bar.levelGrid = grid;
            Bar.buttonTran = uiParent;
            // The scroll commands are gated on these arrows: left calls clickChange(1), right
            // calls clickChange(-1).
            Bar.leftButton = Make("LeftArrow", barPanel.transform, false, true);
            Bar.rightButton = Make("RightArrow", barPanel.transform, false, true);

            // 教程的手指
            Jiaocheng = Make<JiaochengController>("Jiaocheng", null);
            Jiaocheng.finger = Make<RectTransform>("Finger", canvas, false);
            Jiaocheng.fingerClick = Make<RectTransform>("FingerClick", canvas, false);
            Jiaocheng.buttonParent = uiParent;
            Jiaocheng.canvas = canvas;
            Jiaocheng.youmeng = youmeng;

            // 提示
            var tipPoint = Make<TipPointController>("TipPoint", null).transform;
            tipPoint.localPosition = new Vector3(100, 0, 0);
            Make("TipStage", tipPoint);
            var tipRect = Make<RectTransform>("TipRect", canvas, false);
            // LeftArrow must stay tipRect's first child: Screen reads GetChild(0) to say which
            // arrow shows.
            Make("LeftArrow", tipRect, true, true);
            Make("RightArrow", tipRect, true, true);
            // Screen reports the tip picture as made once this SpriteRenderer has a sprite.
            var toTexture = tipRect.gameObject.AddComponent<ToTexture>();
            toTexture.spriteRenderer = tipRect.gameObject.AddComponent<SpriteRenderer>();
            toTexture.renderTexture = new RenderTexture { name = "tipView" };

            // Controller is created before BuildPrefabs, which fills its prefab slots.
            Controller = Make<GameController>("GameController", null, false);
            Manager = Make<GameManager>("GameManager", null);
            Complete = Make<CompleteController>("CompleteController", null);
            BuildPrefabs();

            var c = Controller;
            c.youmeng = youmeng;
            c.completeController = Complete;
            c.uiParent = uiParent;
            c.levelText = levelText;
            // Range(5, 7) yields 5 through 11, so seven stars Stars5…Stars11, each twinkling;
            // Screen reads the alpha of the first active one.
            c.backGroundMask = Enumerable.Range(5, 7).Select(i =>
            {
                var star = Make<SpriteRenderer>("Stars" + i, null, false);
                star.gameObject.AddComponent<TwinkleController>();
                return star.gameObject;
            }).ToList();
            c.jiaocheng = Jiaocheng;
            c.touRenders = Many<Sprite>("dian", 12);
            c.shoubingRenders = Many<Sprite>("shoubing", 12);
            c.uiMask = uiMask;
            c.dranButtonGrid = Bar;
            c.hardUI = hardUI;
            c.audioSourceController = audio;
            c.nextLevelAudio = new AudioClip { name = "nextLevel", length = 1.2f };
            c.shopObj = shopButton;
            c.tipPoint = tipPoint;
            c.tipRect = tipRect;
            c.tipAnimator = tipRect.gameObject.AddComponent<Animator>();
            c.tipCountText = tipCountText;
            c.tipImage = Many<Sprite>("tip", 2);
            c.adsController = ads;

            ads.gameController = c;
            ads.completeController = Complete;
            ads.youmeng = youmeng;
            ads.network = Network;
            ads.adsTimeController = AdsTime;

            // 商店：12个管子按钮和12个环按钮
            shopUi = Make<ShopController>("ShopUi", canvas, false).gameObject;
            Shop = shopUi.GetComponent<ShopController>();
            Shop.shopAnimator = shopUi.AddComponent<Animator>();
            Shop.audioSourceController = audio;
            Shop.changeShopAnimatorAudio = new AudioClip { name = "changePage", length = 0.3f };
            var pipes = Make("Pipes", shopUi.transform, true, true).transform;
            var rings = Make("Rings", shopUi.transform, true, true).transform;
            // Each of the twelve pipe and twelve ring buttons takes rodeId i and the controller,
            // and gets its four children from ShopButton.
            for (int i = 0; i < 12; i++)
            {
                var pipe = Make<RodeButtonController>("Pipe" + i, pipes);
                pipe.rodeId = i;
                pipe.controller = c;
                ShopButton(pipe.transform, out pipe.button, out pipe.noHave, out pipe.selectImage, out pipe.nowSelect);
                Pipes.Add(pipe);
                var ring = Make<HuanButtonController>("Ring" + i, rings);
                ring.rodeId = i;
                ring.controller = c;
                ShopButton(ring.transform, out ring.button, out ring.noHave, out ring.selectImage, out ring.nowSelect);
                Rings.Add(ring);
            }
            // Also Manager.useGoldText; Screen prints it as the random pipe's cost.
            priceText = Make<Text>("Price", shopUi.transform);
            priceText.gameObject.AddComponent<GoldTextController>();

            var m = Manager;
            m.goldText = goldText;
            m.mainCamera = camera;
            m.GameUi = gameUi;
            m.GameButton = gameButton;
            m.tujianUI = tujianUi;
            m.gameController = c.transform;
            m.shopUi = shopUi;
            m.guanziButtonControllers = Pipes;
            m.uiMask = uiMask;
            m.useGoldText = priceText;
            m.youmeng = youmeng;
            m.shopRedPoint = redPoint.gameObject;

            // 完成面板和宝箱
            var cc = Complete;
            cc.manager = m;
            cc.youmeng = youmeng;
            cc.controller = c;
            // completion is what Covered and Screen check to tell whether the completion panel is
            // up.
            completion = Make<Image>("CompleteUi", canvas, false).gameObject;
            cc.continueUIObj = completion;
            var panel = completion.transform;
            cc.GameUi = gameUi;
            cc.GameButton = gameButton;
            cc.tujianUI = tujianUi;
            cc.completeUiRect = Make<RectTransform>("CompleteRect", panel);
            cc.sliderRect = Make<RectTransform>("SliderRect", panel);
            cc.goldRect = Make<RectTransform>("GoldRect", panel);
            cc.ads = ads;
            cc.adsTimeController = AdsTime;
            cc.animator = Make<Animator>("Chest", panel);
            cc.kaibaoxiang = Make<Animator>("ChestOpen", panel);
            // AfterFrame reads the gold amount as baoxiangImages child 0, then its child 0, so
            // GoldPile and Amount must keep those first positions.
            cc.baoxiangImages = Make("ChestGold", panel, false, true).transform;
            Make<Text>("Amount", Make("GoldPile", cc.baoxiangImages, true, true).transform);
            cc.kuodaImage = Make("Kuoda", null, false).transform;
            cc.kuodaSpriteRender = cc.kuodaImage.gameObject.AddComponent<SpriteRenderer>();
            cc.mask = Make("CompleteMask", panel, false, true);
            cc.huans = Many<Sprite>("huan", 12);
            cc.daojuImage = Make<Image>("Item", panel);
            cc.goldImage = Make<Image>("GoldIcon", cc.goldRect);
            cc.goldTexts = new List<Text> { Make<Text>("GoldLabel", cc.goldRect) };
            cc.kaibaoxiangImg = Make<Image>("OpenChestButton", panel, false);
            cc.fangqibaoxiangImg = Make<Image>("SkipChestButton", panel, false);
            cc.baoxiangBack = Make("ChestBack", panel, false, true);
            cc.openBaoxiang = Make("OpenedChest", panel, false, true);
            cc.particleGetGold = Make("GoldParticles", panel, false, true);
            cc.GoldImage = Make<Image>("GoldFly", panel, false).gameObject;
            var itemParent = Make<Animator>("ItemHolder", panel);
            cc.itemImage = Make("ItemFly", itemParent.transform, false, true);
            cc.effects_huode = Make<RotateZ>("Glow", panel, false).gameObject;
            // The continue command is gated on this button, and Screen lists it while it is
            // active.
            continueButton = Make("ContinueButton", panel, true, true);
            cc.continueButton = continueButton;
            cc.jiangpin = Make<RectTransform>("Prize", panel);
            cc.getGoldText = Make<Text>("GetGold", panel);
            cc.chestSlider = Make<Slider>("ChestSlider", cc.sliderRect);
            cc.chestText = Make<Text>("ChestText", cc.sliderRect);
            cc.goldText = Make<Text>("GoldGain", cc.goldRect);
            cc.chesetBackGround1 = Make<Image>("ChestBack1", cc.sliderRect);
            cc.chesetBackGround2 = Make<Image>("ChestBack2", cc.sliderRect);
            cc.chesetImage = Make<Image>("ChestIcon", cc.sliderRect);
            cc.chesetFillImage = Make<Image>("ChestFill", cc.sliderRect);
            cc.audioSourceController = audio;
            cc.gameClear = new AudioClip { name = "gameClear", length = 2f };
            cc.openBoxiangAudio = new AudioClip { name = "openChest", length = 1f };
            cc.continueImage = Make<Image>("ContinueImage", panel);

            Load();
        }

        /// <summary>
        /// Builds the four children every shop button needs under t and hands them back through the
        /// out parameters in that order.
        /// </summary>
        void ShopButton(Transform t, out Button button, out GameObject noHave, out GameObject select, out GameObject nowSelect)
        {
            button = Make<Button>("Button", t);
            noHave = Make("NoHave", t, true, true);
            select = Make("Select", t, false, true);
            nowSelect = Make("NowSelect", t, false, true);
        }

        /// <summary>
        /// Every prefab goes under the base scene's prefabs holder, and each is stored into a slot
        /// on Controller.
        /// </summary>
        void BuildPrefabs()
        {
            Transform holder = prefabs.transform;
            var c = Controller;

            // 点：start、opend、stand、circle、lightCircule、clickParticle
            var point = Make<PointController>("Point", holder);
            point.start = Make("start", point.transform, false);
            point.opend = Make("opend", point.transform, false);
            point.stand = Make("stand", point.transform, false);
            point.circular = Make("circle", point.transform).transform;
            point.lightCircule = Make("lightCircule", point.transform, false).transform;
            point.lightCircule.localScale = new Vector3(3, 3, 3);
            point.clickParticle = Make("clickParticle", point.transform, false);
            point.touRenders = new List<SpriteRenderer> { Make<SpriteRenderer>("tou", point.stand.transform) };
            point.beijingRenders = new List<SpriteRenderer> { Make<SpriteRenderer>("beijing", point.stand.transform) };
            point.shoubingRenders = new List<SpriteRenderer> { Make<SpriteRenderer>("shoubing", point.stand.transform) };
            point.tous = Many<Sprite>("tou", 12);
            point.touBackGround = Many<Sprite>("touBackGround", 12);
            point.shoubing = Many<Sprite>("shoubing", 12);
            // Twelve masks, each with shu and heng children, parented to the holder rather than to
            // the point.
            point.masks = Enumerable.Range(0, 12).Select(i =>
            {
                var mask = Make("Mask" + i, holder);
                Make("shu", mask.transform);
                Make("heng", mask.transform);
                return mask;
            }).ToList();
            point.clickClip = new AudioClip { name = "click", length = 0.4f };
            c.pointPrefab = point.gameObject;

            // Arc prefab: a mesh filter and renderer plus CricularMesh with its material; Arcs
            // later reads these renderers' colors under each point's circular.
            var arc = Make<MeshFilter>("CircularMesh", holder).gameObject;
            arc.AddComponent<MeshRenderer>();
            arc.AddComponent<CricularMesh>().materialPrefab = new Material { name = "arc" };
            Make("edge", arc.transform);
            c.circularMesh = arc;

            var line = Make<LineController>("Line", holder);
            Make("shadow", line.transform);
            line.noLigth = Make<SpriteRenderer>("noLight", line.transform);
            line.lightImage = Make<SpriteRenderer>("light", line.transform);
            // Alpha 0 means a new line starts unlit by Lit's test, which needs alpha above 0.5.
            line.lightImage.color = new Color(1, 1, 1, 0);
            c.linePrefab = line.gameObject;

            // The root name starts with "Light", which is what AfterFrame reports as a spark.
            var light = Make("Light", holder);
            Make<SpriteRenderer>("spark", light.transform);
            c.lightPrefab = light;
            var lighting = Make<LineParticleController>("Lighting", holder);
            Make<ParticleSystem>("particles", lighting.transform).gameObject.AddComponent<LookAtCamera>();
            c.lightingParticle = lighting.gameObject;
            c.backGroundPrefab = Make<SpriteRenderer>("BackGround", holder).gameObject;

            c.uiPrefab = new List<GameObject>();
            // Four pickers, Picker1–Picker4; Remote holds the images and color parts, and its
            // RectTransform is the start position for the drag command.
            for (int n = 1; n <= 4; n++)
            {
                var picker = Make<UiDragController>("Picker" + n, holder, true, true);
                var remote = Make<Image>("Remote", picker.transform);
                picker.RemoteControl = remote.GetComponent<RectTransform>();
                picker.Image1 = Make<Image>("Image1", remote.transform);
                picker.Image2 = Make<Image>("Image2", remote.transform);
                picker.Image3 = Make<Image>("Image3", remote.transform);
                picker.Image4 = Make<Image>("Image4", remote.transform);
                picker.allColor = Make("AllColor", remote.transform, false, true);
                picker.dian = Make<Image>("Dian", remote.transform);
                picker.tietu = Make<Image>("Tietu", remote.transform, false);
                picker.backGround = Make<RectTransform>("Spin", remote.transform);
                picker.endDragClip = new AudioClip { name = "endDrag", length = 0.3f };
                c.uiPrefab.Add(picker.gameObject);
            }
        }

        // ---- what the player touches ----

        public List<PointController> Points =>
            Controller.transform.childCount == 0 ? new List<PointController>() :
            Controller.transform.GetChild(Controller.transform.childCount - 1).Cast<Transform>()
                .Select(t => t.GetComponent<PointController>()).Where(p => p != null).ToList();

        /// <summary>
        /// Only active children count, in sibling order; pickers placed on points are inactive and
        /// drop out, so the drag command's 1-based index shifts accordingly.
        /// </summary>
        public List<UiDragController> BarPickers =>
            uiParent.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<UiDragController>()).ToList();

        /// <summary>
        /// A point with a matching id but no BoxCollider is treated as absent, so it cannot be
        /// tapped or dragged to.
        /// </summary>
        PointController Point(string id) => Points.FirstOrDefault(p => p.pointId == id && p.GetComponent<BoxCollider>() != null);

        /// <summary>
        /// The world position is projected through Camera.main and the depth is dropped.
        /// </summary>
        Vector2 OnScreen(PointController p) => Camera.main.WorldToScreenPoint(p.transform.position);

        /// <summary>
        /// Drop position used when a drag or move ends "off", back on the bar.
        /// </summary>
        Vector2 BarPosition => new Vector2(540, Bar.transform.position.y);

        /// <summary>
        /// Returns the refusal when the button is inactive in the hierarchy; otherwise runs press
        /// and reports success with null.
        /// </summary>
        static string Hidden(GameObject button, Action press)
        {
            if (!button.activeInHierarchy) return "that button is not shown";
            press();
            return null;
        }

        /// <summary>What lies over the board and takes a touch, as Unity's EventSystem finds it.</summary>
        string Covered() =>
            completion.activeSelf ? "the completion panel is on top" : Controller.uiMask.activeSelf ? "the screen is masked" : null;

        /// <summary>
        /// Returns null on success or the message to show; only the touch verbs are checked against
        /// Covered.
        /// </summary>
        protected override string Command(string[] w, ref float seconds)
        {
            string arg = w.Length > 1 ? w[1] : "";
            if (w[0] is "tap" or "drag" or "move" or "swipe" or "scroll" && Covered() is string covered) return covered;
            // For chest, page and scroll the second word joins the verb, so "chest open" is one
            // case and a bare "chest" falls to unknown.
            switch (w[0] + (w.Length > 1 && (w[0] == "chest" || w[0] == "page" || w[0] == "scroll") ? " " + arg : ""))
            {
                // start moves to the game and starts it; back only moves to the game.
                case "start": Manager.MoveToGame(); Controller.StartGame(); return null;
                case "back": Manager.MoveToGame(); return null;
                case "shop": return Hidden(shopButton, Manager.MoveToWatch);
                case "tip": return Hidden(Controller.gameObject, Controller.GetTipWidthCount);
                case "hard": return Hidden(hardUI, Controller.ChangeHardMode);
                case "continue": return Hidden(continueButton, Complete.NextLevel);
                case "chest open": return Hidden(Complete.kaibaoxiangImg.gameObject, Complete.OpenBaoxiang);
                case "chest skip": return Hidden(Complete.fangqibaoxiangImg.gameObject, Complete.NoOpen);
                case "buy": return Hidden(shopUi, Manager.ChoujiangGuanzi);
                // Shop pages are turned by a synthetic horizontal drag of 20 units left or right.
                case "page left": return Hidden(shopUi, () => Shop.OnDrag(new UnityEngine.EventSystems.PointerEventData { delta = new Vector2(-20, 0) }));
                case "page right": return Hidden(shopUi, () => Shop.OnDrag(new UnityEngine.EventSystems.PointerEventData { delta = new Vector2(20, 0) }));
                case "scroll left": return Hidden(Bar.leftButton, () => Bar.clickChange(1));
                case "scroll right": return Hidden(Bar.rightButton, () => Bar.clickChange(-1));
                case "music": Music.ChangeMusicStatus(); return null;
                case "track": Music.nextMusic(); return null;
                case "next": Complete.xiayiguan(); return null;
                case "prev": Complete.shangyiguan(); return null;
                case "swipe":
                    if (!TryFloat(arg, out float dx)) return "swipe takes a distance";
                    // The drag is sent at the bar's position with dx as the horizontal delta.
                    Bar.OnDrag(new UnityEngine.EventSystems.PointerEventData { position = BarPosition, delta = new Vector2(dx, 0) });
                    return null;
                case "pipe":
                case "ring":
                    // n must be 0–11, and the chosen button itself must be active, so a locked
                    // skin is refused.
                    if (!int.TryParse(arg, out int n) || n < 0 || n > 11) return "no such skin: " + arg;
                    return w[0] == "pipe" ? Hidden(Pipes[n].button.gameObject, Pipes[n].SelectGuanZi) : Hidden(Rings[n].button.gameObject, Rings[n].SelectGuanZi);
                case "tap":
                    var tapped = Point(arg);
                    if (tapped == null) return "no point to touch: " + arg;
                    Tap(tapped, OnScreen(tapped));
                    return null;
                case "drag":
                    // The index is 1-based over BarPickers, and the drag starts at the picker's
                    // RemoteControl position; "off" ends at BarPosition with no target point.
                    if (w.Length != 3 || !int.TryParse(arg, out int index) || index < 1 || index > BarPickers.Count) return "no such picker in the bar: " + arg;
                    var picker = BarPickers[index - 1];
                    var target = w[2] == "off" ? null : Point(w[2]);
                    if (target == null && w[2] != "off") return "no point to touch: " + w[2];
                    Drag(picker, picker.RemoteControl.position, target == null ? BarPosition : OnScreen(target), null, target);
                    return null;
                case "move":
                    // Needs exactly three words and a source point with a UiObj; "move 3" finds no
                    // source and answers "no picker on point: 3".
                    var from = w.Length == 3 ? Point(arg) : null;
                    var to = w.Length == 3 && w[2] != "off" ? Point(w[2]) : null;
                    if (from == null || from.UiObj == null) return "no picker on point: " + arg;
                    if (to == null && (w.Length != 3 || w[2] != "off")) return "no point to touch: " + (w.Length == 3 ? w[2] : "");
                    Drag(from, OnScreen(from), to == null ? BarPosition : OnScreen(to), from, to);
                    return null;
            }
            return "unknown command: " + string.Join(" ", w);
        }

        // ---- what the screen shows ----

        static string Key(Color c) =>
            c.a == 0 ? "999" : ColorDirectory.colors?.FirstOrDefault(p => p.Value == c).Key ?? "?";

        /// <summary>
        /// Only enabled renderers among circular's direct children count, joined by commas; none
        /// gives "", which Screen prints as "empty".
        /// </summary>
        public static string Arcs(PointController p) =>
            string.Join(",", p.circular.Cast<Transform>().Select(t => t.GetComponent<MeshRenderer>()).Where(r => r != null && r.enabled).Select(r => Key(r.material.color)));

        public static bool Lit(LineController l) => l.lightImage.color.a > 0.5f;

        /// <summary>Notes the effects that start during the frames: sounds, light runs, sparks, what the chest gives.</summary>
        protected override void AfterFrame()
        {
            // Each root is counted once per activation and gives at most one effect; audio roots
            // count only when named AudioSourcePrefab. LineParticleController is tested before the
            // "Light" prefix because "Lighting" also starts with it.
            foreach (GameObject root in Engine.Roots)
            {
                if (!root.activeSelf)
                {
                    seenRoots.Remove(root);
                    continue;
                }
                if (!seenRoots.Add(root)) continue;
                var source = root.GetComponent<AudioSource>();
                if (source != null) { if (root.name == "AudioSourcePrefab") effects.Add("sound " + source.clip.name); }
                else if (root.GetComponent<LineParticleController>() != null) effects.Add("light run");
                else if (root.name.StartsWith("Light")) effects.Add("spark");
            }
            var cc = Complete;
            // Reported only on the frame the gold pile goes from inactive to active.
            if (cc.baoxiangImages.gameObject.activeSelf && !chestGoldShown)
                effects.Add("chest gave " + cc.baoxiangImages.GetChild(0).GetChild(0).GetComponent<Text>().text + " gold");
            chestGoldShown = cc.baoxiangImages.gameObject.activeSelf;
            // ring is null while the opened chest is hidden; the ?? keeps the last sprite, so only
            // a different ring is reported next time.
            Sprite ring = cc.openBaoxiang.activeSelf ? cc.daojuImage.sprite : null;
            if (ring != null && ring != chestRingShown) effects.Add("chest gave ring " + ring.name);
            chestRingShown = ring ?? chestRingShown;
        }

        public override string Screen()
        {
            var sb = new StringBuilder();
            bool inGame = Controller.gameObject.activeSelf;
            // The shop counts only while shopUi is active, the button area is below zero and no
            // completion panel covers it.
            bool shopShown = shopUi.activeSelf && Manager.GameButton.localPosition.y < 0 && !completion.activeSelf;
            sb.Line((inGame ? levelText.text : "title") + "   gold " + goldText.text +
                    (!inGame ? "" : tipCountText.gameObject.activeInHierarchy ? "   tips " + tipCountText.text : "   tips 0 (ad)") +
                    "   music " + Music.musicButton.sprite?.name + " (" + Music.GetComponent<AudioSource>().clip.name + ")" +
                    hardUI.activeInHierarchy.Show("hard mode") + shopButton.activeInHierarchy.Show("shop" + (Manager.shopRedPoint.activeSelf ? " •" : "")) +
                    Jiaocheng.finger.gameObject.activeSelf.Show("tutorial finger: drag") + Jiaocheng.fingerClick.gameObject.activeSelf.Show("tutorial finger: tap") +
                    Bar.leftButton.activeSelf.Show("<") + Bar.rightButton.activeSelf.Show(">"));
            if (Controller.tipRect.gameObject.activeSelf)
            {
                // A point counts as under the tip when its projected position lies within 1 unit
                // of tipRect's position.
                var tipped = Controller.tipPoint.Cast<Transform>().Skip(1).SelectMany(t => t.GetComponentsInChildren<CricularMesh>());
                var under = Points.FirstOrDefault(p => Vector3.Distance(Camera.main.WorldToScreenPoint(p.transform.position), Controller.tipRect.position) < 1);
                sb.Line("tip: point " + under?.pointId + " wants " + string.Join(",", tipped.Select(m => Key(m.GetComponent<MeshRenderer>().material.color))) +
                        " (" + (Controller.tipRect.GetChild(0).gameObject.activeSelf ? "left" : "right") + " arrow, picture " + (Controller.tipRect.GetComponent<SpriteRenderer>().sprite != null ? "made" : "none") + ")");
            }
            if (completion.activeSelf)
            {
                var cc = Complete;
                sb.Line("LEVEL COMPLETE   chest " + cc.chestText.text + "   gold +" + cc.goldText.text +
                        continueButton.activeSelf.Show("continue") + cc.kaibaoxiangImg.gameObject.activeSelf.Show("chest open") +
                        cc.fangqibaoxiangImg.gameObject.activeSelf.Show("chest skip"));
            }
            if (shopShown)
            {
                // Animator status 2 reads as the right page and 1 as the left; "*" marks the
                // selected skin and "(locked)" one whose button is inactive.
                sb.Line("SHOP page " + (Shop.shopAnimator.status == 2 ? "right" : Shop.shopAnimator.status == 1 ? "left" : "first") + "   random pipe costs " + priceText.text + Manager.shopRedPoint.activeSelf.Show("affordable"));
                sb.Line("  pipes: " + string.Join(" ", Pipes.Select(p => p.rodeId + (p.nowSelect.activeSelf ? "*" : p.button.gameObject.activeSelf ? "" : "(locked)"))));
                sb.Line("  rings: " + string.Join(" ", Rings.Select(p => p.rodeId + (p.nowSelect.activeSelf ? "*" : p.button.gameObject.activeSelf ? "" : "(locked)"))));
            }
            if (inGame)
            {
                foreach (var p in Points)
                {
                    string arcs = Arcs(p);
                    // Points of type "1" print "-" instead of their arcs.
                    sb.Line("point " + p.pointId + " type " + p.type + "  " + (p.type == "1" ? "-" : arcs == "" ? "empty" : arcs));
                }
                // Lines come from the controller's last child, grouped by lineId so each id prints
                // once; with no child the list is empty.
                foreach (var group in Controller.transform.Cast<Transform>().LastOrDefault()?.Cast<Transform>()
                             .Select(t => t.GetComponent<LineController>()).Where(l => l != null).GroupBy(l => l.lineId) ?? Enumerable.Empty<IGrouping<string, LineController>>())
                {
                    var l = group.First();
                    sb.Line("line " + l.lineId + "  ends " + (l.lineColor1 ?? "-") + "/" + (l.lineColor2 ?? "-") + (Lit(l) ? "  lit" : ""));
                }
                var bar = BarPickers;
                // Pickers are numbered from 1, the same index the drag command takes.
                sb.Line("bar: " + string.Join("  ", bar.Select((p, i) => (i + 1) + ":[" + string.Join(",", p.colors) + "]")) + "   offset " + F(Bar.rect.offsetMin.x));
                // Pickers that are inactive but have a pointCon are the ones placed on points.
                var placed = uiParent.Cast<Transform>().Select(t => t.GetComponent<UiDragController>()).Where(p => !p.gameObject.activeSelf && p.pointCon != null);
                if (placed.Any()) sb.Line("on points: " + string.Join("  ", placed.Select(p => p.pointCon.pointId + ":[" + string.Join(",", p.colors) + "]")));
            }
            var stars = Controller.backGroundMask.Where(s => s.activeSelf).Select(s => s.GetComponent<SpriteRenderer>().color.a);
            // Repeated effects are merged with a count, so two "sound click" entries print as
            // "sound click x2".
            sb.Line("effects:" + (effects.Count == 0 ? " none" : " " + string.Join(", ", effects.GroupBy(e => e).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key))) +
                    (stars.Any() ? "   stars twinkling (alpha " + F(stars.First()) + ")" : "") +
                    (Complete.effects_huode.activeInHierarchy ? "   glow spinning " + F(Complete.effects_huode.transform.eulerAngles.z) + "°" : ""));
            // Clearing here means each effect shows on one screen only.
            effects.Clear();
            return sb.ToString();
        }
    }
}
