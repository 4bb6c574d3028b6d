/*
 * Checks the finer rules behind the job tests, using the same Play helpers and counting exact
 * lines of captured output. Where a generator is needed, the test waits in the menu before Start
 * so that one is already placed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using static UnityEngine.Host;

// The rules and branches the jobs rest on.
public class RuleTests {
    /// <summary>
    /// Compares whole trimmed lines, so "sound: death" does not also count "sound: enemy death".
    /// </summary>
    static int Count(string line) {
        return Output.Split('\n').Count(l => l.Trim() == line);
    }

    [Fact]
    public void HitSoundWaitsItsIntervalHealIsCappedAndTheDeadStayDead() {
        Launch();
        Start();
        Frames(60);
        // Two hits in the same frame play the hit sound once; after 31 frames the next hit plays
        // it again.
        Player.Hit(10);
        Player.Hit(10);
        Assert.Equal(1, Count("sound: hit"));
        Frames(31);
        Player.Hit(10);
        Assert.Equal(2, Count("sound: hit"));
        // Healing never raises health above maxHealth.
        Player.Heal(100);
        Assert.Equal(Player.maxHealth, Player.health);
        // An oversized hit clamps health to 0 and plays the death sound once; a later hit adds no
        // second death sound.
        Player.Hit(1000);
        Player.Hit(10);
        Assert.Equal(0, Player.health);
        Assert.Equal(1, Count("sound: death"));
        // Heal still raises a dead player's health to 50, but does not revive the player.
        Player.Heal(50);
        Assert.Equal(50, Player.health);
        Assert.False(Player.isAlive);
    }

    [Fact]
    public void SpawnIntervalRampsToItsEndAndTheSixthGeneratorReusesTheFirst() {
        Launch();
        Start();
        var spawned = new List<WHGeneratorScript>();
        float halfway = 0;
        // 660 rounds of 10 frames each disable every new generator and record it. The rate read
        // after round 300 (3000 frames) is 3, and by 6600 frames it has reached 1.
        for(int i = 0; i < 660; i++) {
            Frames(10);
            foreach(var generator in Active<WHGeneratorScript>()) {
                spawned.Add(generator);
                generator.Disable();
            }
            if(i == 299)
                halfway = Game.enemySpawRate;
        }
        Assert.Equal(3, halfway, 2);
        Assert.Equal(1, Game.enemySpawRate);
        // The first five generators are distinct objects, and the sixth is the first object again.
        Assert.Equal(5, spawned.Take(5).Distinct().Count());
        Assert.Same(spawned[0], spawned[5]);
    }

    [Fact]
    public void ArrowPointsAtTheGeneratorOnlyBeyondFifteenUnits() {
        Launch();
        Frames(300);
        Start();
        Frames(2);
        var x = Assert.Single(Active<WHGeneratorScript>()).transform.position.x;
        var arrow = Game.enemyIndicator.transform;
        // 16 units right of the generator the arrow's x scale is -1, and 16 units left it is 1. At
        // 14 units it is hidden with zero scale.
        PlaceRoot(x + 16, 0);
        Frames(2);
        Assert.Equal(-1, arrow.localScale.x);
        PlaceRoot(x - 16, 0);
        Frames(2);
        Assert.Equal(1, arrow.localScale.x);
        PlaceRoot(x - 14, 0);
        Frames(2);
        Assert.Equal(Vector3.zero, arrow.localScale);
    }

    [Fact]
    public void EdgeAndGeneratorBounceTheirOwnWaysAndTheCoreKills() {
        Launch();
        Frames(300);
        Start();
        Frames(2);
        // At the top edge, a velocity of (1, 2) comes back with x still positive and y/x near -2,
        // so only y is reversed.
        PlaceRoot(0, 6);
        Body.velocity = new Vector2(1, 2);
        Frames(2);
        Assert.True(Body.velocity.x > 0);
        Assert.Equal(-2, Body.velocity.y / Body.velocity.x, 1);
        PlaceRoot(0, 0);
        Frames(60);
        var generator = Assert.Single(Active<WHGeneratorScript>()).transform.position;
        // 1.2 units right of the generator, the same velocity comes back with x negative and y/x
        // near 2, so both components flip. Health is left at 25.
        PlaceRoot(generator.x + 1.2f, generator.y);
        Body.velocity = new Vector2(1, 2);
        Frames(2);
        Assert.True(Body.velocity.x < 0);
        Assert.Equal(2, Body.velocity.y / Body.velocity.x, 1);
        Assert.Equal(25, Player.health);
        // Standing on the generator's centre kills the player outright.
        generator = Active<WHGeneratorScript>()[0].transform.position;
        PlaceRoot(generator.x, generator.y);
        Frames(2);
        Assert.False(Player.isAlive);
    }

    [Fact]
    public void GeneratorShotToZeroPlaysItsDeathAndIsHidden() {
        Launch();
        Frames(300);
        Start();
        Frames(60);
        var generator = Assert.Single(Active<WHGeneratorScript>());
        // From 4 units right of the generator, two shots two frames apart bring it to zero. Its
        // death sound plays once, and 30 frames later it is inactive while the run continues.
        PlaceRoot(generator.transform.position.x + 4, generator.transform.position.y);
        Frames(1, "Fire1");
        Frames(1);
        Frames(1, "Fire1");
        Frames(20);
        Assert.False(generator.isAlive);
        Assert.Equal(1, Count("sound: enemy death"));
        Frames(30);
        Assert.Empty(Active<WHGeneratorScript>());
        Assert.Equal(GameState.MAINGAMELOOP, Game.CurrentGameState);
    }

    [Fact]
    public void WallsPullThePlayerOutwardAndTheCameraStopsAtItsBound() {
        Launch();
        Start();
        // Near x = ±19, the body gains velocity away from the centre within 10 frames. After 120
        // more frames the camera stops at x = 20.
        PlaceRoot(-19, 0);
        Frames(10);
        Assert.True(Body.velocity.x < 0);
        PlaceRoot(19, 0);
        Frames(10);
        Assert.True(Body.velocity.x > 0);
        Frames(120);
        Assert.Equal(20, Scene.Camera.transform.position.x);
    }
}
