// Stand-in for the GoogleAnalyticsHelper component: logs each event through Debug.Log and sends nothing.
using UnityEngine;

public class GoogleAnalyticsHelper : MonoBehaviour {
	public static GoogleAnalyticsHelper Instance { get; private set; }
	static string trackingId, domain;

	void Awake() {
		Instance = this;
	}

	void OnDestroy() {
		if (Instance == this) Instance = null;
	}

	public static void Settings(string accountId, string domainName) {
		trackingId = accountId;
		domain = domainName;
	}

	public static void LogEvent(string page, string category, string action, string opt_label, int opt_value) {
		Debug.Log(string.Format("Analytics event ({0} @ {1}): page={2} category={3} action={4} label={5} value={6}", trackingId, domain, page, category, action, opt_label, opt_value));
	}
}
