using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a week label Text and has no behaviour of its own.
/// </summary>
public class ItemWeek : MonoBehaviour
{
    public Text txt_Week;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
