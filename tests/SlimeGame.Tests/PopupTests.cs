/*
 * Opens popups over Level4 and checks how colour choice and the jigsaw respond to taps and drags.
 * Show loads the level, waits a second, opens the prefab through the popup command with T's type
 * name as the controller, and returns the clone's component. Locked colours confirm only after a
 * purchase, and jigsaw pieces count only on their own slot and only once.
 */
using System.Collections.Generic;
using Plugins;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests : GameTest
{
    static T Show<T>(string prefab) where T : BasePopUp
    {
        Load("Level4");
        // The controller is passed by type name, so T must be the class on the prefab.
        Run("wait 1", $"popup {typeof(T).Name} {prefab}", "wait 0.5");
        return Get<T>(prefab + "(Clone)");
    }

    [Fact]
    public void ChoosingAColourBlocksTheGameAndClosingConfirmsIt()
    {
        var popup = Show<ChooseColorPopupConrtoller>("ChooseColorPopup");
        var confirmed = new List<int>();
        popup.OnColorConfirm += confirmed.Add;
        // Choosing a colour raises BlockLayer2; closing confirms colour 0 once, then removes the
        // block layer and the popup.
        Run("tap color0");
        Assert.NotNull(GameObject.Find("BlockLayer2(Clone)"));
        Run("tap btnClose", "wait 0.5");
        Assert.Equal(new[] { 0 }, confirmed);
        Assert.Null(GameObject.Find("BlockLayer2(Clone)"));
        Assert.Null(GameObject.Find("ChooseColorPopup(Clone)"));
    }

    [Fact]
    public void ALockedColourIsChosenOnlyAfterAPurchaseUnlocksIt()
    {
        var popup = Show<ChooseColorPopupConrtoller>("ChooseColorPopup");
        var confirmed = new List<int>();
        popup.OnColorConfirm += confirmed.Add;
        // Colour 5 is locked, so it confirms nothing; after an all_content purchase its lock icon
        // hides and the same tap confirms 5.
        Run("tap color5", "tap btnClose", "wait 0.5");
        Assert.Empty(confirmed);
        popup = Show<ChooseColorPopupConrtoller>("ChooseColorPopup");
        popup.OnColorConfirm += confirmed.Add;
        AppStore.SetPurchased("all_content");
        Assert.False(Host.Find("color5/lock").activeSelf);
        Run("tap color5", "tap btnClose", "wait 0.5");
        Assert.Equal(new[] { 5 }, confirmed);
    }

    [Fact]
    public void TheJigsawFliesInThenCountsEachPlacedPieceAndFinishes()
    {
        var popup = Show<JigsawSecondPopController>("JigsawSecondPopup");
        int finished = 0;
        popup.OnFinished += () => finished++;
        // A drag in the first half second is ignored while the parts fly in; by 3 s the hand tip
        // shows with a total of 3.
        Run("drag topParts/1 bottomPartsPoints/1", "wait 0.5");
        Assert.False(Logged("sound: UI/Click"));
        Run("wait 2.5");
        Assert.True(Host.Find("handTip").activeSelf);
        Assert.Equal("3", Get<Text>("totalText").text);
        // Each piece goes to its matching slot, three seconds apart; the done image reaches full
        // alpha, but OnFinished comes about two seconds later.
        for (int i = 1; i <= 3; i++) Run($"drag topParts/{i} bottomPartsPoints/{i}", "wait 3");
        Run("wait 0.6");
        Assert.Equal("3", Get<Text>("currentText").text);
        Assert.Equal(1f, Get<Image>("doneImage").color.a, 2);
        Assert.Equal(0, finished);
        Run("wait 2");
        Assert.Equal(1, finished);
        Assert.Null(GameObject.Find("JigsawSecondPopup(Clone)"));
        // The finish sends OnJigsawSecondDone to GameView, which has no receiver here, so the
        // engine records an error.
        Assert.Contains("SendMessage OnJigsawSecondDone has no receiver on GameView", Engine.errors);
    }

    [Fact]
    public void AJigsawPieceCountsOnlyOnItsOwnSlotAndOnlyOnce()
    {
        Show<JigsawSecondPopController>("JigsawSecondPopup");
        // Piece 1 on slot 2 counts nothing; on slot 1 it counts 1 and loses its UGUIDrag, so a
        // repeat drag changes nothing.
        Run("wait 3", "drag topParts/1 bottomPartsPoints/2", "wait 3");
        Assert.Equal("", Get<Text>("currentText").text);
        Run("drag topParts/1 bottomPartsPoints/1", "wait 3");
        Assert.Equal("1", Get<Text>("currentText").text);
        Assert.Null(Get<UGUIDrag>("topParts/1"));
        Run("drag topParts/1 bottomPartsPoints/1", "wait 3");
        Assert.Equal("1", Get<Text>("currentText").text);
    }
}
