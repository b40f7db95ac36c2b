// Stand-in for the Leap Motion tracker (namespace Leap). There is no device: the start feeds the
// hands and gestures that Device reports, in tracker millimetres, and every Controller reads them.
using System.Collections.Generic;
using System.Linq;

namespace Leap
{
    public struct Vector
    {
        public float x, y, z;
        public Vector(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public class Hand
    {
        public int Id;
        public bool IsLeft;
        public bool IsRight => !IsLeft;
        public Vector PalmPosition;
        public Vector Direction = new Vector(0, 0, -1);
        public Vector PalmNormal = new Vector(0, -1, 0);
        /// <summary>The radius of the sphere the fingers curl around: small when the hand is closed.</summary>
        public float SphereRadius = 80f;
        public float ArmWidth = 60f, ArmLength = 250f;
    }

    public class HandList
    {
        readonly List<Hand> hands;
        internal HandList(List<Hand> hands) { this.hands = hands; }
        public int Count => hands.Count;
        public Hand this[int index] => hands[index];
    }

    public class Gesture
    {
        public enum GestureType { TYPE_INVALID, TYPE_SWIPE, TYPE_CIRCLE, TYPE_SCREEN_TAP, TYPE_KEY_TAP }
        public GestureType Type;
        internal Vector center;
    }

    public class CircleGesture : Gesture
    {
        public CircleGesture(Gesture gesture) { Type = gesture.Type; center = gesture.center; }
        public Vector Center => center;
    }

    public class Frame
    {
        public HandList Hands;
        internal List<Gesture> gestures;
        public List<Gesture> Gestures() => gestures;
    }

    public class Controller
    {
        readonly HashSet<Gesture.GestureType> enabled = new HashSet<Gesture.GestureType>();
        public void EnableGesture(Gesture.GestureType type) => enabled.Add(type);
        public Frame Frame() => new Frame
        {
            Hands = new HandList(Device.hands.Values.ToList()),
            gestures = Device.gestures.Where(g => enabled.Contains(g.Type)).ToList()
        };
    }

    /// <summary>What the tracker sees now; the start sets it between frames.</summary>
    public static class Device
    {
        internal static SortedDictionary<bool, Hand> hands = new SortedDictionary<bool, Hand>();
        internal static List<Gesture> gestures = new List<Gesture>();
        static int nextId;

        /// <summary>A hand not tracked before gets a new id, so the hand models see it anew.</summary>
        public static Hand Track(bool left)
        {
            if (!hands.TryGetValue(left, out var hand)) hands[left] = hand = new Hand { Id = nextId++, IsLeft = left };
            return hand;
        }

        public static void Lose(bool left) => hands.Remove(left);
        public static void Circle(Vector center) => gestures.Add(new Gesture { Type = Gesture.GestureType.TYPE_CIRCLE, center = center });
        /// <summary>Gestures last one frame.</summary>
        public static void EndFrame() => gestures.Clear();
        public static void Reset() { hands.Clear(); gestures.Clear(); }
    }

    public static class VectorExtensions
    {
        /// <summary>Tracker millimetres to metres, z flipped; mirror flips x too.</summary>
        public static UnityEngine.Vector3 ToUnityScaled(this Vector v, bool mirror) => v.ToUnity(mirror) * 0.001f;
        internal static UnityEngine.Vector3 ToUnity(this Vector v, bool mirror) => new UnityEngine.Vector3(mirror ? -v.x : v.x, v.y, -v.z);
    }
}
