/*
 * Every half second checks whether the particle system, children included, is still alive, and
 * once it is not, deactivates or destroys the object depending on OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        // Started on each enable, so a pooled effect that was only deactivated is watched again
        // when reused.
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive ()
    {
        var ps = GetComponent<ParticleSystem>();

        while (ps != null) {
            yield return new WaitForSeconds(0.5f);
            if(!ps.IsAlive(true))
            {
                if(OnlyDeactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                    GameObject.Destroy(gameObject);
                break;
            }
        }
    }
}
