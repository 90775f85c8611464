using System;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Plugins;

/// <summary>
/// The animation and effect scripts in a small scene.
/// </summary>
public static class EffectsExample
{
    static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3))
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static void Run()
    {
        EngineHost.Start();

        // BezierPath: three nodes under a path moved to x = 10.
        var pathObject = Make("Path", null, new Vector3(10, 0, 0));
        var path = pathObject.AddComponent<BezierPath>();
        path.nodes = new[] { Make("A", pathObject.transform, new Vector3(0, 0, 0)).transform, Make("B", pathObject.transform, new Vector3(5, 0, 5)).transform, Make("C", pathObject.transform, new Vector3(10, 0, 0)).transform };
        Console.WriteLine("BezierPath: count {0}, node 1 at {1}, reversed {2}", path.count, path[1], string.Join(",", Array.ConvertAll(path.reverseNodes, n => n.name)));

        // SimpleTextWrap.
        string text = "the boat brings the cargo back to port";
        Console.WriteLine("Wrap default:\n" + SimpleTextWrap.Wrap(text));
        Console.WriteLine("Wrap 16:\n" + SimpleTextWrap.Wrap(text, 16));
        Console.WriteLine("Wrap 16, first 6:\n" + SimpleTextWrap.Wrap(text, 16, 6));

        // RandomAnimator: the switches over 12 seconds.
        var animated = Make("Animated");
        animated.SetActive(false);
        var animator = animated.AddComponent<Animator>();
        var randomAnimator = animated.AddComponent<RandomAnimator>();
        randomAnimator.TriggerInterval = 1;
        Console.WriteLine("RandomAnimator: TriggerInterval set to 1 reads {0}", randomAnimator.TriggerInterval);
        animated.SetActive(true);
        float last = animator.GetFloat("random");
        for (int frame = 0; frame < 12 * 30; frame++)
        {
            EngineHost.Frame();
            if (animator.GetFloat("random") != last)
            {
                last = animator.GetFloat("random");
                Console.WriteLine("RandomAnimator: at {0:0.00}s random = {1:0.00}, trigger \"{2}\"", Time.time, last, animator.LastTrigger);
            }
        }

        // ScrollingUVs.
        var water = Make("Water");
        water.SetActive(false);
        var renderer = water.AddComponent<Renderer>();
        var scrolling = water.AddComponent<ScrollingUVs>();
        scrolling.uvAnimationRate = new Vector2(0.5f, 0);
        water.SetActive(true);
        EngineHost.Visible(water, true);
        EngineHost.Seconds(1);
        Console.WriteLine("ScrollingUVs: visible 1 s, offset {0}", renderer.materials[0].GetTextureOffset("_MainTex"));
        EngineHost.Seconds(2.5f);
        Console.WriteLine("ScrollingUVs: visible 3.5 s, offset {0} (wrapped past 1)", renderer.materials[0].GetTextureOffset("_MainTex"));
        EngineHost.Visible(water, false);
        EngineHost.Seconds(1);
        Console.WriteLine("ScrollingUVs: invisible 1 s more, offset {0}", renderer.materials[0].GetTextureOffset("_MainTex"));

        // Spawnables from a pool.
        var pool = PoolManager.Pools.Create("effects");
        var shurikenPrefab = Make("Shuriken");
        shurikenPrefab.SetActive(false);
        var particles = shurikenPrefab.AddComponent<ParticleSystem>();
        particles.loop = false;
        particles.duration = 1.5f;
        shurikenPrefab.AddComponent<SpawnableShuriken>();
        pool.prefabs[shurikenPrefab.name] = shurikenPrefab.transform;
        var uiPrefab = Make("Badge");
        uiPrefab.SetActive(false);
        uiPrefab.AddComponent<SpawnableUI>();
        pool.prefabs[uiPrefab.name] = uiPrefab.transform;

        var target = Make("Target", null, new Vector3(1, 2, 3));
        var shuriken = pool.Spawn("Shuriken").GetComponent<SpawnableShuriken>();
        int despawns = 0;
        shuriken.onDespawn += () => despawns++;
        shuriken.particleSystem.Play();
        shuriken.SetTarget(target.transform);
        target.transform.position = new Vector3(4, 0, 4);
        EngineHost.Frame();
        Console.WriteLine("Shuriken: follows its target to {0}", shuriken.transform.position);
        target.SetActive(false);
        EngineHost.Frame();
        Console.WriteLine("Shuriken: target gone, spawned {0}, onDespawn fired {1}", pool.IsSpawned(shuriken.transform), despawns);
        var again = pool.Spawn("Shuriken").GetComponent<SpawnableShuriken>();
        again.particleSystem.Play();
        Console.WriteLine("Shuriken: spawned again, same copy reused {0}", again == shuriken);
        EngineHost.Seconds(1);
        Console.WriteLine("Shuriken: particles alive after 1 s, spawned {0}", pool.IsSpawned(again.transform));
        EngineHost.Seconds(1.5f);
        Console.WriteLine("Shuriken: particles dead after 2.5 s, spawned {0}", pool.IsSpawned(again.transform));
        var badge = pool.Spawn("Badge").GetComponent<SpawnableUI>();
        badge.Despawn();
        Console.WriteLine("SpawnableUI: despawned, spawned {0}, back under the pool {1}", pool.IsSpawned(badge.transform), badge.transform.parent == pool.transform);

        // GUIVignette.
        var vignetteObject = Make("Vignette");
        vignetteObject.SetActive(false);
        var image = vignetteObject.AddComponent<Image>();
        image.color = new Color(0, 0, 0, 0.6f);
        image.enabled = false;
        var vignette = vignetteObject.AddComponent<GUIVignette>();
        vignette.Image = image;
        vignette.Alpha = vignetteObject.AddComponent<FloatLinearTweener>();
        vignetteObject.SetActive(true);
        GUIVignette.Show();
        EngineHost.Seconds(0.5f);
        Console.WriteLine("GUIVignette: Show, after 0.5 s alpha {0:0.00}", image.color.a);
        EngineHost.Seconds(0.6f);
        Console.WriteLine("GUIVignette: after 1.1 s alpha {0:0.00} (the editor's), enabled {1}", image.color.a, image.enabled);
        GUIVignette.Hide(2);
        EngineHost.Seconds(0.6f);
        Console.WriteLine("GUIVignette: Hide, after 0.6 s alpha {0:0.00}, enabled {1}", image.color.a, image.enabled);

        // AnimJumping.
        var hopper = Make("Hopper");
        hopper.SetActive(false);
        hopper.AddComponent<AnimJumping>();
        hopper.SetActive(true);
        EngineHost.Frame();
        Console.WriteLine("AnimJumping: popping in, scale {0}", hopper.transform.localScale);
        float highest = 0, lowestScaleY = 1;
        for (int frame = 0; frame < 8 * 30; frame++)
        {
            EngineHost.Frame();
            highest = Mathf.Max(highest, hopper.transform.localPosition.y);
            lowestScaleY = Mathf.Min(lowestScaleY, hopper.transform.localScale.y);
        }
        Console.WriteLine("AnimJumping: in 8 s it jumped to {0:0.00} and squashed to {1:0.00}", highest, lowestScaleY);

        // ChristmasTreePresent.
        var present = Make("Present");
        present.SetActive(false);
        var box = Make("Box", present.transform);
        var lid = Make("Lid", box.transform, new Vector3(0, 1, 0));
        var tree = present.AddComponent<ChristmasTreePresent>();
        tree.Target = box.transform;
        tree.Top = lid.transform;
        present.SetActive(true);
        tree.SetJumping();
        EngineHost.Seconds(3);
        Console.WriteLine("Present: jumping, box at {0}, lid at {1}", box.transform.localPosition, lid.transform.localPosition);
        tree.SetIdle();
        Console.WriteLine("Present: idle, box at {0}, lid at {1}", box.transform.localPosition, lid.transform.localPosition);
        tree.OpenUp();
        EngineHost.Seconds(0.6f);
        var flying = UnityEngine.Object.FindObjectOfType<ObjectParticle>();
        Console.WriteLine("Present: opened, real lid active {0}, flying lid {1} at {2}", lid.activeSelf, flying.name, flying.transform.position);
        EngineHost.Seconds(2.5f);
        Console.WriteLine("Present: the flying lid is gone {0}", !flying);

        // StorageProgressBar.
        var bar = Make("StorageBar");
        bar.SetActive(false);
        var arrow = Make("Arrow", bar.transform);
        var label = Make("Count", bar.transform).AddComponent<Text>();
        var progressBar = bar.AddComponent<StorageProgressBar>();
        EngineHost.SetField(progressBar, "count", label);
        EngineHost.SetField(progressBar, "arrow", arrow.transform);
        progressBar.min = -1;
        progressBar.max = 1;
        bar.SetActive(true);
        progressBar.calcProgress(3, 10);
        Console.WriteLine("StorageProgressBar: \"{0}\", arrow at x {1:0.00}", label.text, arrow.transform.localPosition.x);
        progressBar.StartCoroutine(progressBar.CalcCorotuineProgress(7, 10));
        EngineHost.Frames(20);
        Console.WriteLine("StorageProgressBar: \"{0}\", stepping, progress {1:0.00}", label.text, progressBar.progress);
        EngineHost.Frames(40);
        Console.WriteLine("StorageProgressBar: done, progress {0:0.00}", progressBar.progress);

        // StorageCategories and StatisticTag are data.
        var category = new StorageCategories { Name = "Goods" };
        Console.WriteLine("StorageCategories: {0} with {1} filter slot(s); StatisticTag.HIRE = {2}, TRADE = {3}", category.Name, category.Filters.Length, (byte)StatisticTag.HIRE, (byte)StatisticTag.TRADE);
    }
}
