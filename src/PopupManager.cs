using System.Linq;

/// <summary>
/// The one popup on screen: its title, texts and buttons, localized, and a callback for each
/// button. A press closes the popup, then calls that button's callback.
/// </summary>
public static class PopupManager
{
	public delegate void PopupCallback();

	public enum PopupType
	{
		PopupWaitingPayment,
		CoinDeductQuestion,
		General,
		Success
	}

	public static string Title;
	public static string[] Texts;
	public static string[] Buttons;
	private static PopupCallback[] s_callbacks;

	public static bool IsShowing()
	{
		return Buttons != null;
	}

	/// <summary>
	/// The default button and the type only choose how the popup looks, and nothing is drawn here.
	/// </summary>
	public static void Show(string title, object[] texts, string[] buttons, PopupCallback[] callbacks, int defaultButton, PopupType type)
	{
		Title = title.L();
		Texts = texts.Select(t => t.ToString().L()).ToArray();
		Buttons = buttons.Select(b => b.L()).ToArray();
		s_callbacks = callbacks;
	}

	public static void Press(int button)
	{
		PopupCallback callback = s_callbacks[button];
		Title = null;
		Texts = Buttons = null;
		s_callbacks = null;
		if (callback != null) callback();
	}
}
