/*
 * Sends game events to GoogleAnalyticsHelper, but only outside the editor. Init attaches and
 * configures the helper on a host object, and Event calls are dropped while
 * GoogleAnalyticsHelper.Instance is null.
 */
using UnityEngine;

public class Stats {
	public static void Init(GameObject host) {
		if (!Application.isEditor) {
			GoogleAnalyticsHelper ga = GoogleAnalyticsHelper.Instance;
			// An existing instance is reused, so a repeated Init adds no second component.
			if (ga == null) {
				ga = host.AddComponent<GoogleAnalyticsHelper>();
			}
			GoogleAnalyticsHelper.Settings("YOUR_TRACKING_ID", "127.0.0.1");
		}
	}

	/// <summary>
	/// Logs an Event that happens in the game.
	/// </summary>
	/// <param name="page">Page.</param>
	/// <param name="category">Category.</param>
	/// <param name="action">Action.</param>
	public static void Event(string page, string category, string action) {
		// The short form sends an empty label and a zero value.
		Event(page, category, action, string.Empty, 0);
	}

	public static void Event(string page, string category, string action, string opt_label, int opt_value) {
		GoogleAnalyticsHelper ga = GoogleAnalyticsHelper.Instance;

		if (!Application.isEditor && ga != null) {
			GoogleAnalyticsHelper.LogEvent(page, category, action, opt_label, opt_value);
		}
	}
}
