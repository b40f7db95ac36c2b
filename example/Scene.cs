/*
 * Builds the one scene a session plays in. It first empties the engine and the tracker, then makes
 * the prefabs, the player, the camera rig with its HUD, widgets and hand models, the inventory,
 * the pickups, the enemies and the game manager, and fills the fields the scripts read. Small
 * helpers each make one object with a name, tag, parent and local position, adding colliders or
 * components as needed. Build must run before the first frame, because every script's Start runs
 * in that frame and looks up objects placed here.
 */
using System.Reflection;
using LMWidgets;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as the editor would: every object the scripts look up, with
/// the tags, names, components and inspector values they use. Prefabs are kept out of the scene.
/// </summary>
public static class Scene
{
    /// <summary>Where the player's body starts; the camera rig follows 0.519 above it.</summary>
    public static readonly Vector3 PlayerStart = new Vector3(0f, 1f, 10f);

    public static void Build(bool firstAttackHand = false)
    {
        // Both resets come first, so a second Build keeps no objects, pending invokes, destroys or
        // tracked hands from before.
        Engine.Reset();
        Leap.Device.Reset();
        // Statics survive scene loads in Unity, not a fresh start of the player.
        GameManager.WeaponType = 0;

        // Prefabs leave the scene list, so Find and tag lookups never see them and no frame runs
        // their scripts; they exist only to be copied by Instantiate.
        GameObject particle = Prefab("Particle", "Untagged");
        particle.AddComponent<Renderer>();
        GameObject ball = Prefab("Ball", "FireBall");
        // Contacts involving a trigger collider arrive as OnTriggerEnter, and contacts between two
        // solid colliders as OnCollisionEnter. This makes the ball and mushroom solid, and the
        // sword and UI spheres below triggers.
        Sphere(ball, 0.1f, false);
        ball.AddComponent<AudioSource>();
        ball.AddComponent<HitApplyDamage>();
        GameObject fireball = Prefab("Fireball", "FireBall");
        fireball.AddComponent<Renderer>();
        GameObject wildMushroom = Prefab("WildMushroom", "Mushroom");
        Sphere(wildMushroom, 0.05f, false);

        // The minimap is a child of the player body, so it moves with it. Its renderer starts
        // disabled, so the map is hidden until ShowMiniMap.
        GameObject player = Add("Player", "Player", null, PlayerStart);
        player.AddComponent<FollowRotation>();
        GameObject miniMap = Add("MiniMap", "MiniMap", player.transform, new Vector3(0f, 0.3f, 0.3f));
        miniMap.AddComponent<Renderer>().enabled = false;
        miniMap.AddComponent<MiniMapDisplay>();

        // The rig is a separate root, not a child of the player, and starts at (0, 1.519, 10).
        GameObject rig = Add("CameraRig", "Untagged", null, PlayerStart + Vector3.up * 0.519f);
        GameObject eye = Add("CenterEyeAnchor", "MainCamera", rig.transform, Vector3.zero);
        eye.AddComponent<Camera>();
        eye.AddComponent<WidgetsEnabler>();
        Add("WeaponButton", "Untagged", eye.transform, new Vector3(0.1f, -0.1f, 0.3f)).AddComponent<DalbedexButton>();
        // Each widget text object carries a Text and a binder whose uiText field points at that
        // Text. The widget commands look for binders by these names.
        Binder<SliderToTextDataBinder>("SliderText", eye.transform);
        Binder<ToggleToTextDataBinder>("ToggleText", eye.transform);
        Binder<DialToTextBinder>("DialText", eye.transform);
        Add("SliderModel", "Untagged", eye.transform, Vector3.zero).AddComponent<DalbedexSliderDataModel>();

        Text("Clock", rig.transform).gameObject.AddComponent<ClockTime>();
        // Starts as fully transparent red, alpha 0.
        Add("BloodQuad", "Untagged", rig.transform, new Vector3(0f, 0f, 0.1f)).AddComponent<Renderer>().material.color = new Color(1, 0, 0, 0);
        Slider healthSlider = Add("HealthSlider", "Untagged", rig.transform, Vector3.zero).AddComponent<Slider>();
        // Parked objects sit 3 below the rig: with the rig at (0, 1.519, 10), the sword's world
        // position is (0.304, -1.481, 10.346499).
        Vector3 parked = new Vector3(0.304f, -3f, 0.346499f);
        GameObject sword = Add("Sword", "Sword", rig.transform, parked);
        Sphere(sword, 0.05f, true);
        sword.AddComponent<AudioSource>();
        sword.AddComponent<HitApplyDamage>();
        Add("Target", "Target", rig.transform, parked).AddComponent<Renderer>();
        GameObject weaponUI = Add("WeaponUI", "WeaponUI", rig.transform, parked);
        Sphere(Add("Weapon_Sword", "Weapon_Sword", weaponUI.transform, new Vector3(-0.06f, 0f, 0f)), 0.02f, true);
        Sphere(Add("Weapon_Spell", "Weapon_Spell", weaponUI.transform, Vector3.zero), 0.02f, true);
        Sphere(Add("UI_Inventory", "UI_Inventory", weaponUI.transform, new Vector3(0.06f, 0f, 0f)), 0.02f, true);

        // The controller sits at the rig origin and parents each hand copy to itself, so tracked
        // hands are placed in rig space.
        GameObject hands = Add("HandController", "Untagged", rig.transform, Vector3.zero);
        HandController controller = hands.AddComponent<HandController>();
        hands.AddComponent<CircleGesture>().particle = particle;
        hands.AddComponent<HandOutScreenDect>();
        // Hand models are built as prefabs and copied into the scene by HandController only for a
        // tracked hand; the flag picks the right hand's attack script.
        controller.leftGraphicsModel = HandModel<DalbedexRigiHand>("LeftHandModel", "LeftHand");
        SkeletalHand right = firstAttackHand
            ? HandModel<DalbedexRigHandWithAttack>("RightHandModel", "RightHand")
            : HandModel<DalbedexRigHandWithAttack2>("RightHandModel", "RightHand");
        Set(right, "ball", ball);
        Set(right, "fireball", fireball);
        // Set skips a field a script lacks. A value of the wrong type, however, makes
        // FieldInfo.SetValue throw ArgumentException, so 0.5f suits only a float field.
        Set(right, "fireRate", 0.5f);
        controller.rightGraphicsModel = right;

        // The inventory shelf; items rest at the local positions the scripts return them to.
        GameObject inventory = Add("Inventory", "Untagged", null, PlayerStart + Vector3.down * 0.53f + Vector3.back * 0.23f);
        // The 0.1 scale shrinks item offsets. The shelf is at (0, 0.47, 9.77), so the bottle's
        // local (0.18, -0.01, 3.8) lands at about (0.018, 0.469, 10.15) in the world.
        inventory.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        GameObject bottle = Item("Item_Bottle", inventory, new Vector3(0.18f, -0.01f, 3.8f));
        bottle.AddComponent<DetectCombination>();
        bottle.AddComponent<GetTheIntersectionPosition>();
        Item("Item_Mushroom", inventory, new Vector3(-0.52f, -1.82f, 3.77f));
        Item("Item_Essence", inventory, new Vector3(0.42f, -0.84f, 3.91f));
        Item("Item_HealthPotion", inventory, new Vector3(0.4f, 0.892f, 3.84f));
        Item("Natural_Mushroom", inventory, new Vector3(0.4f, -3.78f, 4f));
        Item("Natural_Essence", inventory, new Vector3(0.6f, -3.8f, 3.9f));
        // Each label shares its item's x and z and sits about 0.5 local units higher.
        Text("Label_Bottle", inventory.transform).transform.localPosition = new Vector3(0.18f, 0.5f, 3.8f);
        Text("Label_Mushroom", inventory.transform).transform.localPosition = new Vector3(-0.52f, -1.3f, 3.77f);
        Text("Label_Essence", inventory.transform).transform.localPosition = new Vector3(0.42f, -0.3f, 3.91f);
        Text("Label_Potion", inventory.transform).transform.localPosition = new Vector3(0.4f, 1.4f, 3.84f);

        // One wild mushroom and one essence within reach of the start; the rest are spread at random.
        Object.Instantiate(wildMushroom, PlayerStart + new Vector3(0.3f, -0.58f, 0.6f), Quaternion.identity);
        Sphere(Add("Essence", "Essence", null, PlayerStart + new Vector3(-0.3f, -0.1f, 0.5f)), 0.05f, false);
        Enemy("Slime", new Vector3(0f, 0f, 16f));
        Enemy("Skeleton", new Vector3(3f, 0f, 18f));

        // Mushroom is the prefab, not a scene object. The tutorial objects hang under the rig, so
        // they stay in front of the camera.
        GameObject manager = Add("GameManager", "GameManager", null, Vector3.zero);
        GameManager game = manager.AddComponent<GameManager>();
        game.consumeRange = 0.2f;
        game.Mushroom = wildMushroom;
        game.Mushroom_Count = 10;
        game.Tuturial1 = Add("Tuturial1", "Untagged", rig.transform, new Vector3(0f, 0.1f, 0.5f));
        game.Tuturial2 = Add("Tuturial2", "Untagged", rig.transform, new Vector3(0f, 0.05f, 0.5f));
        game.Tuturial3 = Add("Tuturial3", "Untagged", rig.transform, new Vector3(0f, 0.1f, 0.5f));
        game.Tuturial4 = Add("Tuturial4", "Untagged", rig.transform, new Vector3(0f, 0.1f, 0.5f));
        game.Tuturial5 = Add("Tuturial5", "Untagged", rig.transform, new Vector3(0f, 0.1f, 0.5f));
        game.Tuturial6 = Add("Tuturial6", "Untagged", rig.transform, new Vector3(0f, 0.1f, 0.5f));
        HealthBar health = manager.AddComponent<HealthBar>();
        health.PlayerHealth = 100f;
        health.healthBarSlider = healthSlider;
    }

    /// <summary>
    /// The parent is set before the local position, so the position is in the parent's space; with
    /// a null parent it is a world position.
    /// </summary>
    static GameObject Add(string name, string tag, Transform parent, Vector3 localPosition)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        return go;
    }

    static GameObject Prefab(string name, string tag)
    {
        GameObject go = Add(name, tag, null, Vector3.zero);
        Engine.Prefab(go);
        return go;
    }

    static SphereCollider Sphere(GameObject go, float radius, bool trigger)
    {
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    static Text Text(string name, Transform parent) => Add(name, "Untagged", parent, Vector3.zero).AddComponent<Text>();

    static void Binder<T>(string name, Transform parent) where T : MonoBehaviour, new()
    {
        Text text = Text(name, parent);
        Set(text.gameObject.AddComponent<T>(), "uiText", text);
    }

    /// <summary>
    /// The name equals the tag, so an item can be found either way.
    /// </summary>
    static GameObject Item(string tag, GameObject inventory, Vector3 rest)
    {
        GameObject item = Add(tag, tag, inventory.transform, rest);
        Sphere(item, 0.02f, false);
        item.AddComponent<Renderer>();
        return item;
    }

    /// <summary>
    /// The tagged enemy sits at the origin of a separate Root object that holds the position. It
    /// carries three audio sources and a Damage of 10.
    /// </summary>
    static void Enemy(string tag, Vector3 position)
    {
        GameObject enemy = Add(tag, tag, Add(tag + "Root", "Untagged", null, position).transform, Vector3.zero);
        Sphere(enemy, 0.3f, false);
        enemy.AddComponent<Animation>();
        for (int i = 0; i < 3; i++) enemy.AddComponent<AudioSource>();
        enemy.AddComponent<GetAttacked>().Damage = 10;
    }

    /// <summary>
    /// The palm gets a trigger sphere and a Rigidbody, and the forearm a trigger capsule; the
    /// single finger follows the palm. Engine.Prefab comes last, because Add has already put the
    /// model and its children in the scene.
    /// </summary>
    static T HandModel<T>(string name, string tag) where T : SkeletalHand, new()
    {
        GameObject model = Add(name, tag, null, Vector3.zero);
        T hand = model.AddComponent<T>();
        GameObject palm = Add("palm", "Untagged", model.transform, Vector3.zero);
        Sphere(palm, 0.03f, true);
        palm.AddComponent<Rigidbody>();
        GameObject forearm = Add("forearm", "Untagged", model.transform, Vector3.zero);
        forearm.AddComponent<CapsuleCollider>().isTrigger = true;
        hand.palm = palm.transform;
        hand.forearm = forearm.transform;
        hand.fingers = new[] { Add("finger", "Untagged", model.transform, Vector3.zero).AddComponent<FingerModel>() };
        Set(hand, "screenRatioX", 0.2f);
        Set(hand, "screenRatioY", 0.2f);
        Set(hand, "grabRange", 0.03f);
        Set(hand, "collectRange", 0.05f);
        Engine.Prefab(model);
        return hand;
    }

    /// <summary>Sets an inspector value, private serialized fields too; a hand without it skips it.</summary>
    static void Set(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(component, value);
}
