/*
 * Each test drives the scene through the Play base class: Run is given scripted inputs (hand poses
 * by coordinates, key and button presses, slider, toggle and dial changes, waits in seconds), and
 * its returned text is searched for log messages. After the inputs, the test checks object
 * positions, label text, Health and the static game state in GameManager and Game. Within a test,
 * later Run calls build on the state the earlier ones left, so the order of the inputs matters.
 */
using System.Linq;
using LMWidgets;
using UnityEngine;
using Xunit;

/// <summary>One test a job.</summary>
public class JobTests : Play
{
    [Fact]
    public void ClockShowsHoursAndMinutes()
    {
        Run("wait 0.02");
        // The pattern accepts a 12-hour clock: hours 00 through 12, then minutes 00 through 59.
        Assert.Matches(@"^(0\d|1[0-2]):[0-5]\d$", Label("Clock"));
    }

    [Fact]
    public void EachCircleSpawnsOneParticleAtItsCentre()
    {
        string log = Run("circle 0 200 -300", "wait 0.1");
        var particle = Assert.Single(Engine.Objects, g => g.name == "Particle(Clone)");
        // The expected position is the circle's numbers divided by 1000 with z negated: (0, 200,
        // -300) becomes (0, 0.2, 0.3).
        Near(new Vector3(0f, 0.2f, 0.3f), particle.transform.position);
        Assert.Contains("Circle gesture recognized.", log);
    }

    [Fact]
    public void KeyWHidesAndShowsTheCamerasChildren()
    {
        // The anchor is captured once so both checks walk the same children; a second W press must
        // bring every child back.
        Transform eye = Find("CenterEyeAnchor").transform;
        Run("key W", "wait 0.02");
        Assert.All(eye.Cast<Transform>(), c => Assert.False(c.gameObject.activeSelf));
        Run("key W", "wait 0.02");
        Assert.All(eye.Cast<Transform>(), c => Assert.True(c.gameObject.activeSelf));
    }

    [Fact]
    public void DataBindersWriteAndReadBackTheValue()
    {
        string log = Run("slide SliderText 0.5", "toggle ToggleText true", "dial DialText fire", "slide SliderModel 0.7");
        // SliderText's 0.5 and ToggleText's true must show as the labels "0.5" and "True" and come
        // back unchanged from GetCurrentData; SliderModel has no label, and the log must report
        // that GetSlider2 found no receiver.
        Assert.Equal("0.5", Label("SliderText"));
        Assert.Equal(0.5f, Get<DataBinderSlider>("SliderText").GetCurrentData());
        Assert.Equal("True", Label("ToggleText"));
        Assert.True(Get<DataBinderToggle>("ToggleText").GetCurrentData());
        Assert.Equal("fire", Get<DataBinderDial>("DialText").GetCurrentData());
        Assert.Equal(0.7f, Get<DataBinderSlider>("SliderModel").GetCurrentData());
        Assert.Contains("SendMessage GetSlider2 has no receiver!", log);
    }

    [Fact]
    public void WeaponButtonSwitchesTheRightHandsWeapon()
    {
        // The right hand must be tracked for a press to count: presses step WeaponType to 1 and
        // then 2, and once the hand is lost a press leaves it at 2.
        Run("hand right 0 -200 -300", "wait 0.02", "press WeaponButton", "wait 0.02");
        Assert.Equal(1, GameManager.WeaponType);
        Run("press WeaponButton", "wait 0.02");
        Assert.Equal(2, GameManager.WeaponType);
        Run("nohand right", "wait 0.02", "press WeaponButton", "wait 0.02");
        Assert.Equal(2, GameManager.WeaponType);
    }

    [Fact]
    public void OpenLeftHandWalksAlongThePalmAndClosedStops()
    {
        Transform player = Find("Player").transform;
        Run("hand left 0 -300 -300", "wait 1");
        // One second of an open palm facing forward leaves the player about 0.8 further along z
        // than PlayerStart, within a window of 0.02 either way.
        Assert.InRange(player.position.z - Scene.PlayerStart.z, 0.78f, 0.82f);
        Run("hand left 0 -300 -300 dir 0 1 0", "wait 1");
        Assert.InRange(player.position.z - Scene.PlayerStart.z, -0.02f, 0.02f);
        Run("hand left 0 -300 -300 sphere 30", "wait 0.1", "hand left 0 -300 -300", "wait 1");
        Assert.InRange(player.position.z - Scene.PlayerStart.z, -0.02f, 0.02f);
        // Losing the hand and finding it again must restore walking, unlike closing and reopening
        // it in the run before, which keeps the player at PlayerStart.
        Run("nohand left", "wait 0.02", "hand left 0 -300 -300", "wait 1");
        Assert.InRange(player.position.z - Scene.PlayerStart.z, 0.76f, 0.82f);
    }

    [Fact]
    public void RolledPalmShowsTheMinimapAboveItElseItIsDismissed()
    {
        Renderer map = Get<Renderer>("MiniMap");
        // A closed hand with normal 0 1 0 shows the map at HandController plus (0, -0.26, 0.3);
        // the same closed hand without that normal hides it, and so does losing the hand.
        Run("hand left 0 -300 -300 sphere 30 normal 0 1 0", "wait 0.1");
        Assert.True(map.enabled);
        Near(Find("HandController").transform.position + new Vector3(0f, -0.26f, 0.3f), map.transform.position);
        Run("hand left 0 -300 -300 sphere 30", "wait 0.1");
        Assert.False(map.enabled);
        Run("hand left 0 -300 -300 sphere 30 normal 0 1 0", "wait 0.1", "nohand left", "wait 0.1");
        Assert.False(map.enabled);
    }

    [Fact]
    public void ItemInReachFollowsThePalmAndTheOneBeforeGoesBack()
    {
        Vector3 bottle = Rest("Item_Bottle");
        // The hand takes the bottle, then moves to 3 cm above the potion: the potion is picked
        // instead, and the bottle must be back at the position read before.
        Run(Hand("right", bottle), "wait 0.04", Hand("right", Rest("Item_HealthPotion") + Vector3.up * 0.03f), "wait 0.04");
        Near(bottle, Rest("Item_Bottle"));
        Run("hand right 0 -200 -300", "wait 0.04");
        Near(Find("palm").transform.position, Rest("Item_HealthPotion"));
        Run("nohand right", "wait 0.04");
        // With the hand gone the potion returns to its fixed place (0.04, 0.5592, 10.154), the
        // same spot the healing test checks.
        Near(new Vector3(0.04f, 0.5592f, 10.154f), Rest("Item_HealthPotion"));
        Vector3 natural = Rest("Natural_Essence");
        Run(Hand("right", Find("Essence").transform.position), "wait 0.1");
        // After the scene's Essence has been touched, Item_Essence can be carried off in the same
        // way while Natural_Essence stays where it was.
        Run(Hand("right", Rest("Item_Essence")), "wait 0.04", "hand right 0 -200 -300", "wait 0.04");
        Near(natural, Rest("Natural_Essence"));
        Near(Find("palm").transform.position, Rest("Item_Essence"));
    }

    [Fact]
    public void WildMushroomAndEssenceAreCollected()
    {
        GameObject wild = Engine.Objects.First(g => g.tag == "Mushroom");
        Run(Hand("right", wild.transform.position), "wait 0.1");
        // The mushroom count goes from its starting 2 to 3, and the collected mushroom is moved
        // back into the spread range along z, 14 to 158.
        Assert.Equal("3", Label("Label_Mushroom"));
        Assert.InRange(wild.transform.position.z, 14f, 158f);
        Run(Hand("right", Find("Essence").transform.position), "wait 0.1");
        // Touching Essence removes it from the scene and sets the essence label, which starts
        // empty, to 1.
        Assert.Null(Find("Essence"));
        Assert.Equal("1", Label("Label_Essence"));
    }

    [Fact]
    public void RightPalmInTheCornerOpensTheWeaponPanel()
    {
        Transform panel = Find("WeaponUI").transform;
        Run("wait 1.5", "hand right 150 120 -300", "wait 0.1");
        // Opening at hand (150, 120, -300) puts the panel at local (-0.029, 0, 0.317); the choices
        // below use hand x -89, -29 and 31 with z -317, which are the panel's x minus 60 mm, its
        // own x and plus 60 mm, and pick weapons 1, 2 and 3.
        Near(new Vector3(-0.029f, 0f, 0.317f), panel.localPosition);
        Assert.True(Game.Tuturial3.activeSelf);
        Assert.False(Game.Tuturial1.activeSelf);
        Run("hand right -89 0 -317", "wait 0.1");
        Assert.Equal(1, GameManager.WeaponType);
        // After a choice the panel is parked at local y -3.
        Assert.Equal(-3f, panel.localPosition.y);
        Run("hand right 150 120 -300", "wait 0.1", "hand right -29 0 -317", "wait 0.1");
        Assert.Equal(2, GameManager.WeaponType);
        Assert.True(Game.Tuturial5.activeSelf);
        Run("hand right 150 120 -300", "wait 0.1", "hand right 31 0 -317", "wait 0.1");
        Assert.Equal(3, GameManager.WeaponType);
        // Choosing weapon 3 puts Inventory at PlayerStart plus (0, -0.53, -0.23) and shows hint 6.
        Near(Scene.PlayerStart + new Vector3(0f, -0.53f, -0.23f), Find("Inventory").transform.position);
        Assert.True(Game.Tuturial6.activeSelf);
    }

    [Fact]
    public void SwordFollowsThePalmAndTheMarkerIsParked()
    {
        Run("hand right 0 -200 -300", "wait 0.02", "press WeaponButton", "wait 0.04");
        Near(Find("palm").transform.position, Find("Sword").transform.position);
        // (0.304, -3, 0.3465) is the local parking place, used here for Target and in the
        // lost-hands test for Sword and WeaponUI.
        Near(new Vector3(0.304f, -3f, 0.3465f), Find("Target").transform.localPosition);
    }

    [Fact]
    public void ClosingAndOpeningTheHandFiresABallFromTheMarker()
    {
        // A yaw of 30 degrees about y, since 0.258819 and 0.9659258 are the sine and cosine of 15
        // degrees.
        Get<Transform>("CenterEyeAnchor").localRotation = new Quaternion(0f, 0.258819f, 0f, 0.9659258f);
        Run("hand right 0 -200 -300", "wait 0.02", "press WeaponButton", "wait 0.02", "press WeaponButton", "wait 0.02");
        Transform target = Find("Target").transform;
        // After two presses WeaponType is 2, and the marker sits 0.14 ahead of and 0.03 below the
        // palm.
        Near(Find("palm").transform.position + new Vector3(0f, -0.03f, 0.14f), target.position);
        Run("hand right 0 -200 -300 sphere 30", "wait 0.02", "hand right 0 -200 -300", "wait 0.02");
        GameObject ball = Assert.Single(GameObject.FindGameObjectsWithTag("FireBall"));
        Near(target.position, ball.transform.position);
        // The ball takes the head's world rotation, so the yaw set above must show in it.
        Assert.Equal(Find("CenterEyeAnchor").transform.rotation, ball.transform.rotation);
        // A second shot comes one second later; after a further 2.1 s the first ball must be gone
        // and exactly one FireBall must remain.
        Run("wait 1", "hand right 0 -200 -300 sphere 30", "wait 0.02", "hand right 0 -200 -300", "wait 2.1");
        Assert.False(ball);
        Assert.Single(GameObject.FindGameObjectsWithTag("FireBall"));
    }

    [Fact]
    public void FirstAttackHandChargesWithTheTurnedPalmAndFires()
    {
        Scene.Build(firstAttackHand: true);
        Run("hand right 0 -200 -300 normal 0 1 0", "wait 0.02");
        // With the palm normal up, the marker goes 2 units forward of the palm.
        Near(Find("palm").transform.position + Vector3.forward * 2f, Find("Target").transform.position);
        string log = Run("hand right 0 -200 -300 sphere 30 normal 0 1 0", "wait 0.1");
        Assert.Single(Engine.Objects, g => g.name == "Fireball(Clone)");
        Assert.Contains("create ball", log);
        Run("hand right 0 -200 -300 normal 0 1 0", "wait 0.02");
        // Opening the hand with the normal still up turns the charge into a single Ball(Clone);
        // the plain close and open after it must not add a second one.
        Assert.Single(Engine.Objects, g => g.name == "Ball(Clone)");
        Run("hand right 0 -200 -300 sphere 30", "wait 0.02", "hand right 0 -200 -300", "wait 0.02");
        Assert.Single(Engine.Objects, g => g.name == "Ball(Clone)");
    }

    [Fact]
    public void MushroomTouchingTheBottleMakesAPotion()
    {
        Vector3 mushroom = Rest("Item_Mushroom"), bottle = Rest("Item_Bottle");
        // The left hand keeps the mushroom closed while the right brings the bottle 6 cm in front
        // of it; from the starting 99 bottles, 2 mushrooms and 2 potions this uses one bottle and
        // one mushroom and adds one potion.
        Run(Hand("left", mushroom, "sphere 30"), Hand("right", bottle), "wait 0.04", Hand("right", mushroom + Vector3.forward * 0.06f), "wait 0.1", Hand("right", bottle), "wait 0.04");
        Assert.Equal("3", Label("Label_Potion"));
        Assert.Equal("98", Label("Label_Bottle"));
        Assert.Equal("1", Label("Label_Mushroom"));
    }

    [Fact]
    public void MushroomHealsThirtyPotionSixtyEssenceAndBottleOnlyGoBack()
    {
        Vector3 player = Scene.PlayerStart;
        Run(Hand("right", Rest("Item_Mushroom")), "wait 0.1", Hand("right", player), "wait 0.1");
        // Health starts at 100: a mushroom adds 30 for 130, a potion adds 60 for 190, and the
        // bottle adds nothing and its count stays 99.
        Assert.Equal(130f, Health);
        Assert.Equal("1", Label("Label_Mushroom"));
        Run(Hand("right", Rest("Item_HealthPotion")), "wait 0.04", Hand("right", player), "wait 0.1");
        Assert.Equal(190f, Health);
        Near(new Vector3(0.04f, 0.5592f, 10.154f), Rest("Item_HealthPotion"));
        Run(Hand("right", Rest("Item_Bottle")), "wait 0.04", Hand("right", player), "wait 0.1");
        Assert.Equal(190f, Health);
        Assert.Equal("99", Label("Label_Bottle"));
    }

    [Fact]
    public void InventoryStartsWithItsCountsAndHidesEmptyItems()
    {
        Run("wait 0.02");
        // The essence count starts at zero, so its label is empty and Item_Essence is absent from
        // the scene.
        Assert.Equal(new[] { "99", "2", "2", "" }, new[] { "Label_Bottle", "Label_Mushroom", "Label_Potion", "Label_Essence" }.Select(Label));
        Assert.Null(Find("Item_Essence"));
    }

    [Fact]
    public void LostHandsParkTheWeaponsCloseThePanelAndReturnItems()
    {
        Vector3 bottle = Rest("Item_Bottle");
        // The right hand holds the bottle, the left shows the map, the weapon button is pressed
        // and the panel opened; then both hands are lost in the same step.
        Run(Hand("right", bottle), "hand left 0 -300 -300 sphere 30 normal 0 1 0", "wait 0.04", "press WeaponButton",
            "hand right 150 120 -300", "wait 0.04", "nohand right", "nohand left", "wait 0.04");
        Near(new Vector3(0.304f, -3f, 0.3465f), Find("Sword").transform.localPosition);
        Near(new Vector3(0.304f, -3f, 0.3465f), Find("WeaponUI").transform.localPosition);
        Near(bottle, Rest("Item_Bottle"));
        Assert.False(Get<Renderer>("MiniMap").enabled);
    }

    [Fact]
    public void TutorialShowsHintsOneAndTwoThenHidesTwo()
    {
        Run("wait 0.02");
        // No hint is active at the start; hints 1 and 2 are on after about 1.6 s, and after a
        // further 6 s hint 2 is off while hint 1 stays.
        Assert.DoesNotContain(Hints(), h => h.activeSelf);
        Run("wait 1.6");
        Assert.True(Game.Tuturial1.activeSelf && Game.Tuturial2.activeSelf);
        Run("wait 6");
        Assert.True(Game.Tuturial1.activeSelf);
        Assert.False(Game.Tuturial2.activeSelf);
    }

    static GameObject[] Hints() => new[] { Game.Tuturial1, Game.Tuturial2, Game.Tuturial3, Game.Tuturial4, Game.Tuturial5, Game.Tuturial6 };

    [Fact]
    public void WildMushroomsAreSpreadInTheirRanges()
    {
        Run("wait 0.02");
        // Skips the first object tagged Mushroom, so exactly Mushroom_Count positions are checked
        // against the box x -18 to 78, y 0.37 to 0.47, z 14 to 158.
        var spread = GameObject.FindGameObjectsWithTag("Mushroom").Skip(1).Select(g => g.transform.position).ToList();
        Assert.Equal(Game.Mushroom_Count, spread.Count);
        Assert.All(spread, p => Assert.True(p.x >= -18f && p.x <= 78f && p.y >= 0.37f && p.y <= 0.47f && p.z >= 14f && p.z <= 158f));
    }

    [Fact]
    public void HitsLowerHealthAndTheOverlayFollowsHealingAdds()
    {
        GameObject manager = Find("GameManager");
        Run("wait 0.02");
        // A hit of 10 takes health from 100 to 90 and sets the blood overlay's alpha to 0.3;
        // Heal(30) shows without a wait, and a hit of 120 from 120 loads level 2.
        manager.SendMessage("MonsterAttack", 10);
        Run("wait 0.02");
        Assert.Equal(90f, Health);
        Assert.Equal(0.3f, Get<Renderer>("BloodQuad").material.color.a, 3);
        manager.SendMessage("Heal", 30);
        Assert.Equal(120f, Health);
        manager.SendMessage("MonsterAttack", 120);
        Run("wait 0.02");
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void EnemyAttacksInRangeTakesDamageAndDies()
    {
        Run("wait 0.1");
        Assert.Equal("Walk", Get<Animation>("Slime").playing);
        // Putting SlimeRoot 2 ahead of and 1 below PlayerStart brings the player into reach; each
        // hit takes 10, giving 90 after about 1.1 s and 80 after about 4.1 s.
        Find("SlimeRoot").transform.position = Scene.PlayerStart + new Vector3(0f, -1f, 2f);
        GetAttacked slime = Get<GetAttacked>("Slime");
        Run("wait 0.1");
        Assert.Equal("Attack", Get<Animation>("Slime").playing);
        Run("wait 1");
        Assert.Equal(90f, Health);
        Run("wait 3");
        Assert.Equal(80f, Health);
        slime.ApplyDamage(3f);
        Run("wait 0.5");
        Assert.Equal("Damage", Get<Animation>("Slime").playing);
        GameObject skeleton = Find("Skeleton");
        Find("Player").transform.position = new Vector3(0f, 1f, -20f);
        // The player is moved far off and the skeleton placed 2 behind the slime, so the
        // skeleton's drop to health 8 comes from AttackSkeleton alone.
        Find("SkeletonRoot").transform.position = slime.transform.position + Vector3.back * 2f;
        slime.AttackSkeleton(skeleton);
        Run("wait 3");
        Assert.Equal(8f, skeleton.GetComponent<GetAttacked>().health);
        // Damage of 3 and then 7 kills the slime: the Dead animation plays, and the third
        // AudioSource sounds while the first is stopped.
        slime.ApplyDamage(7f);
        Run("wait 0.04");
        AudioSource[] sounds = slime.GetComponents<AudioSource>();
        Assert.Equal("Dead", Get<Animation>("Slime").playing);
        Assert.True(sounds[2].isPlaying && !sounds[0].isPlaying);
        Run("wait 0.5");
        // The sound's time covers the 0.5 s wait plus the earlier 0.04, and after a further 0.6 s
        // SlimeRoot is destroyed.
        Assert.InRange(sounds[2].time, 0.5f, 0.6f);
        Run("wait 0.6");
        Assert.Null(Find("SlimeRoot"));
    }

    [Fact]
    public void SwordAndParticlesDamageEnemies()
    {
        GameObject slime = Find("Slime");
        Run("hand right 0 -200 -300", "wait 0.02", "press WeaponButton", "wait 0.04");
        // Putting the slime 0.3 ahead of the palm brings it into the sword's reach: its health
        // drops to 7, and a particle collision then takes it to 3.
        Find("SlimeRoot").transform.position = Find("palm").transform.position + Vector3.forward * 0.3f;
        Run("wait 0.04");
        Assert.Equal(7f, slime.GetComponent<GetAttacked>().health);
        // A time of 0 or more shows the sword sound was started without a delay.
        Assert.True(Get<AudioSource>("Sword").isPlaying && Get<AudioSource>("Sword").time >= 0f);
        Find("Sword").SendMessage("OnParticleCollision", slime);
        Assert.Equal(3f, slime.GetComponent<GetAttacked>().health);
    }

    [Fact]
    public void BodyTurnsWithTheHeadAndTheRigStaysAbove()
    {
        // A yaw of 90 degrees about y; the player must take the head's world rotation, and the rig
        // must sit 0.519 above the player at (5, 1, 5).
        Get<Transform>("CenterEyeAnchor").localRotation = new Quaternion(0f, 0.7071068f, 0f, 0.7071068f);
        Find("Player").transform.position = new Vector3(5f, 1f, 5f);
        Run("wait 0.02");
        Assert.Equal(Find("CenterEyeAnchor").transform.rotation, Find("Player").transform.rotation);
        Near(new Vector3(5f, 1.519f, 5f), Find("CameraRig").transform.position);
    }

    [Fact]
    public void TriggerContactLogsColliderEnterOnce()
    {
        Assert.Contains("Collider Enter", Run(Hand("right", Rest("Item_Bottle")), "wait 0.1"));
        // A second run with the hand still on the bottle must not log the enter again.
        Assert.DoesNotContain("Collider Enter", Run("wait 0.1"));
    }

    [Fact]
    public void TrackedHandsAreReadWithoutError()
    {
        string log = Run("hand left 0 -300 -300 sphere 30", "hand right 0 -200 -300", "wait 0.1", "nohand left", "wait 0.1");
        // Losing the left hand while the right is still tracked must not log any exception.
        Assert.DoesNotContain("Exception", log);
    }
}
