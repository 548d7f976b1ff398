using UnityEngine;

/// <summary>
/// This script creates a small random value from the amount of game object you have.
/// It then enabled the corrsponding input matching the random selection.
/// </summary>
public class RandomGameObjectEnabler : MonoBehaviour
{
    /// <summary>
    /// Game objects of which one is enabled at random.
    /// </summary>
    [SerializeField] private GameObject[] allGameObjects;

    /// <summary>
    /// PlayerPrefs key under which the last choice is saved, so that it is not repeated.
    /// </summary>
    [SerializeField] private string choiceSaveName = "nonRepeatingRandChoice";

    /// <summary>
    /// Caps the redraws so Awake always ends; once the cap is reached the previous choice can
    /// repeat.
    /// </summary>
    private int treshold = 100;

    private void Awake()
    {
        if (allGameObjects.Length > 0)
        {
            int lastChoice = (PlayerPrefs.GetInt(choiceSaveName, -1));

            int currentChoice = Random.Range(0, allGameObjects.Length);
            // Redraws happen only with a saved choice and more than one object; a single object
            // always gets index 0.
            if (lastChoice != -1 && allGameObjects.Length > 1)
            {
                for (int i = 0; currentChoice == lastChoice && i < treshold; i++)
                {
                    currentChoice = Random.Range(0, allGameObjects.Length);
                }
            }
            // The choice is saved every time. No object is disabled here, so the others must start
            // inactive.
            PlayerPrefs.SetInt(choiceSaveName, currentChoice);

            allGameObjects[currentChoice].gameObject.SetActive(true);
        }
        else
        {
            Debug.LogError("[" + name + "] - No gameObjects to select from !");
            return;
        }
    }
}
