namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// The panel just opened and the one that was on top before it (null at the first opening).
    /// </summary>
    public class PanelOpenData
    {
        public readonly Panel openedPanel;
        public readonly Panel closedPanel;

        public PanelOpenData(Panel openedPanel, Panel closedPanel)
        {
            this.openedPanel = openedPanel;
            this.closedPanel = closedPanel;
        }
    }
}
