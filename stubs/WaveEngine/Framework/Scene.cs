// Stand-in for Wave Engine 2.x (not served by any registry): a scene with its managers and its
// running game actions. There are no scene files (the engine's scenes are not written), so Load
// hands the scene to SceneContent when it is set and otherwise leaves it empty.
using System;
using System.Collections.Generic;
using WaveEngine.Components.GameActions;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework
{
    public abstract class Scene
    {
        /// <summary>
        /// Where a test puts in place the entities that the scene file (the path) would hold.
        /// </summary>
        public static Action<Scene, string> SceneContent;

        private readonly List<GameAction> runningActions = new List<GameAction>();
        private bool isRunning;

        protected Scene()
        {
            this.EntityManager = new EntityManager(this);
            this.RenderManager = new RenderManager();
            this.VirtualScreenManager = new VirtualScreenManager();
            this.Assets = new AssetsContainer();
        }

        public EntityManager EntityManager { get; }

        public RenderManager RenderManager { get; }

        public VirtualScreenManager VirtualScreenManager { get; }

        public AssetsContainer Assets { get; }

        internal bool IsInitialized { get; private set; }

        /// <summary>
        /// Stops the scene's updates (behaviours and game actions).
        /// </summary>
        public void Pause()
        {
            this.isRunning = false;
        }

        protected abstract void CreateScene();

        protected virtual void Start()
        {
        }

        protected virtual void End()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected void Load(string path)
        {
            SceneContent?.Invoke(this, path);
        }

        /// <summary>
        /// CreateScene, then the entities it added are initialised.
        /// </summary>
        internal void InitializeScene()
        {
            this.CreateScene();
            this.IsInitialized = true;
            foreach (var entity in this.EntityManager.TopEntities)
            {
                entity.Initialize();
            }
        }

        internal void StartScene()
        {
            this.isRunning = true;
            this.Start();
        }

        internal void EndScene(bool dispose)
        {
            this.isRunning = false;
            this.End();
            if (dispose)
            {
                this.Dispose(true);
            }
        }

        /// <summary>
        /// Behaviours first, then the running game actions.
        /// </summary>
        internal void Update(TimeSpan gameTime)
        {
            if (!this.isRunning)
            {
                return;
            }

            foreach (var entity in this.EntityManager.TopEntities)
            {
                entity.Update(gameTime);
            }

            GameAction[] actions;
            lock (this.runningActions)
            {
                actions = this.runningActions.ToArray();
            }

            foreach (var action in actions)
            {
                action.Update(gameTime);
            }
        }

        internal void AddRunningAction(GameAction action)
        {
            lock (this.runningActions)
            {
                this.runningActions.Add(action);
            }
        }

        internal void RemoveRunningAction(GameAction action)
        {
            lock (this.runningActions)
            {
                this.runningActions.Remove(action);
            }
        }
    }
}
