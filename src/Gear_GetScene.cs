/*
 * At scene start, spawns the gear appear animation and passes it the gear number and mix success
 * value stored on GameManager, so those temp fields must be set before this scene loads.
 */
using UnityEngine;

public class Gear_GetScene : MonoBehaviour
{
    public GameObject prefab_gear_get_animation;

    // Start is called before the first frame update
    void Start()
    {
        GameObject new_gear_get_ani = GameObject.Instantiate(prefab_gear_get_animation);
        new_gear_get_ani.GetComponent<Animation_GearAppear>().setSpec(
            GameManager.instance.temp_GearNumber,
            GameManager.instance.temp_Gear_Mix_Suc);
    }
}
