// Stand-in for Cinemachine's post-processing extension (Cinemachine.PostFX): the profile that a
// virtual camera applies while it is live. The profile is kept; no image effect is drawn.
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Cinemachine.PostFX
{
    public class CinemachinePostProcessing : MonoBehaviour
    {
        public PostProcessProfile m_Profile;
    }
}
