/*
 * Shows a message dialog through WindowManager. The optional callback passed to Show is handed to
 * the window's OnCloseFinish in Start, so it runs once the dialog finishes closing after OK is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DlgAlert : MonoBehaviour {

    [SerializeField]
    Text messageText;
    [SerializeField]
    Button buttonOK;

	System.Action OnConfirm;

    public static void Show(string message, System.Action callback = null)
    {
        DlgAlert dlg = WindowManager.ShowDialog<DlgAlert>();
        dlg.messageText.text = message;
		dlg.OnConfirm = callback;
    }

    void Start()
    {
        buttonOK.onClick.AddListener(Close);
		Window win = GetComponent<Window> ();
		if (win) {
			win.OnCloseFinish = OnConfirm;
		}
    }

    void Close()
    {
        WindowManager.CloseWindow(gameObject);
    }
}
