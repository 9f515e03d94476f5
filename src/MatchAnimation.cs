using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main matching animation handler. Its responsible for creating the scale and movement animation from an origin 
/// to a target, it also manages and triggers the destruction of a cell after a matching animation is completed.
/// </summary>
public class MatchAnimation : MonoBehaviour
{
    /// <summary>
    /// The identifier for coroutines
    /// </summary>
    protected struct CoroutineIdentifier
    {
        public Coroutine routine;
        public int id;
    }

    /// <summary>
    /// Pre-incremented before each use, so the first id handed out is 1.
    /// </summary>
    private int coroutineIdCount = 0;

    /// <summary>
    /// Bonus size amount based on multiplier <c>ScalePercent</c>
    /// </summary>
    /// <value>The scale percent.</value>
    public float scalePercent;
    /// <summary>
    /// Bonus size to be removed percent starting at <c>MatchAnimation.ScalePercent</c>
    /// </summary>
    /// <value>The scale down percent.</value>
    public float scaleDownPercent;
    /// <summary>
    /// Transition time for scale effect
    /// </summary>
    /// <value>The scale anim duration.</value>
    public float scaleAnimDuration;
    /// <summary>
    /// Transition time for movement
    /// </summary>
    /// <value>The move anim duration.</value>
    public float moveAnimDuration;
    public BombManager bombManager;

    public AnimationCurve scaleUpCurve;
    public AnimationCurve scaleDownCurve;

    /// <summary>
    /// Indicates if there is at least one <c>MatchAnimation</c> running matching animation.
    /// </summary>
    [HideInInspector]
    public bool isAnimating;

    public List<ElementScaleAC> allScaleAnimations = new List<ElementScaleAC>();
    protected List<ElementMoveAC> allMovementAnimations = new List<ElementMoveAC>();
    /// <summary>
    /// Cells that should be destroyed at the end of a matching animation.
    /// </summary>
    protected List<Cell> cellsToDestroy = new List<Cell>();

    protected List<CoroutineIdentifier> activeCoroutines = new List<CoroutineIdentifier>();

    /// <summary>
    /// Removes the coroutine by identifier.
    /// </summary>
    /// <param name="id">Coroutine ID received when scheduling it.</param>
    private void removeCoroutineById(int id)
    {
        // Removing from the list inside the foreach works only because the method returns straight
        // after. Letting the loop continue would make the enumerator throw.
        foreach (CoroutineIdentifier coIdentifier in activeCoroutines)
        {
            if (coIdentifier.id == id)
            {
                StopCoroutine(coIdentifier.routine);
                activeCoroutines.Remove(coIdentifier);
                return;
            }
        }
    }

    /// <summary>
    /// Stops all the active coroutines and removes their instances from the coroutine ID's list.
    /// </summary>
    private void stopActiveCoroutines()
    {
        foreach (CoroutineIdentifier coIdentifier in activeCoroutines)
        {
            StopCoroutine(coIdentifier.routine);
        }
        // Cleared after the loop, not inside it, so the enumeration stays valid.
        activeCoroutines.Clear();
    }

    /// <summary>
    /// Registers the animations from the given instance <c>GameObject</c>
    /// </summary>
    /// <param name="go">Instance.</param>
    public void registerAnimationsFrom(GameObject go)
    {
        // A GameObject without either component adds nothing. Registering twice adds a duplicate
        // entry, and each removeAnimationsFrom call takes out only one.
        ElementMoveAC emac = go.GetComponent<ElementMoveAC>();
        ElementScaleAC esac = go.GetComponent<ElementScaleAC>();
        if (emac != null)
        {
            allMovementAnimations.Add(emac);
        }
        if (esac != null)
        {
            allScaleAnimations.Add(esac);
        }
    }

    /// <summary>
    /// Removes the animations of the given instance <c>GameObject</c> from internal data.
    /// </summary>
    /// <param name="go">Instance.</param>
    public void removeAnimationsFrom(GameObject go)
    {
        ElementMoveAC movementAnimation = getMoveAnimation(go);
        ElementScaleAC scaleAnimation = getScaleAnimation(go);
        if (movementAnimation != null)
        {
            allMovementAnimations.Remove(movementAnimation);
        }
        if (scaleAnimation != null)
        {
            allScaleAnimations.Remove(scaleAnimation);
        }
    }

    /// <summary>
    /// Triggers the scale effect increasing from the original scale.
    /// </summary>
    /// <param name="go">Instance.</param>
    public void playScaleUpAnimation(GameObject go)
    {
        playScaleUpAnimation(go.transform);
    }

    /// <summary>
    /// Triggers the scale effect increasing from the original scale.
    /// </summary>
    /// <param name="target">Instance.</param>
    public void playScaleUpAnimation(Transform target)
    {
        ElementScaleAC scaleAnim = getScaleAnimation(target);
        if (scaleAnim == null)
        {
            return;
        }
        // A scale that is already running is left alone, so repeated calls during one animation
        // never queue a second scale-down.
        if (!scaleAnim.IsAnimating)
        {
            configureScaleUpAnim(scaleAnim, target);
            scaleAnim.SwitchAnimation(true);

            CoroutineIdentifier coIdentifier = new CoroutineIdentifier();
            coIdentifier.id = ++coroutineIdCount;
            // localScale is read before the scale-up changes it, so the coroutine returns the
            // element to its pre-animation scale. Example: scale 1 and scalePercent 1.2 grow to
            // 1.2, then shrink back to 1.
            coIdentifier.routine = StartCoroutine(returnUpScaleAnim(scaleAnim, target.localScale, coIdentifier.id));

            activeCoroutines.Add(coIdentifier);
        }
    }

    private IEnumerator returnUpScaleAnim(ElementScaleAC scaleAnim, Vector3 target, int routineId)
    {
        while (scaleAnim.IsAnimating)
        {
            yield return 0;
        }
        configureScaleDownAnim(scaleAnim, target);
        scaleAnim.StartAnimation();

        removeCoroutineById(routineId);
    }

    /// <summary>
    /// Gets the movement animation from the given instance <c>Transform</c> of a <c>GameObject</c>
    /// </summary>
    /// <returns>The move animation.</returns>
    /// <param name="selectedTransform">Instance.</param>
    protected ElementMoveAC getMoveAnimation(Transform selectedTransform)
    {
        for (int i = 0; i < allMovementAnimations.Count; ++i)
        {
            if (allMovementAnimations[i].transform.Equals(selectedTransform))
            {
                return allMovementAnimations[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the movement animation from the given instance <c>GameObject</c>
    /// </summary>
    /// <returns>The move animation.</returns>
    /// <param name="gameObject">Instance.</param>
    protected ElementMoveAC getMoveAnimation(GameObject gameObject)
    {
        for (int i = 0; i < allMovementAnimations.Count; ++i)
        {
            if (allMovementAnimations[i].gameObject.GetInstanceID() == gameObject.GetInstanceID())
            {
                return allMovementAnimations[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the scale animation from the given instance <c>Transform</c> of a <c>GameObject</c>
    /// </summary>
    /// <returns>The scale animation.</returns>
    /// <param name="selectedTransform">Instance.</param>
    protected ElementScaleAC getScaleAnimation(Transform selectedTransform)
    {
        for (int i = 0; i < allScaleAnimations.Count; ++i)
        {
            if (allScaleAnimations[i].transform.Equals(selectedTransform))
            {
                return allScaleAnimations[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the scale animation from the given instance <c>GameObject</c>
    /// </summary>
    /// <returns>The scale animation.</returns>
    /// <param name="gameObject">Instance.</param>
    protected ElementScaleAC getScaleAnimation(GameObject gameObject)
    {
        for (int i = 0; i < allScaleAnimations.Count; ++i)
        {
            if (allScaleAnimations[i].gameObject.GetInstanceID() == gameObject.GetInstanceID())
            {
                return allScaleAnimations[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Configures the <paramref name="scaleAnim"/> to animate the instance <paramref name="target"/> to scale up.
    /// </summary>
    /// <param name="scaleAnim">Animation component.</param>
    /// <param name="target">Instance.</param>
    protected void configureScaleUpAnim(ElementScaleAC scaleAnim, Transform target)
    {
        scaleAnim.autoStartOnEnable = false;
        scaleAnim.startScale = target.localScale;
        // scalePercent is a multiplier, not a percentage. 1.2 makes the element 20% larger, and 1
        // gives no visible change.
        scaleAnim.targetScale = target.localScale * scalePercent;
        scaleAnim.animationType = AnimatedElementController.ELEMENT_ANIMATION_TYPE.SINGLE;
        scaleAnim.curve = scaleUpCurve;
        scaleAnim.duration = scaleAnimDuration;
    }

    /// <summary>
    /// Configures the <paramref name="scaleAnim"/> to animate the instance <paramref name="target"/> to scale down.
    /// </summary>
    /// <param name="scaleAnim">Animation component.</param>
    /// <param name="target">Instance.</param>
    protected void configureScaleDownAnim(ElementScaleAC scaleAnim, Vector3 target)
    {
        scaleAnim.autoStartOnEnable = false;
        scaleAnim.startScale = target * scalePercent;
        scaleAnim.targetScale = target;
        scaleAnim.animationType = AnimatedElementController.ELEMENT_ANIMATION_TYPE.SINGLE;
        scaleAnim.curve = scaleDownCurve;
        scaleAnim.duration = scaleAnimDuration;
    }

    /// <summary>
    /// Animates the scale up effect for all instances in <paramref name="targets"/>.
    /// </summary>
    /// <param name="targets">Instances</param>
    public void animateScaleUpFor(List<Transform> targets)
    {
        List<AnimatedElementController> allAnimations = new List<AnimatedElementController>();
        foreach (Transform target in targets)
        {
            playScaleUpAnimation(target);
            // Looked up after playScaleUpAnimation, which does nothing for unregistered targets,
            // so those are left out of the wait list.
            ElementScaleAC scaleAnim = getScaleAnimation(target);
            if (scaleAnim != null)
            {
                allAnimations.Add(scaleAnim);
            }
        }
        if (allAnimations.Count > 0)
        {
            // Only the call that switched isAnimating on may switch it off. A scale-up started
            // during a match then leaves the flag the match relies on untouched.
            bool shouldTurnOffAnimating = !isAnimating;
            isAnimating = true;

            CoroutineIdentifier coIdentifier = new CoroutineIdentifier();
            coIdentifier.id = ++coroutineIdCount;
            coIdentifier.routine = StartCoroutine(afterScaleUpsFinish(allAnimations, shouldTurnOffAnimating, coIdentifier.id));

            activeCoroutines.Add(coIdentifier);
        }
    }

    protected IEnumerator afterScaleUpsFinish(List<AnimatedElementController> allAnimations, bool shouldTurnOffAnimating, int routineId)
    {
        bool isAnyPlaying = true;
        while (isAnyPlaying)
        {
            // Yields before the first check, so at least one frame passes before the controllers
            // are polled.
            yield return 0;
            isAnyPlaying = false;
            for (int i = 0; i < allAnimations.Count; ++i)
            {
                if (allAnimations[i].IsAnimating)
                {
                    isAnyPlaying = true;
                    break;
                }
            }
        }
        if (shouldTurnOffAnimating)
        {
            isAnimating = false;
        }

        removeCoroutineById(routineId);
    }

    /// <summary>
    /// Triggers the matching animation.
    /// </summary>
    /// <param name="animateTo">Animate to.</param>
    /// <param name="cellsToAnimate">Cells to animate.</param>
    public void playMatchAnimation(Transform animateTo, List<Cell> cellsToAnimate)
    {
        Cell cellToExplode = null;
        List<AnimatedElementController> allAnimations = new List<AnimatedElementController>();
        // Raised before any animation starts and lowered only when afterMatchMovementComplete
        // finishes.
        isAnimating = true;
        for (int i = 0; i < cellsToAnimate.Count; ++i)
        {
            // The cell already at animateTo is the centre that stays, and every other cell flies
            // to it. Unity's Vector3 == compares approximately, so a tiny float offset still
            // counts as the centre.
            if (cellsToAnimate[i].transform.position != animateTo.position)
            {
                cellsToAnimate[i].contentType = Piece.EType.MATCH;
                playScaleUpAnimation(cellsToAnimate[i].content);
                // Precondition: every non-centre content has a registered ElementMoveAC and
                // ElementScaleAC, as the lookup results are used directly.
                ElementMoveAC animateToCenterAnimation = getMoveAnimation(cellsToAnimate[i].content.transform);
                configureMoveAnim(animateToCenterAnimation, animateTo);
                animateToCenterAnimation.SwitchAnimation(true);
                allAnimations.Add(animateToCenterAnimation);
                allAnimations.Add(getScaleAnimation(cellsToAnimate[i].content.transform));
                cellsToDestroy.Add(cellsToAnimate[i]);
            }
            else
            {
                //this pice is the cell that will stay
                cellsToAnimate[i].cachedContentSpriteRenderer.sortingOrder = 100;
                // The centre grows larger and slower than the others and gets no scale-down, so it
                // stays enlarged until it explodes.
                allAnimations.Add(playScaleUpMainMatchAnimation(cellsToAnimate[i].content));
                cellToExplode = cellsToAnimate[i];
                // A bomb centre keeps its type and stays out of cellsToDestroy, so only its
                // explosion deals with it.
                if (cellsToAnimate[i].contentType != Piece.EType.BOMB)
                {
                    cellsToAnimate[i].contentType = Piece.EType.MATCH;
                    cellsToDestroy.Add(cellsToAnimate[i]);
                }
            }

            // This must come after every lookup above. It unregisters the content, so later
            // lookups and scale-ups ignore it while the match consumes it.
            removeAnimationsFrom(cellsToAnimate[i].content);
        }

        CoroutineIdentifier coIdentifier = new CoroutineIdentifier();
        coIdentifier.id = ++coroutineIdCount;
        // matchSize counts the centre too, so three cells give 3 and pick the match3 sound.
        coIdentifier.routine = StartCoroutine(afterMatchMovementComplete(cellToExplode, cellsToAnimate.Count, allAnimations, coIdentifier.id));

        activeCoroutines.Add(coIdentifier);
    }

    IEnumerator afterMatchMovementComplete(Cell cellToExplode, int matchSize, List<AnimatedElementController> allAnimations, int routineId)
    {
        bool isAnyPlaying = true;
        while (isAnyPlaying)
        {
            yield return 0;
            isAnyPlaying = false;
            for (int i = 0; i < allAnimations.Count; ++i)
            {
                if (allAnimations[i].IsAnimating)
                {
                    isAnyPlaying = true;
                    break;
                }
            }
        }
        // Order matters: the explosion and sound run first, then the cells are destroyed, and only
        // then is isAnimating lowered.
        bombManager.explodeCell(cellToExplode, 0, 1, false);
        audioForMatchLength(matchSize);
        // Destroys every cell in the shared list. That includes cells added by any other match
        // started before this one finished.
        for (int i = 0; i < cellsToDestroy.Count; ++i)
        {
            cellsToDestroy[i].destroyCell(true);
        }
        cellsToDestroy.Clear();
        isAnimating = false;

        removeCoroutineById(routineId);
    }

    /// <summary>
    /// Sets up a bomb on the given input <c>Cell</c> parameter.
    /// </summary>
    /// <param name="cell">Cell.</param>
    public void setBomb(Cell cell)
    {
        cell.contentColor = Piece.EColor.NONE;
        BombPower bomb = bombManager.createBombAt(cell);
        // Paired with the unsubscribe in clearBomb, so the handler runs once per bomb.
        bomb.OnCountDownReached += clearBomb;
        cell.cachedContentSpriteRenderer.enabled = true;
    }

    /// <summary>
    /// Executes the callback that will be triggered when the bomb countdown ends.
    /// </summary>
    /// <param name="bomb">Bomb.</param>
    protected void clearBomb(BombPower bomb)
    {
        // Copied so that adding the bomb's own cell leaves bomb.neighborCells unchanged.
        List<Cell> cellsExploded = new List<Cell>(bomb.neighborCells);
        cellsExploded.Add(bomb.cell);
        for (int i = 0; i < cellsExploded.Count; ++i)
        {
            if (cellsExploded[i].content != null)
            {
                removeAnimationsFrom(cellsExploded[i].content);
            }
        }
        bomb.OnCountDownReached -= clearBomb;
    }

    /// <summary>
    /// Plays the scale up animation for the cell that won't be removed on the end of the matching animation, 
    /// the duration of the scaling-up effect is increased by 30%.
    /// </summary>
    /// <param name="go">Instance.</param>
    public ElementScaleAC playScaleUpMainMatchAnimation(GameObject go)
    {
        ElementScaleAC scaleAnimation = getScaleAnimation(go.transform);
        configureScaleUpAnim(scaleAnimation, go.transform);
        // Example: scalePercent 1.2 and scaleAnimDuration 0.4 give a target of 1.56 times the
        // start scale over 0.52 seconds.
        scaleAnimation.targetScale = scaleAnimation.startScale * (scalePercent * 1.3f);
        scaleAnimation.duration = scaleAnimDuration * 1.3f;
        scaleAnimation.SwitchAnimation(true);
        return scaleAnimation;
    }

    /// <summary>
    /// Configures the <paramref name="moveAnim"/> to animate towards the instance <paramref name="target"/>.
    /// </summary>
    /// <param name="moveAnim">Move animation.</param>
    /// <param name="target">Instance.</param>
    protected void configureMoveAnim(ElementMoveAC moveAnim, Transform target)
    {
        moveAnim.autoStartOnEnable = false;
        // The origin is read at configure time, so the flight starts wherever the element
        // currently is.
        moveAnim.originPosition = moveAnim.transform.position;
        moveAnim.destinyPosition = target.position;
        moveAnim.duration = moveAnimDuration;
        moveAnim.animationType = AnimatedElementController.ELEMENT_ANIMATION_TYPE.SINGLE;
    }

    protected void audioForMatchLength(int matchLength)
    {
        // Any length other than 3 or 4, shorter or longer, plays match5.
        if (matchLength == 3) AudioManager.PlayAudioWithId("match3");
        else if (matchLength == 4) AudioManager.PlayAudioWithId("match4");
        else AudioManager.PlayAudioWithId("match5");
    }

    /// <summary>
    /// Indicates if the given <c>Cell</c> is being prepared to be automatically destroyed after the matching animation is completed.
    /// </summary>
    /// <returns><c>true</c>, if cell is being animated, <c>false</c> otherwise.</returns>
    /// <param name="cell">Cell.</param>
    public bool isCellBeingAnimated(Cell cell)
    {
        // True only while the cell waits for a pending match. The list is emptied when that match
        // completes or on reset.
        if (cellsToDestroy.IndexOf(cell) >= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears the registered animations and cells to destroy.
    /// </summary>
    public void resetAnimation()
    {
        allMovementAnimations.Clear();
        allScaleAnimations.Clear();
        cellsToDestroy.Clear();
        isAnimating = false;
        // StopAllCoroutines already halts every routine on this component. stopActiveCoroutines
        // then empties the id list, which would otherwise keep stale entries.
        StopAllCoroutines();
        stopActiveCoroutines();
    }
}
