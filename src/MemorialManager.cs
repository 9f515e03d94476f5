/*
 * Runs a pair-matching memory game on a FlipContainer grid. initializeGame resets the timer and
 * counters and rebuilds the grid with two cards per pair. Each card gets the logo as its back and
 * its OnShowingContent is wired to analizeOption, and each chosen image goes on two random cards
 * that share the same GameObject name. analizeOption holds the first face-up card, compares the
 * second by name and disables the event system for returnTime, after which a match is destroyed or
 * a mismatch turned back down. When the last pair is found the timer stops and a new round with
 * the same pair count starts after twice returnTime.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemorialManager : MonoBehaviour {

    public FlipContainer flipContainer;
    public GameObject eventSystem;
    public Texture2D _logo;
    public List<Texture2D> _images;

    protected bool addTime;
    protected int _pairs;
    /// <summary>
    /// Counts down as matches are found; zero ends the round.
    /// </summary>
    protected int remainingPairs;
    public float playingTime;
    protected Flip firstOption;
    protected Flip secondOption;
    public float returnTime = .5f;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            initializeGame(4);
        }

        // playingTime runs only from OnFinishDisplaying until the last pair is matched.
        if (addTime)
        {
            playingTime += Time.deltaTime;
        }        
    }

    public void initializeGame(int pairs, Texture2D logo = null, List<Texture2D> images = null)
    {
        if (logo != null)
        {
            _logo = logo;
        }

        if (images != null)
        {
            _images = images;
        }

        playingTime = 0;
        // With 4 pairs the grid gets 8 cards.
        _pairs = remainingPairs = pairs;
        // A restart mid-game drops the old round's selection and pending invokes, and lays the new cards out.
        CancelInvoke();
        firstOption = secondOption = null;
        eventSystem.SetActive(true);
        // The grid layout is on while the new cards are placed; OnFinishDisplaying turns it off
        // 0.1 s later, so matched cards can be destroyed without the others moving.
        flipContainer.container.enabled = true;
        initializePairs(true);
    }

    protected void initializePairs(bool changeBackGround = false)
    {
        // autoUpdate is turned off so FlipContainer.Update does not resize the grid on its own.
        flipContainer.autoUpdate = false;
        flipContainer.numberOfPieces = _pairs * 2;
        flipContainer.init();

        if (changeBackGround)
        {
            // The callback is wired here too, so it is only hooked up when changeBackGround is
            // true, as initializeGame passes.
            setBackgroundImages();
        }

        setPairImages();
        Invoke("OnFinishDisplaying", .1f);
    }

    protected void setBackgroundImages()
    {
        for (int i = 0; i < flipContainer.elements.Count; i++)
        {
            // Each card gets its own Sprite covering the whole logo texture, pivoted at the
            // centre.
            flipContainer.elements[i].backgroundImage.sprite = Sprite.Create(_logo, new Rect(0,0,_logo.width, _logo.height), new Vector2(.5f, .5f));
            flipContainer.elements[i].backgroundImage.preserveAspect = true;
            flipContainer.elements[i].OnShowingContent = analizeOption;
        }
    }

    protected void setPairImages()
    {
        // Images are drawn without replacement from a copy, so _images must hold at least _pairs
        // textures; with fewer, the copy runs empty and indexing it fails.
        List<Texture2D> images = new List<Texture2D>(_images);
        List<Texture2D> pairsImages = new List<Texture2D>();
        int randomIndex = 0;

        for (int i = 0; i < _pairs; i++)
        {            
            // Integer Random.Range excludes the maximum, so it always yields a valid index while
            // the list is not empty.
            randomIndex = UnityEngine.Random.Range(0, images.Count);
            pairsImages.Add(images[randomIndex]);
            images.RemoveAt(randomIndex);
        }

        List<int> indexes = new List<int>();

        for (int i = 0; i < flipContainer.elements.Count; i++)
        {
            indexes.Add(i);
        }

        // Each image goes on two distinct, still-free card slots; with 4 pairs the 8 free indices
        // drop by two per pass and end empty.
        for (int i = 0; i < pairsImages.Count; i++)
        {
            randomIndex = UnityEngine.Random.Range(0, indexes.Count);
            flipContainer.elements[indexes[randomIndex]].contentImage.sprite = Sprite.Create(pairsImages[i], new Rect(0, 0, pairsImages[i].width, pairsImages[i].height), new Vector2(.5f, .5f));
            flipContainer.elements[indexes[randomIndex]].contentImage.preserveAspect = true;
            // The pair number is written to the GameObject name, which is what analizeOption
            // compares to detect a match.
            flipContainer.elements[indexes[randomIndex]].name = i.ToString();
            indexes.RemoveAt(randomIndex);

            randomIndex = UnityEngine.Random.Range(0, indexes.Count);
            flipContainer.elements[indexes[randomIndex]].contentImage.sprite = Sprite.Create(pairsImages[i], new Rect(0, 0, pairsImages[i].width, pairsImages[i].height), new Vector2(.5f, .5f));
            flipContainer.elements[indexes[randomIndex]].contentImage.preserveAspect = true;
            flipContainer.elements[indexes[randomIndex]].name = i.ToString();
            indexes.RemoveAt(randomIndex);
        }
    }

    protected void OnFinishDisplaying()
    {
        flipContainer.container.enabled = false;      
        addTime = true;
        
    }

    /// <summary>
    /// The first face-up card is held. The second is compared and input is disabled for returnTime;
    /// a third card tapped before that is turned back.
    /// </summary>
    protected void analizeOption(Flip nOption, bool isContent)
    {
        if (isContent)
        {
            if (firstOption == null)
            {
                firstOption = nOption;
            }
            else if (secondOption != null)
            {
                // A third card tapped while the second was turning goes face-down again.
                nOption.startFlip();
            }
            else
            {
                secondOption = nOption;

                // Both names come from the same pair index only when the two cards show the same
                // image.
                if (firstOption.name == secondOption.name)
                {
                    eventSystem.SetActive(false);
                    Invoke("pairFounded", returnTime);
                    // The count drops when the match is seen, before pairFounded destroys the
                    // cards.
                    remainingPairs--;
                    if (remainingPairs == 0)
                    {     
                        addTime = false;                   
                        // Twice returnTime lets pairFounded, queued at returnTime, run before the
                        // round restarts.
                        Invoke("gameOver", returnTime * 2);
                    }
                }
                else
                {
                    eventSystem.SetActive(false);
                    Invoke("returnFlipedOptions", returnTime);
                }
            }
        }
        else
        {
            // Turning the held first card back face-down clears the selection, so the next face-up
            // card becomes the new first card.
            if(nOption.Equals(firstOption))
            {
                firstOption = null;
            }
        }
    }

    protected void gameOver()
    {
        flipContainer.container.enabled = true;
        initializeGame(_pairs);
    }

    protected void pairFounded()
    {
        // Destroying the parent removes the whole card from the grid; its entry in
        // FlipContainer.elements then reads as null, which init skips.
        DestroyImmediate(firstOption.transform.parent.gameObject);
        DestroyImmediate(secondOption.transform.parent.gameObject);
        firstOption = null;
        secondOption = null;
        eventSystem.SetActive(true);
    }

    protected void returnFlipedOptions()
    {
        // Each card flips back face-down and reports isContent false when done, by which time the
        // selection is already cleared.
        firstOption.startFlip();
        secondOption.startFlip();

        firstOption = null;
        secondOption = null;

        // Input is re-enabled only after both cards have been sent back, ending the pause set in
        // analizeOption.
        eventSystem.SetActive(true);
    }
}
