/*
 * Drives a scrollable campaign map in a Unity scene. It spawns level button prefabs under loader
 * objects and measures the combined bounds of the map's texture renderers. It sizes a 2D box
 * collider and the main orthographic camera from those bounds, then moves the camera by drag,
 * fling inertia, mouse wheel, keys or an animated scroll-to target. Update handles edit-mode
 * rebuilds, the scroll-to animation and inertia or wheel input, while OnMouseDown records a press
 * and LateUpdate turns it into a button click or a drag. Every camera move ends in
 * SetScrollAbsolute, which clamps against limits built from combinedBounds, so SetBounds must have
 * run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Chooses which axis wheel and key input scroll in Update, which axes SetScrollAbsolute locks to
/// the map centre, and how Resize fits the camera; None leaves the camera size untouched in Resize.
/// </summary>
public enum MapScrollType
{
    None,
    Horizontal,
    Vertical,
    Fill,
    /// <summary>
    /// For Both and BothVertical the wheel changes cameraScale (zoom) instead of scroll speed, so
    /// only PageUp and PageDown scroll them, along y.
    /// </summary>
    Both,
    BothVertical
}

/// <summary>
/// Allows to automaticly spawn new LevelUI from prefabs 
/// </summary>
[ExecuteInEditMode]
public class CampaignMapUnity : MonoBehaviour
{
    public GameObject AnimationsPrefab;
    public GameObject AnimationsContainer;

    public GameObject Clouds; // Set in inspector
    public GameObject Levels; // Set in inspector
    public GameObject Textures; // Set in inspector
    public GameObject FinalDot; // Set in inspector

    public MapScrollType mapScrollType = MapScrollType.None;
    /// <summary>
    /// _2D takes scroll limits from combinedBounds, _3D from the two border transforms, and _3DMap
    /// makes every camera size and position setter, and OnMouseDown, do nothing.
    /// </summary>
    public MapVolume mapVolume = MapVolume._2D;
    public Transform leftCameraBorder;
    public Transform rightCameraBorder;

    /// <summary>
    /// World-unit distance the clouds are placed beyond the last level along the scroll axis in
    /// SetCloudsToLastLevel.
    /// </summary>
    public float cloudPadFromLastLevel = 5f;
    /// <summary>
    /// Divides the fitted camera size in the Both and BothVertical modes, so 2 starts at half the
    /// fitted size, or double zoom.
    /// </summary>
    public float defaultScrollZoom = 2f;
    public LevelButtonNew levelButtonPrefab;
    
    public bool sortButtons = true;

   
    /// <summary>
    /// Loader cache, filled lazily when empty by FillLevelButtonLoadersList and rebuilt by a forced
    /// UpdateLevelPrefabs; SetCloudsToLastLevel sorts it in place.
    /// </summary>
    private List<LevelButtonLoaderUnityAbstract> levelButtonNewLoaders = new List<LevelButtonLoaderUnityAbstract>();

    // position data
    private float resizeKoef = 1f;

    /// <summary>
    /// When false, wheel and key scrolling in Update and all drag and click handling in LateUpdate
    /// are skipped.
    /// </summary>
    internal bool activeClickable = true;

    //bounds and size
    public float MaxRatio = 1f;
    public List<LevelButtonNew> levelButtonPrefabsList;
    public GameObject dotPrefab;
    public GameObject linePrefab;
    public bool prefabsLoaded;
    internal Bounds relativeWidgetBounds;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; in play mode GetInstance relies on this and does not
    /// search the scene.
    /// </summary>
    public static CampaignMapUnity instance;

    /// <summary>
    /// Zoom multiplier kept within 0.1 to 2 by the wheel handling, read by Resize for Both and
    /// BothVertical.
    /// </summary>
    private float cameraScale = 1f;

    public float faceOffset = 1.1f;
    public float faceScale = 1f;
    public int maxFriendsResize = 2;
    public int maxFriendsRow = 2;
    public int maxFriendsPerLevelCount = 2;

    /// <summary>
    /// World-space bounds of the qualifying Textures renderers, recomputed by SetBounds; all scroll
    /// limits, the collider and the camera size come from it.
    /// </summary>
    internal Bounds combinedBounds;
    /// <summary>
    /// Camera velocity in world units per second, used for fling inertia and for the scroll-to
    /// animation.
    /// </summary>
    Vector2 velocity;
    Vector3 prevPos;

    /// <summary>
    /// Target of an animated scroll; while set, presses are ignored and LateUpdate does nothing.
    /// </summary>
    Vector2? scrollTo;
    bool pressed;
    /// <summary>
    /// Consecutive drag frames with almost no movement, used to decide whether a pause should
    /// cancel the fling velocity.
    /// </summary>
    private int zeroCount;
    /// <summary>
    /// Direction to the target when the scroll started; a later direction that points the other way
    /// means the camera has passed the target.
    /// </summary>
    Vector2 scrollToDirection;

    MonoBehaviour pressedButton;
    public delegate void OnSelectLevelHandler(Campaign campaign, int level);
    public static event OnSelectLevelHandler OnSelectLevel;
    /// <summary>
    /// Screen position where the press began, used to tell a click from a drag.
    /// </summary>
    Vector3 startPos;

    void Update()
    {

        // In the editor outside play mode the buttons, collider and camera size are rebuilt each
        // frame, so scene edits show at once.
        if (Application.isEditor && !Application.isPlaying )
        {
            UpdateLevelPrefabs();
            SetCollider();
            Resize();
        }
        if (scrollTo != null)
        {
            Vector2 dir = scrollTo.Value - GetCurrentPosAbsolute();
            // A negative dot product means the remaining offset now points against the starting
            // direction, so the camera overshot and is snapped onto the target.
            bool revert = Vector2.Dot(dir, scrollToDirection) < 0;
            if (revert || Vector2.Distance(GetCurrentPosAbsolute(), scrollTo.Value) < 0.0001f)
            {
                velocity = Vector2.zero;
                SetScrollAbsolute(scrollTo.Value);
                scrollTo = null;
                pressed=false;
            }
            else
            {
                // k = deltaTime * 15 blends velocity toward the speed that would reach the target
                // in one frame; at 60 fps k is 0.25, and Lerp caps k at 1 below 15 fps.
                float k = Time.deltaTime * 15f;
                velocity = Vector2.Lerp(velocity, (scrollTo.Value - GetCurrentPosAbsolute())/Time.deltaTime, k);
                ScrollCameraBy(velocity*Time.deltaTime);
            }
        }
        else
        {
            // While the button is held, LateUpdate moves the camera, so inertia and wheel input
            // apply only after release.
            if (!Input.GetMouseButton(0))
            {
                ScrollCameraBy(velocity * Time.deltaTime);
                float speedDamp;
                // Fast flings lose deltaTime of their speed per frame and slow ones five times
                // that; at 60 fps that is 1/60 versus 1/12 of the velocity each frame.
                if (velocity.magnitude > 3f)
                {
                    speedDamp = 1f;
                }
                else
                {
                    speedDamp = 5f;
                }

                velocity -= velocity * speedDamp * Time.deltaTime;
                if (!IngamePopupGeneral.PopupsShown() && activeClickable)
                {
                   

                    // Scaled wheel delta; the switch below decides its sign, or turns it into
                    // zoom, per scroll mode.
                    float scrollWheelSpeed = Input.GetAxis("Mouse ScrollWheel") * 30;
                    float s = 0;
                    switch (mapScrollType)
                    {
                        case MapScrollType.None:
                            {
                                s += scrollWheelSpeed;
                                break;
                            }
                        case MapScrollType.Horizontal:
                            {
                                s -= scrollWheelSpeed;
                                break;
                            }
                        case MapScrollType.Fill:
                            {
                                s -= scrollWheelSpeed;
                                if (WorldMapLogic.GetInstance() != null)
                                {
                                    WorldMapLogic.GetInstance().ResizeScreen();
                                }
                                else
                                {
                                    Debug.LogError("World map logic instance not found!");
                                }
                                break;
                            }
                        case MapScrollType.Vertical:
                            {
                                s += scrollWheelSpeed;
                                break;
                            }
                        case MapScrollType.Both:
                            {

                                // Each wheel step multiplies the scale by 2^(-speed*0.1); a raw
                                // axis of 0.1 gives speed 3 and a factor of about 0.81, then the
                                // result is clamped to 0.1..2.
                                cameraScale = Mathf.Clamp(cameraScale * Mathf.Pow(2f, -scrollWheelSpeed*0.1f),0.1f,2f);
                                if (WorldMapLogic.GetInstance() != null)
                                {
                                    WorldMapLogic.GetInstance().ResizeScreen();
                                }
                                else
                                {
                                    Debug.LogError("World map logic instance not found!");
                                }
                                break;
                            }
                            case MapScrollType.BothVertical:
                            {

                                cameraScale = Mathf.Clamp(cameraScale * Mathf.Pow(2f, -scrollWheelSpeed*0.1f),0.1f,2f);
                                if (WorldMapLogic.GetInstance() != null)
                                {
                                    WorldMapLogic.GetInstance().ResizeScreen();
                                }
                                else
                                {
                                    Debug.LogError("World map logic instance not found!");
                                }
                                break;
                            }
                        default:
                            {
                                Debug.LogError("new scroll type:" + mapScrollType);
                                break;
                            }
                    }

                    // Held PageDown or PageUp adds 100 units per second of scroll impulse in any
                    // mode.
                    if (Input.GetKey(KeyCode.PageDown))
                    {
                        s -= Time.deltaTime*100;
                    }
                    if (Input.GetKey(KeyCode.PageUp))
                    {
                        s += Time.deltaTime*100;
                    }

                    if (mapScrollType == MapScrollType.Fill)
                    {
                        // Divides ScreenSizeListener's screen factor by the map's width/height
                        // ratio; below 1 the impulse goes to x, otherwise it goes to y with the
                        // sign flipped.
                        float currentAspect = ScreenSizeListener.GetScreenKoef()/(combinedBounds.size.x/combinedBounds.size.y);
                        if (currentAspect < 1.0)
                        {
                            velocity.x += s;
                        }
                        else
                        {
                            velocity.y -= s;
                        }
                    }
                    else if (mapScrollType == MapScrollType.Horizontal)
                    {
                        velocity.x += s;
                    }
                    else
                    {
                        // None, Vertical, Both and BothVertical all push along y.
                        velocity.y += s;
                    }

                    if (Utils.GetKeyDown(KeyCode.Home)) {

                        // Percent 1 lerps to MaxScrollPos, so Home jumps to the maximum corner and
                        // End to the minimum, and the fling is stopped.
                        SetScrollPercent(1,1);
                        velocity=Vector2.zero;
                    }
                    if (Utils.GetKeyDown(KeyCode.End)) {

                        SetScrollPercent(0,0);
                        velocity=Vector2.zero;
                    }
                }
            }
        }
    }

    void Awake()
    {
        // Set before anything else so code reached during Awake can find this map through
        // GetInstance.
        instance = this;
        if (Application.isPlaying)
        {
            UpdateLevelVisibility();
            UpdateLevelPrefabs();

            if (The.progress != null)
            {
                The.progress.Check();
            }

            if (Application.isPlaying && AnimationsPrefab != null && AnimationsContainer != null)
            {
                NGUITools.AddChild(AnimationsContainer, AnimationsPrefab);
            }
        }
      
        // SetCollider also runs SetBounds, so it must come before Resize, which reads the fresh
        // bounds.
        SetCollider();
        Resize();

    }

    /// <summary>
    /// Hides main levels (subLevelIndex 0) whose total index is past the campaign's level count,
    /// for example index 41 when 40 levels exist; sublevels keep their state, and inactive loaders
    /// are included.
    /// </summary>
    void UpdateLevelVisibility()
    {
        int totalLevelCount = The.campaigns.GetTotalLevelCount();
        foreach (var lvlLoader in Levels.GetComponentsInChildren<LevelButtonLoaderUnityAbstract>(true))
        {
            if (lvlLoader.subLevelIndex == 0)
            {
                bool visible = lvlLoader.GetTotalLevelIndex() <= totalLevelCount;
                lvlLoader.gameObject.SetActive(visible);
            }
        }
    }

    /// <summary>
    /// Leaves combinedBounds as an empty box at the origin when Textures is missing or nothing
    /// qualifies. Renderers on this object, backgrounds, particle systems, Uni2DSprite objects and
    /// objects tagged WorldMapTile are skipped, and only active renderers are found.
    /// </summary>
    public void SetBounds()
    {
        combinedBounds = new Bounds();
        bool boundsSet = false;

        if (!Textures) return;
        Renderer[] texRenderers = Textures.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in texRenderers)
        {
            if (r != GetComponent<Renderer>() &&
                    r.gameObject.GetComponent<Background>() == null &&
                    r.gameObject.GetComponent<ParticleSystem>() == null &&
                    r.gameObject.GetComponent<Uni2DSprite>() == null &&
                    r.transform.tag != "WorldMapTile")
            {
                // The first renderer seeds the bounds so the origin of the default Bounds is not
                // pulled into the box.
                if (!boundsSet)
                {
                    boundsSet = true;
                    combinedBounds = r.bounds;
                }
                combinedBounds.Encapsulate(r.bounds);
            }
        }

    }

    /// <summary>
    /// Resizes or adds a BoxCollider2D covering the map bounds, with its offset taken as the world
    /// centre minus this object's position.
    /// </summary>
    public void SetCollider()
    {
        SetBounds();
        BoxCollider2D bc2d = gameObject.GetComponent<BoxCollider2D>();
        if (bc2d == null)
        {
            bc2d = gameObject.AddComponent<BoxCollider2D>();
        }
        bc2d.size = combinedBounds.size;
        bc2d.offset = (combinedBounds.center - gameObject.transform.position);
    }


    /// <summary>
    /// Only edit mode falls back to a scene search; in play mode a missing instance is logged and
    /// null is returned.
    /// </summary>
    public static CampaignMapUnity GetInstance()
    {
        if (instance == null)
        {
            if (Application.isEditor && !Application.isPlaying)
            {
                instance = FindObjectOfType(typeof(CampaignMapUnity)) as CampaignMapUnity;
            }
            else
            {
                Debug.LogError("Not searching FindObjectOfType for CampaignMapUnity!");
            }
        }

        if (instance == null)
        {
            Debug.LogError("Campaign map not found!");
        }
        return instance;
    }


    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    /// <summary>
    /// Returns the buttons of the cached loaders, filling the cache first if it is empty; entries
    /// are null for loaders whose button was never spawned.
    /// </summary>
    internal List<LevelButtonNew> GetLevelButtonList()
    {
        List<LevelButtonNew> list = new List<LevelButtonNew>();
        if (levelButtonNewLoaders.Count == 0)
        { //lazy loader---------------------
            FillLevelButtonLoadersList();
        }
        foreach (var lbl in levelButtonNewLoaders)
        {
            list.Add(lbl.levelButton);
        }
        return list;
    }

    /// <summary>
    /// Rebuilds the cache from the active loaders under Levels and logs how many are main levels
    /// and how many sublevels; with no Levels the cache stays empty.
    /// </summary>
    private void FillLevelButtonLoadersList()
    {
        int levelCount = 0;
        int subLevelCount = 0;
        levelButtonNewLoaders.Clear();
        if (Levels != null)
        {
            //fill loader list
            foreach (var lvlLoader in Levels.GetComponentsInChildren<LevelButtonLoaderUnityAbstract>())
            {
                levelButtonNewLoaders.Add(lvlLoader);
                if (lvlLoader.subLevelIndex > 0)
                {
                    subLevelCount++;
                }
                else
                {
                    levelCount++;
                }
            }
        }
        Debug.Log("Found :" + levelCount + " levels (And " + subLevelCount + " sublevels)");
    }



    /// <summary>
    /// Moves the clouds to the level with the highest total index. It clears every loader reference
    /// to them, assigns them as the last loader's completion texture, positions them past that
    /// level and rebuilds all buttons.
    /// </summary>
    public void SetCloudsToLastLevel()
    {
        if (Clouds != null)
        {
            // Nulls sort to the end and loaders ascend by total index, so the last entry is the
            // highest level.
            levelButtonNewLoaders.Sort((level1,level2)=>
                { 
                    if (level1 == null && level2 == null) return 0;
                    if (level1 == null) return 1;
                    if (level2 == null) return -1;
                    return level1.GetTotalLevelIndex() - level2.GetTotalLevelIndex();
                });


            foreach (var lvlLoader in levelButtonNewLoaders) {
                if (lvlLoader.textureOnCompleted == Clouds) {
                    lvlLoader.textureOnCompleted = null;
                    Debug.Log ("Removed clouds from textureOnCompleted on level " + lvlLoader.GetTotalLevelIndex (),
                        lvlLoader.gameObject);
                }

                if (lvlLoader.activateOnCompleted == Clouds) {
                    lvlLoader.activateOnCompleted = null;
                  
                    Debug.Log ("Removed clouds from activateOnCompleted on level " + lvlLoader.GetTotalLevelIndex (),
                        lvlLoader.gameObject);
                }
            }

            LevelButtonLoaderUnityAbstract lastLevelButtonLoader = levelButtonNewLoaders[levelButtonNewLoaders.Count - 1];
            lastLevelButtonLoader.textureOnCompleted = Clouds;

            TweenPosition tp = Clouds.GetComponentInChildren<TweenPosition>();
            TweenTransform tt = Textures.GetComponentInChildren<TweenTransform>();
            
            if (tp != null && tt != null)
            {
                Vector2 start, end;
                 
                if (mapScrollType == MapScrollType.Horizontal)
                {
                    // With pad 5 and the last level at x 12, the clouds end at x 17 and the tween
                    // starts at x 17 - 5/3, about 15.33; other modes do the same along y.
                    end = new Vector2(lastLevelButtonLoader.transform.position.x + cloudPadFromLastLevel,
                        Clouds.transform.position.y);
                    start = new Vector2(end.x - cloudPadFromLastLevel/3, tp.transform.position.y);
                } else
                {
                    end = new Vector2(Clouds.transform.position.x,
                        lastLevelButtonLoader.transform.position.y + cloudPadFromLastLevel);
                    start = new Vector2(tp.transform.position.x, end.y - cloudPadFromLastLevel / 3);
                }

                // Only x and y move, so the clouds keep their depth.
                Clouds.transform.position = new Vector3(end.x, end.y, Clouds.transform.position.z);

                tp.transform.position = start;
                // The Textures tween object is moved to the same start point as the clouds tween.
                tt.transform.position = tp.transform.position;
            }

            Debug.Log("Found last level and Set Clouds on it:" + lastLevelButtonLoader.name,
                        lastLevelButtonLoader.gameObject);
            // Forced so the buttons are rebuilt with the new completion texture assignments.
            UpdateLevelPrefabs(true); 
        }
        else
        {
            Debug.LogWarning("Must set clouds GameObject in inspector first!", this.gameObject);
        }
    }

    /// <summary>
    /// Respawns a button for each loader when the cache is empty or forced is true; a loader whose
    /// prefab resolves to null keeps its old buttons.
    /// </summary>
    public void UpdateLevelPrefabs(bool forced = false, bool sortZ = false)
    {
        if (levelButtonNewLoaders.Count == 0 || forced)
        { //lazy loader---------------------
            levelButtonNewLoaders.Clear();
            FillLevelButtonLoadersList();

            foreach (var levelButtonNewLoader in levelButtonNewLoaders)
            {

                if (levelButtonNewLoader != null)
                {
                    LevelButtonNew prefab = GetPrefab(levelButtonNewLoader.designIndex);
                    if (prefab != null)
                    {
                        DestroyOldLevelButtons(levelButtonNewLoader);
                        
                        levelButtonNewLoader.levelButton = NGUITools.AddChild(levelButtonNewLoader.gameObject, prefab.gameObject).GetComponent<LevelButtonNew>();
                        // Outside _3DMap the button sits at local z -1 under its loader.
                        if (mapVolume != MapVolume._3DMap)
                        {
                            levelButtonNewLoader.levelButton.transform.localPosition = new Vector3(0, 0, -1);
                        }
                        levelButtonNewLoader.UpdateLevelButton(sortZ);
                    }
                } else
                {
                    Debug.Log("Found null levelButtonNewLoader");
                } 
            }
        }
    }

    /// <summary>
    /// Removes the referenced button and any other LevelButtonNew objects under the loader, so
    /// leftover copies in the hierarchy go too; DestroyImmediate also works outside play mode.
    /// </summary>
    void DestroyOldLevelButtons(LevelButtonLoaderUnityAbstract levelButtonNewLoader)
    {
        if (levelButtonNewLoader.levelButton != null)
        {
            NGUITools.DestroyImmediate(levelButtonNewLoader.levelButton.gameObject);
        }
        foreach (var levelButtonLoader in levelButtonNewLoader.GetComponentsInChildren<LevelButtonNew>())
        {
            if (levelButtonLoader != null)
            {
                NGUITools.DestroyImmediate(levelButtonLoader.gameObject);
            }
        }
    }

    /// <summary>
    /// Picks the design from levelButtonPrefabsList, or falls back to levelButtonPrefab when the
    /// list is null or empty or the index is past its end, for example index 3 with three entries.
    /// </summary>
    internal LevelButtonNew GetPrefab(int designIndex = 0)
    {
        LevelButtonNew prefab = levelButtonPrefab;
        if (levelButtonPrefabsList != null && levelButtonPrefabsList.Count > 0 && levelButtonPrefabsList.Count > designIndex)
        {
            prefab = levelButtonPrefabsList[designIndex];
        }
        return prefab;
    }

    /// <summary>
    /// The map size and offset getters scale relativeWidgetBounds by resizeKoef.
    /// </summary>
    public float GetCurrentMapWidth()
    {
        return relativeWidgetBounds.size.x * resizeKoef;
    }

    public float GetCurrentMapXOffset()
    {
        return relativeWidgetBounds.center.x * resizeKoef;
    }

    public float GetCurrentMapYOffset()
    {
        return relativeWidgetBounds.center.y * resizeKoef;
    }

    public float GetCurrentMapHeight()
    {
        return relativeWidgetBounds.size.y * resizeKoef;
    }

    /// <summary>
    /// Ignored for _3DMap, during a scroll-to, or while a popup is shown. A press that starts on a
    /// GUI element is recorded but not marked pressed. 2D colliders under the pointer are checked
    /// first, and a 3D raycast only if none of them held a button.
    /// </summary>
    public void OnMouseDown()
    {
        if (mapVolume == MapVolume._3DMap)
        {
            return;
        }
        if (scrollTo == null && !IngamePopupGeneral.PopupsShown())
        {
            pressed = !GuiBase.IsOnGuiElement(Input.mousePosition);
            prevPos = Input.mousePosition;
            startPos = Input.mousePosition;
            velocity = Vector2.zero;
            scrollTo = null;
            pressedButton = null;

            Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            foreach (Collider2D col in Physics2D.OverlapPointAll(p))
            {
                SetPressedButton(col.gameObject);
            }

            if (pressedButton == null)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    SetPressedButton(hit.transform.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Checks FriendButtonUnity after LevelButtonNew, so a friend button on the same object wins;
    /// an object with neither leaves the earlier choice in place.
    /// </summary>
    private MonoBehaviour SetPressedButton(GameObject o)
    {
        MonoBehaviour pb;
        pb = o.GetComponent<LevelButtonNew>();
        if (pb != null)
        {
            pressedButton = pb;
        }
        

        pb = o.GetComponent<FriendButtonUnity>();
        if (pb != null)
        {
            pressedButton = pb;
        }
        return pressedButton;
    }

    /// <summary>
    /// Runs after Update so it sees this frame's button state. A release near the start point
    /// clicks the pressed button, any other release ends the press, and a held button drags the
    /// camera.
    /// </summary>
    void LateUpdate()
    {
        if (!pressed || scrollTo != null)
        {
            return;
        }
        if (!activeClickable)
        {
            return;
        }

        bool mouseButtonDown = Input.GetMouseButton(0);
        float pointsDistance = Vector2.Distance(startPos, Input.mousePosition);
        // The press counts as a click if the pointer stays within 5% of the screen width, for
        // example 96 pixels on a 1920-pixel-wide screen.
        bool magnitudeIsLow = pointsDistance <= Screen.width * 0.05;
        if (pressed && !mouseButtonDown && pressedButton != null && magnitudeIsLow)
        {
            if(WorldMapLogic.GetInstance().scrollToLevelOnClick)
            {
                ScrollToObject(pressedButton.gameObject);
            }
            LevelButtonNew lb = pressedButton as LevelButtonNew;
            FriendButtonUnity fb = pressedButton as FriendButtonUnity;
            if (lb != null)
            {
                // A button with no level logs an error and ends the press without raising the
                // event or the popup.
                if(lb.currentLevel == null)
                {
                    Debug.LogError("Null level: "+lb.levelIndex);
                    pressed = false;
                    return;
                }
                if (OnSelectLevel != null)
                {
                    int levelIndex = lb.currentLevel.levelParameters.index;
                    Campaign campaign = lb.currentLevel.levelParameters.campaign;
                    OnSelectLevel(campaign, levelIndex);
                }
                if (!IngamePopupGeneral.PopupsShown())
                {
                    GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConvertLevelConfig (lb.currentLevel), false);
                }
            }
            else if (fb != null)
            {
                fb.OnMouseDownCustom();
            }
            pressed = false;
            return;
        }
        if (!mouseButtonDown)
        {
            pressed = false;
            return;
        }

        // The delta is previous minus current, so the camera moves against the pointer and the map
        // appears to follow it.
        Vector3 pixelDelta = prevPos - Input.mousePosition;
        prevPos = Input.mousePosition;
        Vector2 pixelDelta2D = (Vector2)pixelDelta;

        // Converts pixels to world units with the camera height; a height of 10 on a 1000-pixel
        // screen turns a 50-pixel drag into 0.5 units.
        Vector2 diff = UIUtils.GetCameraHeight() * pixelDelta2D / Screen.height;
        ScrollCameraBy(diff);
        if (diff.sqrMagnitude < 0.0001f)
        {
            zeroCount++;
        }
        else
        {
            zeroCount = 0;
        }
        // One or two still frames keep the last fling velocity, so a brief pause before release
        // still flings; from the third still frame the velocity drops to near zero.
        if (zeroCount == 0 || zeroCount > 2)
        {
            velocity = diff / Time.deltaTime;
        }
    }

    private void ScrollCameraBy(Vector2 diff)
    {
        Vector2 pos = GetCurrentPosAbsolute();
        pos += diff;
        SetScrollAbsolute(pos);
    }

    /// <summary>
    /// Only the camera's x and y are used; z is kept by SetScrollAbsolute.
    /// </summary>
    private Vector2 GetCurrentPosAbsolute()
    {
        return Camera.main.transform.position;
    }

    public void SetScrollAbsolute(Vector2 pos, bool updateScrollBars = true)
    {
        SetScrollAbsolute(pos.x, pos.y, updateScrollBars);
    }

    /// <summary>
    /// A null axis keeps the camera's current value. Limits are swapped when max is below min, for
    /// example bounds x 0..10 with a 14-wide view giving limits 3..7. Vertical always centres x on
    /// the map, Horizontal always centres y, and the three free modes centre a swapped axis.
    /// </summary>
    public void SetScrollAbsolute(float? posx, float? posy, bool updateScrollBars = true)
    {
        bool reverseXScroll = false, reverseYScroll = false;

        float maxPosX = MaxScrollPos.x, minPosX = MinScrollPos.x;
        float minPosY = MinScrollPos.y, maxPosY = MaxScrollPos.y;

        if (maxPosX < minPosX)
        {
            maxPosX = minPosX;
            minPosX = MaxScrollPos.x;
            reverseXScroll = true;
        }

        if (maxPosY < minPosY)
        {
            maxPosY = minPosY;
            minPosY = MaxScrollPos.y;
            reverseYScroll = true;
        }


        float newPosX = posx.HasValue ? Mathf.Clamp(posx.Value, minPosX, maxPosX) : Camera.main.transform.position.x;
        float newPosY = posy.HasValue ? Mathf.Clamp(posy.Value, minPosY, maxPosY) : Camera.main.transform.position.y;
        float refX = 0.0f;
        float refY = 0.0f;
        
        refX = combinedBounds.center.x;

            refY = combinedBounds.center.y;
       


        if (mapScrollType == MapScrollType.Vertical)
        {
            newPosX = refX; ;
        }

        if (mapScrollType == MapScrollType.Horizontal)
        {
            newPosY = refY;
        }

        if (mapScrollType == MapScrollType.BothVertical || mapScrollType == MapScrollType.Both || mapScrollType == MapScrollType.Fill)
        { 
            if (reverseXScroll) newPosX = refX;
            if (reverseYScroll) newPosY = refY;
        }

        // NaN results fall back to 0 so the camera position never becomes NaN.
        if (float.IsNaN(newPosY)) newPosY = 0;
        if (float.IsNaN(newPosX)) newPosX = 0;
        SetCameraPosition(new Vector3(newPosX, newPosY, Camera.main.transform.position.z));

        if (updateScrollBars)
        {
            if (WorldMapLogic.GetInstance() != null)
            {
                // ignoreCallbacks stays raised only while the bars are set; the vertical bar gets
                // 1 minus the y percent.
                WorldMapLogic.GetInstance().ignoreCallbacks = true;
                Vector2 percent = GetScrollPercent();
                WorldMapLogic.SetHorizontalScrollValue(percent.x);
                WorldMapLogic.SetVerticalScrollValue(1f - percent.y);
                WorldMapLogic.GetInstance().ignoreCallbacks = false;
            }
        }
    }

    /// <summary>
    /// In _2D the limit is the map edge minus half the view, so the camera edge meets the map edge;
    /// _3D uses the right border transform, and _3DMap yields zero.
    /// </summary>
    private Vector2 MaxScrollPos
    {
        get
        {

            if (this.mapVolume == MapVolume._2D)
            {
                return new Vector2(combinedBounds.max.x - UIUtils.GetCameraWidth() / 2, combinedBounds.max.y - UIUtils.GetCameraHeight() / 2);
            }
            else if (this.mapVolume == MapVolume._3D)
            {
                return (Vector2)rightCameraBorder.transform.position;
            }

            return Vector2.zero;
        }
    }

    /// <summary>
    /// Mirror of MaxScrollPos, using the map minimum plus half the view, or the left border
    /// transform in _3D.
    /// </summary>
    private Vector2 MinScrollPos
    {
        get
        {
            if (this.mapVolume == MapVolume._2D)
            {
                return new Vector2(combinedBounds.min.x + UIUtils.GetCameraWidth() / 2, combinedBounds.min.y + UIUtils.GetCameraHeight() / 2);
            }
            else if (this.mapVolume == MapVolume._3D)
            {
                return (Vector2)leftCameraBorder.transform.position;
            }
            return Vector2.zero;
        }
    }

    /// <summary>
    /// Percent 0 maps to MinScrollPos and 1 to MaxScrollPos, with Lerp clamping to that range; min
    /// 3, max 7 and x 0.5 give 5. A null axis is left unchanged.
    /// </summary>
    public void SetScrollPercent(float? x, float ?y, bool updateScrollBars = true)
    {
        Vector2 min = MinScrollPos;
        Vector2 max = MaxScrollPos;

       
        float? absX = (x != null) ? Mathf.Lerp(min.x, max.x, (float)x) : (float?)null;
        float? absY = (y != null) ? Mathf.Lerp(min.y, max.y, (float)y) : (float?)null;
        SetScrollAbsolute(absX, absY, updateScrollBars);
    }

    /// <summary>
    /// Inverse of SetScrollPercent; when an axis has equal limits the division by zero gives NaN or
    /// infinity.
    /// </summary>
    public Vector2 GetScrollPercent()
    {
        Vector2 min = MinScrollPos;
        Vector2 max = MaxScrollPos;

        Vector2 pos = GetCurrentPosAbsolute();
        return new Vector2((pos.x - min.x) / (max.x - min.x), (pos.y - min.y) / (max.y - min.y));
    }

    /// <summary>
    /// Share of the map the view covers on each axis; values above 1 mean the view is larger than
    /// the map.
    /// </summary>
    public Vector2 GetScreenSizePercent()
    {
        return new Vector2(UIUtils.GetCameraWidth() / combinedBounds.size.x, UIUtils.GetCameraHeight() / combinedBounds.size.y);
    }

    /// <summary>
    /// Clamps the target into the scroll range and starts the animated scroll in Update only if it
    /// is more than 0.0001 units away.
    /// </summary>
    public void ScrollToObject(GameObject obj)
    {
        Debug.Log("Scrolling to object: " + obj.name, obj);
        Vector2 pos = obj.transform.position;
        Vector2 clampedPos = new Vector2(Mathf.Clamp(pos.x, MinScrollPos.x, MaxScrollPos.x), Mathf.Clamp(pos.y, MinScrollPos.y, MaxScrollPos.y));
        Vector2 dir = clampedPos - GetCurrentPosAbsolute();
        if (dir.magnitude > 0.0001f)
        {
            scrollTo = clampedPos;
            scrollToDirection = dir;
        }
    }

    

    /// <summary>
    /// Fits the orthographic size, which is half the visible height, to the map. Vertical and
    /// BothVertical fit the width through the screen factor capped by MaxRatio; width 20 with
    /// factor 0.5 gives size 20. Fill uses the larger of the two instead.
    /// </summary>
    public void Resize()
    {
        switch (mapScrollType)
        {
            case MapScrollType.Vertical:
            {
                //use width for topline
                float width = combinedBounds.size.x;
                float ratio = Mathf.Min(MaxRatio, ScreenSizeListener.GetScreenKoef());
                float height = width / 2f / ratio; 
                SetCameraSize(height);
                break;
            }


            case MapScrollType.Horizontal:
            {
                //use height for top line
                float height = combinedBounds.size.y;
                // Half the map height, so the map exactly fills the view vertically.
                float cameraSize = height / 2f; 
                SetCameraSize(cameraSize);
                break;
            }

            case MapScrollType.Fill:
            {
                // use height for vertical screeens
                float height = combinedBounds.size.y;
                float ratio = Mathf.Max(MaxRatio, ScreenSizeListener.GetScreenKoef());
                float cameraSize = height / 2f / ratio;
                SetCameraSize(cameraSize);
                break;
            }

            case MapScrollType.Both:
            {
                // use height for vertical screeens
                float height = combinedBounds.size.y;
                float cameraSize = height / 2f;            
                // Mathf.Max(0, 1, x) keeps the size at least 1, and Min caps it at the full-height
                // fit. Example: height 20 gives cameraSize 10; with defaultScrollZoom 2 and cameraScale 1
                // the size is 5.
                SetCameraSize(Mathf.Min(cameraSize,Mathf.Max(0, 1, cameraSize / defaultScrollZoom * cameraScale)));
                break;
            }

            case  MapScrollType.BothVertical:
            {
                //use width for topline
                float width = combinedBounds.size.x;
                float ratio = Mathf.Min(MaxRatio, ScreenSizeListener.GetScreenKoef());
                float height = width / 2f / ratio;
                // Width 20 with factor 1 gives height 10; with zoom 2 and scale 1 the result is
                // min(10, max(0, 1, 5)), which is 5.
                SetCameraSize(Mathf.Min(height,Mathf.Max(0, 1, height / defaultScrollZoom * cameraScale)));
                break;
            }
        }

    }

    /// <summary>
    /// The camera size and position setters do nothing in _3DMap, which leaves the camera to other
    /// code.
    /// </summary>
    private void SetCameraSize(float orthographicSize)
    {
        if (mapVolume != MapVolume._3DMap)
        {
            Camera.main.orthographicSize = orthographicSize;
        }
    }

    private void SetCameraPosition(Vector3 position)
    {
        if (mapVolume != MapVolume._3DMap)
        {
            Camera.main.transform.position = position;
        }
    }

    /// <summary>
    /// Returns the bounds from the last SetBounds run, not a fresh measurement.
    /// </summary>
    public Bounds GetBounds()
    {
        return combinedBounds;
    }

}
