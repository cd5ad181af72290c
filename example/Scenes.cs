// The host's part: MainScene and EndlessScene as Unity's scene files would hold them, built in code
// (engine scenes are not written here), with blank placeholder art. Objects are named as the scripts
// look them up, and the fields the inspector would set are wired.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Names of the audio clips, in order: Persistent creates one AudioClip per entry and names the
    /// clip at index i s_clips[i], so reordering this list moves every clip's index in
    /// m_audioClips.
    /// </summary>
    private static readonly string[] s_clips = { "revive", "lose", "win", "star", "pass", "clear", "bounce", "bgmHall", "bgmLevel", "bgmEndless" };

    /// <summary>
    /// Persistent runs first, so GameData, AudioManger and UnityCallJava exist before any scene
    /// object is built; this builder is the only one that creates them.
    /// </summary>
    public static void BuildMainScene()
    {
        Persistent();
        GameControll control = Obj("GameControll").AddComponent<GameControll>();
        Play play = Common(typeof(ReviveLayer), typeof(SettleLayer));
        Wire(control, play);
        control.m_prefabs = new GameObject[20];
        // Six entries: the prefabs layer1 to layer5, then window at index 5. The endless scene's
        // pool has only the five layers.
        control.m_prefabsPool = new[] { play.layers[0], play.layers[1], play.layers[2], play.layers[3], play.layers[4], play.window };
        control.m_curLevel = Label("curLevel", play.canvas);
        control.m_nextLevel = Label("nextLevel", play.canvas);
        GameObject slider = Obj("Slider", play.canvas);
        // The Slider and the Text share the one "Slider" object, so m_slider and m_degreeText are
        // shown, hidden and moved together.
        control.m_slider = slider.AddComponent<Slider>();
        control.m_degreeText = slider.AddComponent<Text>();
        control.m_scoreImg = Obj("scoreImg", play.canvas).AddComponent<Image>();
        control.m_scoreTxt = Label("scoreTxt", play.canvas);
        // Common added the revive and settle behaviours by type, so GetComponent here finds the
        // ReviveLayer and SettleLayer chosen for this scene.
        play.revive.GetComponent<ReviveLayer>().m_text = Label("reviveText", play.revive.transform);
        SettleLayer settle = play.settle.GetComponent<SettleLayer>();
        settle.m_curLevelTxt = Label("curLevelTxt", play.settle.transform);
        settle.m_degreeTxt = Label("degreeTxt", play.settle.transform);

        // VictoryPanel, StartLayer and ExitLayer are built only in MainScene. Each is made by
        // Panel, so each carries a CanvasGroup.
        GameObject victory = Panel("VictoryPanel", play.canvas);
        VictoryLayer victoryLayer = victory.AddComponent<VictoryLayer>();
        victoryLayer.m_passTxt = Label("passTxt", victory.transform);
        victoryLayer.m_nextBtn = ButtonObj("nextBtn", victory.transform);
        victoryLayer.m_homeBtn = ButtonObj("victoryHomeBtn", victory.transform);

        GameObject start = Panel("StartLayer", play.canvas);
        // Only the best-score image is wired into StartLayer; the two start buttons and the Score
        // label are created only under their names.
        start.AddComponent<StartLayer>().m_scoreImg = Obj("bestImg", start.transform).AddComponent<Image>();
        ButtonObj("StartBtnLevel", start.transform);
        ButtonObj("StartBtnEndless", start.transform);
        Label("Score", start.transform);

        GameObject exit = Panel("ExitLayer", play.canvas);
        // The exit panel's group starts at alpha 0, while the other panels keep their
        // CanvasGroup's default alpha.
        exit.GetComponent<CanvasGroup>().alpha = 0;
        exit.AddComponent<ExitLayer>();
        ButtonObj("btnContinue", exit.transform);
        ButtonObj("btnExit", exit.transform);
    }

    /// <summary>
    /// It calls Common but not Persistent, so EndlessScene creates no GameData, AudioManger or
    /// UnityCallJava of its own.
    /// </summary>
    public static void BuildEndlessScene()
    {
        EndlessGameCtrl control = Obj("EndlessGameCtrl").AddComponent<EndlessGameCtrl>();
        Play play = Common(typeof(EndlessReviveLayer), typeof(EndlessSettleLayer));
        Wire(control, play);
        // The pool is the layers array itself, layer1 to layer5, with no window, so this scene's
        // pool has five entries against MainScene's six.
        control.m_prefabsPool = play.layers;
        EndlessReviveLayer revive = play.revive.GetComponent<EndlessReviveLayer>();
        revive.m_curText = Label("curText", play.revive.transform);
        revive.m_higText = Label("higText", play.revive.transform);
        EndlessSettleLayer settle = play.settle.GetComponent<EndlessSettleLayer>();
        settle.m_curText = Label("curScoreText", play.settle.transform);
        settle.m_higText = Label("bestScoreText", play.settle.transform);
    }

    // GameData, AudioManger and UnityCallJava, which keep themselves across scenes.
    private static void Persistent()
    {
        // The name must stay exactly "UnityCallJava": the Android side finds this object with
        // GameObject.Find and delivers its ad callbacks to it by SendMessage.
        Obj("UnityCallJava").AddComponent<UnityCallJava>();
        GameData data = Obj("GameData").AddComponent<GameData>();
        data.m_colorsDanger = new[] { new Color(0.9f, 0.2f, 0.2f), new Color(0.6f, 0.2f, 0.8f), new Color(0.9f, 0.5f, 0.1f) };
        data.m_colorsCylinder = new[] { new Color(0.3f, 0.7f, 0.9f), new Color(0.4f, 0.8f, 0.5f), new Color(0.9f, 0.9f, 0.6f) };
        data.m_bgs = new[] { new Sprite(), new Sprite(), new Sprite() };
        GameObject audio = Obj("AudioManger");
        AudioManger manager = audio.AddComponent<AudioManger>();
        // All three AudioSources sit on one object, and only the field name passed to Set decides
        // which role each one gets.
        Set(manager, "m_audioSource", audio.AddComponent<AudioSource>());
        Set(manager, "m_audioSourceAssist", audio.AddComponent<AudioSource>());
        Set(manager, "m_audioSourceBGM", audio.AddComponent<AudioSource>());
        manager.m_audioClips = new AudioClip[s_clips.Length];
        for (int i = 0; i < s_clips.Length; i++)
        {
            manager.m_audioClips[i] = new AudioClip { name = s_clips[i] };
        }
    }

    /// <summary>
    /// Holds what Common builds, so that each scene builder can wire its own controller and panels.
    /// The three materials are created once per Play.
    /// </summary>
    private class Play
    {
        public Transform canvas;
        public GameObject egg;
        public GameObject revive;
        public GameObject settle;
        public GameObject[] layers;
        public GameObject window;
        public GameObject cylinder;
        public GameObject moveSign;
        public GameObject safe;
        public GameObject flutter;
        public GameObject guide;
        /// <summary>
        /// Piece assigns these as sharedMaterial, so every sector and star share one Material,
        /// every danger shares another, and both cylinder pieces share the third; a colour set on
        /// one reaches every piece that uses it.
        /// </summary>
        public Material danger = new Material();
        public Material sector = new Material();
        public Material column = new Material();
        public Image background;
    }

    // What both scenes hold: camera, egg, column, prefabs and the play UI.
    private static Play Common(System.Type reviveLayer, System.Type settleLayer)
    {
        Play play = new Play();
        // The camera starts 6 units above and 14 units further along -z than the egg's start at
        // (0, 30, -2).
        GameObject camera = Obj("GameCamera");
        camera.transform.localPosition = new Vector3(0, 36, -16);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMove>();

        Transform prefabs = Obj("Prefabs").transform;
        // With the Prefabs root inactive, the templates under it are not active in the hierarchy,
        // so their behaviours are never woken. A clone copies each object's own active flag, which
        // is still true, and has no parent, so clones come out active.
        prefabs.gameObject.SetActive(false);
        play.cylinder = Obj("cylinder", prefabs);
        Piece("cylinder01", play.cylinder.transform, play.column, false);
        Piece("cylinder02", play.cylinder.transform, play.column, false);
        // Each cylinder carries its own moveSign child. The stand-alone moveSign built next is the
        // one Wire hands to the controllers.
        Sign(play.cylinder.transform);
        play.moveSign = Sign(prefabs);
        // safe is kind 0, so it holds only a sector and a listener; it is the single entry of the
        // egg's m_safePrefabs.
        play.safe = Layer("safe", prefabs, play, 0);
        play.layers = new GameObject[5];
        for (int i = 0; i < play.layers.Length; i++)
        {
            // The layer number equals its kind: layer1 gets a danger, layer2 a danger and a star,
            // and layer3 to layer5 get moving snags.
            play.layers[i] = Layer("layer" + (i + 1), prefabs, play, i + 1);
        }
        play.window = Layer("window", prefabs, play, 0);
        // Child 1 is the window's listener, because Layer creates the sector first and the
        // listener second. Reordering Layer would move the "victory" tag onto another child.
        play.window.transform.GetChild(1).tag = "victory";
        play.flutter = Obj("flutter", prefabs);
        play.flutter.AddComponent<Text>();
        play.flutter.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        play.egg = Obj("Egg");
        play.egg.transform.localPosition = new Vector3(0, 30, -2);
        play.egg.AddComponent<Rigidbody>();
        EggMove egg = play.egg.AddComponent<EggMove>();
        egg.m_eggCollider = play.egg.AddComponent<SphereCollider>();
        // The trigger is a second sphere collider on a child, inactive from the start, so
        // EggTrriger gets no Awake until that child is activated; the solid collider stays on the
        // egg itself.
        egg.m_eggTrriger = Obj("eggTrriger", play.egg.transform);
        egg.m_eggTrriger.AddComponent<SphereCollider>().isTrigger = true;
        egg.m_eggTrriger.AddComponent<EggTrriger>();
        egg.m_eggTrriger.SetActive(false);
        Set(egg, "m_tail", Obj("tail", play.egg.transform));
        egg.m_sprint = Obj("sprint", play.egg.transform);
        egg.m_sprint.SetActive(false);
        egg.m_bouncePS = Obj("bouncePS", play.egg.transform).AddComponent<ParticleSystem>();
        egg.m_crashPS = Obj("crashPS", play.egg.transform).AddComponent<ParticleSystem>();
        egg.m_strengthPS = Obj("strengthPS", play.egg.transform).AddComponent<ParticleSystem>();
        egg.m_safePrefabs = new[] { play.safe };
        Obj("GameCylinder");

        play.canvas = Obj("Canvas").transform;
        play.background = Obj("Background", play.canvas).AddComponent<Image>();
        Label("ScoreText", play.canvas);
        Obj("Fullter", play.canvas);
        play.guide = Obj("NoviceGuide", play.canvas);
        play.guide.AddComponent<CanvasGroup>();
        play.guide.AddComponent<NoviceGuide>();
        Obj("finger", play.guide.transform);
        // The guide starts inactive, so NoviceGuide is attached but not woken until the object is
        // activated.
        play.guide.SetActive(false);

        play.revive = Panel("RevivePanel", play.canvas);
        // Each scene passes its own Type here, so MainScene and EndlessScene get different revive
        // and settle behaviours under the same panel, button and label names.
        play.revive.AddComponent(reviveLayer);
        ButtonObj("freeReviveBtn", play.revive.transform);
        ButtonObj("passBtn", play.revive.transform);
        ButtonObj("closeBtn", play.revive.transform);
        Label("timer", play.revive.transform);
        Obj("timeBG", play.revive.transform).AddComponent<Image>();
        Obj("heart", play.revive.transform).AddComponent<Image>();
        play.settle = Panel("SettlePanel", play.canvas);
        play.settle.AddComponent(settleLayer);
        ButtonObj("againBtn", play.settle.transform);
        ButtonObj("homeBtn", play.settle.transform);

        IconPush icons = Obj("IconPush", play.canvas).AddComponent<IconPush>();
        icons.m_iconBtn01 = ButtonObj("iconBtn01", icons.transform);
        icons.m_iconBtn02 = ButtonObj("iconBtn02", icons.transform);
        icons.m_iconBtn03 = ButtonObj("iconBtn03", icons.transform);
        icons.m_iconBtn04 = ButtonObj("iconBtn04", icons.transform);
        return play;
    }

    // The inspector fields that GameControll and EndlessGameCtrl share.
    private static void Wire(MonoBehaviour control, Play play)
    {
        // Set looks these fields up on the runtime type of control, GameControll or
        // EndlessGameCtrl, so both types need every one of these names.
        Set(control, "m_CylinderPrefab", play.cylinder);
        Set(control, "m_noviceGuide", play.guide);
        Set(control, "m_flutter", play.flutter);
        Set(control, "m_dangerMaterial", play.danger);
        Set(control, "m_sectorMaterial", play.sector);
        Set(control, "m_cylinderMaterial", play.column);
        Set(control, "m_moveSign", play.moveSign);
        Set(control, "m_curBg", play.background);
    }

    // A layer: pieces first, then the listener; kind 2 has a star, 3 to 5 hold dangers in snags that move.
    private static GameObject Layer(string name, Transform parent, Play play, int kind)
    {
        GameObject layer = Obj(name, parent);
        // Child order is fixed: the sector comes first (index 0) and the listener second (index
        // 1), then the pieces for the kind.
        Piece("sector", layer.transform, play.sector, false);
        GameObject listener = Obj("listener", layer.transform);
        listener.transform.localPosition = new Vector3(0, 0, -0.5f);
        listener.AddComponent<MeshCollider>().isTrigger = true;
        listener.AddComponent<CliderListener>();
        // Kind 0 stops after the listener. Kinds 1 and 2 add a fixed danger, and kind 2 also adds
        // a star, the only trigger among the pieces.
        if (kind == 1 || kind == 2)
        {
            Piece("danger", layer.transform, play.danger, false);
        }
        if (kind == 2)
        {
            Piece("star", layer.transform, play.sector, true).AddComponent<StarMove>();
        }
        // For kinds 3 and above, the dangers sit inside a "snag" child, two per snag, so moving
        // the snag carries its dangers with it.
        if (kind >= 3)
        {
            GameObject snag = Obj("snag", layer.transform);
            Piece("danger", snag.transform, play.danger, false);
            Piece("danger", snag.transform, play.danger, false);
            if (kind == 3)
            {
                layer.AddComponent<SnapMove>().m_snag = snag;
            }
            else if (kind == 4)
            {
                GameObject snag2 = Obj("snag", layer.transform);
                Piece("danger", snag2.transform, play.danger, false);
                SnagMoveDouble move = layer.AddComponent<SnagMoveDouble>();
                move.m_snag1 = snag;
                move.m_snag2 = snag2;
            }
            else
            {
                DangerMove move = layer.AddComponent<DangerMove>();
                move.m_snag = snag;
                move.m_pos2 = new Vector3(1, 0, 0);
                layer.AddComponent<Rotator>().rotateSpeed = new Vector3(0, 0, 30);
            }
        }
        return layer;
    }

    private static GameObject Piece(string name, Transform parent, Material material, bool trigger)
    {
        GameObject piece = Obj(name, parent);
        // A mesh collider that is solid unless trigger is true, plus a Renderer that shares the
        // given material.
        piece.AddComponent<MeshCollider>().isTrigger = trigger;
        piece.AddComponent<Renderer>().sharedMaterial = material;
        return piece;
    }

    // The trigger halfway down a cylinder that moves the other one below.
    private static GameObject Sign(Transform parent)
    {
        GameObject sign = Obj("moveSign", parent);
        // This is 14 units above the parent's origin: partway up a cylinder for the child sign, or
        // above the Prefabs root for the stand-alone one.
        sign.transform.localPosition = new Vector3(0, 14, 0);
        sign.AddComponent<MeshCollider>().isTrigger = true;
        sign.AddComponent<MoveSign>();
        return sign;
    }

    private static GameObject Obj(string name, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        if (parent != null)
        {
            // Without a parent the object is a root. On a scene load, roots not kept with
            // DontDestroyOnLoad are destroyed along with their children, so the parent decides
            // what outlives a load.
            gameObject.transform.SetParent(parent);
        }
        return gameObject;
    }

    private static Text Label(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Text>();
    }

    private static GameObject Panel(string name, Transform parent)
    {
        GameObject panel = Obj(name, parent);
        panel.AddComponent<CanvasGroup>();
        return panel;
    }

    private static Button ButtonObj(string name, Transform parent)
    {
        GameObject button = Obj(name, parent);
        button.AddComponent<Image>();
        return button.AddComponent<Button>();
    }

    // As the inspector sets a serialized field, private ones too.
    private static void Set(object target, string field, object value)
    {
        // GetField searches only the runtime type, public and private, and misses private fields
        // declared on a base class. A name it cannot find gives null, and SetValue then throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
