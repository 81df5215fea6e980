// The player's side of the host: reads typed commands, turns them into the input Unity would hand
// the scene, runs frames, and shows as text what a player would see.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the built scene from text commands. Run splits a line into a command, a target object
/// name and the rest of the line, and turns it into a Host input call, a screen dump or a
/// reflective method call. Unless the game has quit, it then advances one frame. Screen gathers the
/// visible texts, controls and sprites, followed by the mixer values and the audio that is playing.
/// </summary>
public class Player
{
    readonly GameScene scene;
    readonly TextWriter output;

    public Player(GameScene scene, TextWriter output)
    {
        this.scene = scene;
        this.output = output;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command, then at least one frame. False once the game has quit.</summary>
    public bool Run(string line)
    {
        // Split with a limit of 3 keeps spaces in the third part, so "type NameField ab cd" types
        // "ab cd".
        string[] words = line.TrimStart().TrimEnd('\r', '\n').Split(' ', 3);
        // A blank line runs no frame.
        if (words[0] == "") return !Host.quit;
        string command = words[0], target = words.Length > 1 ? words[1] : "", rest = words.Length > 2 ? words[2] : "";
        GameObject go = GameObject.Find(target);
        // Commands that need an object report it unreachable when GameObject.Find misses it or the
        // Host call returns false.
        bool reached = true;
        switch (command)
        {
            // Quit returns at once, without a frame.
            case "quit": Application.Quit(); return false;
            // The value passed is the requested seconds minus Host.deltaTime, floored at 0. For
            // example, "wait 1" with a deltaTime of 0.02 passes 0.98, and the frame at the end of
            // Run still follows.
            case "wait": Host.Run(Math.Max(Number(target) - Host.deltaTime, 0)); break;
            case "screen": output.Write(Screen()); break;
            case "key": Host.PressKey(Enum.Parse<KeyCode>(target, true)); break;
            case "press": Host.PressMouseButton(target == "" ? 0 : int.Parse(target)); break;
            // The map coordinates are converted to screen pixels through the camera tagged
            // MainCamera.
            case "mouse": Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(target), Number(rest))); break;
            case "focus": Host.Broadcast("OnApplicationFocus", bool.Parse(target)); break;
            case "type": reached = go != null && Host.TypeInto(go.GetComponent<InputField>(), rest); break;
            case "click": reached = go != null && Host.Click(go); break;
            case "hover": reached = go != null && Host.Hover(go); break;
            case "leave": reached = go != null && Host.Leave(go); break;
            case "slide": reached = go != null && Host.Slide(go.GetComponent<Slider>(), Number(rest)); break;
            case "toggle": reached = go != null && Host.Toggle(go.GetComponent<Toggle>()); break;
            case "call": reached = go != null && Call(go, rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
            default: output.WriteLine($"unknown command: {command}"); break;
        }
        if (!reached) output.WriteLine($"{target} can't be reached");
        if (!Host.quit) Host.Frame();
        return !Host.quit;
    }

    /// <summary>A public method called by name, as a UnityEvent or the editor's context menu would.</summary>
    static bool Call(GameObject go, string[] words)
    {
        string[] names = words[0].Split('.');
        var component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == names[0]);
        // The match is on the component's exact type name, then on the first public method with
        // that name and that many arguments. For example, "call World WorldControl.Pause true"
        // calls Pause(true).
        MethodInfo method = component?.GetType().GetMethods().FirstOrDefault(m => m.Name == names[1] && m.GetParameters().Length == words.Length - 1);
        if (method == null) return false;
        // Each word is converted to its parameter's type using the invariant culture, so decimals
        // are written with a point.
        object[] args = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        method.Invoke(component, args);
        return true;
    }

    /// <summary>The text without its rich text tags, on one line.</summary>
    public static string Plain(string text) => Regex.Replace(text, "<[^>]+>", "").Replace("\n", " / ");

    /// <summary>What a player would see: the view, the visible texts and controls, sprites, mixer and music.</summary>
    public string Screen()
    {
        var s = new StringWriter();
        s.WriteLine($"== {WorldControl.currentView}{(WorldControl.isPaused ? " (paused)" : "")} ==");
        // The switch prints at most one line per component: non-blank enabled texts, input fields,
        // buttons that can't be clicked, sliders, toggles, and enabled sprites that aren't fully
        // transparent.
        foreach (Component c in Object.FindObjectsOfType<Component>().Where(c => Host.IsVisible(c.gameObject)))
        {
            string name = c.gameObject.name;
            switch (c)
            {
                case Text t when t.enabled && t.text.Trim() != "": s.WriteLine($"{name}: {Plain(t.text)}"); break;
                case InputField f: s.WriteLine($"{name}: [{f.text}]{(f.isFocused ? " (typing)" : "")}"); break;
                case Button b when !b.interactable: s.WriteLine($"{name}: (disabled)"); break;
                case Slider v: s.WriteLine($"{name}: {v.value}"); break;
                case Toggle t: s.WriteLine($"{name}: {(t.isOn ? "on" : "off")}"); break;
                case SpriteRenderer r when r.enabled && r.color.a > 0: s.WriteLine($"{name} at {r.transform.position} {r.color}"); break;
            }
        }
        // Parameters are printed with at most one decimal place, so 12.34 shows as 12.3.
        s.WriteLine("mixer: " + string.Join(" ", scene.mixer.exposedParameters.Select(p => $"{p.Key}={p.Value:0.#}")));
        // An AudioSource with no clip is listed by its object's name.
        s.WriteLine("playing: " + string.Join(", ", Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip?.name ?? a.gameObject.name)));
        return s.ToString();
    }
}
