using System;
using System.Collections.Generic;
using System.Reflection;
using BradaDex;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BradaDex.Tests
{
    /// <summary>
    /// One game for every test, started as Program starts it and stepped a frame at a time. Keys
    /// are pressed through MonoGame's own keyboard list, so they reach the game through the
    /// keyboard stand-in as a person's would.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public MainGame Game = new MainGame();
        public GameManager.GameState StartState;
        public LevelID StartLevel;
        public string StartSong;

        public GameFixture()
        {
            Game.RunOneFrame();
            StartState = GameManager.GetGameState();
            StartLevel = GameManager.GetCurrentLevelID();
            StartSong = MediaPlayer.Queue.ActiveSong.Name;
        }

        /// <summary>
        /// Runs one frame, without drawing, with these keys held.
        /// </summary>
        public void Frame(params Keys[] keys)
        {
            List<Keys> held = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            held.Clear();
            held.AddRange(keys);
            Game.SuppressDraw();
            Game.RunOneFrame();
        }

        public void Frames(int count, params Keys[] keys)
        {
            for (int i = 0; i < count; i++)
            {
                Frame(keys);
            }
        }

        /// <summary>
        /// Loads a level the way picking it does, and lets go of every key.
        /// </summary>
        public void Load(LevelID levelID)
        {
            Frame();
            GameManager.QueueLevelToLoad((int)levelID);
            Frame();
        }

        public Actor Player()
        {
            return ActorManager.GetActorManager().GetActors(Actor.ControlType.Controller1)[0];
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
