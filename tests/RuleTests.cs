/*
 * Each test plays session lines into a freshly built scene through the inherited Run, then checks
 * scene objects, labels or health. Run can be called several times in one test, and the scene
 * keeps its state between those calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : Play
{
    [Fact]
    public void SpellFiresAtMostOncePerFireRate()
    {
        Run("hand right 0 -200 -300", "wait 0.02", "press WeaponButton", "wait 0.02", "press WeaponButton", "wait 0.02");
        // Two sphere gestures about 0.16 s apart must yield a single fireball.
        for (int i = 0; i < 2; i++) Run("hand right 0 -200 -300 sphere 30", "wait 0.04", "hand right 0 -200 -300", "wait 0.04");
        Assert.Single(GameObject.FindGameObjectsWithTag("FireBall"));
    }

    [Fact]
    public void EmptyItemIsHiddenAndItsLabelBlank()
    {
        // The potion is carried to the player twice, and that is expected to use it up.
        for (int i = 0; i < 2; i++) Run(Hand("right", Rest("Item_HealthPotion")), "wait 0.1", Hand("right", Scene.PlayerStart), "wait 0.1");
        Assert.Null(Find("Item_HealthPotion"));
        Assert.Equal("", Label("Label_Potion"));
    }

    [Fact]
    public void HealthIsNotLoweredOnceAtZero()
    {
        GameObject manager = Find("GameManager");
        manager.SendMessage("MonsterAttack", 100);
        // After the first attack takes health to zero, a further attack must leave it at zero.
        manager.SendMessage("MonsterAttack", 10);
        Assert.Equal(0f, Health);
    }

    [Fact]
    public void HeldWildMushroomIsNotCollectedAgain()
    {
        Run("wait 0.02");
        GameObject[] wild = GameObject.FindGameObjectsWithTag("Mushroom");
        Run(Hand("right", wild[0].transform.position), "wait 0.1");
        // A second mushroom is put onto the palm while the first is held, so the label must not
        // rise for it.
        wild[1].transform.position = Find("palm").transform.position;
        Run("wait 0.1");
        Assert.Equal("3", Label("Label_Mushroom"));
    }

    [Fact]
    public void HintThreeShowsOnlyOnTheFirstOpening()
    {
        // A 5.1 s wait while the panel is closed lets the hint hide before the panel is opened
        // again.
        Run("hand right 150 120 -300", "wait 0.1", "hand right -89 0 -317", "wait 5.1");
        Assert.False(Game.Tuturial3.activeSelf);
        Run("hand right 150 120 -300", "wait 0.1");
        Assert.False(Game.Tuturial3.activeSelf);
    }

    [Fact]
    public void OpenWeaponPanelStopsWalking()
    {
        Run("hand right 150 120 -300", "hand left 0 -300 -300", "wait 1");
        Assert.InRange(Find("Player").transform.position.z - Scene.PlayerStart.z, 0f, 0.05f);
    }

    [Fact]
    public void UnreadableSessionLinesAreReportedAndSkipped()
    {
        string log = Run("jump", "hand middle 1 2 3", "hand left 0 0 -300 fist 3", "slide Nowhere 1", "wait soon", "state");
        // The first five lines are malformed, and each is reported with its line number.
        for (int line = 1; line <= 5; line++) Assert.Contains("line " + line + ": cannot read", log);
        Assert.DoesNotContain("[LeftHand]", log);
        // Time still reads 0.00 because the unreadable wait was skipped.
        Assert.Contains("== time 0.00 s", log);
    }
}
