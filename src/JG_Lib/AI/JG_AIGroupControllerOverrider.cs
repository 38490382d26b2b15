/*
 * Resolves the group profile a unit uses under a controller. It starts from the controller's
 * default and applies the first entry on the controller's overrider whose CharaType matches the
 * unit. It then applies a JG_AIGroupControlledUnitProfile on the unit itself, so the unit's own
 * component has the last word. Each entry rolls its attack count once in Setup during Awake.
 */
using JG_Lib.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.AI
{
    [System.Serializable]
    public class CharaTypeToGroupProfile
    {
        public CharaType charaType;
        [TooltipAttribute("Max attacks to use in group mode")]
        public Vector2Int maxAttacksRnd = new(1, 1);
        [HeaderAttribute("Read Only")]
        [SerializeField] private int maxAttacksCount = 1;
        [TooltipAttribute("Data to use in group mode")]
        public bool overrideGroupData;
        public AIDataObjectSO groupData;
        public bool overrideMaxAttacks;

        /// <summary>
        /// JG_UsableUnitGroupProfile is a struct, so _result is a copy and the caller's value is
        /// unchanged. Each field is replaced only when its flag is set.
        /// </summary>
        public JG_UsableUnitGroupProfile UpdateProfile(JG_UsableUnitGroupProfile usableProfile)
        {
            JG_UsableUnitGroupProfile _result = usableProfile;
            if (overrideGroupData) {
                _result.groupData = groupData;
            }
            if (overrideMaxAttacks) {
                _result.maxAttacksCount = maxAttacksCount;
            }
            return _result;
        }

        public void Setup(GameObject caller)
        {
            //attack count randomizer
            maxAttacksCount = maxAttacksRnd.GetRnd();

            //set the chara type
            var _chara = caller.GetComponent<Utility.ICharaTypeGetter>();
            // An inspector-assigned type is kept; only an empty one is taken from the caller's
            // ICharaTypeGetter.
            if (charaType == null) {
                charaType = _chara.GetCharaType();
            }
        }
    }

    [DisallowMultipleComponent]
    public class JG_AIGroupControlledUnitProfile : MonoBehaviour
    {
        [SerializeField] CharaTypeToGroupProfile customProfile = new();

        public JG_UsableUnitGroupProfile UpdateProfile(JG_UsableUnitGroupProfile currProfile)
        {
            return customProfile.UpdateProfile(currProfile);
        }

        private void Awake()
        {
            customProfile.Setup(gameObject);
        }
    }

    public class JG_AIGroupControllerOverrider : MonoBehaviour
    {
        [TextArea(2,6)]
        [SerializeField] string hint = 
            $"Use this component to override different data for each character when they are controlled by this group, note we use {nameof(CharaType)} to identifiy who to change/modify" +
            $" check the ({nameof(JG_CharacterController)} Component) to assign it";

        public List<CharaTypeToGroupProfile> groups = new List<CharaTypeToGroupProfile>();

        private void Awake()
        {
            foreach (var item in groups) {
                item.Setup(gameObject);
            }
        }

        /// <summary>
        /// Example: default (3, dataA) with a matching entry that overrides attacks rolled as 2
        /// gives (2, dataA); a unit component overriding data with dataB then gives (2, dataB).
        /// </summary>
        public static JG_UsableUnitGroupProfile GetUnitProfile(GameObject overridesGO, GameObject user, JG_UsableUnitGroupProfile defProfile)
        {
            var _currProfile = defProfile;
            JG_AIGroupControllerOverrider _overrider = overridesGO.GetComponent<JG_AIGroupControllerOverrider>();
            ICharaTypeGetter _userChara = user.GetComponent<ICharaTypeGetter>();

            // Type matching needs the unit to report a non-null CharaType; otherwise only the
            // unit's own component can change the profile.
            if (_overrider && (_userChara != null) && _userChara.GetCharaType() != null) {
                foreach (var _c in _overrider.groups) {
                    if (_userChara.GetCharaType() == _c.charaType) {
                        _currProfile = _c.UpdateProfile(_currProfile);
                        // Only the first matching entry is applied.
                        break;
                    }
                }
            }

            var _customProfile = user.GetComponent<JG_AIGroupControlledUnitProfile>();
            if (_customProfile) {
                _currProfile = _customProfile.UpdateProfile(_currProfile);
            }

            return _currProfile;
        }
    }
}
