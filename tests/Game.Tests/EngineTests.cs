/*
 * Runs Unity components frame by frame through EngineLoop, reset in the constructor because xUnit
 * builds a new instance for each test. The tests check that OrderAdjustManager raises the sprite
 * order of a copy's descendants, the timing of FadeManager's black fade and self-destruction,
 * ChaseManager's follow and its bounds, and how SingletonMonoBehaviour handles a duplicate and a
 * scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EngineTests
{
    public EngineTests() => EngineLoop.Reset();

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    [Fact]
    public void OrderAdjustStartRaisesDescendantSpritesOfTheCopyOnce()
    {
        var prefab = new GameObject("Prefab");
        // The prefab stays inactive, so its components wake only on the copy once that copy is
        // activated.
        prefab.SetActive(false);
        prefab.AddComponent<OrderAdjustManager>()._adjustOrder = 100;
        prefab.AddComponent<SpriteRenderer>();
        var child = Child(prefab, "Body").AddComponent<SpriteRenderer>();
        child.sortingOrder = 3;
        var hidden = Child(child.gameObject, "Shadow");
        hidden.AddComponent<SpriteRenderer>();
        hidden.SetActive(false);

        var copy = Object.Instantiate(prefab);
        Assert.Equal("Prefab(Clone)", copy.name);
        copy.SetActive(true);
        // Two frames are run; 103 rather than 203 afterwards shows the raise is applied only once.
        EngineLoop.Run(2);

        var body = copy.transform.Find("Body");
        Assert.NotSame(child.transform, body);
        // Order 3 on the copy's child plus the adjust of 100 gives 103.
        Assert.Equal(103, body.GetComponent<SpriteRenderer>().sortingOrder);
        // The inactive shadow, at order 0, is raised to 100 as well, so inactive descendants are
        // included.
        Assert.Equal(100, body.Find("Shadow").GetComponent<SpriteRenderer>().sortingOrder);
        // The root's own renderer stays at 0, so only descendants are raised.
        Assert.Equal(0, copy.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(3, child.sortingOrder);
    }

    [Fact]
    public void FadeBlackCoroutineHoldsBlackThenFadesAndDestroysItself()
    {
        var go = new GameObject("Fade");
        go.SetActive(false);
        var fade = go.AddComponent<FadeManager>();
        fade.BlackPanel = Child(go, "Black");
        var group = fade.BlackPanel.AddComponent<CanvasGroup>();
        group.alpha = 0.5f;
        fade.LINE = Child(go, "Line");
        fade.Canvas = Child(go, "Canvas");
        fade.Canvas.AddComponent<Canvas>();
        go.SetActive(true);
        // Activating the object resets the panel's alpha from 0.5 to 0.
        Assert.Equal(0f, group.alpha);

        // With forceblack the panel turns fully black at once, and the canvas is set to order 5.
        fade.Fade(FadeManager.EFADETYPE.BATTLEIN, fadeblackflg: true, wait: 0.2f, forceblack: true);
        Assert.Equal(1f, group.alpha);
        Assert.Equal(5, fade.Canvas.GetComponent<Canvas>().sortingOrder);
        EngineLoop.RunUntil(() => Time.time >= 0.2f);
        Assert.Equal(1f, group.alpha);
        // Black is held through the 0.2 s wait, and by 0.4 s the fade has reached alpha 0.
        EngineLoop.RunUntil(() => Time.time >= 0.4f);
        Assert.Equal(0f, group.alpha);
        EngineLoop.RunUntil(() => Time.time >= 1.2f);
        // The comparison to null uses Unity's overload, which reports a destroyed object as null;
        // the object still exists at 1.2 s and is gone by 1.3 s.
        Assert.True(go != null);
        EngineLoop.RunUntil(() => Time.time >= 1.3f);
        Assert.True(go == null);
    }

    [Fact]
    public void ChaseFollowsTargetWithOffsetInsideBounds()
    {
        var chaser = new GameObject("Chaser").AddComponent<ChaseManager>();
        chaser.bounds = new ChaseManager.Bounds();
        chaser.followStrength = 0.5f;
        var target = new GameObject("Target");
        target.transform.position = new Vector3(100, 0, 5);
        chaser.SetTarget(target);
        EngineLoop.Step();
        // The chaser ends at z 0, although its target sits at z 5.
        Assert.Equal(new Vector3(65, 15, 0), chaser.transform.position);
        chaser.followStrength = 1f;
        target.transform.position = new Vector3(4000, -4000, 0);
        EngineLoop.Step();
        // At full strength the far target is not reached; the default Bounds stop the chaser at x
        // 1500 and y -800.
        Assert.Equal(new Vector3(1500, -800, 0), chaser.transform.position);
    }

    /// <summary>
    /// A nested concrete type gives the generic singleton a type of its own, so it shares no state
    /// with other tests.
    /// </summary>
    public class Solo : SingletonMonoBehaviour<Solo> { }

    [Fact]
    public void SingletonDropsDuplicateComponentAndSceneLoadClearsIt()
    {
        var first = new GameObject("First").AddComponent<Solo>();
        var other = new GameObject("Other");
        other.AddComponent<Solo>();
        // The first component keeps Instance; the second does not replace it.
        Assert.Same(first, Solo.Instance);
        EngineLoop.Step();
        Assert.True(other != null);
        // One frame later only the duplicate component has been removed, and its GameObject
        // remains.
        Assert.Null(other.GetComponent<Solo>());
        // Awake stores the instance without DontDestroyOnLoad, so a scene load removes it.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        EngineLoop.Step();
        // The scene load destroys the first object, and Instance then compares equal to null.
        Assert.True(first == null);
        Assert.True(Solo.Instance == null);
    }
}
