/*
 * Button shown only when the config has Flag.HasStarring, checked once in Start. A click loads the
 * starring scene through scenesLogic.
 */
using UnityEngine;

public class StarringButton : SimpleButton
{
    internal void DefaultFill()
    { }

    private void Awake()
    {
        DefaultFill();
    }

    private void Start()
    {
        Sync();
    }

    private void SyncVisibility()
    {
        NGUITools.SetActiveSelf(gameObject, The.config.HasFlag(Flag.HasStarring));
    }

    private void OnClick()
    {
        The.scenesLogic.LoadStarring();
    }

    protected override void Sync()
    {
        SyncVisibility();
    }
}
