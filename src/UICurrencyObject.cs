/*
 * Moves one pooled UI coin in a straight line from a randomly offset start to a target while
 * scaling it from startingScale to finalScale, then reports its arrival. MoveFromTo sets up the
 * path and speed, and Update advances the move each frame while isMoving is true. On arrival,
 * Update raises the static OnCurrencyReachTarget event, then calls the per-move callback, so every
 * coin notifies shared listeners before its owner. OnSpawn and OnDespawn reset the flight state so
 * a reused coin never resumes an old move or keeps the last callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurrencyObject : PoolableObject
{
    public delegate void OnMoveFinishedCallback(UICurrencyObject target);
    public delegate void MoveFinishedEvent();
    /// <summary>
    /// Static, so one subscription hears every coin that lands, whichever screen spawned it.
    /// </summary>
    public static MoveFinishedEvent OnCurrencyReachTarget;

    public DynamicTextureController currentDTC = null;
    OnMoveFinishedCallback currentCallbackListener = null;

    Vector3 originPosition = Vector3.zero;
    Vector3 targetPosition = Vector3.zero;
    public Vector3 startingScale = Vector3.one;
    public Vector3 finalScale = Vector3.one;
    float movePercent = 0.0f;
    float speed = 1.0f;

    bool isMoving = false;

    public override void OnSpawn(bool isFirstTime)
    {
        isMoving = false;
        movePercent = 0.0f;
        CachedRectTransform.localScale = startingScale;

        currentDTC.UpdateSpawnedController();

        CachedGameObject.ForceActivateRecursively(true);
    }

    public override void OnDespawn()
    {
        currentCallbackListener = null;
        isMoving = false;
        movePercent = 0.0f;
        CachedRectTransform.localScale = startingScale;

        CachedGameObject.ForceActivateRecursively(false);
    }

    public void StopAndDespawn()
    {
        isMoving = false;
        ObjectManager.Despawn(this);
    }

    public void MoveFromTo(RectTransform origin, RectTransform target, float radius, float duration, OnMoveFinishedCallback callback, bool useHLine = false, bool useVLine = false)
    {
        currentCallbackListener = callback;
        // movePercent grows by deltaTime * speed, so each move lasts about duration seconds at any
        // frame rate; a duration of 0.5 gives speed 2.
        speed = 1.0f / duration;
        movePercent = 0.0f;

        // Random.insideUnitSphere gives a point within the unit sphere, so the start lands within
        // radius of origin; z is zeroed to keep the coin on the UI plane.
        Vector3 randomPos = Random.insideUnitSphere * radius;
        randomPos.z = 0.0f;

        // useHLine keeps only the x offset, which spreads coins along a horizontal line; useVLine
        // keeps only y; both together start every coin exactly at origin.
        if(useHLine)
        {
            randomPos.y = 0.0f;
        }

        if(useVLine)
        {
            randomPos.x = 0.0f;
        }

        originPosition = origin.position + randomPos;
        targetPosition = target.position;
        CachedRectTransform.position = originPosition;

        isMoving = true;
    }

    private void Update()
    {
        if(isMoving)
        {
            // Position uses movePercent from before this frame's step and scale uses the value
            // after it, so position trails scale by one frame; Vector3.Lerp clamps t to 0..1, so
            // overshooting 1 never moves the coin past the target.
            Vector3 newPosition = Vector3.Lerp(originPosition, targetPosition, movePercent);
            CachedRectTransform.position = newPosition;
            movePercent += (Time.deltaTime * speed);
            CachedRectTransform.localScale = Vector3.Lerp(startingScale, finalScale, movePercent);

            // isMoving is cleared after both notifications, so the arrival code runs once per move
            // even if the callback despawns the coin.
            if(movePercent >= 1.0f)
            {
                AudioManager.PlayAudioWithId("gemaAdquirida");
                if (OnCurrencyReachTarget != null)
                {
                    OnCurrencyReachTarget();
                }

                if(currentCallbackListener != null)
                {
                    currentCallbackListener(this);
                }

                isMoving = false;
            }
        }
    }
}
