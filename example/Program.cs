// The start: loads the first scenes, starts the network as host and plays the game from commands
// typed one a line on standard input, each followed by one frame (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FishNet.Managing;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static NetworkManager network;

    static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        bool test = args.Contains("--test");
        Scenes.Register();
        SceneManager.LoadScene(test ? "TestBootstrap" : "Bootstrap");
        if (!test) SceneManager.LoadScene("MainMenu", LoadSceneMode.Additive);
        network = UnityEngine.Object.FindObjectsOfType<NetworkManager>()[0];
        network.StartHost();
        EngineLoop.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Run(line);
        }
        return 0;
    }

    static void Run(string line)
    {
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "join":
                SteamFriends.JoiningPersona = rest;
                network.AddSeat();
                break;
            case "key":
                if (!Enum.TryParse(rest, out KeyCode key)) { Console.WriteLine("Unknown key: " + rest); return; }
                EngineLoop.PressKey(key);
                break;
            case "click":
                if (!(FindButton(rest) is Button button)) return;
                Act(() =>
                {
                    button.OnPointerDown(new PointerEventData());
                    button.OnPointerUp(new PointerEventData());
                    button.onClick.Invoke();
                });
                break;
            case "hold":
                {
                    int split = rest.LastIndexOf(' ');
                    if (split < 0 || !(FindButton(rest[..split]) is Button held)) return;
                    Act(() => held.OnPointerDown(new PointerEventData()));
                    Wait(float.Parse(rest[(split + 1)..]));
                    Act(() => held.OnPointerUp(new PointerEventData()));
                    break;
                }
            case "select":
                {
                    if (!(Split(rest) is (GameObject go, string option))) return;
                    if (!(go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)) { Console.WriteLine(rest + " is not a dropdown"); return; }
                    int index = dropdown.options.FindIndex(o => o.text == option);
                    if (index < 0) { Console.WriteLine("No option '" + option + "'; options: " + string.Join(", ", dropdown.options.Select(o => "'" + o.text + "'"))); return; }
                    dropdown.value = index;
                    Act(() => dropdown.onValueChanged.Invoke(index));
                    break;
                }
            case "type":
                {
                    if (!(Split(rest) is (GameObject go, string text))) return;
                    if (!(go.GetComponent<TMP_InputField>() is TMP_InputField field)) { Console.WriteLine(rest + " is not an input field"); return; }
                    field.text = text;
                    Act(() => field.onEndEdit.Invoke(text));
                    break;
                }
            case "wait":
                Wait(float.Parse(rest));
                return;
            case "show":
                if (rest.Length == 0) Show();
                else if (Find(rest) is GameObject shown) ShowTree(shown.transform, "");
                return;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                return;
        }
        EngineLoop.Frame();
    }

    static void Wait(float seconds)
    {
        for (int frames = (int)Math.Round(seconds / EngineLoop.FrameTime); frames > 0; frames--) EngineLoop.Frame();
    }

    /// <summary>Runs an input handler as the engine does: an exception is printed and play goes on.</summary>
    static void Act(Action action)
    {
        try { action(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    // --- paths

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>The one active object whose own name is the last name and whose ancestors hold the others in order.</summary>
    static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        var matches = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == names[^1] && AncestorsHold(t.parent, names, names.Length - 2)).ToList();
        if (matches.Count == 1) return matches[0].gameObject;
        Console.WriteLine(matches.Count == 0 ? "No active object matches " + path : path + " matches " + matches.Count + " objects:");
        foreach (Transform t in matches) Console.WriteLine("  " + PathOf(t));
        return null;
    }

    static bool AncestorsHold(Transform t, string[] names, int i)
    {
        if (i < 0) return true;
        if (t == null) return false;
        return AncestorsHold(t.parent, names, t.name == names[i] ? i - 1 : i);
    }

    static Button FindButton(string path)
    {
        GameObject go = Find(path);
        if (go == null) return null;
        Button button = go.GetComponent<Button>();
        if (button == null || !button.enabled) Console.WriteLine(path + " is not an enabled button");
        return button != null && button.enabled ? button : null;
    }

    /// <summary>Splits "PATH VALUE" where PATH is the longest prefix that names an active object.</summary>
    static (GameObject, string)? Split(string rest)
    {
        int split = rest.IndexOf(' ');
        if (split < 0) { Console.WriteLine("Missing value after " + rest); return null; }
        GameObject go = Find(rest[..split]);
        return go == null ? null : (go, rest[(split + 1)..]);
    }

    // --- show

    static void Show()
    {
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            if (text.text.Length > 0 && text.transform.parent?.GetComponent<Property>() == null)
                Console.WriteLine(PathOf(text.transform) + ": " + text.text.TrimEnd('\n').Replace("\n", " | "));
        Transform board = GameManager2.PropertiesGameObjectsContainer?.transform;
        foreach (Player2 player in UnityEngine.Object.FindObjectsOfType<Player2>())
            if (player.piece.Value != null && board != null)
                Console.WriteLine("Piece of " + player.steamDisplayName.Value + ": " + SpotOf(player.piece.Value.transform.position, board));
    }

    static string SpotOf(Vector3 position, Transform board)
    {
        Transform nearest = board.Cast<Transform>().OrderBy(spot => Vector3.Distance(spot.position, position)).First();
        return Vector3.Distance(nearest.position, position) < 6 ? nearest.name : "off the board at " + position;
    }

    static void ShowTree(Transform t, string indent)
    {
        string line = indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)");
        if (t.GetComponent<TMP_Text>() is TMP_Text text) line += ": " + text.text.TrimEnd('\n').Replace("\n", " | ");
        if (t.GetComponent<Graphic>() is Graphic graphic) line += " " + graphic.color;
        if (!(t is RectTransform)) line += " at " + t.position;
        Console.WriteLine(line);
        foreach (Transform child in t) ShowTree(child, indent + "  ");
    }
}
