/*
 * After flashTime seconds, fades every image from white to black over two seconds by setting equal
 * RGB values with full alpha, then loads SceneLogin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneFlash : MonoBehaviour
{
    bool allowFlash;

    public Image[] images;
    public float flashTime = 3;
    private float time = 2f;

    void Update()
    {
        flashTime -= Time.deltaTime;
        if (flashTime <= 0 && allowFlash == false)
        {
            allowFlash = true;
        }

        if (allowFlash)
        {
            time -= Time.deltaTime;

            float value = Mathf.Clamp01(time / 2);

            for (int i = 0; i < images.Length; i++)
            {
                // Example: one second into the fade, value is 0.5, a mid grey.
                images[i].color = new Color(value, value, value);
            }

            if (time <= 0)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("SceneLogin");
            }
        }
    }
}
