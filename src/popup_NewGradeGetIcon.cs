/*
 * Moves a grade icon from where it spawned to a destination object's position, then removes
 * itself. Start records both positions and schedules the move to begin after 0.3 seconds. Update
 * then interpolates over a further 0.3 seconds. On arrival the icon copies its sprite to the
 * destination when grade_up is set, spawns an effect there and destroys itself.
 */
using UnityEngine;

public class popup_NewGradeGetIcon : MonoBehaviour
{
    public GameObject Destination_Position;
    private float lerpTime = 0.3f;
    private float currentLerpTime = 0;
    private Vector3 start;
    private Vector3 goal;

    private bool animationStart = false;
    public bool grade_up = false;

    // Use this for initialization
    void Start()
    {
        start = this.transform.position;

        goal = Destination_Position.transform.position;

        // The invoke is cancelled in OnDestroy, so a destroyed icon never receives the delayed
        // call.
        Invoke("startAnimation", 0.3f);
    }

    void OnDestroy()
    {
        CancelInvoke("startAnimation");
    }

    private void startAnimation()
    {
        animationStart = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (animationStart == false)
            return;

        currentLerpTime += Time.deltaTime;

        // The timer is clamped so the final lerp lands exactly on the goal. Destroy only takes
        // effect at the end of the frame, so the lines after this block still run once with a
        // percentage of 1.
        if (currentLerpTime >= lerpTime)
        {
            currentLerpTime = lerpTime;
            if (grade_up)
            {
                Destination_Position.GetComponent<UnityEngine.UI.Image>().sprite = this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite;
            }
            setEffect();
            Destroy(this.gameObject);
        }

        float _percent = currentLerpTime / lerpTime;
        this.transform.position = Vector3.Lerp(start, goal, _percent);
    }

    public void setEffect()
    {
        // Effect 1 is used for a grade up and effect 2 otherwise. Both are spawned at the
        // destination and reparented under this icon's parent, keeping their world position, so
        // they outlive the icon.
        if (grade_up)
        {
            GameObject _obj = GameManager.instance.effectManager.setEffect(1, Destination_Position.transform.position);
            _obj.transform.SetParent(this.transform.parent, true);
        }
        else
        {
            GameObject _obj = GameManager.instance.effectManager.setEffect(2, Destination_Position.transform.position);
            _obj.transform.SetParent(this.transform.parent, true);
        }
    }
}
