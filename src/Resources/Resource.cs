using System.Drawing;

namespace Musicart.Resources
{
    /// <summary>
    /// The 7x7 indicator images, red.png and blue.png beside this file, embedded in the assembly.
    /// </summary>
    internal class Resource
    {
        static readonly Bitmap _red = new Bitmap(typeof(Resource), "red.png");
        static readonly Bitmap _blue = new Bitmap(typeof(Resource), "blue.png");

        internal static Bitmap red
        {
            get { return _red; }
        }
        internal static Bitmap blue
        {
            get { return _blue; }
        }
    }
}
