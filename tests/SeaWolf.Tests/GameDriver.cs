using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework.Input;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SeaWolf.Tests
{
    // Starts the real Game1 as Program does and steps it one Update and Draw at a time. MonoGame binds
    // its graphics to the first thread that uses it, so every game runs on one thread of its own; and
    // disposing a game shuts OpenAL for the whole process, so each game is kept until the tests end.
    sealed class GameDriver
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static readonly List<Game1> games = new List<Game1>();

        static GameDriver()
        {
            // A background thread, so this endless consumer never keeps the test process from
            // exiting.
            new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
        }

        public static void Play(Action<GameDriver> test)
        {
            ExceptionDispatchInfo failure = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        test(new GameDriver());
                    }
                    catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                    // Set even when the test failed, or the Wait below would block forever.
                    done.Set();
                });
                done.Wait();
            }
            // Rethrows on the calling thread with the original stack trace, so xUnit reports the
            // failure.
            failure?.Throw();
        }

        public readonly Game1 Game = new Game1();
        readonly List<Keys> keys;

        GameDriver()
        {
            // Press edits Keyboard's private static _keys list directly, so key presses need no
            // real input.
            keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            games.Add(Game);
            // The test window is often inactive; no fixed step and zero sleep keep frames from
            // waiting on the clock.
            Game.IsFixedTimeStep = false;
            Game.InactiveSleepTime = TimeSpan.Zero;
            // This first frame also initializes the game and loads its content.
            Game.RunOneFrame();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) Game.RunOneFrame();
        }

        public void Press(Keys key)
        {
            keys.Add(key);
            Game.RunOneFrame();
            keys.Remove(key);
        }

        // Runs frames until the condition holds; fails after the given number of frames
        public void Until(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; !condition(); i++)
            {
                // At most maxFrames frames run, and none if the condition already holds.
                if (i == maxFrames) throw new TimeoutException("Not reached in " + maxFrames + " frames");
                Game.RunOneFrame();
            }
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        }

        public int Mode => Get<int>("GameMode");

        // Picks the team and runs until the titles are down and the game runs
        public void StartGame(Keys team)
        {
            Until(() => Mode == 2, 200);
            Press(team);
            Until(() => Mode == 4, 200);
        }
    }
}
