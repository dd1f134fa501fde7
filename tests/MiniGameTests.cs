/*
 * Tests the mini-game PlayMaker actions and components by building small object trees, hosting
 * actions in a one-state FSM and stepping the fake player loop. Helpers create the main camera,
 * the FSM host and positioned children. HideAndSeek builds the ten-shadow predefine set and the
 * initializer action that two tests share. Each test then runs frames and checks the positions,
 * parenting, sort order or events the actions left behind.
 */
using System.Linq;
using Assets.Scripts.Lornetra;
using HutongGames.PlayMaker;
using Lornetra.HideAndSeekGame;
using MiniGame.HideAndSeek;
using MiniGames.ConveyerGame;
using MiniGames.HideAndSeek;
using SuperNumbers.MiniGames.ConveyerGame;
using UnityEngine;
using Xunit;

public class MiniGameTests : GameTest
{
    /// <summary>
    /// Creates an orthographic camera tagged MainCamera so that actions looking up the main camera
    /// find it. Size is the half-height of the view, aspect is its width ratio, and y moves the
    /// camera vertically.
    /// </summary>
    private static void MainCamera(float size, float aspect, float y = 0f)
    {
        var go = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        go.transform.position = new Vector3(0f, y, 0f);
        go.GetComponent<Camera>().orthographicSize = size;
        go.GetComponent<Camera>().aspect = aspect;
    }

    /// <summary>
    /// Puts all given actions in a single state named run. Tests add more states and transitions to
    /// the returned FSM to re-enter it or move on.
    /// </summary>
    private static PlayMakerFSM Host(GameObject go, params FsmStateAction[] actions)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.AddState("run", actions);
        return fsm;
    }

    /// <summary>
    /// Passing false to SetParent drops world position, so x is measured from the parent.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, float x = 0f)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        return go;
    }

    /// <summary>
    /// Shared hide-and-seek setup: a camera of size 800 and aspect 1 at height cameraY, a predefine
    /// object with children 1_PERS_CONTROL to 10_PERS_CONTROL, and the initializer aimed at
    /// neededNumber. The hosting FSM is returned through fsm for tests that re-run the state.
    /// </summary>
    private static AdaptiveInitializator HideAndSeek(int number, float cameraY, out PlayMakerFSM fsm)
    {
        MainCamera(800f, 1f, cameraY);
        var predefine = new GameObject("predefine");
        for (int i = 1; i <= 10; i++)
        {
            Child(predefine, i + "_PERS_CONTROL");
        }
        var action = new AdaptiveInitializator
        {
            neededNumber = number, neededScale = new Vector3(2f, 2f, 1f), shadowsPredefine = predefine,
            charactersParent = new GameObject("characters"), shadowParent = new GameObject("shadows"),
            firstNumber = new FsmGameObject(), secondNumber = new FsmGameObject(), thirdNumber = new FsmGameObject()
        };
        // Both parents start at y 40 so the tests can see that the action moved them: to 128 with
        // the camera at 60, and to 0 with the camera at 0.
        action.charactersParent.Value.transform.localPosition = new Vector3(0f, 40f, 0f);
        action.shadowParent.Value.transform.localPosition = new Vector3(0f, 40f, 0f);
        fsm = Host(new GameObject("game"), action);
        return action;
    }

    [Fact]
    public void AdaptiveInitializatorPlacesShadowsAndCharactersRightCentreLeft()
    {
        // Seeding Random fixes which triple is picked, so the asserted names and order repeat on
        // every run.
        Random.InitState(0);
        var action = HideAndSeek(4, 60f, out _);
        PlayerLoop.RunFrame();

        Assert.Equal(128f, action.charactersParent.Value.transform.localPosition.y);
        Assert.Equal(128f, action.shadowParent.Value.transform.localPosition.y);
        var shadows = new[] { action.firstNumber.Value, action.secondNumber.Value, action.thirdNumber.Value };
        // For number 4 with seed 0, the expected triple is shadows 2, 3 and 4, in that order.
        Assert.Equal(new[] { "2_PERS_CONTROL", "3_PERS_CONTROL", "4_PERS_CONTROL" }, shadows.Select(s => s.name));
        var characters = action.charactersParent.Value.transform.Cast<Transform>().ToArray();
        Assert.Equal(3, characters.Length);
        for (int i = 0; i < 3; i++)
        {
            // Slot i has x 500, 0 and -444 (right, centre, left), y -406.25 in every slot, and z
            // 4000 - 2000·i, giving 4000, 2000 and 0.
            var place = new Vector3(new[] { 500f, 0f, -444f }[i], -406.25f, 4000f - 2000f * i);
            Assert.Same(action.shadowParent.Value.transform, shadows[i].transform.parent);
            Assert.Equal(place, shadows[i].transform.localPosition);
            Assert.Equal(shadows[i].name, characters[i].name);
            // Each character copies its shadow's slot, except the left one (i == 2), which sits 10
            // units further right.
            Assert.Equal(place + new Vector3(i == 2 ? 10f : 0f, 0f, 0f), characters[i].localPosition);
            Assert.Equal(new Vector3(2f, 2f, 1f), characters[i].localScale);
            // The first child FSM of each character must have received go, and its
            // LoaderTexScenarForBox child must be active.
            Assert.Contains("go", characters[i].GetChild(0).GetComponent<PlayMakerFSM>().receivedEvents);
            Assert.True(characters[i].Find("LoaderTexScenarForBox").gameObject.activeSelf);
        }
    }

    [Fact]
    public void AdaptiveInitializatorCanChooseEveryTripleOfTheNumber()
    {
        var action = HideAndSeek(3, 0f, out var fsm);
        // A self-transition on again lets SendEvent re-enter run, so the initializer runs again
        // with each new seed.
        fsm.AddTransition("run", "again", "run");
        var chosen = Enumerable.Range(0, 12).Select(seed =>
        {
            Random.InitState(seed);
            fsm.SendEvent("again");
            // The key is the first character of each chosen shadow's name; for example,
            // 3_PERS_CONTROL adds 3.
            return "" + action.firstNumber.Value.name[0] + action.secondNumber.Value.name[0] + action.thirdNumber.Value.name[0];
        }).Distinct().OrderBy(s => s).ToArray();

        // Seeds 0 to 11 must produce exactly the triples 123, 321 and 333, sorted. With the camera
        // at 0, both parents are expected at y 0.
        Assert.Equal(new[] { "123", "321", "333" }, chosen);
        Assert.Equal(0f, action.charactersParent.Value.transform.localPosition.y);
        Assert.Equal(0f, action.shadowParent.Value.transform.localPosition.y);
    }

    [Fact]
    public void HideAndSeekActionsSpaceSortAndHintTheChildren()
    {
        var group = new GameObject("3");
        var a = Child(group, "a", 5f);
        var b = Child(group, "b", -3f);
        var c = Child(group, "c", 10f);
        var hints = new GameObject("hints");
        var targets = new[] { "3_PERS_CONTROL", "13_PERS_CONTROL", "4_PERS_CONTROL" }
            .Select(n => Child(Child(hints, n), "canvas").AddComponent<PlayMakerFSM>()).ToArray();
        var sort = new SortingCharacters { storeFirstNumber = new FsmGameObject(), storeSecondNumber = new FsmGameObject(), storeThirdNumber = new FsmGameObject() };
        // The three actions run in order inside one state: positions are resolved first, then the
        // children are sorted, then hints are sent.
        Host(group, new ResolvePosition(), sort, new SendHintEvent { parent = hints });
        PlayerLoop.RunFrame();

        // Children at x 5, -3 and 10 (a, b, c) are expected to get z 0, 2000 and 4000.
        Assert.Equal(new[] { 0f, 2000f, 4000f }, new[] { a, b, c }.Select(g => g.transform.localPosition.z));
        // The expected order b, a, c is ascending local x: -3, 5, 10.
        Assert.Same(b, sort.storeFirstNumber.Value);
        Assert.Same(a, sort.storeSecondNumber.Value);
        Assert.Same(c, sort.storeThirdNumber.Value);
        // The canvas FSMs under the hint objects named with 3 and 13 are expected to receive
        // TakingComponent; the one named with 4 is not.
        Assert.Equal(new[] { true, true, false }, targets.Select(f => f.receivedEvents.Contains("TakingComponent")));
    }

    [Fact]
    public void ShadowBlinkPulsesFasterAfterFiveSecondsUntilRemovedThenTheColourIsFixed()
    {
        var shadow = new GameObject("shadow", typeof(MeshRenderer));
        // run blinks the shadow; the remove event moves to a state that removes the highlight, and
        // fix then moves to one that sets a fixed colour.
        var fsm = Host(shadow, new AddShadowBlink());
        fsm.AddState("remove", new RemoveHighlight());
        fsm.AddState("fix", new FixShadowColor());
        fsm.AddTransition("run", "again", "run");
        fsm.AddTransition("run", "remove", "remove");
        fsm.AddTransition("remove", "fix", "fix");
        // Renderer.material returns the renderer's own material instance, so keeping it lets the
        // test read the colours the actions set.
        var mat = shadow.GetComponent<Renderer>().material;
        PlayerLoop.RunFrame();
        // Entering run a second time must still leave just one HighlightingDetail, so repeated
        // entry does not stack components.
        fsm.SendEvent("again");
        Assert.Single(shadow.GetComponents<HighlightingDetail>());

        // By 1.2 s the outline shader is expected. Green read now and one second later must differ
        // to two decimals, which shows the slow pulse.
        PlayerLoop.RunFor(1.2f);
        Assert.Equal("Custom/OutlineShader2", mat.shader.name);
        float slow = mat.color.g;
        PlayerLoop.RunFor(1f);
        Assert.NotEqual(slow, mat.color.g, 2);
        // Green read at about 6.2 s and 7.2 s must match to two decimals. This fits a faster pulse
        // whose period divides one second once five seconds have passed.
        PlayerLoop.RunFor(4f);
        float fast = mat.color.g;
        PlayerLoop.RunFor(1f);
        Assert.Equal(fast, mat.color.g, 2);

        fsm.SendEvent("remove");
        PlayerLoop.RunFrame();
        Assert.Null(shadow.GetComponent<HighlightingDetail>());
        fsm.SendEvent("fix");
        PlayerLoop.RunFrame();
        // After fix, the colour must be exactly this constant, whatever point of the pulse the
        // blink was removed at.
        Assert.Equal(new Color(0f, 0.41960785f, 0.7137255f, 0.40392157f), mat.color);
    }

    [Fact]
    public void ConveyerSlidesFromThreeOffsetsToOneThenRemovesItself()
    {
        // With camera size 700 and aspect 1, the food is expected at x 300 on add, 250 after one
        // frame, and 100 one second later.
        MainCamera(700f, 1f);
        var food = new GameObject("food");
        food.AddComponent<ConveyerController>();
        // This is checked before any frame runs, so the start position must be set when the
        // component is added.
        Assert.Equal(new Vector3(300f, -200f, 900f), food.transform.localPosition);
        PlayerLoop.RunFrame();
        Assert.Equal(new Vector3(250f, -200f, 900f), food.transform.localPosition);
        PlayerLoop.RunFor(1f);
        Assert.Equal(new Vector3(100f, -200f, 900f), food.transform.localPosition);
        // Once the food reaches x 100, the controller is expected to have destroyed itself.
        Assert.Null(food.GetComponent<ConveyerController>());
    }

    [Fact]
    public void FoodGoesRightToLeftIntoTheBoxesFirstChildren()
    {
        var belt = new GameObject("belt");
        // Children named GameObj_ are food; Rail is not food and must stay on the belt.
        var left = Child(belt, "GameObj_apple", -5f);
        var right = Child(belt, "GameObj_pear", 7f);
        var rail = Child(belt, "Rail", 100f);
        var character = new GameObject("character");
        // The character's children are BOX_1, Head and BOX_2, in that order; food is expected only
        // in the first child of each box.
        var first = Child(Child(character, "BOX_1"), "slot");
        Child(character, "Head");
        var second = Child(Child(character, "BOX_2"), "slot");
        Host(belt, new SortAndMoveFoodIntoCharacterControl { character = character });
        PlayerLoop.RunFrame();

        // The rightmost food (x 7) goes to BOX_1's slot and the left one (x -5) to BOX_2's slot,
        // with its local position reset to zero.
        Assert.Same(first.transform, right.transform.parent);
        Assert.Same(second.transform, left.transform.parent);
        Assert.Equal(Vector3.zero, left.transform.localPosition);
        Assert.Same(belt.transform, rail.transform.parent);
    }

    /// <summary>
    /// With neededAspect 1.5 and camera size 600, aspect 2 expects scale 1.35, move y -12 and head
    /// offset 30. Aspect 1.5 expects 0.9, -150 and 100.
    /// </summary>
    [Theory]
    [InlineData(2f, 1.35f, -12f, 30f)]
    [InlineData(1.5f, 0.9f, -150f, 100f)]
    public void DrawableCharacterLayoutFollowsTheScreenShape(float aspect, float scale, float moveY, float head)
    {
        MainCamera(600f, aspect);
        var action = new SetDrawableCharacterParams
        {
            neededAspect = 1.5f, storeScale = new FsmVector3(), storePosition = new FsmVector3(), toScale = new FsmVector3(),
            toMove = new FsmVector3(), headOffset = new FsmFloat(), resetHeadOffset = new FsmFloat()
        };
        Host(new GameObject("level"), action);
        PlayerLoop.RunFrame();

        // Stored position and scale are expected to be the same for both aspects. Only the target
        // values and head offsets change, and resetHeadOffset is the negative of headOffset.
        Assert.Equal(new Vector3(0f, -130f, 5000f), action.storePosition.Value);
        Assert.Equal(new Vector3(0.9f, 0.9f, 1f), action.storeScale.Value);
        Assert.Equal(new Vector3(scale, scale, 1f), action.toScale.Value);
        Assert.Equal(new Vector3(0f, moveY, 5000f), action.toMove.Value);
        Assert.Equal(head, action.headOffset.Value);
        Assert.Equal(-head, action.resetHeadOffset.Value);
    }
}
