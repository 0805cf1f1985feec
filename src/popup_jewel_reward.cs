/*
 * A floating reward label. It is placed under a parent at a world position with an item sprite and
 * an abbreviated amount. Once the target is set, Update moves it up one world unit over 0.5
 * seconds and then destroys it.
 */
using UnityEngine;

public class popup_jewel_reward : MonoBehaviour
{
	public UnityEngine.UI.Image img_reward;
	public UnityEngine.UI.Text txt_amount;

	float _MoveTime = 0.5f;
	Vector3 _startPos;
	Vector3 _finishPos;
	float _MoveTime_Timer;

	bool _moveStart;

	public void set_Popup_JewelReward(int type, double amount, Transform parent, Vector3 pos)
	{
		// Reparenting with false keeps local values. The world position is then set explicitly, so
		// the label starts exactly at pos.
		this.transform.SetParent(parent, false);
		this.transform.position = pos;
		txt_amount.text = NumberChanger.Get_ABC_number_no_Point(amount);
		img_reward.sprite = SpriteManager.getEtc_ItemSprite(type);

		setTargetPos();
	}

    public void setTargetPos()
    {
        _startPos = this.transform.position;
        _finishPos = new Vector3(_startPos.x, _startPos.y + 1f, _startPos.z);

        _moveStart = true;
    }

    public void Update()
    {
        if (_moveStart)
        {
            _MoveTime_Timer += Time.deltaTime;
            	
            // _time is the fraction of the move done. At 0.25 seconds it is 0.5 and the label sits
            // 0.5 units up. At 1 or more the label is destroyed.
            float _time = _MoveTime_Timer / _MoveTime;
            this.transform.position = Vector3.Lerp(_startPos, _finishPos, _time);

            if (_time >= 1)
            {
                Destroy(gameObject);
            }
        }
    }
}
