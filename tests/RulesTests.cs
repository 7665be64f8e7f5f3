/*
 * Checks game rules through the game's own classes: object scores, stage goals and finish checks,
 * bead-type lookup with its fallback, and bead recharge on a timer. Parallel test runs are turned
 * off for the assembly, and each test starts from Game.Fresh, because the tests share static
 * GlobalManager fields, Time.timeScale and singleton instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Rules the jobs rest on, through the game's own classes on the engine stand-in.</summary>
public class RulesTests
{
    public RulesTests() => Game.Fresh();

    static void Frames(float seconds)
    {
        for (int i = 0; i < seconds / Time.step; i++) PlayerLoop.Step();
    }

    [Fact]
    public void ScoringAndFinishRules()
    {
        // Object1 scores 10, while Object6 and the exit object score nothing.
        Assert.Equal(10, GlobalManager.ObjectScore(eOBJ.Object1));
        Assert.Equal(0, GlobalManager.ObjectScore(eOBJ.Object6));
        Assert.Equal(0, GlobalManager.ObjectScore(eOBJ.ExitObject));

        // After SetStageGoal, stage 1 needs a score of 20: Finish_result fails at 19 and passes at
        // 20.
        GlobalManager.SetStageGoal();
        GlobalManager.StageNum = 1;
        GlobalManager.Score = 19;
        Assert.False(GlobalManager.Finish_result());
        GlobalManager.Score = 20;
        Assert.True(GlobalManager.Finish_result());

        // IsFinishResult is false with no list, compares the score with the listed goal when there
        // is one, and is false for stage 2, which has no entry and whose goal reads 0.
        GlobalManager.StageGoalList = null;
        Assert.False(GlobalManager.IsFinishResult());
        GlobalManager.StageGoalList = new List<Goal> { new Goal { Stage = 1, Score = 20 } };
        Assert.True(GlobalManager.IsFinishResult());
        GlobalManager.Score = 19;
        Assert.False(GlobalManager.IsFinishResult());
        GlobalManager.StageNum = 2;
        Assert.Equal(0, GlobalManager.GetStageGoalScore(2));
        Assert.False(GlobalManager.IsFinishResult());
    }

    [Fact]
    public void BeadTypesStayInsideTheirBounds()
    {
        GameObject particle1 = Prefab.Parse("Spark1 | ParticleSystem", true);
        GameObject particle2 = Prefab.Parse("Spark2 | ParticleSystem", true);
        GlobalManager.BeadType = eItemType.BeadType_1;
        var pool = new GameObject("Pool");
        // The pool stays inactive while its components are added and wired, so they become active
        // with beadData and both particles already set.
        pool.SetActive(false);
        var data = pool.AddComponent<BeadData>();
        data.beadObjectGroup.Add(new BeadData.BeadObjectGroup { beadType = eItemType.BeadType_1, prefabNormalParticleObject = particle1, prefabFeverPrticleObject = particle1 });
        data.beadObjectGroup.Add(new BeadData.BeadObjectGroup { beadType = eItemType.BeadType_2, prefabNormalParticleObject = particle2, prefabFeverPrticleObject = particle2 });
        var manager = pool.AddComponent<ObjectPoolManager>();
        manager.beadData = data;
        manager.NormalParticle = particle1;
        manager.FeverParticle = particle1;
        pool.SetActive(true);

        // Lookup finds only the groups that were added, so BeadType_3, Bead and BeadType_Max give
        // null.
        Assert.NotNull(data.GetBeadObjectGroup(eItemType.BeadType_2));
        Assert.Null(data.GetBeadObjectGroup(eItemType.BeadType_Max));
        Assert.Null(data.GetBeadObjectGroup(eItemType.Bead));
        Assert.Null(data.GetBeadObjectGroup(eItemType.BeadType_3));

        manager.BallChange(eItemType.BeadType_2);
        Assert.Equal("Spark2(Clone)", manager.GetNormalParticle().name);
        // A type with no group falls back to BeadType_1 and its particle.
        manager.BallChange(eItemType.BeadType_4);
        Assert.Equal(eItemType.BeadType_1, manager.ballType);
        Assert.Equal("Spark1(Clone)", manager.GetNormalParticle().name);
    }

    [Fact]
    public void BeadsRechargeBelowTwentyOnRealTime()
    {
        GlobalManager.BeadCount = 18;
        // The next bead is due 3 s from now, and timeScale 0 does not stop the timer, so it runs
        // on real time.
        GlobalManager.BeadUpdateTime = DateTime.Now.AddSeconds(3);
        MonoSingleton<GameTimeData>.Instance.BeadTimerStart(true);
        Time.timeScale = 0f;

        // At 2 s no bead has arrived. At 4 s one has, and the timer restarts near 5 minutes.
        Frames(2f);
        Assert.Equal(18, GlobalManager.BeadCount);
        Frames(2f);
        Assert.Equal(19, GlobalManager.BeadCount);
        Assert.True(MonoSingleton<GameTimeData>.Instance.GetBeadTimer() > TimeSpan.FromMinutes(4.9));

        // At 20 beads no recharge happens, and the timer shows a full 5 minutes.
        GlobalManager.BeadCount = 20;
        Frames(2f);
        Assert.Equal(20, GlobalManager.BeadCount);
        Assert.Equal(TimeSpan.FromMinutes(5), MonoSingleton<GameTimeData>.Instance.GetBeadTimer());
        MonoSingleton<GameTimeData>.Instance.BeadTimerStop();
    }
}
