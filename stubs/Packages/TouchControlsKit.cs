// Stand-in for the TouchControlsKit Asset Store package (not the package itself): the touch
// controls' axes and actions, with their state set by the player.
using System.Collections.Generic;
using UnityEngine;

namespace TouchControlsKit
{
    public enum EActionEvent { Down, Press, Up, Click }

    public static class TCKInput
    {
        static readonly Dictionary<string, Vector2> axes = new Dictionary<string, Vector2>();
        static readonly Dictionary<string, int> actions = new Dictionary<string, int>();

        /// <summary>Stand-in only: holds a control's axis at a value until set again.</summary>
        public static void SetAxis(string name, Vector2 value) { axes[name] = value; }

        /// <summary>Stand-in only: presses and releases a button control during the next frame.</summary>
        public static void PressAction(string name) { actions[name] = EngineHost.FrameCount + 1; }

        public static Vector2 GetAxis(string name) { return axes.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }

        public static bool GetAction(string name, EActionEvent actionEvent)
        {
            return actions.TryGetValue(name, out int frame) && frame == EngineHost.FrameCount;
        }
    }
}
