/*
 * One row of the focus record list, showing a task text and its time in whole minutes, and
 * re-rendering the time label whenever the language changes.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

public class ItemRecord : MonoBehaviour
{
    public Text txt_focusContent; 
    public Text txt_focusTime;

    /// <summary>
    /// Kept so OnLocalizeEvent can rebuild the label without the seconds value.
    /// </summary>
    private int minutes;

    // Start is called before the first frame update
    void Start()
    {
        LocalizationManager.OnLocalizeEvent += OnLocalizeEvent;
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalizeEvent;
    }
    public void SetFocusContent(string focusContent)
    {
        txt_focusContent.text = focusContent;
    }

    public void SetFocusTime(float focusTime)
    {
        // focusTime is in seconds and Mathf.RoundToInt rounds halves to even: 90 s gives 2, 150 s
        // gives 2, 170 s gives 3.
        minutes = Mathf.RoundToInt(focusTime / 60);
        txt_focusTime.text = minutes.ToString() + " " + LocalizationManager.GetTranslation("Minutes");
    }

    void OnLocalizeEvent()
    {
        txt_focusTime.text = minutes.ToString() + " " + LocalizationManager.GetTranslation("Minutes");
    }
}
