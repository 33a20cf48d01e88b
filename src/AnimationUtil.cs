using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens for mechanics and actors, and clips played by hand in both directions ("manual
/// ping-pong"). The tweens are coroutines for StartCoroutine; they work on local values and move
/// at speed parts of the way per second, so a speed of 0.5 takes two seconds.
/// </summary>
public static class AnimationUtil
{
    /// <summary>
    /// Turns the local euler angle around axis (Vector3.right, up or forward) from one angle to
    /// another; the other two angles keep their values from the start.
    /// </summary>
    public static IEnumerator TweenEulerAxis(Transform t, Vector3 axis, float from, float to, float speed)
    {
        for (float i = 0f; i < 1f; i += Time.deltaTime * speed)
        {
            LerpEulerAxis(t, axis, from, to, i);
            yield return null;
        }
        LerpEulerAxis(t, axis, from, to, 1f);
    }

    /// <summary>
    /// Turns the local yaw (y angle) the short way from its current value to angle.
    /// </summary>
    public static IEnumerator TweenEulerAxisUp(Transform t, float angle, float speed)
    {
        Vector3 euler = t.localEulerAngles;
        float from = euler.y;
        for (float i = 0f; i < 1f; i += Time.deltaTime * speed)
        {
            euler.y = Mathf.LerpAngle(from, angle, i);
            t.localEulerAngles = euler;
            yield return null;
        }
        euler.y = angle;
        t.localEulerAngles = euler;
    }

    /// <summary>
    /// Moves the local position from its current value to target.
    /// </summary>
    public static IEnumerator TweenPosition(Transform t, Vector3 target, float speed)
    {
        Vector3 from = t.localPosition;
        for (float i = 0f; i < 1f; i += Time.deltaTime * speed)
        {
            t.localPosition = MathS.Vector3Lerp(from, target, i);
            yield return null;
        }
        t.localPosition = target;
    }

    /// <summary>
    /// Slows the object's rigidbody down to rest and then makes it kinematic, so tweens can move
    /// it. Without a rigidbody nothing happens.
    /// </summary>
    public static IEnumerator TweenRigidbodyToKinematic(Transform t, float speed)
    {
        Rigidbody body = t.rigidbody;
        if (body == null || body.isKinematic)
            yield break;

        Vector3 velocity = body.velocity;
        for (float i = 0f; i < 1f; i += Time.deltaTime * speed)
        {
            body.velocity = MathS.Vector3Lerp(velocity, Vector3.zero, i);
            yield return null;
        }
        body.velocity = Vector3.zero;
        body.isKinematic = true;
    }

    /// <summary>
    /// Sets the local euler angle around axis to the point percentage (0..1) of the way from one
    /// angle to another.
    /// </summary>
    public static void LerpEulerAxis(Transform t, Vector3 axis, float from, float to, float percentage)
    {
        float angle = MathS.Lerp(from, to, percentage);
        Vector3 euler = t.localEulerAngles;
        if (axis.x != 0f) euler.x = angle;
        if (axis.y != 0f) euler.y = angle;
        if (axis.z != 0f) euler.z = angle;
        t.localEulerAngles = euler;
    }

    /// <summary>
    /// Prepares a clip state on the given layer with the given weight and blend mode; it is
    /// started later by the caller.
    /// </summary>
    public static AnimationState SetupAnimation(Animation anim, string clip, int layer, float weight, AnimationBlendMode blendMode)
    {
        AnimationState state = anim[clip];
        state.layer = layer;
        state.weight = weight;
        state.blendMode = blendMode;
        return state;
    }

    /// <summary>
    /// Prepares a clip to be played by hand forwards (open) and backwards (close): it holds its
    /// last frame, and each such clip runs on its own without stopping the others of its layer.
    /// </summary>
    public static AnimationState SetupAnimationAsManualPingPong(Animation anim, string clip, int layer)
    {
        AnimationState state = anim[clip];
        state.wrapMode = WrapMode.ClampForever;
        state.layer = layer;
        state.weight = 1f;
        return state;
    }

    /// <summary>
    /// Plays the clip forwards at normal speed from where it stands.
    /// </summary>
    public static void PlayManualPingPong(Animation anim, string clip)
    {
        PlayManualPingPong(anim, clip, 1f);
    }

    /// <summary>
    /// Plays the clip forwards at speed from where it stands.
    /// </summary>
    public static void PlayManualPingPong(Animation anim, string clip, float speed)
    {
        AnimationState state = anim[clip];
        if (state.time < 0f) state.time = 0f;
        state.speed = speed;
        state.enabled = true;
    }

    /// <summary>
    /// Plays the clip backwards at normal speed from where it stands.
    /// </summary>
    public static void PlayManualPingPongReverse(Animation anim, string clip)
    {
        PlayManualPingPongReverse(anim, clip, -1f);
    }

    /// <summary>
    /// Plays the clip backwards (speed is negative) from where it stands; a clip held past its
    /// end starts back from its last frame.
    /// </summary>
    public static void PlayManualPingPongReverse(Animation anim, string clip, float speed)
    {
        AnimationState state = anim[clip];
        if (state.time > state.length) state.time = state.length;
        state.speed = speed;
        state.enabled = true;
    }
}
