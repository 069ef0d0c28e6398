// Stands in for Unity Standard Assets' CrossPlatformInput (a registry of virtual axes and buttons that
// touch controls such as IOStick feed) and ImageEffects.ColorCorrectionCurves and EdgeDetection (camera
// effects; only their enabled flag is kept, nothing is drawn).
// Virtual values are combined with UnityEngine.Input: a registered virtual axis with a non-zero value wins,
// otherwise the Input axis of the same name is read; a button is up if its virtual button was released in
// this frame (SetButtonUp) or the Input button of that name went up.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();
        static readonly Dictionary<string, int> releasedFrame = new Dictionary<string, int>();

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (axes.ContainsKey(axis.name))
                Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
            else
                axes.Add(axis.name, axis);
        }

        public static void UnRegisterVirtualAxis(string name) { axes.Remove(name); }

        public static float GetAxisRaw(string name)
        {
            VirtualAxis axis;
            return axes.TryGetValue(name, out axis) && axis.GetValue != 0f ? axis.GetValue : Input.GetAxisRaw(name);
        }

        /// <summary>The virtual button goes up in this frame (it is registered on first use).</summary>
        public static void SetButtonUp(string name) { releasedFrame[name] = Time.frameCount; }

        public static bool GetButtonUp(string name)
        {
            int frame;
            return (releasedFrame.TryGetValue(name, out frame) && frame == Time.frameCount) || Input.GetButtonUp(name);
        }

        /// <summary>Stand-in extra for tests: forget every virtual axis and button.</summary>
        public static void Reset()
        {
            axes.Clear();
            releasedFrame.Clear();
        }

        public class VirtualAxis
        {
            public string name { get; private set; }
            public bool matchWithInputManager { get; private set; }
            float value;

            public VirtualAxis(string name) : this(name, true) { }

            public VirtualAxis(string name, bool matchToInputSettings)
            {
                this.name = name;
                matchWithInputManager = matchToInputSettings;
            }

            public void Update(float value) { this.value = value; }

            public float GetValue => value;
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>The colour-curves camera effect; only enabled is used.</summary>
    public class ColorCorrectionCurves : MonoBehaviour { }

    /// <summary>The edge-detection camera effect; only enabled is used.</summary>
    public class EdgeDetection : MonoBehaviour { }
}
