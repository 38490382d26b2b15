/*
 * Tracks whether the pointer is over this UI element through EventSystem enter and exit events,
 * and reports false while the cursor is locked or hidden, whatever the stored flag says.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace JG_Lib.Utility
{
    public class GW_IsMouseInUIElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public bool IsMouseIn
        {
            get
            {
                if (Cursor.lockState == CursorLockMode.Locked)
                {
                    return false;
                }
                if (Cursor.visible == false)
                {
                    return false;
                }
                return isMouseIn;
            }
        }
        [Header("Read Only")]
        [SerializeField] private bool isMouseIn;
        /// <summary>
        /// The flag is cleared on enable and on disable, so a hover recorded before the object was
        /// turned off does not carry over.
        /// </summary>
        private void OnEnable()
        {
            isMouseIn = false;
        }
        private void OnDisable()
        {
            isMouseIn = false;
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            isMouseIn = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isMouseIn = false;
        }
    }
}
