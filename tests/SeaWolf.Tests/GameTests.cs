/*
 * Checks the game end to end: each test hands a lambda to GameDriver.Play, which runs it against a
 * fresh Game1 and rethrows any failure on the test thread. The lambdas step frames with Frames,
 * Press and Until, and read private Game1 fields by name through Get, so a renamed field fails
 * only at run time. The GameMode values asserted here are 1 while the titles rise, 2 while waiting
 * for a team key, 4 in play and 5 after the last missile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SeaWolf.Tests
{
    public class GameTests
    {
        [Fact]
        public void TitlesRiseAndWaitForATeam()
        {
            GameDriver.Play(g =>
            {
                Assert.Equal(1, g.Mode);
                // The titles start below their resting row and rise to a GameTitleY of 150 by the
                // time mode 2 begins.
                int startY = g.Get<int>("GameTitleY");
                g.Until(() => g.Mode == 2, 200);
                Assert.True(startY > 150);
                Assert.Equal(150, g.Get<int>("GameTitleY"));

                // Thirty more frames without a key leave the game waiting, still with no boats.
                g.Frames(30);
                Assert.Equal(2, g.Mode);
                Assert.Empty(g.Get<List<Boat>>("myBoats"));
            });
        }

        [Theory]
        [InlineData(Keys.R, 1)]
        [InlineData(Keys.B, 2)]
        public void ATeamKeyStartsAGameWith100Missiles(Keys key, int team)
        {
            GameDriver.Play(g =>
            {
                // R gives team 1 and B team 2, and each new game starts with 100 missiles and no
                // score.
                g.StartGame(key);
                Assert.Equal(team, g.Get<int>("intMyTeam"));
                Assert.Equal(100, g.Get<int>("intMisslesLeft"));
                Assert.Equal(0, g.Get<int>("intScore"));
            });
        }

        [Fact]
        public void AMissileLaunchesOnlyWhenLoadedAndCountsDown()
        {
            GameDriver.Play(g =>
            {
                g.StartGame(Keys.R);
                var missiles = g.Get<List<Missile>>("myMissiles");

                // Straight after StartGame the launcher is not yet loaded, so this press fires
                // nothing.
                g.Press(Keys.D2);
                Assert.Empty(missiles);

                // intMissleLoading reaches 50 within 60 frames; a launch then spends one missile
                // and drops the loading count back to 1.
                g.Until(() => g.Get<int>("intMissleLoading") == 50, 60);
                g.Press(Keys.D2);
                Assert.Single(missiles);
                Assert.Equal(99, g.Get<int>("intMisslesLeft"));
                Assert.Equal(1, g.Get<int>("intMissleLoading"));
            });
        }

        [Fact]
        public void AMissileOnKey3TopplesTheMiddleLighthouseForTenPoints()
        {
            GameDriver.Play(g =>
            {
                g.StartGame(Keys.R);
                g.Until(() => g.Get<int>("intMissleLoading") == 50, 60);
                // Key 3 fires at the middle of the five lighthouses, and the missile list empties
                // once it has struck.
                g.Press(Keys.D3);
                g.Until(() => g.Get<List<Missile>>("myMissiles").Count == 0, 200);

                var lightHouses = g.Get<List<LightHouse>>("myLightHouses");
                Assert.Equal(new[] { false, false, true, false, false }, lightHouses.Select(l => l.WasHit));
                Assert.Equal(10, g.Get<int>("intScore"));

                // The explosion draws its particles through ParticleFX until it is dead and removed
                var explosions = g.Get<IList>("myExplosions");
                Assert.Single(explosions);
                g.Until(() => explosions.Count == 0, 2000);
            });
        }

        [Fact]
        public void AfterTheLastMissileTheGameEndsAndTheTitlesComeBack()
        {
            GameDriver.Play(g =>
            {
                g.StartGame(Keys.B);
                // Each of the 100 launches waits for a full load, so this loop can run up to 6000
                // frames.
                for (int i = 0; i < 100; i++)
                {
                    g.Until(() => g.Get<int>("intMissleLoading") == 50, 60);
                    g.Press(Keys.D1);
                }
                Assert.Equal(0, g.Get<int>("intMisslesLeft"));
                // Mode 5 is already set in the frame of the last launch.
                Assert.Equal(5, g.Mode);

                // Within 3000 frames the game goes back to the titles with its boats cleared, then
                // waits for a team again.
                g.Until(() => g.Mode == 1, 3000);
                Assert.Empty(g.Get<List<Boat>>("myBoats"));
                g.Until(() => g.Mode == 2, 200);
            });
        }

        [Fact]
        public void BoatsSailInAllSixLanesAndAreRemovedOnceTheyHaveCrossed()
        {
            GameDriver.Play(g =>
            {
                g.StartGame(Keys.R);
                var boats = g.Get<List<Boat>>("myBoats");
                var lanes = new HashSet<float>();
                // Frames run until six distinct lane Z values have been seen, under a wide frame
                // limit.
                g.Until(() =>
                {
                    lanes.UnionWith(boats.Select(b => b.Z()));
                    return lanes.Count == 6;
                }, 100000);
                Assert.Equal(new float[] { -30, -20, -10, 0, 10, 20 }, lanes.OrderBy(z => z));

                // The first listed boat is dropped unhit only once it is beyond X = ±60.
                Boat first = boats[0];
                g.Until(() => !boats.Contains(first), 2000);
                Assert.False(first.WasHit);
                Assert.True(Math.Abs(first.X()) > 60);
            });
        }

        /// <summary>
        /// R makes the player team 1, so team 2 type 7 is a boat of the other team (+40 and one
        /// explosion), while team 1 type 2 is one of the player's own (-20 and no explosion).
        /// </summary>
        [Theory]
        [InlineData(2, 7, 40, 1)]
        [InlineData(1, 2, -20, 0)]
        public void AMissileThatMeetsABoatScoresByTeamAndSinksIt(int team, int type, int score, int explosions)
        {
            GameDriver.Play(g =>
            {
                g.StartGame(Keys.R);
                g.Until(() => g.Get<int>("intMissleLoading") == 50, 60);
                g.Press(Keys.D3);
                Missile missile = g.Get<List<Missile>>("myMissiles")[0];
                // Waiting until the missile is below Z 12, just short of lane 10, means the boat
                // added next is met within a few frames.
                g.Until(() => missile.Z() < 12, 100);

                // A boat of the given team and type just ahead of the missile in lane 10 (40 points)
                var random = new Random(1);
                Boat boat;
                // The fixed seed keeps this search the same on every run; it draws boats until one
                // has the wanted team and type.
                do
                {
                    boat = new Boat();
                    boat.Initialize(g.Game.Content, 0, 10, random);
                } while (boat.BoatTeam() != team || boat.BoatType() != type);
                var boats = g.Get<List<Boat>>("myBoats");
                boats.Add(boat);

                // A hit boat is later removed while still within X ±5, near where it was struck,
                // rather than after sailing across.
                g.Until(() => boat.WasHit, 5);
                Assert.Equal(score, g.Get<int>("intScore"));
                Assert.Equal(explosions, g.Get<IList>("myExplosions").Count);

                g.Until(() => !boats.Contains(boat), 600);
                Assert.True(Math.Abs(boat.X()) < 5);
            });
        }
    }
}
