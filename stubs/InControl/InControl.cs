// Stand-in for the InControl input library: action sets whose actions read the keyboard (UnityEngine.Input)
// and the active device through their bindings each frame, bindings saved to and loaded from a string,
// rebinding by listening for the next key, and a gamepad device the host can move and press.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Only these keys exist in this stub, so no other key can be bound or picked up while
    /// listening; InControl's Key enum covers the whole keyboard.
    /// </summary>
    public enum Key { None, Space, Return, Escape, Tab, Backspace, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow, DownArrow, LeftArrow, RightArrow, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, LeftShift, LeftControl, F1, F2, F3, KeypadPlus, KeypadMinus }

    public enum InputControlType
    {
        None, Action1, Action2, Action3, Action4, LeftBumper, RightBumper, LeftTrigger, RightTrigger, Start, Back,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, RightStickUp, RightStickDown, RightStickLeft, RightStickRight,
        DPadUp, DPadDown, DPadLeft, DPadRight,
    }

    public enum Mouse { LeftButton, RightButton }

    public abstract class BindingSource
    {
        public abstract string Name { get; }
        internal abstract float Value { get; }
        internal abstract bool WasPressed { get; }
        internal abstract bool WasReleased { get; }
        internal abstract string Save();
        internal static BindingSource Load(string s)
        {
            string[] p = s.Split(':');
            if (p[0] == "Key") return new KeyBindingSource(Enum.Parse<Key>(p[1]));
            if (p[0] == "Mouse") return new MouseBindingSource(Enum.Parse<Mouse>(p[1]));
            return new DeviceBindingSource(Enum.Parse<InputControlType>(p[1]));
        }
    }

    public class MouseBindingSource : BindingSource
    {
        readonly Mouse button;
        public MouseBindingSource(Mouse button) { this.button = button; }
        public override string Name => button.ToString();
        internal override float Value => Input.GetMouseButton((int)button) ? 1 : 0;
        internal override bool WasPressed => Input.GetMouseButtonDown((int)button);
        internal override bool WasReleased => Input.GetMouseButtonUp((int)button);
        internal override string Save() => "Mouse:" + button;
    }

    public class KeyBindingSource : BindingSource
    {
        internal readonly Key key;
        public KeyBindingSource(Key key) { this.key = key; }
        KeyCode Code => (KeyCode)Enum.Parse(typeof(KeyCode), key.ToString());
        public override string Name => key.ToString();
        internal override float Value => Input.GetKey(Code) ? 1 : 0;
        internal override bool WasPressed => Input.GetKeyDown(Code);
        internal override bool WasReleased => Input.GetKeyUp(Code);
        internal override string Save() => "Key:" + key;
    }

    public class DeviceBindingSource : BindingSource
    {
        internal readonly InputControlType control;
        public DeviceBindingSource(InputControlType control) { this.control = control; }
        InputControl Control => InputManager.ActiveDevice.GetControl(control);
        public override string Name => control.ToString();
        internal override float Value => Control.Value;
        internal override bool WasPressed => Control.WasPressed;
        internal override bool WasReleased => Control.WasReleased;
        internal override string Save() => "Device:" + control;
    }

    public abstract class OneAxisInputControl
    {
        public abstract float Value { get; }
        public bool IsPressed => Value > 0.5f;
        public abstract bool WasPressed { get; }
        public abstract bool WasReleased { get; }
        public static implicit operator bool(OneAxisInputControl c) => c.IsPressed;
    }

    /// <summary>A device control: the host sets its value; pressed and released compare with the last frame.</summary>
    public class InputControl : OneAxisInputControl
    {
        float value, last;
        public override float Value => value;
        public override bool WasPressed => value > 0.5f && last <= 0.5f;
        public override bool WasReleased => value <= 0.5f && last > 0.5f;
        /// <summary>Host side: moves or presses the control (0..1).</summary>
        public void SetValue(float v) => value = v;
        internal void EndFrame() => last = value;
    }

    /// <summary>One signed axis made of two halves, such as a stick's X.</summary>
    public class AxisControl : OneAxisInputControl
    {
        readonly Func<float> read;
        internal AxisControl(Func<float> read) { this.read = read; }
        public override float Value => read();
        public override bool WasPressed => false;
        public override bool WasReleased => false;
    }

    public class TwoAxisInputControl
    {
        readonly Func<Vector2> read;
        public float LowerDeadZone, UpperDeadZone = 1;
        public TwoAxisInputControl(Func<Vector2> read) { this.read = read; }

        public Vector2 Value
        {
            get
            {
                Vector2 v = read();
                float m = v.magnitude;
                if (m <= LowerDeadZone) return Vector2.zero;
                float scaled = Mathf.Clamp01((m - LowerDeadZone) / Mathf.Max(UpperDeadZone - LowerDeadZone, 1e-4f));
                return v.normalized * scaled;
            }
        }
        public float X => Value.x;
        public bool IsPressed => Value.magnitude > 0;
        public static implicit operator Vector2(TwoAxisInputControl c) => c.Value;
        public static implicit operator Vector3(TwoAxisInputControl c) => c.Value;
    }

    public class InputDevice
    {
        readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();
        public readonly TwoAxisInputControl LeftStick, RightStick;
        public readonly OneAxisInputControl LeftStickX, LeftStickY;

        public InputDevice()
        {
            foreach (InputControlType t in Enum.GetValues(typeof(InputControlType))) controls[t] = new InputControl();
            LeftStickX = new AxisControl(() => LeftStickRight.Value - LeftStickLeft.Value);
            LeftStickY = new AxisControl(() => LeftStickUp.Value - LeftStickDown.Value);
            LeftStick = new TwoAxisInputControl(() => new Vector2(LeftStickX.Value, LeftStickY.Value));
            RightStick = new TwoAxisInputControl(() => new Vector2(GetControl(InputControlType.RightStickRight).Value - GetControl(InputControlType.RightStickLeft).Value,
                GetControl(InputControlType.RightStickUp).Value - GetControl(InputControlType.RightStickDown).Value));
        }

        public InputControl GetControl(InputControlType t) => controls[t];
        public InputControl Action1 => controls[InputControlType.Action1];
        public InputControl LeftStickUp => controls[InputControlType.LeftStickUp];
        public InputControl LeftStickDown => controls[InputControlType.LeftStickDown];
        public InputControl LeftStickLeft => controls[InputControlType.LeftStickLeft];
        public InputControl LeftStickRight => controls[InputControlType.LeftStickRight];
        public bool IsActive => controls.Values.Any(c => c.Value != 0);

        internal void EndFrame() { foreach (var c in controls.Values) c.EndFrame(); }
    }

    public static class InputManager
    {
        public static InputDevice ActiveDevice { get; private set; } = new InputDevice();
        static readonly List<(PlayerAction action, BindingSource replaces, HashSet<KeyCode> heldAtStart)> listening = new();

        /// <summary>
        /// Rebinding here only ever takes a keyboard key, newly pressed and not held when listening
        /// began; InControl by default can also take a gamepad control.
        /// </summary>
        internal static void Listen(PlayerAction action, BindingSource replaces)
        {
            listening.RemoveAll(l => l.action == action);
            var held = new HashSet<KeyCode>(Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Where(Input.GetKey));
            listening.Add((action, replaces, held));
        }

        /// <summary>End of a frame: a listening action takes the first key newly pressed; devices remember this frame.</summary>
        internal static void EndFrame()
        {
            foreach (var l in listening.ToList())
            {
                var key = Input.Pressed.Where(k => !l.heldAtStart.Contains(k) && Enum.IsDefined(typeof(Key), k.ToString()))
                    .Select(k => (Key)Enum.Parse(typeof(Key), k.ToString())).FirstOrDefault();
                if (key == Key.None) continue;
                l.action.ReplaceBinding(l.replaces, new KeyBindingSource(key));
                listening.Remove(l);
            }
            ActiveDevice.EndFrame();
        }

        internal static void Clear()
        {
            listening.Clear();
            ActiveDevice = new InputDevice();
        }
    }

    public class PlayerAction : OneAxisInputControl
    {
        public readonly string Name;
        readonly List<BindingSource> bindings = new List<BindingSource>(), defaults = new List<BindingSource>();

        public PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            owner.Actions.Add(this);
        }

        public IList<BindingSource> Bindings => bindings.AsReadOnly();
        public override float Value => bindings.Count == 0 ? 0 : bindings.Max(b => b.Value);
        public override bool WasPressed => bindings.Any(b => b.WasPressed);
        public override bool WasReleased => !IsPressed && bindings.Any(b => b.WasReleased);

        public void AddDefaultBinding(Key key) => AddDefault(new KeyBindingSource(key));
        public void AddDefaultBinding(InputControlType control) => AddDefault(new DeviceBindingSource(control));
        public void AddDefaultBinding(Mouse button) => AddDefault(new MouseBindingSource(button));
        void AddDefault(BindingSource b) { defaults.Add(b); bindings.Add(b); }

        public void ClearBindings() { bindings.Clear(); defaults.Clear(); }
        public void ListenForBindingReplacing(BindingSource binding) => InputManager.Listen(this, binding);

        internal void ReplaceBinding(BindingSource old, BindingSource with)
        {
            int i = bindings.IndexOf(old);
            if (i >= 0) bindings[i] = with; else bindings.Add(with);
        }

        internal void ResetBindings() { bindings.Clear(); bindings.AddRange(defaults); }
        internal List<string> SaveBindings() => bindings.Select(b => b.Save()).ToList();
        internal void LoadBindings(List<string> saved) { bindings.Clear(); bindings.AddRange(saved.Select(BindingSource.Load)); }
    }

    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        internal PlayerTwoAxisAction(PlayerAction negX, PlayerAction posX, PlayerAction negY, PlayerAction posY)
            : base(() => Vector2.ClampMagnitude(new Vector2(posX.Value - negX.Value, posY.Value - negY.Value), 1)) { }
    }

    public abstract class PlayerActionSet
    {
        public List<PlayerAction> Actions { get; } = new List<PlayerAction>();

        protected PlayerAction CreatePlayerAction(string name) => new PlayerAction(name, this);
        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negX, PlayerAction posX, PlayerAction negY, PlayerAction posY) =>
            new PlayerTwoAxisAction(negX, posX, negY, posY);

        /// <summary>
        /// Bindings are saved here as JSON that maps each action name to its binding strings,
        /// unlike InControl, whose Save gives an encoded binary string. The two formats cannot be
        /// read by each other.
        /// </summary>
        public string Save() => JsonSerializer.Serialize(Actions.ToDictionary(a => a.Name, a => a.SaveBindings()));

        public void Load(string data)
        {
            var saved = JsonSerializer.Deserialize<Dictionary<string, List<string>>>(data);
            foreach (var a in Actions)
                if (saved.TryGetValue(a.Name, out var b)) a.LoadBindings(b);
        }

        public void Reset() { foreach (var a in Actions) a.ResetBindings(); }
    }
}
