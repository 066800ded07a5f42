// Stand-in for Unity's UI Image and Text: they keep what the scripts set, for the player to print.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        private float fill = 1f;

        public Sprite sprite;
        public Color color = new Color(1, 1, 1);

        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount
        {
            get { return this.fill; }
            set { this.fill = System.Math.Max(0f, System.Math.Min(1f, value)); }
        }
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }
}
