/*
 * Shows a gear's name and icon, plays one of two animations chosen by a success flag, then unloads
 * "Gear_get_scene" and destroys itself once that animation ends. Awake caches the Animator that
 * Update polls each frame; setSpec fills in the display and starts the clip.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Animation_GearAppear : MonoBehaviour
{
    public Text txt_gear_name;
    public Image img_gear_icon;
    private Animator _animator;


    // Use this for initialization
    void Awake()
    {
        _animator = GetComponent<Animator>();

    }

    public void setSpec(int gearNumber, bool suc)
    {
        txt_gear_name.text = GameManager.instance.GetComponent<GearManager>().GetGearCsvData(gearNumber).name;
        img_gear_icon.sprite = SpriteManager.getGearSprite(gearNumber);

        if (suc)
        {
            gameObject.GetComponent<Animator>().Play("gear_buy_ani");
        }
        else
        {
            gameObject.GetComponent<Animator>().Play("gear_buy_ani2");
        }

    }

    // Update is called once per frame
    void Update()
    {
        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        // normalizedTime reaches 1.0 after the current layer-0 state has played through once, so
        // this ends the popup after a single pass of the clip.
        if (stateInfo.normalizedTime >= 1.0f)
        {
            SceneManager.UnloadSceneAsync("Gear_get_scene");
            Destroy(gameObject);
        }
    }
}
