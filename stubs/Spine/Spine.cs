// Stand-in for Spine's runtime (spine-csharp "Spine", spine-unity "Spine.Unity"): draws nothing; records the animations and colour it is given and times each animation (default 1 s) to raise Complete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>An animation playing on a track. ToString() gives the animation's name, as in Spine.</summary>
    public class TrackEntry
    {
        internal readonly string name;
        internal readonly float duration;
        internal float nextComplete;

        internal TrackEntry(int trackIndex, string name, bool loop, float duration)
        {
            TrackIndex = trackIndex;
            this.name = name;
            Loop = loop;
            this.duration = duration;
            nextComplete = duration;
        }

        public int TrackIndex { get; private set; }
        public bool Loop { get; private set; }
        /// <summary>Seconds since the animation was set.</summary>
        public float TrackTime { get; internal set; }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// The animations set on each track. Update advances them; Complete is raised each time an animation reaches
    /// the end of its duration (once for a non-looping one, at the end of every loop for a looping one).
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        readonly Func<string, float> durationOf;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        internal AnimationState(Func<string, float> durationOf)
        {
            this.durationOf = durationOf;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, animationName, loop, durationOf(animationName));
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>The entry playing on the track, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            tracks.TryGetValue(trackIndex, out entry);
            return entry;
        }

        public void Update(float delta)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(tracks.Values))
            {
                entry.TrackTime += delta;
                while (tracks.ContainsValue(entry) && entry.nextComplete >= 0 && entry.TrackTime >= entry.nextComplete)
                {
                    entry.nextComplete = entry.Loop && entry.duration > 0 ? entry.nextComplete + entry.duration : -1;
                    if (Complete != null)
                    {
                        Complete(entry);
                    }
                }
            }
        }
    }

    /// <summary>The skeleton: records its colour.</summary>
    public class Skeleton
    {
        public float r = 1, g = 1, b = 1, a = 1;
    }
}

namespace Spine.Unity
{
    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.r = color.r;
            skeleton.g = color.g;
            skeleton.b = color.b;
            skeleton.a = color.a;
        }
    }

    /// <summary>Holds the skeleton and its animation state, and advances the state by Time.deltaTime each Update.</summary>
    public class SkeletonRenderer : MonoBehaviour
    {
        [NonSerialized]
        AnimationState state;
        [NonSerialized]
        Skeleton skel;
        List<string> durationNames = new List<string>();
        List<float> durationSeconds = new List<float>();

        public AnimationState AnimationState
        {
            get { return state ?? (state = new AnimationState(DurationOf)); }
        }

        public Skeleton skeleton
        {
            get { return skel ?? (skel = new Skeleton()); }
        }

        /// <summary>Sets how long an animation lasts (the default is 1 s), e.g. on a prefab; applies to animations set afterwards.</summary>
        public void SetAnimationDuration(string animationName, float seconds)
        {
            int i = durationNames.IndexOf(animationName);
            if (i < 0)
            {
                durationNames.Add(animationName);
                durationSeconds.Add(seconds);
            }
            else
            {
                durationSeconds[i] = seconds;
            }
        }

        float DurationOf(string animationName)
        {
            int i = durationNames.IndexOf(animationName);
            return i < 0 ? 1f : durationSeconds[i];
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }

    /// <summary>The skeleton on a mesh in the world.</summary>
    public class SkeletonAnimation : SkeletonRenderer
    {
    }

    /// <summary>The skeleton on a UI canvas (here a plain behaviour, not a UI Graphic).</summary>
    public class SkeletonGraphic : SkeletonRenderer
    {
    }
}
