/*
 * Shows the Chinese version of a building's sign when GameManager's language is Chinese and the
 * English one for any other language, chosen once at Start.
 */
using UnityEngine;

public class ChangeBuildingLanuage : MonoBehaviour {

    [SerializeField] Transform zhTransform;
    [SerializeField] Transform enTransform;

    void Start () {

        if (GameManager.Instance.CurLanguageID == LanguageID.Chinese)
        {
            zhTransform.gameObject.SetActive(true);
            enTransform.gameObject.SetActive(false);
        }
        else
        {
            zhTransform.gameObject.SetActive(false);
            enTransform.gameObject.SetActive(true);
        }
    }
}
