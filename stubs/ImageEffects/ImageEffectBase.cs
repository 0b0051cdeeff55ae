// Stand-in for Unity Standard Assets image effects (UnityStandardAssets.ImageEffects.ImageEffectBase): base of
// a camera effect with one shader; nothing is rendered here, it keeps the shader's material.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;

        private Material m_Material;

        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                }
                return m_Material;
            }
        }
    }
}
