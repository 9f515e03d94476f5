/*
 * Example in-game UI: it shows or hides the score button, the extra text and the timer together,
 * puts skin sprites on the block images, forwards score presses to the game manager, and refreshes
 * the timer text each frame while the game is active and unpaused.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManagerUIExample : CachedMonoBehaviour
{
    public GameManagerExample gameManager;

    public string[] skinIds;
    public Image[] blocks;

    public GameObject scoreButton;
    public GameObject otherText;
    public Text timer;

    public void SwitchScoreButton(bool enable)
    {
        scoreButton.SetActive(enable);
        otherText.gameObject.SetActive(enable);
        timer.gameObject.SetActive(enable);
    }

    public void UpdateSkins()
    {
        // Skins are applied only when every block has an id at the same index; extra ids go
        // unused, and with fewer ids than blocks nothing changes.
        if (blocks.Length <= skinIds.Length)
        {
            string skinResourcesPath = string.Empty;
            for (int i = 0; i < blocks.Length; i++)
            {
                // The resource path returned through out is discarded.
                blocks[i].sprite =  TexturesManager.GetSpriteForCurrentSkinWithGameplayId(skinIds[i], out skinResourcesPath, false);
            }
        }
    }

    public void OnScorePressed()
    {
        gameManager.ScoreOne();
    }

	public void Update()
	{
        if (gameManager.IsGameActive() && !gameManager.IsGamePaused())
        {
            // While the game is paused or inactive the text keeps its last value.
            timer.text = gameManager.GetRemainingTime();
        }
	}
}
