// Stand-in for the Unity engine: time and coroutine yield instructions. The frame loop that
// advances them is Engine.Frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        // Scales deltaTime, time and WaitForSeconds from the next frame on.
        public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Scene loads and asset-bundle loads complete when the engine processes them (next frame).
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
