using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The light groups a grouper has formed, each gathering nearby lights that act as one.
/// </summary>
internal sealed class GroupList : List<LightGroup>
{
    /// <summary>
    /// Every group as a light, in list order.
    /// </summary>
    public List<LightSource> GetLightList()
    {
        return this.Cast<LightSource>().ToList();
    }

    /// <summary>
    /// The groups that cast shadows: the three brightest (the shadow shader takes three lights),
    /// brightest first.
    /// </summary>
    public List<LightSource> GetShadowLightList()
    {
        return this.OrderByDescending(group => group.Intensity).Take(3).Cast<LightSource>().ToList();
    }

    /// <summary>
    /// The lights of all groups.
    /// </summary>
    public IEnumerable<CueItem> GetAllItems()
    {
        return this.SelectMany(group => group.Children);
    }
}
