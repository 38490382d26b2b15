using System.Collections.Generic;
using Honor.UI;
using JG_Lib.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameProgram
    {
        /// <summary>The requests the menu raises on Back and on opening a menu (CleanOpenMenu).</summary>
        public static JG_GameEvent RequestBackInput { get; private set; }
        public static JG_GameEvent RequestOpenMenu { get; private set; }

        /// <summary>
        /// The menus: MenuSelectionManager moves its MenuSelector among three groups. "NoMenu" (no menu
        /// open) is where it starts; CleanOpenMenu requests the main menu, whose "SettingsButton"
        /// leads to the settings rows (each a MenuSelectable with the adapter of its widget; the
        /// ShowHints toggle takes the mouse only). Back returns to the previous group. A selected
        /// item shows its "&lt;name&gt;Selected" marker.
        /// </summary>
        static partial void BuildMenus()
        {
            var menus = new GameObject("Menus");
            menus.AddComponent<RectTransform>();
            var noMenu = Child(menus, "NoMenu").AddComponent<MenuSelectablesGroup>();
            var mainMenu = Child(menus, "MainMenu").AddComponent<MenuSelectablesGroup>();
            var settings = SettingsMenu.AddComponent<MenuSelectablesGroup>();
            SettingsMenu.transform.SetParent(menus.transform, false);
            mainMenu.previousGroup = noMenu;
            settings.previousGroup = mainMenu;

            var settingsButton = Selectable(Child(mainMenu.gameObject, "SettingsButton"));
            settingsButton.gameObject.AddComponent<Button>();
            Localized(settingsButton.gameObject, "SettingsButtonLabel", "Settings");
            settingsButton.SetTargetGroup(settings, settings);
            Engine.SetField(mainMenu, "selectables", new List<MenuSelectable> { settingsButton });

            var rows = new List<MenuSelectable>();
            foreach (var row in SettingsRows)
            {
                if (row.GetComponent<SwitchSelect>()) row.AddComponent<MenuSwitchSelectable>();
                else if (row.GetComponent<BarredSlider>()) row.AddComponent<MenuBarredSliderSelectable>();
                else if (row.GetComponent<Slider>()) row.AddComponent<MenuSliderSelectable>();
                else if (!row.GetComponent<Button>()) continue;
                rows.Add(Selectable(row));
            }
            // Up and down go to the next row; the backups are the rows beyond it, nearest first.
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].up = i > 0 ? rows[i - 1] : null;
                rows[i].bUp = rows.GetRange(0, i);
                rows[i].bUp.Reverse();
                rows[i].down = i < rows.Count - 1 ? rows[i + 1] : null;
                rows[i].bDown = rows.GetRange(i + 1, rows.Count - i - 1);
            }
            Engine.SetField(settings, "selectables", rows);
            Engine.SetField(settings, "firstSelectable", rows[0]);

            var selector = Engine.CreatePrefab("MenuSelector");
            selector.AddComponent<RectTransform>();
            Engine.SetField(selector.AddComponent<MenuSelector>(), "visual", Child(selector, "Visual"));
            Engine.SetField(selector.GetComponent<MenuSelector>(), "selectionSquare", Child(selector, "SelectionSquare"));

            RequestBackInput = SavingAsset<JG_GameEvent>("E_RequestBackInput");
            RequestOpenMenu = SavingAsset<JG_GameEvent>("E_RequestOpenMenu");
            var manager = Child(menus, "MenuSelectionManager").AddComponent<MenuSelectionManager>();
            Engine.SetField(manager, "selectorPrefab", selector.GetComponent<MenuSelector>());
            Engine.SetField(manager, "outOfMenuGroup", noMenu);
            Engine.SetField(manager, "startGroup", noMenu);
            Engine.SetField(manager, "groupsHead", menus.transform);
            Engine.SetField(manager, "E_RequestBackInput", RequestBackInput);
            Engine.SetField(manager, "E_RequestOpenMenu", RequestOpenMenu);
            Engine.SetField(manager, "m_DebugData", new MenuSelectionManagerDebugData
            {
                activeGroupText = Child(manager.gameObject, "ActiveGroupText").AddComponent<TextMeshProUGUI>(),
                activeSelectableText = Child(manager.gameObject, "ActiveSelectableText").AddComponent<TextMeshProUGUI>(),
            });

            // Opening a menu shows the main menu.
            var openMenu = manager.gameObject.AddComponent<JG_GameEventListener>();
            Engine.SetField(openMenu, "eventToListenTo", RequestOpenMenu);
            var response = new UnityEngine.Events.UnityEvent();
            response.AddListener(() => manager.Ext_GoToGroup(mainMenu));
            Engine.SetField(openMenu, "responseEvent", response);
        }

        /// <summary>A MenuSelectable on go, with its marker "&lt;name&gt;Selected" shown while selected.</summary>
        static MenuSelectable Selectable(GameObject go)
        {
            var selectable = go.GetComponent<MenuSelectable>() ?? go.AddComponent<MenuSelectable>();
            var marker = Child(go, go.name + "Selected");
            marker.AddComponent<TextMeshProUGUI>().text = ">";
            Engine.SetField(selectable, "selectabilityObj", marker);
            return selectable;
        }
    }
}
