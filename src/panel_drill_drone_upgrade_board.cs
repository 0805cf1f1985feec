/*
 * Shows the drill drone upgrade card. refreshSpec reads the saved drone level (0 to 4), maps it to
 * the level to display, and fills the name, price, attack spec and animation from that level's CSV
 * row. At level 0, buying goes through an in-app purchase; at higher levels, DrillDroneManager
 * performs the upgrade and the card refreshes on success. At level 4 the price is hidden and the
 * card reads as purchased.
 */
using UnityEngine;
using UnityEngine.UI;

public class panel_drill_drone_upgrade_board : MonoBehaviour {
	
	public Text txt_drill_drone_name;
	public Text txt_drill_drone_spec;
	public Text txt_drill_drone_price_txt;
	public Text txt_drill_drone_buy_explain;

	public Animator animator;

	int drillDroneLevel;		// 현재 드릴 드론 레벨   0~4
	// int level 은 실제 데이터 레벨
	// 0레벨 일때는 1레벨 ui를 띄워준다.

	void Start () {
		refreshSpec ();
	}

	void OnBecameVisible(){
		refreshSpec ();
	}

	public void refreshSpec(){
		drillDroneLevel = GameManager.instance.GetComponent<DrillDroneManager>()._saveData.drillDrone_Level;
		this.updateSpec(this.getUiDrillLevel());

		// updateSpec always re-enables the price first, so hiding it for the top level must come
		// afterwards.
		if ( drillDroneLevel == 4 ) {
			this.Hide_BuyButton (false);
		}
	}

	// 사용자에게 보여줄 ui 드릴 레벨
	public int getUiDrillLevel(){
		// Displays the next level to buy: saved levels 0 to 3 map to 1 to 4, and 4 stays at 4.
		if ( drillDroneLevel < 4 ) {
			return drillDroneLevel + 1;
		} 
		return drillDroneLevel;
	}

	public void OnClick_Buy(){

		// At level 0, the purchase is handed to the IAP manager and this handler does not refresh
		// the card.
		if ( drillDroneLevel == 0 ) {
			// 0일때 가격표의 드릴드론부터 구매가 가능하다.
			GameManager.instance.iapManager.Buy_DrillDrone ();

		} else if (GameManager.instance.GetComponent<DrillDroneManager> ().updateDrillDroneLevel ()) {
			refreshSpec ();
		}
	}

	public void Hide_BuyButton(bool flag){
		this.txt_drill_drone_price_txt.gameObject.SetActive (flag);
		if (flag == false) {
			this.txt_drill_drone_buy_explain.text = "구매완료";
		} else {
			this.txt_drill_drone_buy_explain.text = "구매하기";
		}
	}

	public void updateSpec( int drillDroneLevel ){

		this.Hide_BuyButton (true);

		DrillDroneCSV csv = GameManager.instance.GetComponent<DrillDroneManager>().getDrillDroneCSV_Data (drillDroneLevel);

		// Level 0 is shown as level 1 and uses the level 1 data row.
		if ( drillDroneLevel == 0 ) {
			this.txt_drill_drone_name.text = "1단계\n드릴드론";
			csv = GameManager.instance.GetComponent<DrillDroneManager> ().getDrillDroneCSV_Data (1); // 1단계 보여줌
		} else if ( drillDroneLevel == 1 ) {
			this.txt_drill_drone_name.text = "1단계\n드릴드론";
		} else if ( drillDroneLevel == 2 ) {
			this.txt_drill_drone_name.text = "2단계\n하이퍼 드릴드론";
		} else if ( drillDroneLevel == 3 ) {
			this.txt_drill_drone_name.text = "3단계\n드릴웜";
		} else if ( drillDroneLevel == 4 ) {
			this.txt_drill_drone_name.text = "4단계\n하이퍼 드릴웜";
		}

		if (csv != null) {
			// price_type 1 is shown as a cash price with a yellow glint; any other type is shown
			// as a count with a cyan glint.
			if( csv.price_type == 1){
				txt_drill_drone_price_txt.GetComponent<CustomOutline> ().glintColor = Color.yellow;
				txt_drill_drone_price_txt.text = csv.price + "원";
			} else {
				txt_drill_drone_price_txt.GetComponent<CustomOutline> ().glintColor = Color.cyan;
				txt_drill_drone_price_txt.text = csv.price.ToString () + "개";
			}
		}

		// Reads csv after the null check block, so it relies on a data row existing for this
		// level.
		this.txt_drill_drone_spec.text = "쉽탱의 총 공격력의 " + NumberChanger.Get_Percentage_number(csv.attack_damage) + "로\n초당 5회 공격";

		// Animation state names are built from the level, for example drill_drone_ani3.
		animator.Play ("drill_drone_ani" + drillDroneLevel);
	}
}
