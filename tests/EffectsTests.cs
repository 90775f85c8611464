using System;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests
{
    public EffectsTests()
    {
        EngineHost.Start();
    }

    /// <summary>
    /// Gives an inactive object, so a test can add components and set their fields before it calls
    /// SetActive(true) itself.
    /// </summary>
    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// SetParent with false keeps the local values, so the child's world position is the parent's
    /// position plus localPosition, since these parents are neither rotated nor scaled.
    /// </summary>
    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    [Fact]
    public void BezierPathGivesWorldPositionsCountAndReversedNodes()
    {
        var root = new GameObject("Path");
        root.transform.position = new Vector3(10, 0, 0);
        var path = root.AddComponent<BezierPath>();
        path.nodes = new[] { Child("A", root, Vector3.zero).transform, Child("B", root, new Vector3(0, 0, 5)).transform };

        // The root sits at (10, 0, 0) and B at local (0, 0, 5), so the indexer must give B's world
        // position (10, 0, 5), not its local one.
        Assert.Equal(new Vector3(10, 0, 5), path[1]);
        Assert.Equal(2, path.count);
        // reverseNodes comes back as B, A while nodes still starts with A, so the reversed array
        // is a separate one and nodes is left unchanged.
        Assert.Equal(new[] { "B", "A" }, Array.ConvertAll(path.reverseNodes, n => n.name));
        Assert.Equal("A", path.nodes[0].name);
    }

    [Fact]
    public void WrapPacksLinesByWidthDefaultAndFirstLineWidth()
    {
        // Each word keeps its following space and a break goes after that space. With width 15 the
        // first four words share a line, with no width all six fit on one line, and a first-line
        // width of 4 leaves only "aaa " on the first line.
        Assert.Equal("aaa bbb ccc ddd \neee fff ", SimpleTextWrap.Wrap("aaa bbb ccc ddd eee fff", 15));
        Assert.Equal("aaa bbb ccc ddd eee fff ", SimpleTextWrap.Wrap("aaa bbb ccc ddd eee fff"));
        Assert.Equal("aaa \nbbb ccc ddd \neee fff ", SimpleTextWrap.Wrap("aaa bbb ccc ddd eee fff", 15, 4));
    }

    [Fact]
    public void RandomAnimatorSwitchesAfterTheFirstWaitThenAboutEachInterval()
    {
        var go = Inactive("Animated");
        var animator = go.AddComponent<Animator>();
        var random = go.AddComponent<RandomAnimator>();
        random.TriggerInterval = 1;
        // Setting an interval of 1 reads back as 2, so the property raises that value.
        Assert.Equal(2, random.TriggerInterval);
        go.SetActive(true);

        // No trigger has fired after 1.9 s. After a further 2.2 s the "switch" trigger has fired,
        // and within 2.4 s more the "random" float has changed.
        EngineHost.Seconds(1.9f);
        Assert.Null(animator.LastTrigger);
        EngineHost.Seconds(2.2f);
        Assert.Equal("switch", animator.LastTrigger);
        float first = animator.GetFloat("random");
        EngineHost.Seconds(2.4f);
        Assert.NotEqual(first, animator.GetFloat("random"));
    }

    [Fact]
    public void ScrollingUVsMovesWhileVisibleAndWrapsPastOne()
    {
        var go = Inactive("Water");
        var renderer = go.AddComponent<Renderer>();
        var scrolling = go.AddComponent<ScrollingUVs>();
        scrolling.uvAnimationRate = new Vector2(0.5f, 0);
        go.SetActive(true);

        EngineHost.Visible(go, true);
        EngineHost.Seconds(1);
        // At 0.5 per second, one second moves the main texture's x offset to about 0.5.
        Assert.InRange(renderer.materials[0].GetTextureOffset("_MainTex").x, 0.45f, 0.55f);
        EngineHost.Seconds(2.5f);
        float wrapped = renderer.materials[0].GetTextureOffset("_MainTex").x;
        // 2.5 s more gives 0.5 + 1.25 = 1.75. The expected value near -0.25 means the offset is
        // brought back by 2 once it passes 1.
        Assert.InRange(wrapped, -0.3f, -0.2f);
        EngineHost.Visible(go, false);
        EngineHost.Seconds(1);
        // While the renderer is not visible the offset must not move at all, hence exact equality.
        Assert.Equal(wrapped, renderer.materials[0].GetTextureOffset("_MainTex").x);
    }

    [Fact]
    public void ShurikenFollowsItsTargetDespawnsOnceAndIsReused()
    {
        // The pool gets an inactive prefab registered under its own name, and Spawn("Shuriken")
        // finds it by that name.
        var pool = PoolManager.Pools.Create("effects");
        var prefab = Inactive("Shuriken");
        var particles = prefab.AddComponent<ParticleSystem>();
        particles.loop = false;
        particles.duration = 1.5f;
        prefab.AddComponent<SpawnableShuriken>();
        pool.prefabs[prefab.name] = prefab.transform;
        var target = new GameObject("Target");

        var shuriken = pool.Spawn("Shuriken").GetComponent<SpawnableShuriken>();
        int despawns = 0;
        shuriken.onDespawn += () => despawns++;
        shuriken.particleSystem.Play();
        shuriken.SetTarget(target.transform);
        target.transform.position = new Vector3(4, 0, 4);
        EngineHost.Frame();
        // After one frame the shuriken stands exactly on the target it follows.
        Assert.Equal(new Vector3(4, 0, 4), shuriken.transform.position);
        // Switching the target off makes the shuriken despawn within a second. onDespawn must fire
        // exactly once, not on every later frame.
        target.SetActive(false);
        EngineHost.Seconds(1);
        Assert.False(pool.IsSpawned(shuriken.transform));
        Assert.Equal(1, despawns);

        var again = pool.Spawn("Shuriken").GetComponent<SpawnableShuriken>();
        // Spawn hands back the same despawned instance rather than a new copy.
        Assert.Same(shuriken, again);
        again.particleSystem.Play();
        // Without a target the shuriken lives as long as its particles: still spawned 1 s after
        // Play, gone by 2.5 s, given a duration of 1.5 s and no loop.
        EngineHost.Seconds(1);
        Assert.True(pool.IsSpawned(again.transform));
        EngineHost.Seconds(1.5f);
        Assert.False(pool.IsSpawned(again.transform));
    }

    [Fact]
    public void SpawnableUIDespawnsBackUnderItsPool()
    {
        var pool = PoolManager.Pools.Create("ui");
        var prefab = Inactive("Badge");
        prefab.AddComponent<SpawnableUI>();
        pool.prefabs[prefab.name] = prefab.transform;

        var badge = pool.Spawn("Badge").GetComponent<SpawnableUI>();
        // Detaching the badge first shows that Despawn itself puts it back under the pool's
        // transform.
        badge.transform.SetParent(null, false);
        badge.Despawn();

        Assert.False(pool.IsSpawned(badge.transform));
        Assert.Same(pool.transform, badge.transform.parent);
    }

    [Fact]
    public void VignetteFadesUpToTheEditorAlphaAndHidesToDisabled()
    {
        var go = Inactive("Vignette");
        var image = go.AddComponent<Image>();
        image.color = new Color(0, 0, 0, 0.6f);
        image.enabled = false;
        var vignette = go.AddComponent<GUIVignette>();
        vignette.Image = image;
        vignette.Alpha = go.AddComponent<FloatLinearTweener>();
        go.SetActive(true);
        // On activation the alpha starts at 0, even though the Image was set to 0.6. That 0.6 is
        // the level Show later fades up to.
        Assert.Equal(0, image.color.a);

        GUIVignette.Show();
        EngineHost.Seconds(0.5f);
        // Half a second gives about 0.3, half of 0.6, so the linear fade up lasts about one
        // second.
        Assert.InRange(image.color.a, 0.25f, 0.35f);
        EngineHost.Seconds(0.6f);
        Assert.Equal(0.6f, image.color.a, 3);

        // After Hide(2) the Image stays enabled while it fades, reaches alpha 0 within 0.6 s, and
        // is disabled only then.
        GUIVignette.Hide(2);
        EngineHost.Seconds(0.25f);
        Assert.True(image.enabled);
        EngineHost.Seconds(0.35f);
        Assert.Equal(0, image.color.a, 3);
        Assert.False(image.enabled);
    }

    [Fact]
    public void JumpingPopsInThenBouncesWithSquash()
    {
        var go = Inactive("Hopper");
        go.AddComponent<AnimJumping>().JumpHeight = 1;
        go.SetActive(true);
        // The object starts at scale zero on activation and has popped to full scale within 0.15
        // s.
        Assert.Equal(Vector3.zero, go.transform.localScale);
        EngineHost.Seconds(0.15f);
        Assert.True(Vector3.Distance(Vector3.one, go.transform.localScale) < 0.001f);

        float highest = 0, lowestScale = 1;
        // Over 240 frames, the hop with JumpHeight 1 must peak between 0.9 and 1 and squash the y
        // scale to between 0.85 and 0.9.
        for (int i = 0; i < 8 * 30; i++)
        {
            EngineHost.Frame();
            highest = Mathf.Max(highest, go.transform.localPosition.y);
            lowestScale = Mathf.Min(lowestScale, go.transform.localScale.y);
        }
        Assert.InRange(highest, 0.9f, 1f);
        Assert.InRange(lowestScale, 0.85f, 0.9f);

        // The object waits until it is at least half a unit up, then is switched off and on, which
        // must put it back on the ground.
        while (go.transform.localPosition.y < 0.5f)
            EngineHost.Frame();
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal(Vector3.zero, go.transform.localPosition);
    }

    [Fact]
    public void PresentRestoresItsPoseAndThrowsItsLidWhenOpened()
    {
        var present = Inactive("Present");
        var box = Child("Box", present, Vector3.zero);
        var lid = Child("Lid", box, new Vector3(0, 1, 0));
        var tree = present.AddComponent<ChristmasTreePresent>();
        tree.Target = box.transform;
        tree.Top = lid.transform;
        present.SetActive(true);

        // After three seconds of jumping, SetIdle must return the box and the lid to their
        // starting local positions.
        tree.SetJumping();
        EngineHost.Seconds(3);
        tree.SetIdle();
        Assert.Equal(Vector3.zero, box.transform.localPosition);
        Assert.Equal(new Vector3(0, 1, 0), lid.transform.localPosition);

        // Opening hides the lid within 0.6 s and launches an ObjectParticle with no parent and
        // above height 1. That particle is destroyed within 2.5 s more, and a destroyed object
        // converts to false.
        tree.OpenUp();
        EngineHost.Seconds(0.6f);
        Assert.False(lid.activeSelf);
        var flying = UnityEngine.Object.FindObjectOfType<ObjectParticle>();
        Assert.Null(flying.transform.parent);
        Assert.True(flying.transform.position.y > 1);
        EngineHost.Seconds(2.5f);
        Assert.False(flying);
    }

    [Fact]
    public void ProgressBarPlacesTheArrowAndStepsToTheNewFill()
    {
        var go = Inactive("Bar");
        var arrow = Child("Arrow", go, Vector3.zero);
        var text = Child("Count", go, Vector3.zero).AddComponent<Text>();
        var bar = go.AddComponent<StorageProgressBar>();
        EngineHost.SetField(bar, "count", text);
        EngineHost.SetField(bar, "arrow", arrow.transform);
        bar.min = -1;
        bar.max = 1;
        go.SetActive(true);

        // calcProgress(3, 10) gives 0.3, so the arrow's x is min + (max - min) × 0.3 = -1 + 2 ×
        // 0.3 = -0.4.
        bar.calcProgress(3, 10);
        Assert.Equal("3/10", text.text);
        Assert.Equal(-0.4f, arrow.transform.localPosition.x, 3);

        // The coroutine sets the text at once but moves progress from 0.3 toward 0.7 over frames.
        // It is about halfway after 20 frames and at 0.7 after 60 in all.
        bar.StartCoroutine(bar.CalcCorotuineProgress(7, 10));
        Assert.Equal("7/10", text.text);
        EngineHost.Frames(20);
        Assert.InRange(bar.progress, 0.4f, 0.6f);
        EngineHost.Frames(40);
        Assert.InRange(bar.progress, 0.7f, 0.72f);
        // 5000 of 10000 ends at exactly 0.5, so large counts give the plain ratio.
        bar.StartCoroutine(bar.CalcCorotuineProgress(5000, 10000));
        EngineHost.Frames(30);
        Assert.Equal(0.5f, bar.progress);
    }

    [Fact]
    public void StatisticTagsKeepTheirPositionsWithTheAppendedMembers()
    {
        // Pins the byte values of these members, so that members added to StatisticTag go after
        // them rather than shifting them.
        Assert.Equal(28, (byte)StatisticTag.HIRE);
        Assert.Equal(29, (byte)StatisticTag.PLAYER_BUYING_SPEEDUP);
    }
}
