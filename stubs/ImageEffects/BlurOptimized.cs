// Stand-in for Unity Standard Assets image effects (UnityStandardAssets.ImageEffects.BlurOptimized): the
// camera blur; nothing is rendered here, it keeps its settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    public class BlurOptimized : MonoBehaviour
    {
        [Range(0.0f, 10.0f)]
        public float blurSize = 3.0f;
    }
}
