using TMPro;

namespace Zalvevex
{
    /// <summary>
    /// Splash that shows a single award (coins, gems, a power-up) with its name and description.
    /// </summary>
    public class OneAwardAnimation : SplashAnimation<Award>
    {
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI descriptionLabel;

        public override void Init(Award data)
        {
            base.Init(data);
            nameLabel.text = data.LocalizedName;
            // ToString gives the award's description with its amount, e.g. the coins granted.
            descriptionLabel.text = data.ToString();
        }
    }
}
