using System.Runtime.CompilerServices;
using Spine;

/// <summary>
/// The project's helpers on Spine's types.
/// </summary>
public static class SpineExtensions
{
    static readonly ConditionalWeakTable<AnimationState, AnimationState.TrackEntryDelegate> completeEvents =
        new ConditionalWeakTable<AnimationState, AnimationState.TrackEntryDelegate>();

    /// <summary>
    /// Sets the state's complete handler: it replaces the one set before through this method.
    /// </summary>
    public static void SetCompleteEvent(this AnimationState state, AnimationState.TrackEntryDelegate handler)
    {
        AnimationState.TrackEntryDelegate old;
        if (completeEvents.TryGetValue(state, out old))
        {
            state.Complete -= old;
            completeEvents.Remove(state);
        }
        if (handler != null)
        {
            state.Complete += handler;
            completeEvents.Add(state, handler);
        }
    }
}
