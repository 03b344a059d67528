/*
 * Stand-in for the engine's InputField (UnityEngine.UI): the text typed (the host's `type` sets
 * it; null gives ""). No keyboard opens.
 */
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
