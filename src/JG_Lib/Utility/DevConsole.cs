/*
 * Runs an in-game text console: a key toggles its panel, text submitted in the input field is
 * echoed into a scrolling TextMeshPro log and broadcast through onCommandRecieved, and the static
 * Write appends lines from any caller. DevConsoleDefCommands sits on the same object and turns
 * those broadcasts into JG_Debugger channel and level changes. It can also forward the debugger's
 * logged messages back into the log through Write. Both classes add their handlers in OnEnable and
 * remove them in OnDisable, so a disabled component receives nothing.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Assertions;
using System;

namespace JG_Lib.Utility{
    public class DevConsole : MonoBehaviour{
        #region Variables
        [SerializeField] private bool persistAcrossScenes;
        /// <summary>
        /// Cached console returned by Instance; every Awake that is not stopped as a duplicate
        /// overwrites it, so the latest one wins.
        /// </summary>
        private static DevConsole m_instance;
        [SerializeField] private GameObject model;
        [SerializeField] private TMP_InputField inputField;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private KeyCode activityKey = KeyCode.Alpha0;
        [SerializeField] private bool startActivity = false;
        /// <summary>
        /// Shown in the inspector only; it tracks whether the panel is open and decides which way
        /// ToggleState goes.
        /// </summary>
        [Header("Read Only")][SerializeField] private bool isRunning = false;
        #endregion
        #region Setup Functions
        /// <summary>
        /// Holds the first console that kept itself across scenes; it is only consulted when
        /// persistAcrossScenes is set, so non-persistent consoles never block each other.
        /// </summary>
        private static DevConsole instance;
        //For prefabing the dev console
        public static DevConsole Create(){
            // Loads the prefab named DevConsole from a Resources folder and instantiates it; each
            // call makes another console.
            var prefab = Resources.Load<DevConsole>("DevConsole");
            return GameObject.Instantiate(prefab);
        }
        public static DevConsole Instance{
            get{
                // Unity's overloaded bool treats a destroyed console as missing, so after the
                // cached one is destroyed the next access searches the scene again; the result
                // stays null when no console exists, which Write checks.
                if(!m_instance){
                    m_instance = FindObjectOfType<DevConsole>();
                }
                return m_instance;
            }
        }
        public event System.Action<string> onCommandRecieved;
        private void Awake(){
            // A second persistent console destroys its own object and returns before touching
            // m_instance or the UI, leaving the first one in charge; Destroy is deferred to the
            // end of the frame, so the return is what stops the rest of Awake.
            if(persistAcrossScenes){
                if(instance != null && instance != this){
                    Destroy(gameObject);
                    return;
                }
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            m_instance = this;
            scrollRect.verticalScrollbar.value = 0;
            // startActivity picks whether the panel starts open; either branch also sets isRunning
            // to match.
            if(startActivity){
                Activate();
            }
            else{
                DeActivate();
            }

            // Replaces whatever text the log object held with a single start-up line.
            scrollRect.content.GetComponent<TextMeshProUGUI>().text = "Dev Console Initialized Properly....\n";
        }
        private void OnEnable() {
            //input field submit means enter key is pressed
            inputField.onSubmit.AddListener(OnCommandEntered);
        }
        private void OnDisable(){
            //input field submit means enter key is pressed
            inputField.onSubmit.RemoveListener(OnCommandEntered);
        }
        #endregion
        private void Update(){
            // GetKeyUp fires once per release, so holding the key toggles the panel only once.
            if(Input.GetKeyUp(activityKey)){
                ToggleState();
            }
        }
        //Turns the console on and off
        private void ToggleState(){
            if(!isRunning){
                Activate();
            }
            else{
                DeActivate();
            }
        }
        private void Activate(){
            model.SetActive(true);
            scrollRect.verticalScrollbar.value = 0;
            isRunning = true;
            // Select plus an explicit OnSelect call with a fresh event gives the field focus, so
            // the user can type right after opening.
            inputField.Select();
            inputField.OnSelect(new BaseEventData(EventSystem.current));
        }
        private void DeActivate(){
            model.SetActive(false);
            isRunning = false;
        }
        private void OnCommandEntered(string enteredText){
            // Empty submissions are ignored: nothing is logged, broadcast or cleared.
            if(string.IsNullOrEmpty(enteredText)){
                return;
                
            }
            var textEntered = scrollRect.content.GetComponent<TextMeshProUGUI>();
            textEntered.text += enteredText + "\n";
            scrollRect.verticalScrollbar.value = 0;
            inputField.text = "";
            // Listeners run after the echo and after the field is emptied, so lines a handler
            // writes follow the command in the log.
            onCommandRecieved?.Invoke(enteredText);
            // Checked after the broadcast, so the echo and anything handlers wrote in reply are
            // wiped too; this match is exact and case-sensitive, unlike the lowercased matching in
            // DevConsoleDefCommands.
            if(enteredText == "clear" || enteredText == "cls"){
                textEntered.text = "";
            }
            //the input field selection is lost when clearing the text so we use invoke delay to restore it
            Extentions.InvokeDelayed(this,2,()=>{
                scrollRect.verticalScrollbar.value = 0;
                inputField.Select();
                inputField.OnSelect(new BaseEventData(EventSystem.current));
            });
        }

        ///<summary> Writes a line to the console </summary>
        public static void Write(string txt){
            // Silently drops the line when no console exists, so callers need no null check.
            if(!Instance){
                return;
            }

            var textEntered = Instance.scrollRect.content.GetComponent<TextMeshProUGUI>();
            textEntered.text += txt + "\n";
            // The scroll reset waits for the delay given to Extentions.InvokeDelayed; several
            // Writes in a row each schedule their own reset.
            Extentions.InvokeDelayed(Instance,2,()=>{
                Instance.scrollRect.verticalScrollbar.value = 0;
            });
        }
    }
    /// <summary>
    /// Guarantees that the DevConsole fetched in Awake is on the same object.
    /// </summary>
    [RequireComponent(typeof(DevConsole))]
    public class DevConsoleDefCommands : MonoBehaviour{
        public TextAsset helpText;
        /// <summary>
        /// When true, every message JG_Debugger reports through onLoggedMessage is copied into the
        /// console; debug_connect and debug_disconnect flip it at runtime.
        /// </summary>
        public bool isConnected;
        private DevConsole dc;
        private void Awake(){
            dc = GetComponent<DevConsole>();
        }
        private void OnEnable() {
            dc.onCommandRecieved += OnCommandRecieved;
            Singleton<JG_Debugger>.instance.onLoggedMessage+=OnMessageLogged;
        }
        private void OnDisable(){
            dc.onCommandRecieved -= OnCommandRecieved;
            // Unsubscribes through cachedInstance, and only when it is set, instead of going
            // through instance as OnEnable does.
            if(Singleton<JG_Debugger>.cachedInstance){
                Singleton<JG_Debugger>.cachedInstance.onLoggedMessage-=OnMessageLogged;
            }
        }
        private void OnMessageLogged(string obj){
            if(isConnected){
                DevConsole.Write(obj);
            }
        }
        /// <summary>
        /// Commands are matched lowercased with every space removed, e.g. "Debug_Add_ Enemy AI"
        /// matches debug_add_ and adds channel "EnemyAI". Branches are not exclusive, so every
        /// branch whose test matches runs.
        /// </summary>
        private void OnCommandRecieved(string command){
            var cleanCommand = command.ToLower();
            cleanCommand = cleanCommand.Replace(" ","");
            if(cleanCommand == "help" || cleanCommand == "h"){
                if(helpText){
                    DevConsole.Write(helpText.text);
                }
            }
            // debug_all adds the All channel and sets the level to Info in one step, while
            // debug_none clears every channel and sets the level to None.
            if(cleanCommand == "debug_all" || cleanCommand == "debug_any"){
                Singleton<JG_Debugger>.instance.AddChannel("All");
                Singleton<JG_Debugger>.cachedInstance.SetDebugLevel(JG_Debugger._DebugLevel.Info);
                DevConsole.Write("Assigned Debugger To All, we will now debug everything");
            }
            if(cleanCommand == "debug_none" || cleanCommand == "debug_non"){
                Singleton<JG_Debugger>.instance.ClearChannels();
                Singleton<JG_Debugger>.cachedInstance.SetDebugLevel(JG_Debugger._DebugLevel.None);
                DevConsole.Write("Assigned Debugger To None, we will Not debug anything");
            }
            if(cleanCommand == "debug_list" || cleanCommand == "debug_list_channels"){
                DevConsole.Write("Processed Channels :: "+ Singleton<JG_Debugger>.instance.GetProcessedChannelsString());
            }
            if(cleanCommand == "debug_4" || cleanCommand == "debug_info"){
                Singleton<JG_Debugger>.cachedInstance.SetDebugLevel(JG_Debugger._DebugLevel.Info);
                DevConsole.Write("Updated debug level to info");
            }
            if(cleanCommand == "debug_3" || cleanCommand == "debug_important"){
                Singleton<JG_Debugger>.cachedInstance.SetDebugLevel(JG_Debugger._DebugLevel.Important);
                DevConsole.Write("Updated debug level to important");
            }
            if(cleanCommand == "debug_2" || cleanCommand == "debug_warning"){
                Singleton<JG_Debugger>.cachedInstance.SetDebugLevel(JG_Debugger._DebugLevel.Warning);
                DevConsole.Write("Updated debug level to warning");
            }
            if(cleanCommand == "debug_1" || cleanCommand == "debug_error"){
                Singleton<JG_Debugger>.cachedInstance.SetDebugLevel(JG_Debugger._DebugLevel.Error);
                DevConsole.Write("Updated debug level to error");
            }
            if(cleanCommand == "debug_disconnect"){
                DevConsole.Write("JG_Deugger messages are no longer connected to DevConsole");
                isConnected = false;
            }
            if(cleanCommand=="debug_connect"){
                DevConsole.Write("JG_Deugger messages are now connected to DevConsole");
                isConnected = true;
            }
            if(cleanCommand.StartsWith("debug_add_")){
                // The channel name is cut from the original command rather than cleanCommand, so
                // its casing survives; the case-insensitive Replace removes every occurrence of
                // the prefix, in any case.
                string c= command.Replace(" ","").Replace("debug_add_","",StringComparison.OrdinalIgnoreCase);
                Singleton<JG_Debugger>.instance.AddChannel(c);
                DevConsole.Write("Added Channel To Debugger "+c);
            }
            if(cleanCommand.StartsWith("debug_remove_")){
                string c= command.Replace(" ","").Replace("debug_remove_","",StringComparison.OrdinalIgnoreCase);
                Singleton<JG_Debugger>.instance.RemoveChannel(c);
                DevConsole.Write("Removed Channel From Debugger "+c);
            }
        }
    }
}
