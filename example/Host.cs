// The host's part of the engine: registers and loads the scenes, runs the frames, and turns typed
// commands into the player's input and the egg's contacts (there is no physics engine); after each
// command it prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// All state here is static, so Program's read loop and the tests' Game helper drive one shared
/// host. Each command sets the Input and Application statics, runs frames with Engine.Frame and
/// then prints through PrintScreen.
/// </summary>
public static class Host
{
    /// <summary>
    /// Set by the quit command or by Application.quitting. Frames stops at once when it turns true,
    /// and Program's read loop ends.
    /// </summary>
    public static bool quit;

    // EGGDROP_DATA names the folder of PlayerPrefs and the image cache.
    public static void Start(bool android)
    {
        Application.persistentDataPath = Environment.GetEnvironmentVariable("EGGDROP_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EggDrop");
        // Chooses how Drag feeds input: Android sends a touch, and any other platform sends a
        // mouse press and release.
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor;
        // Application.Quit raises quitting, so a quit from inside the game, such as the Android
        // stub's openExitGame, ends the frame loop just as the quit command does.
        Application.quitting += () => quit = true;
        // The builders must be registered before LoadScene, because LoadScene only records the
        // scene's name for the frame loop to build at the end of a frame.
        SceneManager.scenes["MainScene"] = Scenes.BuildMainScene;
        SceneManager.scenes["EndlessScene"] = Scenes.BuildEndlessScene;
        SceneManager.LoadScene("MainScene");
        // 30 frames of 0.02 s each (0.6 s of game time) let the first scene load and settle before
        // the first screen is printed.
        Frames(30);
        PrintScreen();
    }

    public static void Execute(string line)
    {
        // A blank line gives no words and falls through to the usage text. Any words past the
        // second are ignored.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        float number;
        KeyCode key;
        switch (words.Length > 0 ? words[0] : "")
        {
            case "click":
                Click(argument);
                break;
            case "drag":
                // The invariant culture makes "0.5" parse the same whatever the machine's locale.
                // A number that does not parse prints the usage text.
                if (!float.TryParse(argument, CultureInfo.InvariantCulture, out number))
                {
                    goto default;
                }
                Drag(number);
                break;
            case "key":
                // The parse is case-sensitive, and the stub's KeyCode holds only None and Escape,
                // so "key escape" prints the usage text.
                if (!Enum.TryParse(argument, out key))
                {
                    goto default;
                }
                // The key is down for exactly one frame, so GetKeyDown sees it once, and it is
                // released before the settling frames.
                Input.keyDown = key;
                Engine.Frame();
                Input.keyDown = KeyCode.None;
                break;
            case "land":
                Land(argument);
                break;
            case "wait":
                if (!float.TryParse(argument, CultureInfo.InvariantCulture, out number))
                {
                    goto default;
                }
                // Seconds become whole frames, truncated: wait 1 runs 50 frames, and wait 0.05
                // runs 2 (2.5 cut down). A negative time runs none.
                Frames((int)(number / Time.fixedDeltaTime));
                break;
            case "quit":
                quit = true;
                // Returns before the settling frames and the print.
                return;
            default:
                Console.WriteLine("commands: click NAME | drag DX | key Escape | land sector|danger|star|gap | wait SECONDS | quit");
                return;
        }
        // Every command that did something gets 30 settling frames and a print. The usage text
        // skips both.
        Frames(30);
        PrintScreen();
    }

    public static void Frames(int count)
    {
        // Stops early once quit is set, even when a frame inside this loop sets it.
        for (int i = 0; i < count && !quit; i++)
        {
            Engine.Frame();
        }
    }

    private static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        Button button = target ? target.GetComponent<Button>() : null;
        // A button under a CanvasGroup with alpha 0 counts as invisible and is not clicked. A
        // missing target makes button null, so Hidden never reads a null transform.
        if (button == null || Hidden(target.transform))
        {
            Console.WriteLine("no visible button " + name);
            return;
        }
        // The listeners run directly, outside any frame, and the caller's settling frames then
        // carry out their effects.
        button.onClick.Invoke();
    }

    // Desktop: mouse button down with "Mouse X" = dx for a frame, then up. Android: a touch moves by dx.
    private static void Drag(float dx)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // One Moved touch lasts for a single frame and is then cleared, so the drag counts
            // once.
            Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, 0) } };
            Engine.Frame();
            Input.touches = new Touch[0];
            return;
        }
        // Press and move share the first frame, and mouseX goes back to 0 before the release
        // frame, so the move counts only once.
        Input.mouseDown = true;
        Input.mouseX = dx;
        Engine.Frame();
        Input.mouseDown = false;
        Input.mouseX = 0;
        Input.mouseUp = true;
        Engine.Frame();
        Input.mouseUp = false;
    }

    // The egg falls to the highest layer below it that still holds its listener, passing the move signs on
    // the way, and meets that layer's child of the given name, or falls through its gap to the listener.
    private static void Land(string part)
    {
        GameObject egg = GameObject.Find("Egg");
        // A kinematic egg counts as not falling, so nothing moves and no contact is sent.
        if (egg.GetComponent<Rigidbody>().isKinematic)
        {
            Console.WriteLine("the egg is not falling");
            return;
        }
        float from = egg.transform.position.y;
        Transform layer = null;
        // Each active CliderListener stands for its parent layer, and the highest parent below the
        // egg wins. With the egg at y 5 and layers at 3, 0 and -3, the layer at 3 is chosen.
        foreach (GameObject gameObject in Engine.objects)
        {
            if (gameObject.activeInHierarchy && gameObject.GetComponent<CliderListener>() != null)
            {
                Transform candidate = gameObject.transform.parent;
                if (candidate.position.y < from && (layer == null || candidate.position.y > layer.position.y))
                {
                    layer = candidate;
                }
            }
        }
        if (layer == null)
        {
            Console.WriteLine("no layer below the egg");
            return;
        }
        // A gap lands on the layer's listener. Any other word searches the layer's children depth
        // first for a child of that name.
        Transform target = part == "gap" ? FindChild(layer, "listener") : FindChild(layer, part);
        if (target == null)
        {
            Console.WriteLine("the next layer has no " + part);
            return;
        }
        // The egg stops half a unit above the layer for a named child and half a unit below it for
        // the gap. For a layer at y 3, a sector gives 3.5 and a gap gives 2.5.
        float to = layer.position.y + (part == "gap" ? -0.5f : 0.5f);
        List<GameObject> signs = new List<GameObject>();
        foreach (GameObject gameObject in Engine.objects)
        {
            float y = gameObject.transform.position.y;
            // Only signs strictly below the egg's start and at or above its stop are passed: a
            // sign exactly at the stop counts, and one exactly at the start does not.
            if (gameObject.activeInHierarchy && gameObject.GetComponent<MoveSign>() != null && y < from && y >= to)
            {
                signs.Add(gameObject);
            }
        }
        // Sorted highest first, so the signs are met in the order of the fall.
        signs.Sort((a, b) => b.transform.position.y.CompareTo(a.transform.position.y));
        Collider eggCollider = egg.GetComponent<Collider>();
        foreach (GameObject sign in signs)
        {
            Contact(eggCollider, sign.GetComponent<Collider>());
        }
        Vector3 position = egg.transform.position;
        // The egg is moved before the contact so the handlers see it at its landing height. Its x
        // and z are kept.
        egg.transform.position = new Vector3(position.x, to, position.z);
        Contact(eggCollider, target.GetComponent<Collider>());
        EggMove eggMove = egg.GetComponent<EggMove>();
        // When the egg's trigger object is active, it touches the target too, after the egg
        // itself.
        if (eggMove.m_eggTrriger.activeInHierarchy)
        {
            Contact(eggMove.m_eggTrriger.GetComponent<Collider>(), target.GetComponent<Collider>());
        }
    }

    private static Transform FindChild(Transform parent, string name)
    {
        // Searches depth first in child order, and the first match wins. The parent itself is
        // never compared.
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            Transform found = child.name == name ? child : FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // As Unity reports a contact: triggers to both sides if either collider is a trigger, else collisions.
    private static void Contact(Collider a, Collider b)
    {
        if (a.isTrigger || b.isTrigger)
        {
            a.gameObject.SendMessage("OnTriggerEnter", b);
            b.gameObject.SendMessage("OnTriggerEnter", a);
        }
        else
        {
            // Each side gets a Collision that names the other side's collider.
            a.gameObject.SendMessage("OnCollisionEnter", new Collision(b));
            b.gameObject.SendMessage("OnCollisionEnter", new Collision(a));
        }
    }

    private static bool Hidden(Transform transform)
    {
        // Walks from the object itself up to the root. A CanvasGroup with alpha exactly 0 anywhere
        // on the way hides it, while any other alpha, such as 0.5, does not.
        for (; transform != null; transform = transform.parent)
        {
            CanvasGroup group = transform.GetComponent<CanvasGroup>();
            if (group != null && group.alpha == 0)
            {
                return true;
            }
        }
        return false;
    }

    // The visible panels, texts and slider values.
    public static void PrintScreen()
    {
        List<string> panels = new List<string>();
        List<string> texts = new List<string>();
        foreach (GameObject gameObject in Engine.objects)
        {
            // Inactive or hidden objects are left out, together with their text and slider values.
            if (!gameObject.activeInHierarchy || Hidden(gameObject.transform))
            {
                continue;
            }
            Text text = gameObject.GetComponent<Text>();
            Slider slider = gameObject.GetComponent<Slider>();
            // Any visible object with a CanvasGroup counts as a panel, whatever else it holds.
            if (gameObject.GetComponent<CanvasGroup>() != null)
            {
                panels.Add(gameObject.name);
            }
            if (slider != null)
            {
                texts.Add(gameObject.name + " = " + slider.value);
            }
            // An empty text is not listed, and one object may add both a slider value and a text.
            if (text != null && text.text != "")
            {
                texts.Add(gameObject.name + ": " + text.text);
            }
        }
        // Prints a single line such as "== panels: A, B | name = value | name: text", with objects
        // in the order of Engine.objects.
        Console.WriteLine("== panels: " + string.Join(", ", panels) + " | " + string.Join(" | ", texts));
    }
}
