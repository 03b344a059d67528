/*
 * When isLoadFromBoot is set, loads SceneLogin and removes this starter. Otherwise it resets the
 * global _QOffset shader vector, waits 0.1 s, invokes GameManager's onLoadingCompleted if set,
 * then activates the race UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏开始入口
/// </summary>
public class GameStarter : MonoBehaviour
{
    [SerializeField]
    private bool isLoadFromBoot;

    [SerializeField]
    private UIRace uiRace;

    protected IEnumerator Start()
    {
        if (isLoadFromBoot)
        {
            SceneManager.LoadScene("SceneLogin");
            Destroy(gameObject);
        }
        else
        {
            Shader.SetGlobalVector("_QOffset", Vector4.zero);
            yield return new WaitForSeconds(0.1f);
            Debug.Log("load complete................");
            if (GameManager.Instance.onLoadingCompleted != null)
            {
                GameManager.Instance.onLoadingCompleted();
            }
            uiRace.gameObject.SetActive(true);
        }
    }
}
