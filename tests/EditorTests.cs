using System.IO;
using UnityEngine;
using Xunit;

public class EditorTests {
    // Job 27: stage 1 loads with its paths; a typed board size builds that board; a drawn path is saved into the list
    // the stage came from (the second here), with its screenshot; lines never cross.
    [Fact]
    public void LoadBuildDrawSave() {
        EditorScene.Build();
        Play.Wait(0.2f);
        var scu = StageControllerUpgrade.Instance;
        var stage1 = scu.stageList.stageDefinition[0];
        Play.Tap("buttonstate", "idx=0");
        Assert.Equal("Stage 1", scu.stagelabel.text);
        Assert.Equal(stage1.challenge, string.Join("#", scu.solution));
        Assert.Equal((int) (stage1.stageSize.x * stage1.stageSize.y), GameObjectHelper.Instance.PiecePanel.childCount);

        Play.Tap("buttonstate1", "idx=2");
        Play.Type("X", "4");
        Play.Type("Y", "3");
        Play.Tap("ChangeBoard");
        Assert.Equal(12, GameObjectHelper.Instance.PiecePanel.childCount);
        Play.Drag("1", "2", "6");
        Assert.StartsWith("[FF0000]1 [FF0000]2 [FF0000]6", scu.solutionlabel.text);
        Play.Tap("Save");
        var saved = scu.stageList2.stageDefinition[2];
        Assert.Equal("1#2#6", saved.challenge);
        Assert.Equal("green#green#green", saved.color);
        Assert.Equal(new Vector2(4, 3), saved.stageSize);
        Assert.NotEqual("1#2#6", scu.stageList.stageDefinition[2].challenge);
        Assert.True(File.Exists("3.png"));
        File.Delete("3.png");
        // a line may not cross another: 7-4 crosses 3-8 (the segments' trigger boxes overlap)
        Play.Drag("3", "8");
        Play.Drag("7", "4");
        Assert.Equal("1#2#6#3#8", string.Join("#", scu.solution));
        Assert.Empty(Engine.Errors);
    }

    // Slip: a stage whose colour list ran past its tap order stopped loading halfway.
    [Fact]
    public void ColoursPastTheTapOrderAreDropped() {
        EditorScene.Build();
        Play.Wait(0.2f);
        var scu = StageControllerUpgrade.Instance;
        scu.stageList2.stageDefinition[1] = new StageDefinition { challenge = "1#2", color = "green#green#orange", stageSize = new Vector2(3, 3) };
        Play.Tap("buttonstate1", "idx=1");
        Assert.Equal("green#green", string.Join("#", scu.colorsolution));
        Assert.True(GameObject.Find("2").GetComponent<PieceController>().isPioneer);
        Assert.Empty(Engine.Errors);
    }
}
