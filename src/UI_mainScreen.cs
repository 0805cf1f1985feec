using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Taps fill the fever gauge; reaching the goal starts a timed boost, after which the gauge and
/// count reset.
/// </summary>
public class UI_mainScreen : MonoBehaviour {

	public Slider bar_fever;

	public Text _txt_NormalQuestAdd_Alert;

	public GameObject btn_stage_lock;

	// Fever Active
	public int FeverTouchCountGoal = 300;
	private int FeverTouchCount_Counter;
	private bool m_FeverMode;

	// Fever Active Time;
	public float init_FeverActiveTime = 3f;

    private void Start() {
		updateFeverBar();
	}

	private void Update() {
		if (!GameManager.instance.uiManager.POPUP_ON) {
			// 화면 클릭시 
			if (Input.GetMouseButtonDown(0)) {
				// Taps during fever mode are ignored, so the count cannot pass the goal and
				// restart the boost while it runs.
				if (!m_FeverMode) // is not fever-mode > Bar Counting.
					updateFeverCount();
			}
		}
	}

	// 강화 Level에 따라 최대치를 변경합니다.
	private float getFeverActiveTime() {
		float time = init_FeverActiveTime;
		time += (float)GameManager.instance.player.fever_active_time_limit;

		return time;
	}

	// Fever Circle Bar  업데이트
	private void updateFeverBar() {
		// Cast to float so the ratio is fractional; 150 of 300 taps shows 0.5. A goal of zero
		// gives infinity or NaN.
		bar_fever.value = (float)FeverTouchCount_Counter / (float)FeverTouchCountGoal;
	}

	private void setFeverMode() {
		GameManager.instance.player.setFeverAnimationBody(true);
		m_FeverMode = true;

		// Change Attack Mode of Player_EquiptWeapones
		GameManager.instance.player.set_FeverModeToAll_EquiptWeapone(m_FeverMode);

		StartCoroutine(FeverActive_BarReduce());
	}

	IEnumerator FeverActive_BarReduce() {
		float MaxTime = getFeverActiveTime();
		float timer = 0;
		bool _finish = false;
		// The gauge drains in one-second steps, so a 3.5 s boost ends after 4 s, when the timer
		// first reaches the time limit.
		float term = 1f;

		while (!_finish) {
			yield return new WaitForSeconds(term);
			timer += term;

			// With a 3 s limit the gauge reads 2/3, 1/3, then 0.
			float percent = (MaxTime - timer) / MaxTime;
			bar_fever.value = percent;

			// 시간이 완료되면
			if (timer >= MaxTime) {
				_finish = true;
			}
		}

		releaseFeverMode();
	}

	private void releaseFeverMode() {
		GameManager.instance.player.setFeverAnimationBody(false);
		FeverTouchCount_Counter = 0;
		updateFeverBar();
		m_FeverMode = false;

		// Release Attack Mode of Player_EquiptWeapones
		GameManager.instance.player.set_FeverModeToAll_EquiptWeapone(m_FeverMode);
	}

	// Fever Circle Bar Update.
	private void updateFeverCount() {
		FeverTouchCount_Counter++;
		// The tap that reaches the goal starts fever mode before the bar refresh below, so the bar
		// shows full until the first drain step.
		if (FeverTouchCount_Counter >= FeverTouchCountGoal) {
			// Set Fever Mode On.
			setFeverMode();
		}

		updateFeverBar();
	}
}
