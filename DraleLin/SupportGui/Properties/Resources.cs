/*
 * Gives the support GUI typed access to its embedded resources: one icon, read through a single
 * resource manager for this assembly on each get.
 */
namespace DraleLin.Properties
{
  /// <summary>
  /// The support GUI's resources (DraleLin\Resources\Icon.resx).
  /// </summary>
  internal static class Resources
  {
    private static readonly System.Resources.ResourceManager resourceManager =
      new System.Resources.ResourceManager("DraleLin.Properties.Resources", typeof(Resources).Assembly);

    internal static System.Drawing.Icon fenbefen_spiral
    {
      get { return (System.Drawing.Icon)resourceManager.GetObject("fenbefen_spiral"); }
    }
  }
}
