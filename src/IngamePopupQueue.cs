using System;
using System.Collections.Generic;

public static class IngamePopupQueue
{
    static List<Action> PopupQueue = new List<Action>();
    
    public static void AddPopupQueue(Action createPopupAction)
    {
        if (createPopupAction != null)
        {
            PopupQueue.Add(createPopupAction);
        }

        // if there is already popup queue running no need to call run popup queue actio
        // also still no need to call next popup about popup count is not zero at all
        if(PopupQueue != null
            && PopupQueue.Count == 1
            && !IngamePopupGeneral.PopupsShown())
        {
            RunPopupQueue();
        }
    }

    public static void RunPopupQueue()
    {
        if(PopupQueue == null)
        {
            return;
        }
        while (PopupQueue.Count > 0
            &&!IngamePopupGeneral.PopupsShown())
        {
            // run queue
            PopupQueue[0]();
            // Removed only after it runs. This keeps the count at 1 or more during the call, so
            // AddPopupQueue from inside it cannot start a second run.
            PopupQueue.RemoveAt(0);
        }
    }
}
