/*
 * Holds upgrade data and builds stat text from it. Subclasses override GetUpgradeStats, and the
 * helpers append one line per stat: the upgraded value when it differs, else a blank line.
 */
using System.Text;

// Base class for upgrade data.
[System.Serializable]
public class UpgradeData
{
    // All this becomes is a function to get the niceified data.
    public virtual string GetUpgradeStats(UpgradeData data, UpgradeData upgrade)
    {
        // The base type has no stats, so it returns an empty string.
        return string.Empty;
    }

    protected static void AddUpgradeStat(StringBuilder builder, int stat, int upgradeStat)
    {
        string appendString = "-> {0}\n";

        // For example, stat 10 and upgradeStat 12 append "-> 12" and a newline. Equal values
        // append only a newline, so each stat still takes exactly one line.
        if (upgradeStat != stat)
        {
            builder.AppendFormat(appendString, upgradeStat);
        }
        else
        {
            builder.Append("\n");
        }
    }

    protected static void AddUpgradeStat(StringBuilder builder, float stat, float upgradeStat)
    {
        string appendString = "-> {0}\n";

        // The float overload compares exactly, so any difference at all prints the upgraded value.
        if (upgradeStat != stat)
        {
            builder.AppendFormat(appendString, upgradeStat);
        }
        else
        {
            builder.Append("\n");
        }
    }
}
