/*
 * Picks which input source the game reads from and answers axis and button queries through it. A
 * scene-persistent GW_CrossInputManager is created on first use and polls every updateRate
 * seconds. It moves between mouse/keyboard, controller and mobile states and fires
 * E_onInputDeviceChanged when it switches. GW_CrossInput holds one GW_CrossInputElement per device
 * and forwards every query to the element for the manager's current device. Each element reads
 * Unity's Input by its axis name and can turn an analog axis or trigger into down, held and up
 * button events by keeping its own latch state.
 */
using System;
using UnityEngine;

namespace JG_Lib.Utility
{
    [System.Serializable]
    public class GW_CrossInputElement
    {
        /// <summary>
        /// Unity Input axis name. When it is null or empty, every query returns 0 or false without
        /// touching Input.
        /// </summary>
        public string axisName = "";

        //field for flipping axis
        [Tooltip("Only Effects GetAxis (Movement/Left/Right)")]
        public bool isFlipped;

        /// <summary>
        /// When set, button queries treat the axis as analog and compare its raw value with a 0.5
        /// threshold instead of calling Unity's button functions.
        /// </summary>
        public bool isTriggerOrAxis;

        /// <summary>
        /// Reading this property goes through GW_CrossInputManager.instance, so it creates the
        /// manager object if none exists yet.
        /// </summary>
        private GW_InputDevice inputDevice => GW_CrossInputManager.instance.inputDevice;

        //axis flipper
        private float flipVal => isFlipped ? -1 : 1;

        /// <summary>
        /// Latches for GetAxisButtonDown and GetAxisButtonUp. They are separate so calling one
        /// never consumes the other's edge, and each element instance keeps its own pair.
        /// </summary>
        private bool isAxisInUseForDown = false;
        private bool isAxisInUseForUp = false;

        public GW_CrossInputElement(string axisName)
        {
            this.axisName = axisName;
        }
        public GW_CrossInputElement(string axisName, bool isFlipped)
        {
            this.axisName = axisName;
            this.isFlipped = isFlipped;
        }
        public GW_CrossInputElement()
        {

        }

        /// <summary>
        /// Smoothed axis value multiplied by flipVal, so a flipped element reports -0.3 where Unity
        /// returns 0.3.
        /// </summary>
        public virtual float GetAxis()
        {
            if (string.IsNullOrEmpty(axisName)) return 0;
            var inputDevice = this.inputDevice;

            return Input.GetAxis(axisName) * flipVal;
        }

        public virtual float GetAxisRaw()
        {
            if (string.IsNullOrEmpty(axisName)) return 0;
            var inputDevice = this.inputDevice;

            return Input.GetAxisRaw(axisName) * flipVal;
        }

        public virtual bool GetButtonDown()
        {
            if (string.IsNullOrEmpty(axisName)) return false;

            if (isTriggerOrAxis) return GetAxisButtonDown();
            else return Input.GetButtonDown(axisName);
        }

        public virtual bool GetButton()
        {
            if (string.IsNullOrEmpty(axisName)) return false;

            if (isTriggerOrAxis) return GetAxisButton();
            else return Input.GetButton(axisName);
        }

        public virtual bool GetButtonUp()
        {
            if (string.IsNullOrEmpty(axisName)) return false;

            if (isTriggerOrAxis) return GetAxisButtonUp();
            else return Input.GetButtonUp(axisName);
        }

        /// <summary>
        /// Returns true on the first call where the raw value goes past the threshold in either
        /// direction, then stays false until the axis reads approximately 0. Example: raw 0.8 gives
        /// true and latches; later 0.8 or 0.3 give false; 0 unlatches; a following 0.7 gives true
        /// again. A value resting at 0.2 keeps it latched, and a second call in the same frame as
        /// the press returns false.
        /// </summary>
        bool GetAxisButtonDown(float splitPointVal = 0.5f)
        {
            if (string.IsNullOrEmpty(axisName)) return false;
            //zero is still there
            float rawVal = GetAxisRaw();
            if (!isAxisInUseForDown && Mathf.Abs(rawVal) > splitPointVal)
            {
                isAxisInUseForDown = true;
                return true;
            }
            else if (isAxisInUseForDown)
            {
                if (Mathf.Approximately(rawVal, 0))
                {
                    isAxisInUseForDown = false;
                    return false;
                }
                else
                {
                    return false;
                }
            }

            return false;
            //The func signals that the trigger axis began to be used/pressed
            //once useAxisInUse it is marked as false, so no signals will be sent untill the trigger reaches 0 again

        }

        /// <summary>
        /// Keeps no state: true whenever the absolute raw value is above 0.5, so -0.6 on an
        /// inverted trigger also counts as held.
        /// </summary>
        bool GetAxisButton(float val = 0.5f)
        {
            if (string.IsNullOrEmpty(axisName)) return false;
            if (Mathf.Abs(GetAxisRaw()) > val) return true;
            else return false;
            //When the axis is already found to be in use by the axis button / down func , it signals that the trigger/axis is still moving
        }

        /// <summary>
        /// Mirror of GetAxisButtonDown. Crossing the threshold only latches and returns false, and
        /// the single true comes on the first later call where the axis reads approximately 0, that
        /// is, on release.
        /// </summary>
        bool GetAxisButtonUp(float splitPointVal = 0.5f)
        {
            if (string.IsNullOrEmpty(axisName)) return false;
            //zero is still there
            float rawVal = GetAxisRaw();
            if (!isAxisInUseForUp && Mathf.Abs(rawVal) > splitPointVal)
            {
                isAxisInUseForUp = true;
                return false;
            }
            else if (isAxisInUseForUp)
            {
                if (Mathf.Approximately(rawVal, 0))
                {
                    isAxisInUseForUp = false;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
    }

    [System.Serializable]
    public class GW_CrossInput
    {
        /// <summary>
        /// The default elements all read "Interact", so an instance built by the serializer or the
        /// parameterless constructor responds to that axis on every device.
        /// </summary>
        public GW_CrossInputElement pc = new GW_CrossInputElement("Interact");
        public GW_CrossInputElement controller = new GW_CrossInputElement("Interact");
        public GW_CrossInputElement mobile = new GW_CrossInputElement("Interact");


        public GW_CrossInput()
        {

        }

        public GW_CrossInput(string key, bool isFlipped)
        {
            string pcKey = key;
            string mobileKey = key;
            // Controller axes get the enum name as a prefix, so key "Jump" gives "Controller_Jump"
            // while PC and mobile keep "Jump".
            string controllerkey = GW_InputDevice.Controller.ToString() + "_" + key;

            pc = new GW_CrossInputElement(pcKey, isFlipped);
            controller = new GW_CrossInputElement(controllerkey, isFlipped);
            mobile = new GW_CrossInputElement(mobileKey, isFlipped);
        }

        /// <summary>
        /// Unlike the two-argument constructor, this uses the same unprefixed name for all three
        /// devices and never flips.
        /// </summary>
        public GW_CrossInput(string key)
        {
            string genKey = key;

            pc = new GW_CrossInputElement(genKey, false);
            controller = new GW_CrossInputElement(genKey, false);
            mobile = new GW_CrossInputElement(genKey, false);
        }
        public float GetAxis()
        {
            return GetElement().GetAxis();
        }
        public float GetAxisRaw()
        {
            return GetElement().GetAxisRaw();
        }
        public bool GetButtonDown()
        {
            var v = GetElement().GetButtonDown();
            return v;
        }
        public bool GetButtonUp()
        {
            var v = GetElement().GetButtonUp();
            return v;
        }
        public bool GetButton()
        {
            var v = GetElement().GetButton();
            return v;
        }

        /// <summary>
        /// Asks the manager for the device on each call, so a device switch takes effect on the
        /// next query. An unhandled enum value falls back to the PC element, and the warning is
        /// logged only in editor or debug builds.
        /// </summary>
        GW_CrossInputElement GetElement()
        {
            var device = GW_CrossInputManager.GetInputDevice();

            switch (device)
            {
                case GW_InputDevice.MouseKeyboard:
                    return pc;

                case GW_InputDevice.Controller:
                    return controller;

                case GW_InputDevice.Mobile:
                    return mobile;

                default:
                    if (Debug.isDebugBuild || Application.isEditor)
                    {
                        Debug.LogWarning("Undefined state, investigate " + device.ToString());
                    }
                    return pc;
            }
        }
    }

    public class GW_CrossInputManager : MonoBehaviour
    {
        /// <summary>
        /// Handlers receive the previous device and then the new one; the inputDevice setter raises
        /// it.
        /// </summary>
        public static event System.Action<GW_InputDevice, GW_InputDevice> E_onInputDeviceChanged = null;

        /// <summary>
        /// A replaceable hook that returns false by default.
        /// </summary>
        public static System.Func<bool> IsPlaystation = () => false;

        static GW_CrossInputManager m_instance = null;
        /// <summary>
        /// Lazy singleton. The first access creates a GameObject with this component and marks it
        /// DontDestroyOnLoad. AddComponent runs Awake, so the device is refreshed before the
        /// instance is returned. Unity's null check also makes it recreate the manager if the
        /// object was destroyed.
        /// </summary>
        public static GW_CrossInputManager instance
        {
            get
            {
                if (!m_instance)
                {
                    var go = new GameObject("GW_CrossInputManager");
                    m_instance = go.AddComponent<GW_CrossInputManager>();
                    DontDestroyOnLoad(go);
                }
                return m_instance;
            }
        }

        GW_InputDevice m_inputDevice = GW_InputDevice.MouseKeyboard;
        public GW_InputDevice inputDevice
        {
            get
            {
                return m_inputDevice;
            }
            // Fires the event on every assignment, even one that sets the same value.
            // RefreshInputDevice only assigns when the device actually changes.
            set
            {
                var previousDevice = m_inputDevice;
                m_inputDevice = value;
                E_onInputDeviceChanged?.Invoke(previousDevice, value);
            }
        }

        /// <summary>
        /// Set from Extentions.GetControllerType when entering the controller state, and reset to
        /// None when the controller state is left for mouse/keyboard or mobile.
        /// </summary>
        Extentions.GW_ControllerType m_controllerType = Extentions.GW_ControllerType.None;
        public Extentions.GW_ControllerType controllerType
        {
            get
            {
                return m_controllerType;
            }
            private set
            {
                m_controllerType = value;
            }
        }

        /// <summary>
        /// Seconds between device checks.
        /// </summary>
        [SerializeField] private float updateRate = 0.1f;

        private float counter = 0;
        void Awake()
        {
            RefreshInputDevice();
        }

        /// <summary>
        /// Example: at 60 fps (deltaTime about 0.0167) the counter reaches 0.1 on the sixth frame.
        /// Resetting it to 0 instead of subtracting drops the overshoot, so checks run slightly
        /// less often than updateRate.
        /// </summary>
        void Update()
        {
            counter += Time.deltaTime;

            if (counter < updateRate) return;
            counter = 0;

            RefreshInputDevice();
        }


        /// <summary>
        /// State machine keyed on the current device, so each state only tests for the other two.
        /// From mouse/keyboard, mobile is tested before controller; from mobile, controller before
        /// mouse/keyboard; from controller, mobile before mouse/keyboard. If no test passes, the
        /// device stays as it was.
        /// </summary>
        void RefreshInputDevice()
        {
            var prevInputDevice = inputDevice;

            switch (prevInputDevice)
            {
                case GW_InputDevice.MouseKeyboard:
                    if (Extentions.IsMobile()) inputDevice = GW_InputDevice.Mobile;
                    else if (Extentions.IsController()) SetInputToController();
                    break;

                case GW_InputDevice.Controller:
                    if (Extentions.IsMobile())
                    {
                        inputDevice = GW_InputDevice.Mobile;
                        controllerType = Extentions.GW_ControllerType.None;
                    }
                    else if (Extentions.IsMouseKeyboard())
                    {
                        inputDevice = GW_InputDevice.MouseKeyboard;
                        controllerType = Extentions.GW_ControllerType.None;
                    }
                    break;

                case GW_InputDevice.Mobile:
                    if (Extentions.IsController()) SetInputToController();
                    else if (Extentions.IsMouseKeyboard()) inputDevice = GW_InputDevice.MouseKeyboard;
                    break;

                default:
                    Debug.LogWarning("Undefined State, Please Investigate " + inputDevice.ToString());
                    break;
            }
        }

        /// <summary>
        /// The device is assigned before controllerType, so E_onInputDeviceChanged handlers that
        /// call GetControllerType still see the type from before the switch.
        /// </summary>
        void SetInputToController()
        {
            inputDevice = GW_InputDevice.Controller;
            controllerType = Extentions.GetControllerType();
        }

        public static GW_InputDevice GetInputDevice()
        {
            return instance.inputDevice;
        }

        public static Extentions.GW_ControllerType GetControllerType()
        {
            return instance.controllerType;
        }
        /// <summary>
        /// True only while the manager is in the controller state.
        /// </summary>
        public static bool IsControllerByStates()
        {
            return GetInputDevice() == GW_InputDevice.Controller;
        }
    }
}
