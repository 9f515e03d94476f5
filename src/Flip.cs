/*
 * A two-sided card that flips by rotating two stacked RectTransforms around the Y axis, one
 * starting at 0 degrees and the other at 180. Pointer handlers give press feedback, and release
 * calls startFlip, which clears canFlip. Update then advances the rotation one step every
 * timerTarget seconds until angle reaches 180. FlipEnded resets the angles, swaps the front and
 * back references so the next flip starts from the same setup, and reports through
 * OnShowingContent which side faces the player. While canFlip is false all pointer handlers do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Flip : MonoBehaviour {

    public float flipTime;
    public RectTransform button;
    public RectTransform rectT_1;
    public RectTransform rectT_2;
    public Canvas canvas_1;
    public Canvas canvas_2;
    public Image backgroundImage;
    public Image contentImage;
    /// <summary>
    /// Receives this card and true when the content image faces the player after a flip.
    /// </summary>
    public Action<Flip, bool> OnShowingContent;

    protected bool layerChanged;
    protected float angle;  
    protected float angle_2 = 180; 
    protected float percent;
    protected float stepSize;
    protected float timer;
    protected float timerTarget;

    [HideInInspector]
    public bool canFlip = true;

    void Start () {
        // Each step adds 1/180 to percent, and the angle grows by 180 × percent, so the steps
        // speed up.
        stepSize = (1f / 180);
        // flipTime is split into 180 intervals, but the steps speed up, so a flip ends sooner:
        // after n steps the angle is n(n+1)/2, which first reaches 180 at n = 19 (190 degrees),
        // about flipTime × 19/180 plus frame rounding.
        timerTarget = flipTime / 180f;
        rectT_2.rotation = Quaternion.Euler(new Vector3(0, angle_2, 0));
        // The back face is drawn under the front face until the flip passes 90 degrees.
        canvas_2.sortingOrder--;
    }


    void Update () {
        if (!canFlip)
        {        
            // The timer is reset in MakeAFlipStep, so at most one step runs per frame however long
            // the frame is.
            timer += Time.deltaTime;

            if (timer >= timerTarget)
            {
                MakeAFlipStep();

                if (angle >= 180)
                {               
                    FlipEnded();
                }
            }
        }
    }

    /// <summary>
    /// Slight enlarge on hover, only while the card is not flipping.
    /// </summary>
    public void pointerEnter()
    {
        if (canFlip)
        {
            button.localScale = new Vector3(1.01f, 1.01f, 1.01f);
        }
    }

    public void pointerExit()
    {
        if (canFlip)
        {
            button.localScale = new Vector3(1f, 1f, 1f);
            rectT_1.localScale = new Vector3(1f, 1f, 1f);
            rectT_2.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void pointerDown()
    {
        if (canFlip)
        {
            rectT_1.localScale = new Vector3(.8f, .8f, .8f);
            rectT_2.localScale = new Vector3(.8f, .8f, .8f);
        }
    }

    public void pointerUp()
    {
        if (canFlip)
        {
            startFlip();
        }
    }

    /// <summary>
    /// Public so other code can flip a card back without a pointer event; the scales are restored
    /// because a press may have shrunk the faces.
    /// </summary>
    public void startFlip(){
        canFlip = false;
        layerChanged = false;
        button.localScale = new Vector3(1f, 1f, 1f);
        rectT_1.localScale = new Vector3(1f, 1f, 1f);
        rectT_2.localScale = new Vector3(1f, 1f, 1f);
    }

    protected void MakeAFlipStep(){
        percent += stepSize;
        // Both faces move by the same amount, so they stay 180 degrees apart throughout the flip.
        angle += 180 * percent;
        rectT_1.rotation = Quaternion.Euler (new Vector3 (0, angle, 0));
        angle_2 += 180 * percent;
        rectT_2.rotation = Quaternion.Euler(new Vector3(0, angle_2, 0));
        timer = 0;
        
        // At 90 degrees both faces are edge-on, which is where the draw order is swapped;
        // layerChanged keeps the swap to once per flip.
        if (angle >= 90 && !layerChanged)
        {
            canvas_1.sortingOrder--;
            canvas_2.sortingOrder++;
            layerChanged = true;
        }
    }

    protected void FlipEnded()
    {
        canFlip = true;
        percent = 0;
        angle = 0;
        angle_2 = 180;

        //nos deja en el mismo punto donde empezamos
        rectT_1.rotation = Quaternion.Euler(new Vector3(0, angle_2, 0));
        rectT_2.rotation = Quaternion.Euler (new Vector3 (0, angle, 0));

        //intercambiamos valores, para que ambas capas queden en su estado original, pero con las posiciones intercambiadas.
        RectTransform _temp_T = rectT_1;
        Canvas _temp_C = canvas_1;
        rectT_1 = rectT_2;
        canvas_1 = canvas_2;
        rectT_2 = _temp_T;
        canvas_2 = _temp_C;

        //LETS KNOW WHICH SIDE IS SHOWING TO PLAYER
        if (OnShowingContent != null)
        {
            // True when the content image's rotation is identity, meaning its face has ended at 0
            // degrees; Unity's Quaternion equality allows tiny differences.
            OnShowingContent.Invoke (this, contentImage.transform.rotation == Quaternion.Euler(Vector3.zero));
        }

    }    
}
