/*
 * Post-processing effect that runs in edit mode too. Each frame it passes a ramp texture, an
 * offset and a Y range from the inspector to the base class's material, then copies the camera
 * image through that material.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [AddComponentMenu("Reload/Survivor Book")]
    public class SurvivorBookGrayscale : ImageEffectBase
    {
        public Texture textureRamp;

        [Range(-1.0f, 1.0f)]
        public float rampOffset;

        [Range(0.0f, 1.0f)]
        public float yMin;

        [Range(0.0f, 1.0f)]
        public float yMax;

        // Called by camera to apply image effect
        void OnRenderImage (RenderTexture source, RenderTexture destination)
        {
            material.SetTexture ("_RampTex", textureRamp);
            material.SetFloat ("_RampOffset", rampOffset);
            material.SetFloat ("_YMin", yMin);
            material.SetFloat ("_YMax", yMax);

            Graphics.Blit (source, destination, material);
        }
    }
}
