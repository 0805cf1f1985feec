/*
 * Shows one equip slot's weapon: UpdateUi swaps in the weapon thumbnail and grade badge, ClearUi
 * puts back the slot's empty image, and touching the slot opens the inventory list for its
 * slot_number.
 */
using UnityEngine;
using UnityEngine.UI;
public class btn_weapone_equipt_slot : MonoBehaviour
{
    public int slot_number; // 1~5 슬롯번호

    [HideInInspector]public Sprite orign_sprite; // 선택되기 원래 상태를 기억해두기 위함.
    [HideInInspector]public Image img_grade;
    public int m_weaponeNumber = 0;

    private void Awake()
    {
        orign_sprite = this.gameObject.GetComponent<Image>().sprite;
        // Finds the child named img_grade, keeping the last one if several match; Awake expects at
        // least one, since it hides it right after.
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            if (gameObject.transform.GetChild(i).transform.name.Equals("img_grade"))
            {
                img_grade = gameObject.transform.GetChild(i).transform.GetComponent<Image>();
            }
        }
        img_grade.gameObject.SetActive(false);
    }

    public void ClearUi()
    {
        if (img_grade != null) img_grade.gameObject.SetActive(false);
        this.gameObject.GetComponent<Image>().sprite = SpriteManager.getEmptyEquiptSlotImage(slot_number);
    }

    public void UpdateUi(int weaponeNumber)
    {
        WeaponeData weaponeData = GameManager.instance.weaponeManager.GetWeaponeData(weaponeNumber);
        m_weaponeNumber = weaponeNumber;
        this.gameObject.GetComponent<Image>().sprite = SpriteManager.getWeaponeThumbNailSprite(m_weaponeNumber);

        img_grade.gameObject.SetActive(true);
        int weaponeGrade = GameManager.instance.weaponeManager.getWeaponeGradeInSavedGameData(m_weaponeNumber);
        // The badge is hidden for grade 0 or weapon type 5, but its sprite is assigned in every
        // case.
        if (weaponeGrade == 0 || weaponeData.type == 5) // 무색 무기이거나 보조 무기일경우.
        {
            img_grade.gameObject.SetActive(false);
        }
        img_grade.sprite = SpriteManager.getWeaponeGradeSprite(weaponeGrade);
    }

    public void OnSlotTouch()
    {
        GameManager.instance.uiManager.Set_WeaponeInventoryList(slot_number);
    }
}
