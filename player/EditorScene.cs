using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static GameScene;

// The stage editor's scene, built in code: the two stage lists and their buttons, the board panels, the labels,
// the size inputs and the change-board and save buttons.
public static class EditorScene {
    public static void Build() {
        Engine.Reset();
        // the editor uses only the helper's board panels and current piece and link: its own Start and Update stay off
        var helper = Root("GameObjectHelper");
        var goh = helper.AddComponent<GameObjectHelper>();
        goh.enabled = false;
        var uiRoot = Root("UI Root");
        var ui = uiRoot.transform;
        ui.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        var cam = Add<Camera>("Camera", ui, typeof(UICamera));
        cam.tag = "MainCamera";
        cam.orthographicSize = 20;
        var board = Go("Board", ui).transform;
        board.localPosition = new Vector3(0, 700, 0);
        goh.DummyLinePanel = Go("DummyLinePanel", board).transform;
        goh.CheckerPanel = Go("CheckerPanel", board).transform;
        goh.PiecePanel = Go("PiecePanel", board).transform;

        var scu = Add<StageControllerUpgrade>("StageControllerUpgrade", ui);
        scu.colorList = new List<string> { "green", "orange", "red" };
        var classic = Resources.Load("Prefabs/StageList") as GameObject;
        scu.stageList = classic != null ? classic.GetComponent<StageListController>() : Blank("StageList", 400);
        scu.stageList2 = Blank("StageList2", 40);
        // the stage buttons lie beside the board, outside the view
        scu.Container = Go("Stages", ui).transform;
        scu.Container.localPosition = new Vector3(-2300, 1900, 0);
        scu.Container2 = Go("Stages2", ui).transform;
        scu.Container2.localPosition = new Vector3(1300, 1900, 0);
        scu.buttontemplate = Button("StageButton", typeof(buttonstate));
        scu.buttontemplate2 = Button("StageButton2", typeof(buttonstate1));
        scu.stagelabel = Add<UILabel>("StageLabel", ui);
        scu.stagelabel.transform.localPosition = new Vector3(0, 1850, 0);
        scu.solutionlabel = Add<UILabel>("Solution", ui);
        scu.solutionlabel.transform.localPosition = new Vector3(0, -900, 0);

        // the board size typed into "X" and "Y", starting at the editor's 3 x 3
        foreach (var (n, x) in new[] { ("X", -450), ("Y", -150) }) {
            var input = Add<UIInput>(n, ui, typeof(UISprite), typeof(BoxCollider));
            input.value = "3";
            input.transform.localPosition = new Vector3(x, -1700, 0);
        }
        foreach (var (n, method, x) in new[] { ("ChangeBoard", "ChangeBoard", 150), ("Save", "SaveStage", 450) }) {
            var b = Add<UIButton>(n, ui, typeof(UISprite), typeof(BoxCollider));
            b.transform.localPosition = new Vector3(x, -1700, 0);
            b.onClick.Add(new EventDelegate(scu, method));
            Add<UILabel>("Label", b.transform).text = n;
        }
        helper.SetActive(true);
        uiRoot.SetActive(true);
    }

    // a stage list of blank stages (no size: a white button)
    static StageListController Blank(string name, int count) {
        var go = Root(name);
        go.AddComponent<StageListController>().stageDefinition =
            Enumerable.Range(0, count).Select(i => new StageDefinition { challenge = "", color = "" }).ToList();
        Engine.MarkAsset(go);
        return go.GetComponent<StageListController>();
    }

    // the stage button prefab: sprite, button, collider, its state script and a label child
    static Transform Button(string name, Type state) {
        var go = Root(name);
        go.AddComponent<UISprite>();
        go.AddComponent<UIButton>();
        go.AddComponent<BoxCollider>();
        go.AddComponent(state);
        Go("Label", go.transform).AddComponent<UILabel>();
        Engine.MarkAsset(go);
        go.SetActive(true);
        return go.transform;
    }
}
