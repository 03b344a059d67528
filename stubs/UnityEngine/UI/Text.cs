/*
 * Stand-in for the engine's Text component (UnityEngine.UI): the string shown and its font.
 * Setting text to null gives "" as in the engine.
 */
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
    }
}
