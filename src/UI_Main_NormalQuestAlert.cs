/*
 * Shows a blinking notice with the number of normal quests added, using the Text and Animator on
 * this object. A count of zero leaves both untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Main_NormalQuestAlert : MonoBehaviour
{
    Text txt_alert;
    Animator _animator;

    void Awake()
    {
        this.txt_alert = this.gameObject.GetComponent<Text>();
        this._animator = this.gameObject.GetComponent<Animator>();
    }

    public void SetNormalQuestAlert( int AddedQuestNumber )
    {
        if( AddedQuestNumber != 0 )
        {
            this.txt_alert.text = "일반 퀘스트가" + AddedQuestNumber + "개 추가되었습니다.";
            this._animator.Play("blink");
        }
    }

}
