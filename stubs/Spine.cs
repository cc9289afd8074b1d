// Stand-in for the Spine runtime (Spine, Spine.Unity): there is no skeleton data, so an animation
// that does not loop ends after a fixed stand-in length of game time, clearing its track and
// raising End; a looping one goes on. Time advances in the component's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        private const float StandInLength = 1f;

        private class Entry
        {
            public string name;
            public bool loop;
            public float time;
        }

        private Dictionary<int, Entry> tracks = new Dictionary<int, Entry>();

        public event StartEndDelegate End;

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = new Entry { name = animationName, loop = loop };
        }

        // Stub-only: the animation playing on a track, or null when the track is empty.
        public string GetCurrentAnimationName(int trackIndex)
        {
            Entry entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry.name : null;
        }

        internal void Update(float deltaTime)
        {
            foreach (int trackIndex in new List<int>(tracks.Keys))
            {
                Entry entry;
                if (!tracks.TryGetValue(trackIndex, out entry) || entry.loop)
                {
                    continue;
                }
                entry.time += deltaTime;
                if (entry.time >= StandInLength)
                {
                    tracks.Remove(trackIndex);
                    if (End != null)
                    {
                        End(this, trackIndex);
                    }
                }
            }
        }
    }
}

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimationAttribute : Attribute
    {
    }

    /// <summary>
    /// What both skeleton components of the stand-in hold: their animation state, made when first
    /// read, and its time, which runs while the component is active.
    /// </summary>
    public class SkeletonStandIn : MonoBehaviour
    {
        [NonSerialized] private Spine.AnimationState state;
        [NonSerialized] private Skeleton skeleton;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null)
                {
                    state = new Spine.AnimationState();
                }
                return state;
            }
        }

        public Skeleton Skeleton
        {
            get
            {
                if (skeleton == null)
                {
                    skeleton = new Skeleton();
                }
                return skeleton;
            }
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }

    public class SkeletonAnimation : SkeletonStandIn
    {
    }

    public class SkeletonGraphic : SkeletonStandIn
    {
    }
}
