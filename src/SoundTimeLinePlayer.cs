using System;
using UnityEngine;

/// <summary>
/// The timeline of a story: its lines are data set on the story object by the scene.
/// </summary>
public class SoundTimeLinePlayer
{
    /// <summary>
    /// One line: the voice to play, the role (an Armature or SkeletonAnimation; the story's own
    /// when empty) and the animation it plays, and how long the line lasts.
    /// </summary>
    [Serializable]
    public class TimeLineData
    {
        public string soundName;
        public GameObject role;
        public string animationName;
        public bool loop;
        public float duration = 1f;
    }
}
