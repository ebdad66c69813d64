/// <summary>
/// Holds fixed data for the three special hero upgrades: a display name, a resource index and a
/// cost. GetInfo builds a new instance on every call and returns null for values outside the enum's
/// cases.
/// </summary>
public class SpecialHeroUpgradeInfo
{
    public enum SpecialHeroUpgrade
    {
        WarWolf = 0,
        Gargoyle = 1,
        SmartAttacks = 2
    }

    internal readonly SpecialHeroUpgrade Upgrade;
    internal readonly string name;
    public readonly int resindex;
    internal readonly int cost;

    public SpecialHeroUpgradeInfo(SpecialHeroUpgrade u, string n, int rindex, int c)
    {
        name = n;
        cost = c;
        resindex = rindex;
        Upgrade = u;
    }

    public static SpecialHeroUpgradeInfo GetInfo(SpecialHeroUpgrade upgrade)
    {
        switch (upgrade)
        {
            case SpecialHeroUpgrade.WarWolf:
                return new SpecialHeroUpgradeInfo(upgrade, "War Wolf", 16, 200);
            case SpecialHeroUpgrade.Gargoyle:
                return new SpecialHeroUpgradeInfo(upgrade, "Gargoyle", 17, 500);
            case SpecialHeroUpgrade.SmartAttacks:
                // SmartAttacks is shown under the name Intelligence.
                return new SpecialHeroUpgradeInfo(upgrade, "Intelligence", 26, 50);                
        }
        // Reached only for a value that matches no case, such as an integer cast to the enum.
        return null;
    }
}
