/*
 * Moves a player bullet each frame along _bf.direction, turned by the object's z rotation plus 90
 * degrees, at bullet speed plus a growing acc until _bf.Die is set; set_Bullet must be called
 * first and resets the direction to right.
 */
using UnityEngine;

public class MoveStraight : MonoBehaviour
{
    bullet_fire _bf;
    Vector3 temp_vector;
    Vector3 temp_dir;
    private void Awake()
    {
        temp_vector = new Vector3();
        temp_dir = new Vector3();
    }
    public void set_Bullet(bullet_fire p_bf)
    {
        _bf = p_bf;
        _bf.direction = Vector3.right;
    }

    // Update is called once per frame
    void Update()
    {

        if (!_bf.Die)
        {
            //방향 설정.
            float ws_heading_raidaion = (transform.eulerAngles.z + 90f) * Mathf.Deg2Rad;

            float sin_1 = Mathf.Sin(ws_heading_raidaion);
            float cos_1 = Mathf.Cos(ws_heading_raidaion);
            temp_dir.x = _bf.direction.x * cos_1 - _bf.direction.y * sin_1;
            temp_dir.y = _bf.direction.x * sin_1 + _bf.direction.y * cos_1;
            temp_dir.z = 0;

            //방향 바뀌어 진채로 비행.

            temp_vector.x = transform.position.x + (_bf.getBulletSpeed()+_bf.acc) * temp_dir.x * Time.deltaTime;
            temp_vector.y = transform.position.y + (_bf.getBulletSpeed()+_bf.acc) * temp_dir.y * Time.deltaTime;
            temp_vector.z = transform.position.z;
            transform.position = temp_vector;
            // acc grows by 0.1 per frame, not per second, so the speed gain depends on frame rate,
            // e.g. 6 per second at 60 frames.
            _bf.acc += 0.1f;
        }
    }
}
