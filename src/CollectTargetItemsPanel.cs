/*
 * Declares no members of its own, so it behaves exactly as TargetItemsPanel.
 */
using UnityEngine;

public class CollectTargetItemsPanel : TargetItemsPanel
{


}
