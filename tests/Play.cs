using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test builds the start's scene and plays session lines into it, as a user would.</summary>
public abstract class Play
{
    protected Play() => Scene.Build();

    /// <summary>Plays session lines and returns what the console showed.</summary>
    protected static string Run(params string[] lines)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { Program.Play(new StringReader(string.Join("\n", lines))); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static string Label(string name) => Get<Text>(name).text;
    protected static GameManager Game => Get<GameManager>("GameManager");
    protected static float Health => Get<HealthBar>("GameManager").PlayerHealth;

    /// <summary>The session line that puts a palm at a world point, through the hand controller.</summary>
    protected static string Hand(string side, Vector3 world, string more = "")
    {
        Vector3 p = (world - Find("HandController").transform.position) * 1000f;
        return FormattableString.Invariant($"hand {side} {p.x} {p.y} {-p.z} {more}");
    }

    protected static Vector3 Rest(string item) => Find(item).transform.position;

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.002f, expected + " != " + actual);
}
