/*
 * Exposes the standard input module's pointer event data, creating it when none exists yet; the
 * default id -1 is the module's left mouse pointer.
 */
using UnityEngine.EventSystems;

namespace StealthGame.CamAndUi
{
    public class ExtendedInputModule : StandaloneInputModule
    {
        public PointerEventData GetPointerEventData(int pointerID = -1)
        {
            PointerEventData eventData = null;
            GetPointerData(pointerID, out eventData, createIfNoneFound: true);
            return eventData;
        }
    }
}
