/*
 * Cycles a list of textures on this renderer's material main texture, switching roughly every
 * delay seconds and wrapping to the first frame. Reading Renderer.material gives this renderer its
 * own material copy, so other objects sharing the material are unaffected.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextureAnimation : MonoBehaviour
{
    public float delay = 1;

    public List<Texture> textures;

    private int currentFrame;

    private bool frameSet;
    private float lastUpdate;
    private Renderer thisRenderer;

    private Material material;

    void Awake()
    {
        thisRenderer = GetComponent<Renderer>();
        material = thisRenderer.material;

    }

    void Update()
    {
        // Delays under 0.05 seconds stop the animation entirely.
        if (delay < 0.05)
        {
            return;
        }

        if (material == null && thisRenderer != null)
        {
            material = thisRenderer.material;
        }

        // E.g. delay 1 with three textures shows frames 0, 1, 2, 0 about a second apart; frame 0
        // is set on the first update because frameSet starts false.
        var needFrameChange = lastUpdate < Time.time - delay;
        if (needFrameChange)
        {
            lastUpdate = Time.time;
            currentFrame++;
            if (currentFrame >= textures.Count)
            {
                currentFrame = 0;
            }
            frameSet = false;
        }
        if (!frameSet && material != null)
        {
            var newTexture = textures[currentFrame];
            // A null entry keeps the previous texture shown for that frame.
            if (newTexture != null)
            {
                material.SetTexture("_MainTex", newTexture);
            }
            frameSet = true;
        }

    }
}
