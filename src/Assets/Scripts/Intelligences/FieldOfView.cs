/*
 * Vision cone: full horizontal and vertical angles in degrees, plus range.
 */
namespace Assets.Scripts.Intelligences
{
    public struct FieldOfView
    {
        public float HorizontalAngle { get; set; }

        public float VerticalAngle { get; set; }

        public float Distance { get; set; }
    }
}
