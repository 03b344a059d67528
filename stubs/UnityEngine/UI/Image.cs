/*
 * Stand-in for the engine's Image component (UnityEngine.UI): its sprite and fill amount (0..1,
 * full by default; it works whatever the image's type). SetNativeSize has no art to size to here
 * and changes nothing.
 */
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        public void SetNativeSize() { }
    }
}
