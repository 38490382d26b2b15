/*
 * Builds the achievements part of the first scene. Three event assets are made first, because the
 * manager, the popup controller and the platform bridge must all share the same instances. A list
 * of two definitions then feeds the manager. The popups, the menu and its tile prefab are wired
 * through named fields. Three clickable triggers send unlock, progress and lock commands. A Steam
 * backend prefab is registered as a resource before the cross-platform controller that uses it is
 * added.
 */
using JG_Lib.Achievments;
using JG_Lib.CrossPlatform;
using JG_Lib.Interaction_System;
using JG_Lib.Saving;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The achievements' part of the first scene: JG_AchievementsManager with its list and event
    /// assets; the popups (JG_AchievementPopupController); the menu (JG_AchievementsMenuController,
    /// opened by "Achievements", with the tabs "All Achievements" and "Unlocked Achievements" and a
    /// detail panel filled by a click on a tile); the platform bridge (JG_CrossPlatformController on
    /// Steam, whose backend is the Resources prefab "JG_SteamController", with JG_BridgeAchievments and
    /// JG_BridgeSaveSystem, sent to the cloud by "Save To Cloud"). Clicking "Trophy", "Gem" or
    /// "Broken Trophy" plays its R_AchievementsControl: unlock the trophy, add a gem, lock the trophy.
    /// </summary>
    public static partial class GameProgram
    {
        /// <summary>
        /// The definitions and the scene triggers use the same IDs, so the triggers act on these
        /// two achievements.
        /// </summary>
        public const string TrophyAchievement = "ACH_TROPHY";
        public const string GemsAchievement = "ACH_GEMS";

        static partial void BuildAchievements()
        {
            // Each event is one shared asset. The popup controller listens only to the unlocked
            // and changed events, while the manager and the bridge take all three.
            var unlocked = SavingAsset<JG_GameEventAchievement>("E_OnAchievementUnlocked");
            var changed = SavingAsset<JG_GameEventAchievement>("E_OnAchievementChanged");
            var locked = SavingAsset<JG_GameEventAchievement>("E_OnAchievementLocked");

            var list = SavingAsset<JG_AchievementList>("AchievementList");
            // The trophy is a simple achievement with a target of 0. The gems achievement counts
            // progress up to 3.
            Engine.SetField(list, "Achievements", new[]
            {
                Definition(TrophyAchievement, AchievementTypes.Simple, 0, "Trophy Hunter", "You found the trophy.", "Find the trophy."),
                Definition(GemsAchievement, AchievementTypes.Progress, 3, "Gem Collector", "You collected three gems.", "Collect three gems."),
            });

            // The manager gets the definitions, the save-path profile and the three events, all
            // set by field name.
            var manager = new GameObject("Achievements Manager").AddComponent<JG_AchievementsManager>();
            Engine.SetField(manager, "achievementsDefinition", list);
            Engine.SetField(manager, "profile", Resources.Load<SaveSystemPathFinderProfile>("SaveSystemPathFinderProfile"));
            Engine.SetField(manager, "E_onAchievementUnlocked", unlocked);
            Engine.SetField(manager, "E_onAchievementChanged", changed);
            Engine.SetField(manager, "E_onAchievementLocked", locked);

            var popups = new GameObject("Achievement Popups");
            // The popups object needs a RectTransform because it is also the head that popups are
            // placed under.
            popups.AddComponent<RectTransform>();
            var popupController = popups.AddComponent<JG_AchievementPopupController>();
            Engine.SetField(popupController, "onUnlocked", unlocked);
            Engine.SetField(popupController, "onChanged", changed);
            // The popup prefab is built on its own and passed in, and the controller shows copies
            // of it.
            Engine.SetField(popupController, "popupPrefab", PopupPrefab());
            Engine.SetField(popupController, "popupsHead", popups.transform);

            // The menu is built before the triggers and the platform, and none of them refer to
            // it.
            BuildAchievementsMenu();

            // Each Gem click adds 1 to progress, so three clicks reach the target of 3. Broken
            // Trophy locks the same ID that Trophy unlocks.
            AchievementTrigger("Trophy", R_AchievementsControl.Command.Unlock, TrophyAchievement, 0);
            AchievementTrigger("Gem", R_AchievementsControl.Command.AddProgress, GemsAchievement, 1);
            AchievementTrigger("Broken Trophy", R_AchievementsControl.Command.Lock, TrophyAchievement, 0);

            // The backend prefab is registered under "JG_SteamController" before the
            // cross-platform controller with platform type Steam is added.
            var steam = Engine.CreatePrefab("JG_SteamController");
            steam.AddComponent<JG_SteamController>();
            Engine.RegisterResource("JG_SteamController", steam);
            var platform = new GameObject("Cross Platform");
            Engine.SetField(platform.AddComponent<JG_CrossPlatformController>(), "platformType", JG_CrossPlatformController.PlatformType.Steam);
            var bridge = platform.AddComponent<JG_BridgeAchievments>();
            Engine.SetField(bridge, "onAchievementChanged", changed);
            Engine.SetField(bridge, "onAchievementUnlocked", unlocked);
            Engine.SetField(bridge, "onAchievementLocked", locked);
            // The button is placed at the root, and its listener is the SaveToCloud method of the
            // JG_BridgeSaveSystem added to the platform object.
            LabelledButton(null, "Save To Cloud").onClick.AddListener(platform.AddComponent<JG_BridgeSaveSystem>().SaveToCloud);
        }

        /// <summary>
        /// Both images come from Icon; the locked one uses the title followed by " (locked)".
        /// </summary>
        static JG_Achievement Definition(string id, AchievementTypes type, int target, string title, string description, string lockedDescription) => new JG_Achievement
        {
            AchievementID = id,
            AchievementType = type,
            ProgressTarget = target,
            Title = title,
            Description = description,
            LockedDescription = lockedDescription,
            LockedImage = Icon(title + " (locked)"),
            UnlockedImage = Icon(title),
        };

        static Sprite Icon(string name) => Ui.BlankSprite(name);

        /// <summary>The popup: backgrounds, icon, title and description, faded in and out by its CutSceneFaderAlpha.</summary>
        static JG_AchievementPopup PopupPrefab()
        {
            var root = Engine.CreatePrefab("Achievement Popup");
            root.AddComponent<RectTransform>();
            var popup = root.AddComponent<JG_AchievementPopup>();
            // The two backgrounds, the icon and the texts are children of the root, and the popup
            // component holds references to them.
            popup.BackgroundLocked = Child(root, "Background Locked").AddComponent<Image>();
            popup.BackgroundUnlocked = Child(root, "Background Unlocked").AddComponent<Image>();
            popup.Icon = Child(root, "Popup Icon").AddComponent<Image>();
            popup.Title = Child(root, "Popup Title").AddComponent<RTLTextMeshPro>();
            popup.Description = Child(root, "Popup Description").AddComponent<RTLTextMeshPro>();
            // The CanvasGroup is added here and handed to the fader, whose alpha fades the popup.
            Engine.SetField(root.AddComponent<CutSceneFaderAlpha>(), "canvasGroup", root.AddComponent<CanvasGroup>());
            return popup;
        }

        static void BuildAchievementsMenu()
        {
            var menu = new GameObject("Achievements Menu");
            menu.AddComponent<RectTransform>();
            // The menu starts hidden. Its opening button is placed at the root, outside the menu,
            // so it can still be clicked while the menu is inactive.
            menu.SetActive(false);
            LabelledButton(null, "Achievements").onClick.AddListener(() => menu.SetActive(true));
            LabelledButton(menu, "Close Achievements").onClick.AddListener(() => menu.SetActive(false));

            var all = Child(menu, "All List");
            var acquired = Child(menu, "Unlocked List");
            // The Unlocked list starts hidden, so the menu opens on the All list.
            acquired.SetActive(false);
            var allTab = LabelledButton(menu, "All Achievements");
            // Each tab turns one list on and the other off, so only one list is visible at a time.
            allTab.onClick.AddListener(() => { all.SetActive(true); acquired.SetActive(false); });
            LabelledButton(menu, "Unlocked Achievements").onClick.AddListener(() => { all.SetActive(false); acquired.SetActive(true); });

            var controller = menu.AddComponent<JG_AchievementsMenuController>();
            Engine.SetField(controller, "achievmentUIPrefab", TilePrefab());
            Engine.SetField(controller, "allAchievmentsParent", all.transform);
            Engine.SetField(controller, "aquiredAchievmentsParent", acquired.transform);
            // The All tab's button is also handed to the controller.
            Engine.SetField(controller, "allAchievmentsButton", allTab);
            Engine.SetField(controller, "iconImage", Child(menu, "Achievement Icon").AddComponent<Image>());
            Engine.SetField(controller, "titleText", Child(menu, "Achievement Title").AddComponent<RTLTextMeshPro>());
            Engine.SetField(controller, "descriptionText", Child(menu, "Achievement Description").AddComponent<RTLTextMeshPro>());
        }

        /// <summary>A tile of the menu: a button showing the title, with its locked and unlocked images.</summary>
        static JG_AchievementElement TilePrefab()
        {
            var root = Engine.CreatePrefab("Achievement Tile");
            root.AddComponent<RectTransform>();
            var button = root.AddComponent<Button>();
            var lockedGO = Child(root, "Locked");
            var unlockedGO = Child(root, "Unlocked");
            // The tile holds the Locked and Unlocked children, their images, the title text and
            // the button, all set by field name.
            var tile = root.AddComponent<JG_AchievementElement>();
            Engine.SetField(tile, "lockedGO", lockedGO);
            Engine.SetField(tile, "unlockedGO", unlockedGO);
            Engine.SetField(tile, "lockedImage", lockedGO.AddComponent<Image>());
            Engine.SetField(tile, "unlockedImage", unlockedGO.AddComponent<Image>());
            Engine.SetField(tile, "text", Child(root, "Tile Title").AddComponent<RTLTextMeshPro>());
            Engine.SetField(tile, "button", button);
            return tile;
        }

        /// <summary>A button whose text is its name, so `show` lists it while it is active.</summary>
        static Button LabelledButton(GameObject parent, string name) => ShownObject(name, parent ? parent.transform : null).AddComponent<Button>();

        /// <summary>A clickable object of the scene that plays its one reaction on the achievement.</summary>
        static void AchievementTrigger(string name, R_AchievementsControl.Command command, string achievement, int progress)
        {
            var go = ShownObject(name, null);
            // The reaction collection sits on the same object as the reaction it plays.
            var collection = go.AddComponent<ReactionCollection>();
            var reaction = go.AddComponent<R_AchievementsControl>();
            Engine.SetField(reaction, "command", command);
            reaction.achievement = achievement;
            reaction.progress = progress;
            var onClick = new UnityEvent();
            // A click reaches PointClickDelegator's u_OnClick, which plays the collection and so
            // runs the achievement command with its progress.
            onClick.AddListener(collection.PlayCollection);
            go.AddComponent<PointClickDelegator>().u_OnClick = onClick;
        }
    }
}
