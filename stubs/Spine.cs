// Stand-in for Spine's runtime: animation data, the playing animation's clock and events; nothing drawn.
using UnityEngine;

namespace Spine
{
    public record EventData(string Name);

    public record Event(float Time, EventData Data);

    public record Animation(string Name, float Duration, params Event[] Events);

    public record TrackEntry(Animation Animation);

    public class SkeletonData : List<Animation>
    {
        public Animation FindAnimation(string animationName) => Find(a => a.Name == animationName);
    }

    public class Skeleton
    {
        public readonly SkeletonData Data = new();
    }

    public class AnimationState
    {
        public Action<TrackEntry, Event> Event;
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>
        /// Ignored here: events fire only on the first pass, whereas Spine repeats a looping
        /// animation and its events.
        /// </summary>
        public bool loop;
        public readonly Skeleton Skeleton = new();
        private TrackEntry _track;
        private float _time;

        public AnimationState AnimationState = new();

        public string AnimationName
        {
            get => _track?.Animation.Name;
            set => (_track, _time) = (new TrackEntry(Skeleton.Data.FindAnimation(value)), 0);
        }

        // Raises each event whose time the animation passes.
        private void Update()
        {
            float from = _time;
            _time += Time.deltaTime;
            foreach (Event e in _track?.Animation.Events.Where(e => e.Time >= from && e.Time < _time) ?? [])
                AnimationState.Event?.Invoke(_track, e);
        }

        internal override void Unshare()
        {
            base.Unshare();
            AnimationState = new();
        }
    }
}
