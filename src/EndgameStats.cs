using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Text for the end-of-game scoreboard.
/// </summary>
public static class EndgameStats
{
	/// <summary>
	/// One "count x name" line per kind, most killed first; empty when nothing was killed.
	/// </summary>
	public static string PrintKillList(Dictionary<string, int> killList)
	{
		StringBuilder sb = new StringBuilder();
		if (killList != null) {
			foreach (KeyValuePair<string, int> kill in killList.OrderByDescending(k => k.Value).ThenBy(k => k.Key)) {
				if (sb.Length > 0) {
					sb.Append('\n');
				}
				sb.AppendFormat("{0} x {1}", kill.Value, kill.Key);
			}
		}
		return sb.ToString();
	}
}
