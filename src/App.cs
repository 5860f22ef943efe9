using System.IO;
using I2.Loc;
using UnityEngine;

/// <summary>
/// App-wide settings and services: screen size in dip, the rate dialog and sharing.
/// </summary>
public class App : MonoBehaviour
{
	public static App current;

	public int minGridsSolvedBeforeInterstitials = 3;
	public string linesSortingLayer = "Lines";
	public string storeUrl;

	private const string RatedKey = "appRated";

	private static string shareScreenshotPath
	{
		get { return Path.Combine(Application.persistentDataPath, "share.png"); }
	}

	/// <summary>
	/// Screen size in device-independent pixels (160 per inch).
	/// </summary>
	public Vector2 screenSizeDip
	{
		get { return new Vector2(Screen.width, Screen.height) * (160f / Screen.dpi); }
	}

	private void Awake()
	{
		current = this;
	}

	/// <summary>
	/// Asks for a rating, unless already rated and not forced. True when the dialog was shown.
	/// </summary>
	public bool ShowRateAppDialog(bool force)
	{
		if (!force && PlayerPrefs.GetInt(RatedKey, 0) == 1)
		{
			return false;
		}

		var popup = new MNPopup(LocalizationManager.GetTermTranslation("Rate_Title"), LocalizationManager.GetTermTranslation("Rate_Message"));
		popup.AddAction(LocalizationManager.GetTermTranslation("Rate_Now"), () =>
		{
			PlayerPrefs.SetInt(RatedKey, 1);
			PlayerPrefs.Save();
			Application.OpenURL(storeUrl);
		});
		popup.AddAction(LocalizationManager.GetTermTranslation("Rate_Later"), () => { });
		popup.Show();
		return true;
	}

	public void Share(string text, bool withScreenshot)
	{
		ShareSheet.Share(text, withScreenshot ? shareScreenshotPath : null);
	}

	public void CaptureShareScreenshot()
	{
		ScreenCapture.CaptureScreenshot(shareScreenshotPath);
	}
}
