/*
 * Shows the text asset in the attached Text, then removes itself.
 */
using UnityEngine;

public class VersionFieldController : MonoBehaviour
{
    public TextAsset itsVersionText;

    void Start()
    {
        GetComponent<UnityEngine.UI.Text>().text = itsVersionText.text;
        Destroy(this);
    }
}
