/*
 * Pulses a holder's scale each time a currency object reports reaching its target: it grows from
 * startScale to finalScale, then shrinks back. OnEnable resets the holder, subscribes to the
 * static OnCurrencyReachTarget event and starts a per-frame coroutine; OnDisable stops it,
 * unsubscribes and resets again. Arrivals during a running pulse are dropped, because the event
 * handler only requests a pulse when none is animating.
 */
using UnityEngine;
using System.Collections;

public class CurrencyButtonAnimator : MonoBehaviour
{
    public RectTransform holder;
    public Vector3 startScale = Vector3.one;
    public Vector3 finalScale = Vector3.one;

    private bool isAnimating;
    public float animationDuration = 0.15f;
    private bool mustAnimate;

    private bool isGrowing;
    private float animationSpeed = 1f;

    private float animationPercent;

    private void OnEnable()
    {
        ResetHolder();
        UICurrencyObject.OnCurrencyReachTarget += OnCurrencyReachedHolder;
        StartCoroutine("DoAnimation");
    }

    private void OnDisable()
    {
        StopCoroutine("DoAnimation");
        UICurrencyObject.OnCurrencyReachTarget -= OnCurrencyReachedHolder;
        ResetHolder();
    }

    void ResetHolder()
    {
        holder.localScale = startScale;
        mustAnimate = false;
        isAnimating = false;
        isGrowing = false;
        // Each half of the pulse takes half of animationDuration: with 0.15 the speed is 1 / 0.075
        // ≈ 13.3 per second, so growing and shrinking take 0.075 s each.
        animationSpeed = 1f / (animationDuration * .5f);
        animationPercent = 0f;
    }

    void OnCurrencyReachedHolder()
    {
        if (!isAnimating)
        {
            mustAnimate = true;
        }
    }

    IEnumerator DoAnimation()
    {
        while (true)
        {
            // A requested pulse begins on the next frame, always starting with the growing half
            // from percent 0.
            if (mustAnimate && !isAnimating)
            {
                isAnimating = true;
                isGrowing = true;
                animationPercent = 0f;
            }

            if (isAnimating)
            {
                // Percent can pass 1 on the last frame; Vector3.Lerp clamps it, so the scale lands
                // exactly on the end value.
                animationPercent += Time.deltaTime * animationSpeed;
                Vector3 newScale = holder.localScale;

                if (isGrowing)
                {
                    newScale = Vector3.Lerp(startScale, finalScale, animationPercent);
                }
                else
                {
                    newScale = Vector3.Lerp(finalScale, startScale, animationPercent);
                }

                holder.localScale = newScale;

                // After the growing half the direction flips and a shrinking half follows; only
                // the end of the shrinking half clears the request and stops the pulse.
                if (animationPercent >= 1f)
                {
                    if (!isGrowing)
                    {
                        isAnimating = false;
                        mustAnimate = false;
                    }

                    isGrowing = !isGrowing;
                    animationPercent = 0f;
                }
            }

            // Yielding 0 resumes the loop on the next frame.
            yield return 0;
        }
    }
}
