/*
 * Lazily created singleton: reading instance when m_instance is null, including after it was
 * destroyed because Unity's == treats that as null, creates a new GameObject carrying this
 * component.
 */
using UnityEngine;

public class InteractableOnDataLoadedWorker : MonoBehaviour
{
    private static InteractableOnDataLoadedWorker m_instance = default;

    public static InteractableOnDataLoadedWorker instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = (new GameObject("InteractableOnDataLoadedWorker")).AddComponent<InteractableOnDataLoadedWorker>();
            }
            return m_instance;
        }
    }
}
