/*
 * Holds shared popup look-and-feel settings, prefabs, atlases and sounds on one scene object and
 * exposes them through static helpers. Awake registers the object in a static field and records
 * the main thread. OnDestroy clears that field only while it still points here. The static
 * accessors read settings through GetInstance and fall back to null, false or doing nothing when
 * no object is registered. Popup movement helpers turn the pivot constants and UI root size into
 * off-screen offsets and drive TweenPosition with the open easing and sound. ApplyTextDeformation
 * warps label vertices in place, with one private method per style.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using UnityEngine;
using System.Reflection;

public class GuiSettings : MonoBehaviour
{
    /// <summary>
    /// With the Left pivot, NGUI's pivot offset is (0, 0.5), so the tile helpers move tiles by
    /// minus three root widths along x and by zero along y for each step of the tile index.
    /// </summary>
    public const UIWidget.Pivot TilesPopupPivot = UIWidget.Pivot.Left;
    /// <summary>
    /// With Top the pivot offset is (0.5, 1), so the show position is 0 in x and minus the root
    /// height in y. SetStartPosition negates this, so a popup with no offset starts at (0, root
    /// height).
    /// </summary>
    public const UIWidget.Pivot ShowPopupPivot = UIWidget.Pivot.Top;
    public const UIWidget.Pivot ClosePopupPivot = UIWidget.Pivot.Top;
    public const UITweener.Method OpenMethod = UITweener.Method.BubblingIn;
    public const UITweener.Method CloseMethod = UITweener.Method.BubblingOut;
    public const UITweener.Method SideOpenMethod = UITweener.Method.EaseOut;
    public const UITweener.Method SideCloseMethod = UITweener.Method.EaseOut;
    /// <summary>
    /// Duration of the TweenPosition that StartPopupMovement starts, and so also of each tile move
    /// made through StartTilesMove.
    /// </summary>
    public const float ShowHideTime = 0.3f;
    /// <summary>
    /// Set by Awake and cleared by OnDestroy. In the editor outside play mode, GetInstance also
    /// fills it by searching the scene.
    /// </summary>
    private static GuiSettings instance = null;

    public Music prefabMusic;
    public VolumeSettings prefabVolumeSettings;
    public bool BackgroundAlphaAnimation;

    [Required]
    public PreloadScreen preloadScreenPrefab;
    public UIProgressBar smallProgressBarPrefab;

    public bool EnablePopupTiles;
    public ParticleSystem starParticles;

    [Header("Post effect on popup open")]
    public Shader postEffectShader;
    /// <summary>
    /// Final blur size multiplier reached by the fade-in in AddPostEffect; it is read only when
    /// postEffectShader is assigned.
    /// </summary>
    public float postEffectStrength = 4;

    [Header("Popup sounds")]
    public AudioClip starReceivedSound;

    [Header("Old popup sounds")]
    public AudioClip openPopupSound;
    public AudioClip closePopupSound;

    [Header("New popup sounds (variable pitch & volume)")]
    public SoundSettings popupOpenSound;
    public SoundSettings popupCloseSound;

    /// <summary>
    /// Captured in Awake. IsMainThread compares against it, so the sound helpers stay silent on
    /// other threads and before Awake has run.
    /// </summary>
    private Thread mainThread;

    //Misc image
    [Required("For Mailbox popup, for friends without a photo - https://gyazo.com/18f27d347b7000c538f587f6501c2335")]
    public Texture2D UnknownFaceTexture;
    [Required("Usually icon256 - For Mailbox popup, messages from Administration - https://gyazo.com/e53082c2a6d24ccfd8cd94615db59c7f")]
    public Texture2D AdminFaceTexture;

    [Header("Unit textures")]
    public Sprite SalamanderNormal;
    public Sprite SalamanderSad;
    public Sprite SalamanderHappy;

    /// <summary>
    /// Falls back in order: the assigned AdminFaceTexture, the library face named icon256, then
    /// GetUnknownFaceTexture. It returns null when no instance is registered or when every fallback
    /// is missing.
    /// </summary>
    public static Texture2D GetAdministratorTexture()
    {
        var inst = GuiSettings.GetInstance();
        if (inst == null)
        {
            return null;
        }

        if (inst.AdminFaceTexture != null)
        {
            return inst.AdminFaceTexture;
        }

        Texture2D result = null;
        
        result = PrefabLibrary.GetFace("icon256");
        if (result != null)
        {
            return result;
        }

        return GetUnknownFaceTexture();
    }

    /// <summary>
    /// Same pattern without the icon256 step: the assigned texture first, then the library face
    /// UnknownFace, whose lookup may itself yield null.
    /// </summary>
    public static Texture2D GetUnknownFaceTexture()
    {
        var inst = GuiSettings.GetInstance();
        if (inst == null)
        {
            return null;
        }

        if (inst.UnknownFaceTexture != null)
        {
            return inst.UnknownFaceTexture;
        }

        Texture2D result = null;

        result = PrefabLibrary.GetFace("UnknownFace");

        return result;
    }

    public int GuiMapWidth = 720;
    public int GuiMapHeight = 1280;

    [Header("Atlases")]
    [Required("Default Atlas with UI and icons")]
    public UIAtlas atlasForChildren;
    /// <summary>
    /// Searched by GetDefaultAtlas only after the primary atlas misses a sprite, and only while the
    /// primary atlas is assigned.
    /// </summary>
    public UIAtlas atlasForChildren2;
    public UIAtlas atlasForChildren3;

    [Header("Friend prefabs")]
    public FriendButton friendPickPrefab;
    public FriendScore friendScorePrefab;

    [Required("From popup prefabs")]
    public PopupManager popupManager;
    [Required("From music prefabs")]
    public MusicManager musicManager;

    /// <summary>
    /// Returns the prefab's GameObject, or null when there is no registered instance or no prefab
    /// assigned. GetFriendPickPrefab below follows the same rule.
    /// </summary>
    public static GameObject GetFriendScorePrefab()
    {
        if (GuiSettings.GetInstance() == null)
        {
            return null;
        }
        if (GuiSettings.GetInstance().friendScorePrefab != null)
        {
            return GuiSettings.GetInstance().friendScorePrefab.gameObject;
        }
        return null;
    }

    public static GameObject GetFriendPickPrefab()
    {
        if (GuiSettings.GetInstance() == null)
        {
            return null;
        }
        if (GuiSettings.GetInstance().friendPickPrefab != null)
        {
            return GuiSettings.GetInstance().friendPickPrefab.gameObject;
        }
        return null;
    }


    /// <summary>
    /// Registers this object before calling the managers' ManualAwake, so anything they reach
    /// through GetInstance already sees it. A later Awake on another GuiSettings replaces the
    /// registration.
    /// </summary>
    void Awake()
    {
        SetInstance(this);
        mainThread = Thread.CurrentThread;

        if (popupManager != null)
        {
            popupManager.ManualAwake();
        }
        if (musicManager != null)
        {
            musicManager.ManualAwake();
        }
    }

    /// <summary>
    /// Clears the field only if it still refers to this object, so destroying an older, replaced
    /// copy leaves the newer registration intact.
    /// </summary>
    void OnDestroy()
    {
        if (GuiSettings.GetInstance() == this)
        {
            SetInstance(null);
        }
    }

    /// <summary>
    /// Instance method writing the shared static field; any GuiSettings can overwrite or clear the
    /// registration through it.
    /// </summary>
    public void SetInstance(GuiSettings inst)
    {
        instance = inst;
    }

    /// <summary>
    /// In play mode this returns only what Awake registered. In edit mode with nothing registered,
    /// it searches the scene and keeps any object found; if none is found, the next call searches
    /// again.
    /// </summary>
    public static GuiSettings GetInstance()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GuiSettings>();
            }
        }
        return instance;
    }

    /// <summary>
    /// Prefers the SoundSettings entry and falls back to the old AudioClip played through
    /// SoundUtils with 1f. It plays nothing without an instance, off the main thread, or when
    /// neither sound is set.
    /// </summary>
    public static void PlayOpenPopupSound()
    {
        if (GuiSettings.GetInstance() == null)
        {
            return;
        }
        if (!GuiSettings.GetInstance().IsMainThread())
        {
            return;
        }
        if (GuiSettings.GetInstance().popupOpenSound != null)
        {
            GuiSettings.GetInstance().popupOpenSound.Play();
        }
        else if (GuiSettings.GetInstance().openPopupSound != null)
        {
            SoundUtils.PlaySound(GuiSettings.GetInstance().openPopupSound, 1f);
        }
    }

    /// <summary>
    /// Mirror of PlayOpenPopupSound using the close sound pair.
    /// </summary>
    public static void PlayClosePopupSound()
    {
        if (GuiSettings.GetInstance() == null)
        {
            return;
        }
        if (!GuiSettings.GetInstance().IsMainThread())
        {
            return;
        }
        if (GuiSettings.GetInstance().popupCloseSound != null)
        {
            GuiSettings.GetInstance().popupCloseSound.Play();
        }
        else if (GuiSettings.GetInstance().closePopupSound != null)
        {
            SoundUtils.PlaySound(GuiSettings.GetInstance().closePopupSound, 1f);
        }
    }

    /// <summary>
    /// Has no SoundSettings variant; the clip check runs before the thread check, and both must
    /// pass for the sound to play.
    /// </summary>
    public static void PlayStarReceivedSound()
    {
        if (GuiSettings.GetInstance() == null)
        {
            return;
        }
        if (GuiSettings.GetInstance().starReceivedSound == null)
        {
            return;
        }
        if (!GuiSettings.GetInstance().IsMainThread())
        {
            return;
        }
        SoundUtils.PlaySound(GuiSettings.GetInstance().starReceivedSound, 1f);
    }

    /// <summary>
    /// Returns false until Awake has stored the thread, because mainThread is still null.
    /// </summary>
    private bool IsMainThread()
    {
        return mainThread != null && mainThread.Equals(Thread.CurrentThread);
    }

    public static bool HasBackgroundAlphaAnimation()
    {
        var s = GetInstance();
        if (s != null)
        {
            return s.BackgroundAlphaAnimation;
        }
        return false;
    }

    /// <summary>
    /// Fixed at true; no field or flag in this class changes it.
    /// </summary>
    public static bool AlphaAnimationsPopups()
    {
        return true;
    }

    /// <summary>
    /// Reads the global config flag and not this component, so it works without a registered
    /// instance.
    /// </summary>
    public static bool HasButtonStartBounceAnimation()
    {
        return The.config.HasFlag(Flag.GUI_BOUNCE_BUTTONS);
    }

    /// <summary>
    /// Uses the same GUI_BOUNCE_BUTTONS flag as the button bounce check, so both switch on and off
    /// together.
    /// </summary>
    public static bool HasPopupScaleAnimation()
    {
        return The.config.HasFlag(Flag.GUI_BOUNCE_BUTTONS);
    }

    public static bool UpdateButtonScale()
    {
        return false;
    }

    /// <summary>
    /// Changes verts in place according to deformationStyle; None and any style not listed leave
    /// them untouched. All styles except the two perspective ones receive left and right. The
    /// perspective styles receive bottom and right instead, and RandomRotate also gets the text so
    /// each glyph quad can be paired with its character.
    /// </summary>
    static public void ApplyTextDeformation(BetterList<Vector3> verts, float top, float bottom, float left, float right, UILabel.DeformationStyle deformationStyle, float deformationValue, string text)
    {
        switch (deformationStyle)
        {
            case UILabel.DeformationStyle.None:
                {
                }
                break;
            case UILabel.DeformationStyle.Radial:
                {
                    ApplyTextRadialDeformation(verts, deformationValue, left, right);
                }
                break;
            case UILabel.DeformationStyle.RadialPlain:
                {
                    ApplyTextRadialPlainDeformation(verts, deformationValue, left, right);
                }
                break;
            case UILabel.DeformationStyle.Wave:
                {
                    ApplyTextWaveDeformation(verts, deformationValue, left, right);
                }
                break;
            case UILabel.DeformationStyle.Sin:
                {
                    ApplyTextSinDeformation(verts, deformationValue, left, right);
                }
                break;
            case UILabel.DeformationStyle.Vertical:
                {
                    ApplyTextVerticalDeformation(verts, deformationValue, left, right);
                }
                break;
            case UILabel.DeformationStyle.Squeez:
                {
                    ApplyTextSqueezDeformation(verts, deformationValue, left, right);
                }
                break;
            case UILabel.DeformationStyle.RandomRotate:
                {
                    ApplyTextRandomRotateDeformation(verts, deformationValue, left, right, text);
                }
                break;
            case UILabel.DeformationStyle.PerspectiveVertical:
                {
                    ApplyTextVerticalPerspectiveDeformation(verts, deformationValue, bottom, right);
                }
                break;
            case UILabel.DeformationStyle.PerspectiveHorizontal:
                {
                    ApplyTextHorizontalPerspectiveDeformation(verts, deformationValue, bottom, right);
                }
                break;
        }
    }

    /// <summary>
    /// Treats the label as a box from x 0 to right and y 0 down to minus bottom, and replaces it
    /// with a trapezoid. A positive value widens the top and narrows the bottom; a negative value
    /// does the reverse. Vertex z becomes 0, and right must be nonzero.
    /// </summary>
    private static void ApplyTextVerticalPerspectiveDeformation(BetterList<Vector3> verts, float deformationValue, float bottom, float right)
    {
        // Limited to half the width so the narrow edge's two corners can at most meet, never
        // cross.
        deformationValue = Mathf.Clamp(deformationValue, -right / 2 + 0f, right / 2 + 0f);
        Vector2 topLeft, topRight, bottomRight, bottomLeft;
        if (deformationValue >= 0)
        {
            topLeft = new Vector2(-deformationValue + 0f, 0);
            topRight = new Vector2(right + deformationValue + 0f, 0);
            bottomRight = new Vector2(right - deformationValue + 0f, 0 - bottom);
            bottomLeft = new Vector2(deformationValue + 0f, 0 - bottom);
        }
        else
        {
            deformationValue *= -1;
            topLeft = new Vector2(deformationValue + 0f, 0);
            topRight = new Vector2(right - deformationValue + 0f, 0);
            bottomRight = new Vector2(right + deformationValue + 0f, 0 - bottom);
            bottomLeft = new Vector2(-deformationValue + 0f, 0 - bottom);
        }
        int verCounter = 0;
        foreach (var vert in verts)
        {
            Vector2 sideLeftPoint = Utils.GetLineIntersectionPoint(bottomLeft, topLeft, vert, vert + Vector3.left * right);
            Vector2 sideRightPoint = Utils.GetLineIntersectionPoint(bottomRight, topRight, vert, vert + Vector3.right * right);

            var distanceBetweenPoints = Vector2.Distance(sideLeftPoint, sideRightPoint);
            var distanceDifference = right - distanceBetweenPoints;

            var coeff = vert.x / right;

            // Rescales x about the centre right/2 to the width w found at the vertex's row: x' =
            // (right - w)/2 + w * x/right. Example: right 100 and w 120 map x 0 to -10 and x 100
            // to 110.
            verts[verCounter] = new Vector3(distanceDifference / 2 + distanceBetweenPoints * coeff, vert.y);
            verCounter++;
        }
    }


    /// <summary>
    /// Vertical counterpart of the function above: the left and right edges change height, and y is
    /// rescaled about -bottom/2. A positive value makes the right edge taller and the left edge
    /// shorter.
    /// </summary>
    private static void ApplyTextHorizontalPerspectiveDeformation(BetterList<Vector3> verts, float deformationValue, float bottom, float right)
    {

        // Limited to half the height so the top and bottom edges never cross.
        deformationValue = Mathf.Clamp(deformationValue, -bottom / 2 + 0f, bottom / 2 + 0f);
        Vector2 topLeft, topRight, bottomRight, bottomLeft;
        if (deformationValue >= 0)
        {
            topLeft = new Vector2(0 + 0f, 0 - deformationValue);
            topRight = new Vector2(right + 0f, 0 + deformationValue);
            bottomRight = new Vector2(right + 0f, 0 - bottom - deformationValue);
            bottomLeft = new Vector2(0 + 0f, 0 - bottom + deformationValue);
        }
        else
        {
            deformationValue *= -1;
            topLeft = new Vector2(0 + 0f, 0 + deformationValue);
            topRight = new Vector2(right + 0f, 0 - deformationValue);
            bottomRight = new Vector2(right + 0f, 0 - bottom + deformationValue);
            bottomLeft = new Vector2(0 + 0f, 0 - bottom - deformationValue);
        }
        int verCounter = 0;
        foreach (var vert in verts)
        {
            Vector2 sideTopPoint = Utils.GetLineIntersectionPoint(topRight, topLeft, vert, vert + Vector3.up * bottom);
            Vector2 sideBottomPoint = Utils.GetLineIntersectionPoint(bottomRight, bottomLeft, vert, vert + Vector3.down * bottom);

            var distanceBetweenPoints = Vector2.Distance(sideTopPoint, sideBottomPoint);
            var distanceDifference = bottom - distanceBetweenPoints;

            var coeff = vert.y / bottom;

            // The y analogue of the vertical case: y' = -(bottom - h)/2 + h * y/bottom. Example:
            // bottom 20 and h 30 map y 0 to 5 and y -20 to -25. Vertex z becomes 0.
            verts[verCounter] = new Vector3(vert.x, distanceDifference / (-2) + distanceBetweenPoints * coeff);
            verCounter++;
        }
    }

    /// <summary>
    /// t runs from 0 at left, divided by right rather than by the width. The offset
    /// d·sin(πt)·cos(πt) equals d/2·sin(2πt), so t 0.25 rises by d/2, t 0.75 drops by d/2, and t 0,
    /// 0.5 and 1 stay put.
    /// </summary>
    private static void ApplyTextWaveDeformation(BetterList<Vector3> verts, float deformationValue, float left, float right)
    {
        int verCounter = 0;
        foreach (var vert in verts)
        {
            float t = (vert.x - left) / right;
            verts[verCounter] = new Vector3(vert.x, vert.y + deformationValue * Mathf.Sin(t * 3.1415926f) * Mathf.Cos(t * 3.1415926f), vert.z);
            verCounter++;
        }
    }

    /// <summary>
    /// A single arch: the offset is 0 at t 0 and t 1 and equals the full value at t 0.5, with t
    /// normalised by right as in the wave style.
    /// </summary>
    private static void ApplyTextSinDeformation(BetterList<Vector3> verts, float deformationValue, float left, float right)
    {
        int verCounter = 0;
        foreach (var vert in verts)
        {
            float t = (vert.x - left) / right;
            verts[verCounter] = new Vector3(vert.x, vert.y + deformationValue * Mathf.Sin(t * 3.1415926f), vert.z);
            verCounter++;
        }
    }

    /// <summary>
    /// Ignores position and left or right: each vertex moves by the value times the sine of its
    /// index in radians. Indices 0, 1, 2 and 3 give 0, 0.84, 0.91 and 0.14 times the value.
    /// </summary>
    private static void ApplyTextSqueezDeformation(BetterList<Vector3> verts, float deformationValue, float left, float right)
    {
        int verCounter = 0;
        foreach (var vert in verts)
        {
            verts[verCounter] = new Vector3(vert.x, vert.y + deformationValue * Mathf.Sin(verCounter), vert.z);
            verCounter++;
        }
    }


    /// <summary>
    /// Bends the text along a circular arc by an angle in degrees. verts must come in groups of
    /// four, one quad per glyph, and glyph x is measured from 0 across the width. The early return
    /// below skips values near 0, where sin(rad) is 0 and strR would divide by zero.
    /// </summary>
    private static void ApplyTextRadialDeformation(BetterList<Vector3> verts, float degree, float left, float right)
    {
        float width = right - left;
        if (Math.Abs(degree) < 0.0001f)
        {
            return;
        }
        float rad = degree / Mathf.Rad2Deg;

        // Radius of the circle on which a chord of the label's width spans ±rad. Example: width
        // 100 and 30 degrees give sin 0.5 and a radius of 100.
        float strR = width / 2f / Mathf.Sin(rad);

        Vector3 mid = new Vector3((right + left) / 2f, -strR, 0);

        Vector3 first;
        first = new Vector3();

        for (int i = 0; i < verts.size; i += 4)
        {
            Vector3 v0 = verts[i];
            Vector3 v1 = verts[i + 1];
            Vector3 v2 = verts[i + 2];
            Vector3 v3 = verts[i + 3];

            Vector3 midChar = (v0 + v1 + v2 + v3) / 4f;
            midChar.y = 0;
            midChar.z = 0;

            // Maps glyph x linearly from angle π/2+rad at x 0 to π/2-rad at the full width. With
            // width 100 and 30 degrees, x 0 gets 120°, giving a new centre at (0, 86.6), while x
            // 50 gets 90°, giving (50, 100).
            float rChar = Mathf.Lerp(Mathf.PI / 2 + rad, Mathf.PI / 2 - rad, midChar.x / width);

            Vector3 newMidChar = new Vector3(mid.x + Mathf.Cos(rChar) * strR, Mathf.Sin(rChar) * strR);
            Vector3 thisDelta = newMidChar - midChar;
            if (i == 0)
            {
                first = thisDelta;
            }
            // Subtracts the first glyph's vertical shift from every glyph, so the first glyph
            // keeps its height and the others rise relative to it. In the example, the middle
            // glyph ends 13.4 higher.
            thisDelta += new Vector3(0, -first.y, 0);

            for (int numChar = 0; numChar < 4; numChar++)
            {
                Vector3 v = verts[i + numChar] - midChar;
                float l = Mathf.Atan2(v.y, v.x);
                // Rotates each corner about (glyph centre x, 0) by the arc's tangent angle rChar -
                // π/2, then applies the shift. The x 0 glyph turns by +30° in the example, and z
                // becomes 0.
                float newL = l + rChar - Mathf.PI / 2;
                verts[i + numChar] = midChar + new Vector3(Mathf.Cos(newL) * v.magnitude, Mathf.Sin(newL) * v.magnitude) + thisDelta;

            }
        }
    }

    /// <summary>
    /// Rotates each glyph quad about its own centre by an angle in ±degree, derived from the
    /// character codes so the same text always gets the same tilts. text needs at least one
    /// character per quad, since the quad index selects text[i / 4].
    /// </summary>
    private static void ApplyTextRandomRotateDeformation(BetterList<Vector3> verts, float degree, float left, float right, string text)
    {
        if (Math.Abs(degree) < 0.0001f)
        {
            return;
        }
        float rad = degree / Mathf.Rad2Deg;

        float r = 0f;

        for (int i = 0; i < verts.size; i += 4)
        {
            Vector3 v0 = verts[i];
            Vector3 v1 = verts[i + 1];
            Vector3 v2 = verts[i + 2];
            Vector3 v3 = verts[i + 3];

            Vector3 centre = (v0 + v1 + v2 + v3) / 4f;

            // Chains each code with the previous fraction: d = (r + code/255) * 1.997, and r
            // becomes its fractional part. Example: a first code of 65 gives r ≈ 0.509, so the
            // angle is (2r - 1) * rad ≈ 0.018 rad, about 0.18° at 10 degrees.
            float d = (r + (float)text[i / 4] / 255) * 1.997f;
            r = (float)(d - Math.Floor(d));

            float r1 = (r * 2 - 1) * rad;

            for (int numChar = 0; numChar < 4; numChar++)
            {
                Vector3 v = verts[i + numChar] - centre;
                float l = Mathf.Atan2(v.y, v.x);
                float newL = l + r1;
                verts[i + numChar] = centre + new Vector3(Mathf.Cos(newL) * v.magnitude, Mathf.Sin(newL) * v.magnitude);
            }
        }
    }

    /// <summary>
    /// Moves each vertex along a half circle: at t 0 it shifts left by the value, at t 0.5 it rises
    /// by the value, and at t 1 it shifts right by the value. t is normalised by right as in the
    /// wave style.
    /// </summary>
    private static void ApplyTextRadialPlainDeformation(BetterList<Vector3> verts, float dagree, float left, float right)
    {
        int verCounter = 0;
        foreach (var vert in verts)
        {
            float t = (vert.x - left) / right;
            verts[verCounter] = new Vector3(vert.x - dagree * Mathf.Cos(t * 3.1415926f), vert.y + dagree * Mathf.Sin(t * 3.1415926f), vert.z);
            verCounter++;
        }
    }

    /// <summary>
    /// Tilts the text linearly with t normalised by the true width, so the left edge drops by half
    /// the value and the right edge rises by half. Example: 20 gives -10 and +10; right must differ
    /// from left.
    /// </summary>
    private static void ApplyTextVerticalDeformation(BetterList<Vector3> verts, float dagree, float left, float right)
    {
        int verCounter = 0;
        foreach (var vert in verts)
        {
            float t = (vert.x - left) / (right - left);
            verts[verCounter] = new Vector3(vert.x, vert.y + dagree * (t - 0.5f), vert.z);
            verCounter++;
        }
    }

    /// <summary>
    /// Always destroys the previous effect that is passed in, even when no new one can be made. It
    /// then returns null without a registered instance, a shader or Camera.main. Otherwise it adds
    /// a Blur to the main camera and returns it for a later RemovePostEffect call.
    /// </summary>
    public static UnityEngine.Object AddPostEffect(UnityEngine.Object postEffectOld)
    {
        // Local default, replaced by the instance's strength before the tween closure captures it,
        // because the tween only starts when a shader is set.
        float postEffectStrength = 4f;
        if (postEffectOld != null)
        {
            UnityEngine.Object.Destroy(postEffectOld);
        }

        if (GuiSettings.GetInstance() != null)
        {
            if (GuiSettings.GetInstance().postEffectShader != null)
            {
                postEffectStrength = GuiSettings.GetInstance().postEffectStrength;

                GameObject camera = null;

                if (UnityEngine.Camera.main != null)
                {
                    camera = UnityEngine.Camera.main.gameObject;
                }

                if (camera == null)
                {
                    return null;
                }
                else
                {
                    Blur postEffect = camera.AddComponent<Blur>();
                    postEffect.blurShader = GuiSettings.GetInstance().postEffectShader;

                    // Over 0.2 s the blur size follows the tween factor times the strength, so a
                    // strength of 4 ends at 4 if the factor reaches 1.
                    TweenDelegate.Begin(postEffect.gameObject, 0.2f,
                        delegate (float f, bool finished)
                        {
                            postEffect.blurSize = f * postEffectStrength;
                        }
                    );

                    return postEffect;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Ignores null and any object that is not a Blur. The fade starts from the blur size at call
    /// time, not from the configured strength, so a removal during the fade-in still fades
    /// smoothly.
    /// </summary>
    public static void RemovePostEffect(UnityEngine.Object postEffect)
    {
        if (postEffect != null)
        {
            var blurEffect = postEffect as global::Blur;
            if (blurEffect != null)
            {
                var backupBlurSize = blurEffect.blurSize;

                // A throwaway object carries the 0.2 s fade-out tween. It is destroyed when the
                // tween reports finished, whether or not the blur still exists by then.
                var go = new GameObject("BlurRemover");

                TweenDelegate.Begin(go, 0.2f,
                    delegate (float f2, bool finished)
                    {
                        if (blurEffect != null)
                        {
                            var invF2 = (1f - f2);
                            blurEffect.blurSize = invF2 * backupBlurSize;
                            // Disables and destroys the Blur only at the end, so it keeps
                            // rendering while its size falls to 0.
                            if (finished)
                            {
                                blurEffect.enabled = false;
                                Destroy(go);
                                Destroy(blurEffect);
                            }
                        }
                        else
                            if (finished)
                        {
                            Destroy(go);
                        }
                    }
                );
            }
        }
    }
    public static Vector2[] Makeuv2(BetterList<Vector2> uvs, BetterList<Vector3> verts)
    {
        BetterList<Vector2> newUVs = new BetterList<Vector2>();
        return newUVs.ToArray();
    }

    /// <summary>
    /// The star sound plays first, even when no particle prefab is set. Each call adds another copy
    /// of the particle prefab under icon and emits 30 particles at once.
    /// </summary>
    public static void SpawnStarParticles(GameObject icon)
    {
        PlayStarReceivedSound();

        GuiSettings gs = GuiSettings.GetInstance();
        if (gs != null)
        {
            ParticleSystem system = gs.starParticles;
            if (system != null)
            {
                var particleSystem = NGUITools.AddChild(icon, system.gameObject).GetComponent<ParticleSystem>();
                particleSystem.Emit(30);
            }
        }
    }

    public void SetButtonDesign(UISprite uiSprite)
    {

    }

    public static bool EnabledPopupTiles()
    {
        GuiSettings selfInstance = GetInstance();
        if (selfInstance != null)
        {
            return selfInstance.EnablePopupTiles;
        }
        return false;
    }


    /// <summary>
    /// Equals minus (pivot offset * 2 - 1) times the root size, which is 0 in x and minus the root
    /// height in y with the Top pivot. The two Close methods return the negation of these values.
    /// </summary>
    public static float GetShowHidePositionX()
    {
        return -(NGUIMath.GetPivotOffset(ShowPopupPivot).x * 2 - 1) * GuiBase.GetUIRootWidth();
    }

    public static float GetShowHidePositionY()
    {
        return -(NGUIMath.GetPivotOffset(ShowPopupPivot).y * 2 - 1) * GuiBase.GetUIRootHeight();
    }

    public static float ShowHidePositionCloseX()
    {
        return (NGUIMath.GetPivotOffset(ShowPopupPivot).x * 2 - 1) * GuiBase.GetUIRootWidth();
    }

    public static float ShowHidePositionCloseY()
    {
        return (NGUIMath.GetPivotOffset(ShowPopupPivot).y * 2 - 1) * GuiBase.GetUIRootHeight();
    }


    /// <summary>
    /// Distance per tile index along x: with world set it uses the camera width, otherwise the UI
    /// root width. With the Left pivot this is minus three widths; the y version returns 0 for that
    /// pivot.
    /// </summary>
    public static float GetPopupTilesXMovement(bool world = false)
    {
        Vector2 deltaPivot = NGUIMath.GetPivotOffset(TilesPopupPivot);
        float rootWidth = world ? UIUtils.GetCameraWidth() : GuiBase.GetUIRootWidth();
        return (deltaPivot.x * 2f - 1) * rootWidth * 3f;
    }

    public static float GetPopupTilesYMovement(bool world = false)
    {
        Vector2 deltaPivot = NGUIMath.GetPivotOffset(TilesPopupPivot);
        float rootHeight = world ? UIUtils.GetCameraHeight() : GuiBase.GetUIRootHeight();
        return (deltaPivot.y * 2f - 1) * rootHeight * 3f;
    }

    /// <summary>
    /// Places target at minus (offset + show position). With the Top pivot and offset (10, 20),
    /// this gives (-10, root height - 20).
    /// </summary>
    public static void SetStartPosition(Transform target, MainPanel mainPanelForAnimation = null, Vector3 positionOffset = default(Vector3))
    {
        Vector3 localPosition = -new Vector3(positionOffset.x + GetShowHidePositionX(), positionOffset.y + GetShowHidePositionY());

        target.localPosition = localPosition;
    }

    /// <summary>
    /// Tweens to endPosition over ShowHideTime with the open easing. A passed onFinished list
    /// replaces the tween's own list and finishedAction is appended to it. Without a list, Set
    /// clears the tween's callbacks and keeps only finishedAction.
    /// </summary>
    public static void StartPopupMovement(GameObject getAnimationObject,
        Vector3 endPosition = default(Vector3),
        System.Action finishedAction = null,
        List<EventDelegate> onFinished = null,
        int number = 0)
    {
        var status = TweenPosition.Begin(getAnimationObject, ShowHideTime, endPosition);
        SetEaseMethod(status, OpenMethod);

        if (onFinished != null)
        {
            status.onFinished = onFinished;
            if (finishedAction != null)
            {
                EventDelegate.Add(status.onFinished, () => finishedAction(), true);
            }
        }
        else if (finishedAction != null)
        {
            EventDelegate.Set(status.onFinished, () => finishedAction(), true);
        }
        // Only a call with number 0 plays the open sound, so a series of tile moves plays it once.
        if (number == 0)
        {
            PlayOpenPopupSound();
        }
    }


    /// <summary>
    /// The target is index i times the per-tile step, so tile 0 returns to the origin and tile 1
    /// sits three widths left. Nothing starts when the target is within 0.0001 of where the tile is
    /// or is heading, and then onAnimationCompleted is not invoked.
    /// </summary>
    public static void StartTilesMove(GameObject go, int i, bool world = false, System.Action onAnimationCompleted = null)
    {
        var x = GetPopupTilesXMovement(world);
        var y = GetPopupTilesYMovement(world);

        float newLocalPositionX = x * i;
        float newLocalPositionY = y * i;

        // A disabled TweenPosition left over from an earlier move counts as not running, so the
        // comparison uses the current position instead.
        var movement = go.GetComponent<TweenPosition>();
        if (movement && movement.enabled)
        {
            if (Math.Abs(movement.to.x - newLocalPositionX) > 0.0001f ||
                Math.Abs(movement.to.y - newLocalPositionY) > 0.0001f)
            {
                // Passes the running tween's callbacks into the new move so they still fire after
                // it is retargeted.
                var onFinished = movement.onFinished;
                Vector3 newPositionTile = new Vector3(newLocalPositionX, newLocalPositionY, movement.to.z);
                StartPopupMovement(go.gameObject, newPositionTile, onAnimationCompleted, onFinished, i);
            }
        }
        else
        {
            Vector3 localPosition = go.transform.localPosition;
            if (Math.Abs(localPosition.x - newLocalPositionX) > 0.0001f ||
                Math.Abs(localPosition.y - newLocalPositionY) > 0.0001f)
            {
                Vector3 newPositionTile = new Vector3(newLocalPositionX, newLocalPositionY, localPosition.z);
                StartPopupMovement(go.gameObject, newPositionTile, onAnimationCompleted, null, i);
            }
        }
    }

    /// <summary>
    /// For the two bubbling methods the tweener's animationCurve is cleared to null; other methods
    /// keep whatever curve it has.
    /// </summary>
    public static void SetEaseMethod(UITweener tweenScale, UITweener.Method openMethod)
    {
        tweenScale.method = openMethod;

        if (openMethod == UITweener.Method.BubblingIn || openMethod == UITweener.Method.BubblingOut)
        {
            tweenScale.animationCurve = null;
        }
    }

    /// <summary>
    /// Without a sprite name it returns the primary atlas, even if that is null. With a name it
    /// returns the first of atlases 1, 2 and 3 that contains the sprite, and null if none does or
    /// the primary atlas is unassigned. Example: a sprite found only in atlas 3 returns atlas 3.
    /// </summary>
    public static UIAtlas GetDefaultAtlas(string spriteName = null)
    {
        var gs = GetInstance();

        if (gs != null)
        {
            if (string.IsNullOrEmpty(spriteName))
            {
                return gs.atlasForChildren;
            }

            if (gs.atlasForChildren != null)
            {
                if (GetInstance().atlasForChildren.GetSprite(spriteName) != null)
                {
                    return gs.atlasForChildren;
                }
                else if (gs.atlasForChildren2 != null && gs.atlasForChildren2.GetSprite(spriteName) != null)
                {
                    return gs.atlasForChildren2;
                }
                else if (gs.atlasForChildren3 != null && gs.atlasForChildren3.GetSprite(spriteName) != null)
                {
                    return gs.atlasForChildren3;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when all checks pass, otherwise text with one line ending in \r\n per missing
    /// sprite. An unassigned primary atlas returns a single message at once, and only the primary
    /// atlas is checked.
    /// </summary>
    public string GetIntegrityCheckError()
    {
        Dictionary<string, string> spriteNames = new Dictionary<string, string>()
        {
            { "None", "Empty artifact image" },
            { "RubyRing", "Default artifact image" },
            { "icon-treasure", "Treasure chest for Special Offer" },
            { "radio", "Missing Default Radio UI" },
            { "radio-bg", "Missing Default Radio UI" },
            { "check", "Missing Default Check Box UI" },
            { "check-bg", "Missing Default Check Box UI" },
        };

        if (this.atlasForChildren  == null)
        {
            return "Default atlas not picked";
        }

        string errors = string.Empty;

        foreach (var spriteMetaInformation in spriteNames)
        {
            if (this.atlasForChildren.GetSprite(spriteMetaInformation.Key) == null)
            {
                errors += "Missing sprite: " + spriteMetaInformation.Key + " - " + spriteMetaInformation.Value + "\r\n";
            }
        }

        // Each icon entry's Value is the sprite name that must exist in the primary atlas.
        foreach (var icon in IconsHelper.icons)
        {
            if (this.atlasForChildren.GetSprite(icon.Value) == null)
            {
                errors += "Missing ICON sprite!: " + icon.Value + "\r\n";
            }
        }

        if (!string.IsNullOrEmpty(errors))
            return errors;
        return null;
    }
}
