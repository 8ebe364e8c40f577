// Stand-in for Wave Engine 2.x (not served by any registry): the game actions. An animation advances
// with the frame time the scene gives it; the others follow the actions they are made of.
using System;
using System.Collections.Generic;
using System.Threading;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.GameActions
{
    internal abstract class GameAction : IGameAction
    {
        private readonly List<IGameAction> awaited = new List<IGameAction>();

        protected GameAction(Scene scene)
        {
            this.Scene = scene;
        }

        public event Action<IGameAction> Completed;

        public event Action<IGameAction> Cancelled;

        /// <summary>
        /// No action here is skipped.
        /// </summary>
        public event Action<IGameAction> Skipped
        {
            add { }
            remove { }
        }

        public TaskState State { get; private set; }

        protected Scene Scene { get; }

        public void Run()
        {
            if (this.State == TaskState.Ready || this.State == TaskState.Waiting)
            {
                this.State = TaskState.Running;
                this.OnRun();
            }
        }

        public void Cancel()
        {
            if (this.End(TaskState.Cancelled))
            {
                this.Cancelled?.Invoke(this);
            }
        }

        public IGameAction ContinueWith(IGameAction action)
        {
            if (action is GameAction next && next.State == TaskState.Ready)
            {
                next.State = TaskState.Waiting;
            }

            return new ContinuationGameAction(this.Scene, this, () => action);
        }

        public IGameAction ContinueWith(Func<IGameAction> actionFactory)
        {
            return new ContinuationGameAction(this.Scene, this, actionFactory);
        }

        public IGameAction ContinueWithAction(Action action)
        {
            return this.ContinueWith(() => new ActionGameAction(this.Scene, action));
        }

        internal virtual void Update(TimeSpan gameTime)
        {
        }

        protected abstract void OnRun();

        protected virtual void OnEnd(TaskState state)
        {
        }

        protected void Complete()
        {
            if (this.End(TaskState.Finished))
            {
                this.Completed?.Invoke(this);
            }
        }

        /// <summary>
        /// Follows a part: runs it (unless it has run already) and hears how it ends. A part that
        /// completes goes to OnPartDone; one that is cancelled cancels this action.
        /// </summary>
        protected void Await(IGameAction part)
        {
            lock (this.awaited)
            {
                this.awaited.Add(part);
            }

            part.Completed += this.OnPartDone;
            part.Cancelled += this.OnPartCancelled;
            switch (part.State)
            {
                case TaskState.Ready:
                case TaskState.Waiting:
                    part.Run();
                    break;
                case TaskState.Finished:
                    this.OnPartDone(part);
                    break;
                case TaskState.Cancelled:
                    this.OnPartCancelled(part);
                    break;
            }
        }

        protected virtual void OnPartDone(IGameAction part)
        {
            this.Release(part);
        }

        private void OnPartCancelled(IGameAction part)
        {
            this.Release(part);
            this.Cancel();
        }

        private void Release(IGameAction part)
        {
            lock (this.awaited)
            {
                this.awaited.Remove(part);
            }

            part.Completed -= this.OnPartDone;
            part.Cancelled -= this.OnPartCancelled;
        }

        /// <summary>
        /// Ends the action once; a cancelled action cancels the parts it follows (a finished one
        /// follows none).
        /// </summary>
        private bool End(TaskState state)
        {
            lock (this.awaited)
            {
                if (this.State == TaskState.Finished || this.State == TaskState.Cancelled)
                {
                    return false;
                }

                this.State = state;
            }

            IGameAction[] parts;
            lock (this.awaited)
            {
                parts = this.awaited.ToArray();
            }

            foreach (var part in parts)
            {
                this.Release(part);
                part.Cancel();
            }

            this.OnEnd(state);
            return true;
        }
    }

    internal class SingleAnimationGameAction : GameAction
    {
        private readonly SingleAnimation animation;
        private readonly AnimationUI animationUI;
        private readonly DependencyProperty property;
        private TimeSpan elapsed;

        public SingleAnimationGameAction(Scene scene, SingleAnimation animation, AnimationUI animationUI, DependencyProperty property)
            : base(scene)
        {
            this.animation = animation;
            this.animationUI = animationUI;
            this.property = property;
        }

        internal override void Update(TimeSpan gameTime)
        {
            if (this.State != TaskState.Running)
            {
                return;
            }

            this.elapsed += gameTime;
            bool done = this.elapsed >= this.animation.Duration;
            float progress = done ? 1f : (float)(this.elapsed.TotalSeconds / this.animation.Duration.TotalSeconds);
            this.animationUI.SetValue(this.property, this.animation.GetValue(progress));
            if (done)
            {
                this.Complete();
            }
        }

        protected override void OnRun()
        {
            this.Scene.AddRunningAction(this);
        }

        protected override void OnEnd(TaskState state)
        {
            this.Scene.RemoveRunningAction(this);
        }
    }

    internal class ActionGameAction : GameAction
    {
        private readonly Action action;

        public ActionGameAction(Scene scene, Action action)
            : base(scene)
        {
            this.action = action;
        }

        protected override void OnRun()
        {
            this.action();
            this.Complete();
        }
    }

    internal class ContinuationGameAction : GameAction
    {
        private readonly IGameAction first;
        private readonly Func<IGameAction> next;

        public ContinuationGameAction(Scene scene, IGameAction first, Func<IGameAction> next)
            : base(scene)
        {
            this.first = first;
            this.next = next;
        }

        protected override void OnRun()
        {
            this.Await(this.first);
        }

        protected override void OnPartDone(IGameAction part)
        {
            base.OnPartDone(part);
            if (this.State != TaskState.Running)
            {
                return;
            }

            if (part == this.first)
            {
                this.Await(this.next());
            }
            else
            {
                this.Complete();
            }
        }
    }

    internal class WaitAllGameAction : GameAction
    {
        private readonly IGameAction[] parts;
        private int pending;

        public WaitAllGameAction(Scene scene, IGameAction[] parts)
            : base(scene)
        {
            this.parts = parts;
        }

        protected override void OnRun()
        {
            this.pending = this.parts.Length;
            if (this.pending == 0)
            {
                this.Complete();
            }

            foreach (var part in this.parts)
            {
                if (this.State == TaskState.Running)
                {
                    this.Await(part);
                }
            }
        }

        protected override void OnPartDone(IGameAction part)
        {
            base.OnPartDone(part);
            if (Interlocked.Decrement(ref this.pending) == 0 && this.State == TaskState.Running)
            {
                this.Complete();
            }
        }
    }
}
