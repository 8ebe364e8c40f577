/*
 * Plain mutable pair of float width and height.
 */
namespace RalriBex.Vr.Helpers
{
    public class Size
    {
        /// <summary>Width</summary>
        public float Width { get; set; }

        /// <summary>Height</summary>
        public float Height { get; set; }
    }
}
