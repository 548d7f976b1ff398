/*
 * Hidden bonus object on the map. On Start it removes itself if the bonus was already received or
 * too few levels are completed. On click it plays the animation trigger named by bonusId, informs
 * the bonus setup, marks the bonus received and removes itself after five seconds.
 */
using System;
using UnityEngine;

public class BonusMapItem : MonoBehaviour
{
	public string bonusId;
	public Animator anim;
	public int levelsCompleted;

	void Start()
	{
        if (The.progress.GetBonusStatus(bonusId) == BonusStatus.Received)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }
		// A levelsCompleted of 0 means no requirement. With 10, the item stays only once at least
		// 10 levels are completed.
		if (levelsCompleted != 0 && ProgressLogic.GetTotalCompletedLevelsCount(The.progress) < levelsCompleted)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
	}

	public void OnMouseDown()
	{
        var col = GetComponent<Collider>();
        if (col)
        {
            // The collider is turned off so the item cannot be clicked again during the
            // five-second wait.
            col.enabled = false;
        }
        if (!String.IsNullOrEmpty(bonusId))
        {
            if (anim)
            {
                anim.SetTrigger(bonusId);
            }
            if (The.bonusSetup != null)
            {
                The.bonusSetup.HiddenBonusOnClick(bonusId);
            }
            ProgressLogic.SetBonusReceived(bonusId);
        }
        // The delay gives the triggered animation time to run before the object is removed.
        UnityEngine.Object.Destroy(gameObject, 5f);
	}
}
