/*
 * Fills the scrolled list with LocationManager's locations when it starts.
 */
using Zalvevex.Common.GUI;

namespace Zalvevex.GUI
{
  public class LocationList : ScrolledList<Location, LocationUIElement>
  {

    protected override void Start()
    {
      LoadView(Zalvevex.LocationManager.Locations);
    }

  }
}
