/*
 * Plays a session of text commands against the scene, one command per line. Main builds the scene
 * before anything is read. Play splits each line into words, and Run acts on the first word,
 * returning false for any line it cannot read; a few parse exceptions count as the same failure.
 * Tracker, key and button changes take effect only when a later wait steps the frame loop, while
 * widget values and state printouts act at once.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using LMWidgets;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, then plays a session, one command a line, doing the engine's part
/// (tracker frames, keys, widget input, the frame loop) and printing what a player would see.
/// Usage: Example [session file] [--first-attack-hand]; with no file the session is read from standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scene.Build(args.Contains("--first-attack-hand"));
        string file = args.FirstOrDefault(a => !a.StartsWith("--"));
        using TextReader input = file == null ? Console.In : new StreamReader(file);
        Play(input);
    }

    public static void Play(TextReader input)
    {
        string line;
        // The count includes blank and # lines, so a reported number is the line's position in the
        // input.
        for (int number = 1; (line = input.ReadLine()) != null; number++)
        {
            // A null separator splits on any whitespace, and empty entries are dropped, so runs of
            // spaces or tabs give no empty words.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            bool done;
            try { done = Run(words); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { done = false; }
            if (!done) Console.WriteLine("line " + number + ": cannot read \"" + line.Trim() + "\", skipped");
        }
    }

    static bool Run(string[] w)
    {
        switch (w[0])
        {
            case "hand":
                bool left = Side(w[1]);
                var pose = new Leap.Hand { PalmPosition = Vector(w, 2) };
                // Options follow the side and palm position. Sphere takes one value and dir and
                // normal take three, hence the step of 2 or 4: for hand left 0 200 -50 sphere 30
                // dir 0 0 -1, i is 5, then 7, then 11, and the loop ends.
                for (int i = 5; i < w.Length; i += w[i] == "sphere" ? 2 : 4)
                {
                    if (w[i] == "sphere") pose.SphereRadius = Number(w[i + 1]);
                    else if (w[i] == "dir") pose.Direction = Vector(w, i + 1);
                    else if (w[i] == "normal") pose.PalmNormal = Vector(w, i + 1);
                    else return false;
                }
                // The pose is copied only after every option is read, so a bad line leaves the
                // tracked hand unchanged. Options left out take the Hand defaults rather than
                // keeping earlier values.
                var hand = Leap.Device.Track(left);
                hand.PalmPosition = pose.PalmPosition;
                hand.SphereRadius = pose.SphereRadius;
                hand.Direction = pose.Direction;
                hand.PalmNormal = pose.PalmNormal;
                return true;
            case "nohand":
                Leap.Device.Lose(Side(w[1]));
                return true;
            case "circle":
                Leap.Device.Circle(Vector(w, 1));
                return true;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(w[1]));
                return true;
            case "press":
                var button = GameObject.Find(w[1])?.GetComponent<ButtonToggleBase>();
                if (button == null) return false;
                // Moves the button by exactly its trigger distance along local z, which is the
                // push its FixedUpdate tests for in the next frame.
                button.transform.localPosition += Vector3.forward * button.m_localTriggerDistance;
                return true;
            // Slide, toggle and dial hand the value to every DataBinder of that value type on the
            // named active object; the line fails if the object has none.
            case "slide":
                return Widget<float>(w[1], Number(w[2]));
            case "toggle":
                return Widget(w[1], bool.Parse(w[2]));
            case "dial":
                return Widget(w[1], string.Join(" ", w.Skip(2)));
            case "wait":
                Wait(Number(w[1]));
                return true;
            case "state":
                State();
                return true;
        }
        return false;
    }

    /// <summary>Runs the frame loop for the given seconds at the engine's fixed step.</summary>
    public static void Wait(float seconds)
    {
        // The frame count is seconds over 0.02, rounded half to even: wait 1 runs 50 frames, while
        // wait 0.01 gives 0.5 and runs none.
        for (int i = 0; i < Math.Round(seconds / Engine.FrameTime); i++)
        {
            Engine.Frame();
            // Gestures are cleared after each frame, so a circle is seen in exactly one frame.
            Leap.Device.EndFrame();
        }
    }

    static bool Side(string side) => side == "left" ? true : side == "right" ? false : throw new FormatException();
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static Leap.Vector Vector(string[] w, int i) => new Leap.Vector(Number(w[i]), Number(w[i + 1]), Number(w[i + 2]));

    static bool Widget<T>(string name, T value)
    {
        var binders = GameObject.Find(name)?.GetComponents<DataBinder<T>>();
        foreach (var binder in binders ?? new DataBinder<T>[0]) binder.SetCurrentData(value);
        // A null from a missing object compares false, so the result is true only when at least
        // one binder received the value.
        return binders?.Length > 0;
    }

    /// <summary>Prints each active object: name, tag, position, text, renderer, clip, public fields.</summary>
    public static void State()
    {
        Console.WriteLine("== time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s, level " + Application.loadedLevel);
        foreach (GameObject go in Engine.Objects)
        {
            string line = "  " + go.name + " [" + go.tag + "] " + go.transform.position;
            Text text = go.GetComponent<Text>();
            if (text != null) line += " text \"" + text.text + "\"";
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer != null) line += renderer.enabled ? " shown" : " hidden";
            Animation animation = go.GetComponent<Animation>();
            if (animation != null) line += " clip " + animation.playing;
            foreach (Component c in go.GetComponents<Component>().Where(c => c is MonoBehaviour || c is AudioSource).Where(c => c is not Text))
            {
                // Public static fields are included, so a static value is repeated on every
                // component of that type; components with no public fields add nothing to the
                // line.
                var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (fields.Length > 0) line += " " + c.GetType().Name + "{" + string.Join(", ", fields.Select(f => f.Name + "=" + Show(f.GetValue(c)))) + "}";
            }
            Console.WriteLine(line);
        }
    }

    static string Show(object value) => value switch
    {
        UnityEngine.Object o => o ? o.name : "null",
        Material m => m.color.ToString(),
        Array a => "[" + string.Join(", ", a.Cast<object>().Select(Show)) + "]",
        float f => f.ToString("0.###", CultureInfo.InvariantCulture),
        null => "null",
        _ => value.ToString()
    };
}
