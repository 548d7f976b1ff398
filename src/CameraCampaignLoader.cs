/*
 * When the active scene is named "World_Base", this splits the map bounds into a grid of sections.
 * Each frame it tests the attached camera's view against every section and starts an additive
 * background load of a section's scene the first time that section qualifies. Start sizes the
 * cells from the map bounds and clears the loaded flags. Update runs the test, then allows the
 * pending load to activate. The async handle and sceneLoadedInBackground flag are shared by the
 * coroutines and Update, so a newer load replaces the handle of an older one. Section scenes are
 * named "World_" plus column and row, e.g. "World_0_2".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class CameraCampaignLoader : MonoBehaviour {

    /// <summary>
    /// Set by the load coroutines and cleared by Update once it allows the scene to activate.
    /// </summary>
    bool sceneLoadedInBackground;
    private CampaignMapUnity map;
    /// <summary>
    /// Handle of the most recent load only. Starting another load overwrites it.
    /// </summary>
    private AsyncOperation async;

    /// <summary>
    /// Row and column counts of the grid. A value of 1 on either axis switches
    /// LoadAnimationsOnWorldMap to the single-column or single-row test.
    /// </summary>
    public int SceneDevisionAmountY = 4;
    public int SceneDevisionAmountX = 1;

    private float sceneSizeY; 
    private float sceneSizeX; 

    /// <summary>
    /// Margin in world units used by the edge tests in LoadAnimationsOnWorldMap. Its effect differs
    /// by layout; see the branches there.
    /// </summary>
    public int loadStartOffset = 20;

    //Cameras bounds
    bool[,] sceneLoaded;

    float cameraSize;
    float cameraLowerBound;
    float cameraUpperBound;
    float cameraLeftBound;
    float cameraRightBound;

    void Start() {

        if (SceneManager.GetActiveScene().name.Equals("World_Base")) {
            map = CampaignMapUnity.GetInstance();

            // Height uses max.y plus the absolute min.y, which equals the full span when min.y is
            // zero or below. Example: min.y -40, max.y 120, 4 rows gives cells 40 high.
            if (SceneDevisionAmountY != 1)
                sceneSizeY = (map.GetBounds().max.y + System.Math.Abs(map.GetBounds().min.y)) / (SceneDevisionAmountY);
            else
                sceneSizeY = map.GetBounds().max.y + System.Math.Abs(map.GetBounds().min.y);

            if (SceneDevisionAmountX != 1)
                sceneSizeX = (map.GetBounds().max.x + System.Math.Abs(map.GetBounds().min.x)) / (SceneDevisionAmountX);
            else
                sceneSizeX = map.GetBounds().max.x + System.Math.Abs(map.GetBounds().min.x);

            float currentSceneOffsetY = Mathf.Abs(sceneSizeY);
            float currentSceneOffsetX = Mathf.Abs(sceneSizeX);

            // Indexed [column, row] and sized one larger than the grid on each axis. Only indices
            // below the division counts are ever set to true.
            sceneLoaded = new bool[SceneDevisionAmountX+1, SceneDevisionAmountY+1];

            MarkAllScenesNotLoaded();
        }
    }

    void Update()
    {
        if (SceneManager.GetActiveScene().name.Equals("World_Base"))
        {
            LoadAnimationsOnWorldMap();

            // StartCoroutine runs the coroutine up to its first yield, so a load started by the
            // call above has already set async and the flag. Activation is therefore allowed
            // within that same Update.
            if (sceneLoadedInBackground && async != null)
            {
                sceneLoadedInBackground = false;
                async.allowSceneActivation = true;
            }
         }

    }

    /// <summary>
    /// This overload loads in single mode, which replaces the open scenes rather than adding beside
    /// them.
    /// </summary>
    IEnumerator LoadSceneInBackground(int sceneIndex)
    {
        async = null;
        Debug.Log(">> Scene: " + sceneIndex + " background load start <<");

        async = SceneManager.LoadSceneAsync(sceneIndex);
        async.allowSceneActivation = false;

        sceneLoadedInBackground = true;

        // Unity holds progress at 0.9 while allowSceneActivation is false. This loop therefore
        // waits for the data to be ready, not for the scene to become active.
        while (async.progress < 0.9f)
        {
            yield return null;
        }

        Debug.Log(">> Scene " + sceneIndex + " background load stop <<");
        // Yielding the AsyncOperation resumes the coroutine only after the load fully completes.
        // That needs Update to have allowed activation.
        yield return async;
   }

    IEnumerator LoadSceneInBackground(string sceneName)
    {
        async = null;
        Debug.Log(">> Scene: " + sceneName + " background load start <<");

        // LoadSceneAsync in additive mode adds the section beside the loaded scenes once activation
        // is allowed.
        async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        async.allowSceneActivation = false;

        sceneLoadedInBackground = true;

        while (async.progress < 0.9f)
        {
            yield return null;
        }

        Debug.Log(">> Scene " + sceneName + " background load stop <<");
        yield return async;
    }

    public void LoadAnimationsOnWorldMap()
    {

        // The tested window reaches orthographicSize on each side of the camera. Example:
        // y 50 with size 10 gives 40 to 60.
        cameraSize = gameObject.GetComponent<Camera>().orthographicSize;

        cameraLowerBound = transform.position.y - cameraSize;
        cameraUpperBound = transform.position.y + cameraSize;
        // The horizontal bounds also use orthographicSize, which is half the view height, so the
        // tested width does not follow the screen aspect.
        cameraLeftBound = transform.position.x - cameraSize;
        cameraRightBound = transform.position.x + cameraSize;

        for (int sceneNumberX = 0; sceneNumberX < SceneDevisionAmountX; sceneNumberX++) {
            for (int sceneNumberY = 0; sceneNumberY < SceneDevisionAmountY; sceneNumberY++) {

                // All edges add the map minimum. Example:
                // with sceneSizeY 40 and min.y -40, row 1 spans 0 to 40.
                float sceneLowerYBound = sceneNumberY * sceneSizeY + map.GetBounds().min.y;
                float sceneUpperYBound = ((sceneNumberY + 1) * sceneSizeY) + map.GetBounds().min.y;
                float sceneLeftXBound = sceneNumberX * sceneSizeX + map.GetBounds().min.x;
                float sceneRightXBound = (sceneNumberX + 1) * sceneSizeX + map.GetBounds().min.x;

                // Single column: a section qualifies when it overlaps the camera window, with its
                // lower edge pulled down by loadStartOffset. Example: section 40–80, offset 20,
                // camera top at 25 gives 20 <= 25, so loading starts before the camera reaches the
                // section.
                if (SceneDevisionAmountX == 1) {
                    //To load vertical scene next, we compare current camera botoom bounds
                    if (sceneLowerYBound - loadStartOffset <= cameraUpperBound
                        && sceneUpperYBound >= cameraLowerBound
                        && sceneRightXBound >= cameraLeftBound
                        && sceneLeftXBound <= cameraRightBound
                        && !sceneLoaded[sceneNumberX, sceneNumberY]) {
                        LoadScene(sceneNumberX, sceneNumberY);
                    }
                } else if (SceneDevisionAmountY == 1) {
                    //To load horizontal scene, we compare current camera right bounds
                    if (sceneLowerYBound <= cameraLowerBound
                        && cameraUpperBound <= sceneUpperYBound
                        && sceneLeftXBound <= cameraLeftBound
                        && cameraRightBound <= sceneRightXBound - loadStartOffset
                        && !sceneLoaded[sceneNumberX, sceneNumberY]) {
                        LoadScene(sceneNumberX, sceneNumberY);
                    }
                } else {
                    if (sceneLowerYBound <= cameraLowerBound
                        && cameraUpperBound <= sceneUpperYBound - loadStartOffset
                        && sceneLeftXBound <= cameraLeftBound
                        && cameraRightBound <= sceneRightXBound - loadStartOffset
                        && !sceneLoaded[sceneNumberX, sceneNumberY]) {
                        LoadScene(sceneNumberX, sceneNumberY);
                    }
                }
            }
        }

    }

    public void LoadScene(int x, int y)
    {
        // The flag is set before the coroutine starts, so later frames do not begin a second load
        // of the same section.
        sceneLoaded[x, y] = true;

        StartCoroutine(LoadSceneInBackground(CreateSceneName(x + "_" + y)));
    }

    public string CreateSceneName(int sceneNumber)
    {
        return "World_" + sceneNumber;
    }

    public string CreateSceneName(string sceneNumber)
    {
        return "World_" + sceneNumber;
    }

    private void MarkAllScenesNotLoaded()
    {
        // Loops run to the division counts inclusive, matching the extra row and column of the
        // array.
        for (int x = 0; x <= SceneDevisionAmountX; x++)
        {
            for (int y = 0; y <= SceneDevisionAmountY; y++)
            {
                sceneLoaded[x, y] = false;
            }
        }
    }

}
