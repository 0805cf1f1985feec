// Part of the start program's scene: the tank's aim rig (in the real scene an IK chain on the
// weapon bones). Each weapon bone turns toward the player's focus point, which Player.AutoAim moves
// onto the nearest monster, so the weapons on it fire that way.
using UnityEngine;

public class AimRig : MonoBehaviour
{
    public Player player;

    void LateUpdate()
    {
        Vector3 target = player.ShiptangBody_Focus_point.transform.position;
        foreach (GameObject bone in new[] { player.Pos_Weapone_Basic, player.Pos_Weapone_Upper, player.Pos_Weapone_Lower, player.Pos_Weapone_Auto, player.Pos_Weapone_Ammo })
        {
            Vector3 d = target - bone.transform.position;
            if (d.magnitude > 0.01f) bone.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
        }
    }
}
