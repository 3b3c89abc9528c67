/*
 * Places a squad history row's name and date labels from the GUI camera's screen width, then sets
 * their texts.
 */
using UnityEngine;

public class ProfileSocialsSquadsElement : MonoBehaviour {
    public tk2dTextMesh squadName;
    public tk2dTextMesh squadDate;
    public float Multiplier;

    public void Init(string name, string date)
    {
        tk2dCamera cam = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();
        // With W = xMax*2 - 96, each label sits at ±x - W/4. For xMax 480 and Multiplier 0.5, W =
        // 864 and x = 216, so the name lands at -432 and the date at 0.
        float x = ((cam.ScreenExtents.xMax * 2.0f - 96.0f) * Multiplier) / 2.0f;
        squadName.transform.localPosition = new Vector3(-x - ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f), squadName.transform.localPosition.y, squadName.transform.localPosition.z);
        squadDate.transform.localPosition = new Vector3(x - ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f), squadDate.transform.localPosition.y, squadDate.transform.localPosition.z);

        squadName.text = name;
        squadDate.text = date;
    }
}
