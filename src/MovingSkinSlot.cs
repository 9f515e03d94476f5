/*
 * Pooled UI element that moves a tinted image from a start to a target position and returns itself
 * to the pool once the mover stops. Init sets the path, colour and owning store screen; StartMove
 * starts the mover, and Update checks it each frame. When the mover stops, the slot asks the store
 * screen to drop it and despawns through ObjectManager. OnDespawn stops the movement and clears
 * the owner so a reused slot keeps no old reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovingSkinSlot : PoolableObject
{
    public ElementMoveAC mover;
    public Image targetImage;
    private bool isMoving;
    private UIScreenInGameStore storeScreenManager;

    public override void OnSpawn(bool isFirstTime)
    {
        CachedGameObject.SetActive(true);
    }

    public override void OnDespawn()
    {
        StopMoving();
        // Cleared so a slot taken from the pool again reports only to the screen given in its next
        // Init.
        storeScreenManager = null;
        CachedGameObject.SetActive(false);
    }

    public void Init(Vector3 startingPos, Vector3 targetPosition, Color color, UIScreenInGameStore storeScreenManager)
    {
        this.storeScreenManager = storeScreenManager;
        mover.SetStartAndEndPositions(startingPos, targetPosition);
        targetImage.color = color;
    }

    public void StartMove()
    {
        isMoving = true;
        mover.SwitchAnimation(true);
    }

    public void StopMoving()
    {
        isMoving = false;
        mover.SwitchAnimation(false);
    }

    void Despawn()
    {
        // The owner is null if Init was never called on this use, and despawning then skips the
        // store screen.
        if (storeScreenManager != null)
        {
            storeScreenManager.RemoveMovingSkinSlot(this);
        }

        ObjectManager.Despawn(this);
    }

    void Update()
    {
        // Only a started slot is watched, so an initialised but not yet started slot is not
        // despawned just because its mover is idle.
        if (isMoving)
        {
            if (!mover.IsAnimating)
            {
                Despawn();
            }
        }
    }
}
