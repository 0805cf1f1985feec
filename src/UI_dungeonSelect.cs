/*
 * Runs the dungeon selection screen. Left and right arrows step the dungeon number between 1 and
 * MAX_DUNGEON_NUMBER. SetDungeonUi reloads the saved level, boss sprite, ticket count, fee, reward
 * and drop-item rows, then checks stage progress and fetches rankings. Level arrows store the
 * chosen level in the dungeon's save data and grey out entry above the cleared level. Entry spends
 * either tickets or jewels and hands the dungeon number and level to the stage manager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_dungeonSelect : MonoBehaviour {

    public bool Complete_LevelCondition;

    /// <summary>
    /// Dungeon currently shown; the arrow handlers keep it between 1 and MAX_DUNGEON_NUMBER.
    /// </summary>
    public int dungeon_number = 1;
	public int MAX_DUNGEON_NUMBER = 20;
	/// <summary>
	/// Drop-item rows created by SetDungeonUi, destroyed and rebuilt on every dungeon change.
	/// </summary>
	private List<GameObject> weapone_list_items = new List<GameObject>();
	public Image img_boss;
	public Text txt_enter_fee;
	public Text txt_dungeon_name;
	public Text txt_reward_gold;

	public GameObject panel_weapone_enable_to_get;
	public GameObject prefab_Dungeon_Get_weapone_listItem;
	/// <summary>
	/// Static data for the shown dungeon, set by SetDungeonUi and read by the stage check and entry
	/// handlers.
	/// </summary>
	public dungeon dungeon_data;

    [Header("입장권사용")]
    public Text txt_Total_Ticket;
	public Text txt_Ticket_Charger_Timer;
	public Button btn_FreeTimer_DungeonEnter;
	public Text txt_need_ticket_amount;

    [Header("보석사용 입장")]
    public Button btn_JewelCost_DungeonEnter;

	[Header("경고용 문구")]
    public Text txt_warning;

	[Header("던전 난이도 선택")]
	public Text txt_Level;
	public Button btn_Level_Up;
	/// <summary>
	/// Level picked for the shown dungeon, mirrored into that dungeon's save data as
	/// selected_level.
	/// </summary>
	public int CurDungeonLevel = 1;	

	[Header("순위")]

    public Text txt_my_rank;
	public Text txt_my_best_lv;
	public Text txt_Ranker_Best_best_id;
	public Text txt_Ranker_Best_lv;
	
	// level data init
	public void ClearLevel(){
		// Resets only this view to level 1; the saved selected_level is left unchanged.
		this.CurDungeonLevel = 1;
		this.Update_LevelStatus();
	}

	public void update_TutorButton(){
		this.btn_Level_Up.GetComponent<Button_Tutor_SetUp>().UpdateDataToTutorialManager();
        this.btn_FreeTimer_DungeonEnter.GetComponent<Button_Tutor_SetUp>().UpdateDataToTutorialManager();
	}

	public void OnClickDownLevel(){

        // Level changes apply only once the stage requirement is met, and the level never drops
        // below 1.
        if(Update_StageCanChallenge())
        {

            if (this.CurDungeonLevel > 1)
            {
                this.CurDungeonLevel--;

                this.Set_Level_To_DungeonSaveData(this.CurDungeonLevel);

                this.Update_DungeonEnterStateBy_Level(this.dungeon_number);

            }
        }
	}

	public void OnClickUpLevel(){



        // There is no upper bound here. Raising past the cleared level is allowed, but
        // Update_DungeonEnterStateBy_Level then greys out entry.
        if (Update_StageCanChallenge())
        {
		    this.CurDungeonLevel++;

            Set_Level_To_DungeonSaveData(this.CurDungeonLevel);

            Update_DungeonEnterStateBy_Level(this.dungeon_number);
        }
	}

	public void Update_LevelStatus(){

		this.txt_Level.text = "Lv" + this.CurDungeonLevel.ToString ();

        if (dungeon_data != null)
        {
            // The reward scales linearly with level; for example, base 500 at level 3 shows 1500,
            // formatted by Get_ABC_number with a G suffix.
            this.txt_reward_gold.text = NumberChanger.Get_ABC_number(this.dungeon_data.reward_gold * this.CurDungeonLevel) + "G";
        }

		// 레벨에 따라 나올 수 있는 무기 리스트가 달라지므로, 업데이트한다.
		for(int i=0; i<this.weapone_list_items.Count; i++){
			prefab_DungeonWeaponeGetItemList itemList = this.weapone_list_items[i].gameObject.GetComponent<prefab_DungeonWeaponeGetItemList>();
			itemList.Update_By_Dungeon_Level(this.CurDungeonLevel);
		}

		
	}
	// -------------------------------------------------

	public void OnClick_LeftDungeon(){
		if (this.dungeon_number > 1) {
			this.dungeon_number--;
			this.SetDungeonUi (this.dungeon_number);
		}
	}

	public void OnClick_RightDungeon(){
		if (this.dungeon_number < this.MAX_DUNGEON_NUMBER) {
			this.dungeon_number++;
			this.SetDungeonUi( this.dungeon_number );
		}
	}

    public bool Update_StageCanChallenge()
    {
        // Passes only when ClearStage is strictly greater than appear_stage; for example,
        // appear_stage 10 needs ClearStage 11. Enabling the buttons here ignores the selected
        // level, so the per-level check must follow.
        if (GameManager.instance.stageManager._saveData.ClearStage > dungeon_data.appear_stage)
        {
            this.txt_warning.gameObject.SetActive(false);
            this.btn_FreeTimer_DungeonEnter.interactable = true;
            this.btn_JewelCost_DungeonEnter.interactable = true;
            this.btn_JewelCost_DungeonEnter.GetComponent<Image>().color = Color.white;
            this.btn_FreeTimer_DungeonEnter.GetComponent<Image>().color = Color.white;

            return true;
        }
        else if (GameManager.instance.stageManager._saveData.ClearStage <= dungeon_data.appear_stage)
        {
            this.txt_warning.gameObject.SetActive(true);
            this.txt_warning.text = "Stage" + dungeon_data.appear_stage.ToString() + "을 클리어하고\n도전 가능합니다.";

            this.btn_FreeTimer_DungeonEnter.interactable = false;
            this.btn_JewelCost_DungeonEnter.interactable = false;
            this.btn_FreeTimer_DungeonEnter.GetComponent<Image>().color = Color.gray;
            this.btn_JewelCost_DungeonEnter.GetComponent<Image>().color = Color.gray;
        }

        return false;
    }

    /// <summary>
    /// The fee for this dungeon is charged through updateJewel. Entry proceeds only when that call
    /// returns true; the stage manager then loads the dungeon at the current level and the UI
    /// hides.
    /// </summary>
    public void OnClick_DungeonJewelEnter()
    {
        // 던전 입장.
        if (dungeon_data != null && GameManager.instance.resourceManager.updateJewel(GameManager.instance.GetComponent<DungeonManager>().get_CalDungeonEnterFee(dungeon_data.no), false ))
        {
            dungeonSave selectedDungeon = GameManager.instance.GetComponent<DungeonManager>().getDungeonSaveData(dungeon_data.no);            

            GameManager.instance.stageManager.setDungeonByNumber(dungeon_data.no, this.CurDungeonLevel, false);
            GameManager.instance.uiManager.HideUi();
        }
    }

    /// <summary>
    /// Same flow as jewel entry, but pays dungeon_data.ticket tickets through the stage save data.
    /// </summary>
    public void OnClick_DungeonEnter()
    {
        // 던전 입장.
        if (dungeon_data != null && GameManager.instance.stageManager.GetSaveData.Update_DungeonTicket( dungeon_data.ticket, true ) )
        {
            GameManager.instance.stageManager.setDungeonByNumber(dungeon_data.no, this.CurDungeonLevel, false);

            dungeonSave selectedDungeon = GameManager.instance.GetComponent<DungeonManager>().getDungeonSaveData(dungeon_data.no);

            GameManager.instance.uiManager.HideUi();

        }
    }



	/// <summary>
	/// Reads the saved level for dungeon_number, not for SetDungeonUi's argument. The arrow
	/// handlers update dungeon_number first, so the two match.
	/// </summary>
	public void Load_Level_FromDungeonSaveData(){
        dungeonSave selectedDungeon = GameManager.instance.GetComponent<DungeonManager>().getDungeonSaveData (this.dungeon_number);

		this.CurDungeonLevel = selectedDungeon.selected_level;

		this.Update_LevelStatus ();
	}

	/// <summary>
	/// Stores the level on the dungeon's save entry, then refreshes the level label, reward and
	/// drop rows.
	/// </summary>
	public void Set_Level_To_DungeonSaveData(int level){		
		dungeonSave selectedDungeon = GameManager.instance.GetComponent<DungeonManager>().getDungeonSaveData (this.dungeon_number);
        selectedDungeon.selected_level = level;

        this.Update_LevelStatus ();
	}

	public void Update_DungeonEnterStateBy_Level(int dungeonNumber){
		dungeonSave p_data = GameManager.instance.GetComponent<DungeonManager>().getDungeonSaveData (dungeonNumber);

		// A level can be entered when selected_level is at most clear_level; for example,
		// clear_level 4 allows levels 1 to 4. Higher levels grey the label and both entry buttons.
		if (p_data.selected_level <= p_data.clear_level ) {
			this.txt_Level.color = Color.white;
			this.btn_FreeTimer_DungeonEnter.GetComponent<Image>().color = Color.white;
			this.btn_JewelCost_DungeonEnter.GetComponent<Image>().color = Color.white;

			this.btn_FreeTimer_DungeonEnter.interactable = true;
			this.btn_JewelCost_DungeonEnter.interactable = true;
		} else {
			this.txt_Level.color = Color.gray;
			this.btn_FreeTimer_DungeonEnter.GetComponent<Image>().color = Color.gray;
			this.btn_JewelCost_DungeonEnter.GetComponent<Image>().color = Color.gray;
			
			this.btn_FreeTimer_DungeonEnter.interactable = false;
			this.btn_JewelCost_DungeonEnter.interactable = false;
		}
	}

	public void setRankPanel(int dungeonNumber){

        // Stops any pending posting before requesting this dungeon's rank and best ranker into the
        // given Text fields.
        GameManager.instance.GetComponent<DungeonNetworkManager>().Stop_Posting();
		GameManager.instance.GetComponent<DungeonNetworkManager> ().GetMyRankInThisDungeon (dungeonNumber, txt_my_rank);
        
		dungeonSave p_data = GameManager.instance.GetComponent<DungeonManager> ().getDungeonSaveData (dungeonNumber);		
		// The best level shown is clear_level minus one; for example, clear_level 5 displays 4 Lv.
		txt_my_best_lv.text = ( p_data.clear_level - 1 ) + " Lv";

        GameManager.instance.GetComponent<DungeonNetworkManager>().BestRankerInThisDungeon(dungeonNumber, txt_Ranker_Best_best_id, txt_Ranker_Best_lv);
    }

	public void SetDungeonUi( int dungeonNumber ){

		// The saved level is loaded before the reward and drop rows are built, because both scale
		// by CurDungeonLevel.
		this.Load_Level_FromDungeonSaveData ();

		DungeonManager dungeonManager = GameManager.instance.GetComponent<DungeonManager>();

		this.dungeon_data = dungeonManager.getDungeonData(dungeonNumber);		
		// Boss sprites load from Resources by dungeon number, for example BossSprite/3, and are
		// then scaled to 0.6 of native size.
		string p_spriteName = "BossSprite/" + dungeonNumber;
		Sprite p_spr = Resources.Load(p_spriteName, typeof(Sprite)) as Sprite;
		this.img_boss.sprite = p_spr;
		this.img_boss.SetNativeSize ();
		Vector3 vec = new Vector3( 0.6f, 0.6f );
		this.img_boss.gameObject.transform.localScale = vec;
        this.txt_Total_Ticket.text = GameManager.instance.stageManager.GetSaveData.Get_DungeonTicket() + "/" + GameManager.instance.stageManager.GetSaveData.MAX_dungeon_ticket + "장";
		this.txt_dungeon_name.text = dungeon_data.name;
		this.txt_enter_fee.text = GameManager.instance.GetComponent<DungeonManager> ().get_CalDungeonEnterFee (dungeonNumber).ToString ();
        this.txt_need_ticket_amount.text = dungeon_data.ticket + "장";
        this.txt_reward_gold.text = NumberChanger.Get_ABC_number(dungeon_data.reward_gold * this.CurDungeonLevel);
		
		List<DungeonDropItem> itemList = dungeonManager.getDungeonDropItems (dungeonNumber); // 나오는 웨폰의 리스트
		
		// reset
		for( int i=0; i<weapone_list_items.Count; i++ ){
			Destroy(weapone_list_items[i].gameObject);
		}
		weapone_list_items.Clear ();
		
		// 하단 아이템 띄우기.
		for( int i=0; i<itemList.Count; i++ ){
			GameObject p_item = Instantiate( this.prefab_Dungeon_Get_weapone_listItem );
			p_item.transform.SetParent(this.panel_weapone_enable_to_get.transform);
			p_item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f );
			
			weapone_list_items.Add(p_item);
			p_item.GetComponent<prefab_DungeonWeaponeGetItemList>().setSpec(itemList[i]);
			p_item.GetComponent<prefab_DungeonWeaponeGetItemList>().Update_By_Dungeon_Level(this.CurDungeonLevel);
		}

        
        
        // The stage check runs first, and the per-level check runs only when it passes, so a
        // locked dungeon stays greyed whatever level is picked.
        bool canChallenge = this.Update_StageCanChallenge();
        this.setRankPanel(dungeonNumber);

        if (canChallenge)
        {
            this.Update_DungeonEnterStateBy_Level(dungeonNumber);
        }

	}
}
