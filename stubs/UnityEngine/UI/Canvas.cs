/*
 * Stand-in for the engine's Canvas and CanvasGroup components (namespace UnityEngine): their
 * settings are kept, nothing is drawn. A CanvasGroup's interactable = false makes the Selectables
 * under it non-interactable, and blocksRaycasts = false keeps taps (UI.UIInput) from reaching the
 * objects under it.
 */
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] Camera m_WorldCamera;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] int m_SortingOrder;

        public Camera worldCamera { get => m_WorldCamera; set => m_WorldCamera = value; }
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;

        public float alpha { get => m_Alpha; set => m_Alpha = value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }
}
