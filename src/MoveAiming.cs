/*
 * Moves a homing player bullet in two phases. After setBf, it first drifts for _aimingWaitTime
 * seconds at 30% speed along _bf.direction, turned by its own z rotation. Then setTargetDir points
 * it at the nearest monster and re-aims every checkTerm seconds, and it flies at full speed. In
 * both phases _bf.acc adds 6 per second to the speed, and nothing moves once _bf.Die is set.
 */
using UnityEngine;

public class MoveAiming : MonoBehaviour
{
    bullet_fire _bf;
    private float checkTerm = 0.1f;
    private float checkTerm_timer =0f;
    public bool AimiingStart = false;
    public float _aimingWaitTime = 0.3f;
    public float _aimingWaitTime_Timer = 0;

    Vector3 temp_vector;
    Vector3 temp_dir;

    private void Awake()
    {
        temp_vector = new Vector3();
        temp_dir = new Vector3();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Must run before the first Update, which reads _bf; it puts the bullet back into the waiting
    /// phase with direction right and no extra speed.
    /// </summary>
    public void setBf(bullet_fire p_bf)
    {
        _bf = p_bf;
        _bf.direction = Vector3.right;
        AimiingStart = false;
        _aimingWaitTime_Timer = 0f;

        _bf.acc = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_bf.Die && AimiingStart == true) // 회전후 재조준 상태.
        {
            checkTerm_timer += Time.deltaTime;
            // With checkTerm at 0.1 the target is picked again about ten times a second, so the
            // bullet follows whichever monster is nearest.
            if (checkTerm_timer > checkTerm)
            {
                checkTerm_timer = 0f;
                setTargetDir();
            }
            // acc gains 6 per second, 0.1 a frame at 60 frames a second.
            temp_vector.x = transform.position.x + (_bf.getBulletSpeed() + _bf.acc) * _bf.direction.x * Time.deltaTime;
            temp_vector.y = transform.position.y + (_bf.getBulletSpeed() + _bf.acc) * _bf.direction.y * Time.deltaTime;
            temp_vector.z = transform.position.z;
            transform.position = temp_vector;
            _bf.acc += 6f * Time.deltaTime;
        }
        else if (!_bf.Die) // Aiming 대기상태.
        {
            _aimingWaitTime_Timer += Time.deltaTime;
            if (_aimingWaitTime_Timer > _aimingWaitTime)
            {
                _aimingWaitTime_Timer = 0f;
                AimiingStart = true;
                setTargetDir();
            }
            //기존 방향으로 비행.
            //회전도 적용.
            float ws_heading_raidaion = (transform.eulerAngles.z + 90f) * Mathf.Deg2Rad;

            // Turns direction by the z angle plus 90 degrees: with direction right and z at 0 the
            // heading is 90, cos 0 and sin 1, so the bullet drifts up, while z at 90 sends it
            // left.
            float sin_1 = Mathf.Sin(ws_heading_raidaion);
            float cos_1 = Mathf.Cos(ws_heading_raidaion);
            temp_dir.x = _bf.direction.x * cos_1 - _bf.direction.y * sin_1;
            temp_dir.y = _bf.direction.x * sin_1 + _bf.direction.y * cos_1;
            temp_dir.z = 0;
            //방향 바뀌어 진채로 비행.
            float temp_speed = _bf.getBulletSpeed() * 0.3f;//대기상태에서는 벌어지면서..
            temp_vector.x = transform.position.x + (temp_speed + _bf.acc) * temp_dir.x * Time.deltaTime;
            temp_vector.y = transform.position.y + (temp_speed + _bf.acc) * temp_dir.y * Time.deltaTime;
            temp_vector.z = transform.position.z;
            transform.position = temp_vector;
            _bf.acc += 6f * Time.deltaTime;
        }
    }

    public void setTargetDir()
    {
        Vector3 target_pos = GameManager.instance.GetComponent<MonsterManager>().getNearestMonsterPosition(this.gameObject.transform.position);
        Vector3 start_pos = this.gameObject.transform.position;
        Vector3 dir = target_pos - start_pos;
        dir.Normalize();
        _bf.direction = dir;
        // Example: a target straight above gives an atan2 of 90 degrees and an angle of 0, so an
        // unrotated sprite faces up.
        float ang = Mathf.Atan2(dir.y, dir.x) * 180 / Mathf.PI - 90f; // 90f은 쳐다보는 각도 90도 시계방향으로 회전되어 있어서 보정함.
        transform.rotation = Quaternion.AngleAxis(ang, Vector3.forward);
    }
}
