// Stand-in for Spine's runtime (spine-csharp "Spine", spine-unity "Spine.Unity"): draws nothing; records the animations and colour it is given and times each animation (1 s) to raise Complete.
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

        internal TrackEntry(string name, bool loop, float duration)
        {
            this.name = name;
            Loop = loop;
            this.duration = duration;
            nextComplete = duration;
        }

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

        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        internal AnimationState()
        {
        }

        /// <summary>Every animation lasts 1 s.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(animationName, loop, 1f);
            tracks[trackIndex] = entry;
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

        public AnimationState AnimationState
        {
            get { return state ?? (state = new AnimationState()); }
        }

        public Skeleton skeleton
        {
            get { return skel ?? (skel = new Skeleton()); }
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
