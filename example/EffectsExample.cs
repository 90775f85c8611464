using System;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Plugins;

/// <summary>
/// The animation and effect scripts in a small scene.
/// </summary>
public static class EffectsExample
{
    static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3), bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static void Print(string format, params object[] args)
    {
        Console.WriteLine(format, args);
    }

    public static void Run()
    {
        EngineHost.Start();

        var pathObject = Make("Path", null, new Vector3(10, 0, 0));
        var path = pathObject.AddComponent<BezierPath>();
        path.nodes = new[] { Make("A", pathObject.transform).transform, Make("B", pathObject.transform, new Vector3(5, 0, 5)).transform, Make("C", pathObject.transform, new Vector3(10, 0, 0)).transform };
        Print("BezierPath: count {0}, node 1 at {1}, reversed {2}", path.count, path[1], string.Join(",", Array.ConvertAll(path.reverseNodes, n => n.name)));

        string text = "the boat brings the cargo back to port";
        Print("Wrap default:\n{0}\nWrap 16:\n{1}\nWrap 16, first 6:\n{2}", SimpleTextWrap.Wrap(text), SimpleTextWrap.Wrap(text, 16), SimpleTextWrap.Wrap(text, 16, 6));

        var animated = Make("Animated", active: false);
        var animator = animated.AddComponent<Animator>();
        var randomAnimator = animated.AddComponent<RandomAnimator>();
        randomAnimator.TriggerInterval = 1;
        Print("RandomAnimator: TriggerInterval set to 1 reads {0}", randomAnimator.TriggerInterval);
        animated.SetActive(true);
        float last = animator.GetFloat("random");
        for (int frame = 0; frame < 12 * 30; frame++)
        {
            EngineHost.Frame();
            if (animator.GetFloat("random") != last)
            {
                last = animator.GetFloat("random");
                Print("RandomAnimator: at {0:0.00}s random = {1:0.00}, trigger \"{2}\"", Time.time, last, animator.LastTrigger);
            }
        }

        var water = Make("Water", active: false);
        var material = water.AddComponent<Renderer>().materials[0];
        water.AddComponent<ScrollingUVs>().uvAnimationRate = new Vector2(0.5f, 0);
        water.SetActive(true);
        EngineHost.Visible(water, true);
        EngineHost.Seconds(1);
        Print("ScrollingUVs: visible 1 s, offset {0}", material.GetTextureOffset("_MainTex"));
        EngineHost.Seconds(2.5f);
        Print("ScrollingUVs: visible 3.5 s, offset {0} (wrapped past 1)", material.GetTextureOffset("_MainTex"));
        EngineHost.Visible(water, false);
        EngineHost.Seconds(1);
        Print("ScrollingUVs: invisible 1 s more, offset {0}", material.GetTextureOffset("_MainTex"));

        var pool = PoolManager.Pools.Create("effects");
        var shurikenPrefab = Make("Shuriken", active: false);
        shurikenPrefab.AddComponent<ParticleSystem>().duration = 1.5f;
        shurikenPrefab.AddComponent<SpawnableShuriken>();
        pool.prefabs["Shuriken"] = shurikenPrefab.transform;
        var badgePrefab = Make("Badge", active: false);
        badgePrefab.AddComponent<SpawnableUI>();
        pool.prefabs["Badge"] = badgePrefab.transform;
        var target = Make("Target", null, new Vector3(1, 2, 3));
        var shuriken = pool.Spawn("Shuriken").GetComponent<SpawnableShuriken>();
        int despawns = 0;
        shuriken.onDespawn += () => despawns++;
        shuriken.SetTarget(target.transform);
        target.transform.position = new Vector3(4, 0, 4);
        EngineHost.Frame();
        Print("Shuriken: follows its target to {0}", shuriken.transform.position);
        target.SetActive(false);
        EngineHost.Frame();
        Print("Shuriken: target gone, spawned {0}, onDespawn fired {1}", pool.IsSpawned(shuriken.transform), despawns);
        var again = pool.Spawn("Shuriken").GetComponent<SpawnableShuriken>();
        Print("Shuriken: spawned again, same copy reused {0}", again == shuriken);
        EngineHost.Seconds(1);
        Print("Shuriken: particles alive after 1 s, spawned {0}", pool.IsSpawned(again.transform));
        EngineHost.Seconds(1.5f);
        Print("Shuriken: particles dead after 2.5 s, spawned {0}", pool.IsSpawned(again.transform));
        var badge = pool.Spawn("Badge").GetComponent<SpawnableUI>();
        badge.Despawn();
        Print("SpawnableUI: despawned, spawned {0}, back under the pool {1}", pool.IsSpawned(badge.transform), badge.transform.parent == pool.transform);

        var vignetteObject = Make("Vignette", active: false);
        var image = vignetteObject.AddComponent<Image>();
        image.color = new Color(0, 0, 0, 0.6f);
        image.enabled = false;
        var vignette = vignetteObject.AddComponent<GUIVignette>();
        vignette.Image = image;
        vignette.Alpha = vignetteObject.AddComponent<FloatLinearTweener>();
        vignetteObject.SetActive(true);
        GUIVignette.Show();
        EngineHost.Seconds(0.5f);
        Print("GUIVignette: Show, after 0.5 s alpha {0:0.00}", image.color.a);
        EngineHost.Seconds(0.6f);
        Print("GUIVignette: after 1.1 s alpha {0:0.00} (the editor's), enabled {1}", image.color.a, image.enabled);
        GUIVignette.Hide(2);
        EngineHost.Seconds(0.6f);
        Print("GUIVignette: Hide, after 0.6 s alpha {0:0.00}, enabled {1}", image.color.a, image.enabled);

        var hopper = Make("Hopper", active: false);
        hopper.AddComponent<AnimJumping>();
        hopper.SetActive(true);
        EngineHost.Frame();
        Print("AnimJumping: popping in, scale {0}", hopper.transform.localScale);
        float highest = 0, lowestScaleY = 1;
        for (int frame = 0; frame < 8 * 30; frame++)
        {
            EngineHost.Frame();
            highest = Mathf.Max(highest, hopper.transform.localPosition.y);
            lowestScaleY = Mathf.Min(lowestScaleY, hopper.transform.localScale.y);
        }
        Print("AnimJumping: in 8 s it jumped to {0:0.00} and squashed to {1:0.00}", highest, lowestScaleY);

        var present = Make("Present", active: false);
        var box = Make("Box", present.transform);
        var lid = Make("Lid", box.transform, new Vector3(0, 1, 0));
        var tree = present.AddComponent<ChristmasTreePresent>();
        tree.Target = box.transform;
        tree.Top = lid.transform;
        present.SetActive(true);
        tree.SetJumping();
        EngineHost.Seconds(1.2f);
        Print("Present: jumping, box at {0}, lid at {1}", box.transform.localPosition, lid.transform.localPosition);
        tree.SetIdle();
        Print("Present: idle, box at {0}, lid at {1}", box.transform.localPosition, lid.transform.localPosition);
        tree.OpenUp();
        EngineHost.Seconds(0.6f);
        var flying = UnityEngine.Object.FindObjectOfType<ObjectParticle>();
        Print("Present: opened, real lid active {0}, flying lid {1} at {2}", lid.activeSelf, flying.name, flying.transform.position);
        EngineHost.Seconds(2.5f);
        Print("Present: the flying lid is gone {0}", !flying);

        var bar = Make("StorageBar", active: false);
        var arrow = Make("Arrow", bar.transform);
        var label = Make("Count", bar.transform).AddComponent<Text>();
        var progressBar = bar.AddComponent<StorageProgressBar>();
        EngineHost.SetField(progressBar, "count", label);
        EngineHost.SetField(progressBar, "arrow", arrow.transform);
        progressBar.min = -1;
        progressBar.max = 1;
        bar.SetActive(true);
        progressBar.calcProgress(3, 10);
        Print("StorageProgressBar: \"{0}\", arrow at x {1:0.00}", label.text, arrow.transform.localPosition.x);
        progressBar.StartCoroutine(progressBar.CalcCorotuineProgress(7, 10));
        EngineHost.Frames(20);
        Print("StorageProgressBar: \"{0}\", stepping, progress {1:0.00}", label.text, progressBar.progress);
        EngineHost.Frames(40);
        Print("StorageProgressBar: done, progress {0:0.00}", progressBar.progress);

        Print("StorageCategories: {0} filter slot(s); StatisticTag.HIRE = {1}, TRADE = {2}", new StorageCategories().Filters.Length, (byte)StatisticTag.HIRE, (byte)StatisticTag.TRADE);
    }
}
