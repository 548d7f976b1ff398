/*
 * Test game logic: losing shows the lose popup, quitting the game afterwards unless another action
 * is given, and popups may pause play.
 */
using System;
using System.ComponentModel.Design;
using UnityEngine;

public class GameLogicTest : GameLogicAbstract
{
    public override void Lose(LostCondition lostCondition, Action afterLoseAction = null)
    {
        LoseLevelPopup.ShowPopup(lostCondition, afterLoseAction ?? The.scenesLogic.QuitGame);
    }

    public override bool CanPopupsPauseGame()
    {
        return true;
    }
}
