/*
 * Drives an exit popup: Update swaps an ad image once per second, while click handlers open store
 * pages, quit the app or hide the popups.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_popup_exit : MonoBehaviour
{
    public Image img_ads;
    public Sprite[] Images;
    private int index = 0;
    private float timer = 0;
    private int max_index = 3;

    public void ads_image_shuffle()
    {
        // Shows the current sprite, then advances; with max_index 3 the order runs Images[0], [1],
        // [2], then back to [0].
        img_ads.sprite = Images[index++];

        if (index == max_index)
        {
            index = 0;
        }
    }
    public void Update()
    {
        timer += Time.deltaTime;

        if (timer >= 1f)
        {
            // Resetting to zero rather than subtracting one drops any overshoot, so the interval
            // can drift slightly past a second.
            timer = 0f;

            ads_image_shuffle();
        }
    }
    public void shuffle_ads()
    {

    }

    public void OnClick_WriteReview()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=bridarel.shiptang.clicker");
    }

    public void OnClick_GrowMonster()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=bridarel.speed.growmonster&hl=ko");
    }

    public void OnClick_GameExit()
    {
        Application.Quit();
    }

    public void OnClick_popup_exit()
    {
        GameManager.instance.popupManager.AllHide();
    }
}
