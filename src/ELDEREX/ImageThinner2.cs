using System.Drawing;

namespace ELDEREX
{
    /// <summary>Zhang-Suen skeleton of the dark parts of an image, then freed of its staircase corners.</summary>
    public static class ImageThinner2
    {
        // After thinning, a pixel whose only two neighbours are one vertical and one horizontal (an L corner of a
        // staircase) is dropped: its neighbours still touch diagonally, so the line stays 8-connected and 1 pixel wide.
        public static bool[,] ThinningImage(Image image, double threshold)
        {
            var p = ImageThinner1.ZhangSuen(ImageThinner1.Dark(image, threshold));
            int width = p.GetLength(0), height = p.GetLength(1);
            bool On(int x, int y) => x >= 0 && y >= 0 && x < width && y < height && p[x, y];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    if (!p[x, y])
                    {
                        continue;
                    }
                    var count = 0;
                    for (var dx = -1; dx <= 1; dx++)
                    {
                        for (var dy = -1; dy <= 1; dy++)
                        {
                            count += (dx != 0 || dy != 0) && On(x + dx, y + dy) ? 1 : 0;
                        }
                    }
                    var vertical = On(x, y - 1) || On(x, y + 1);
                    var horizontal = On(x - 1, y) || On(x + 1, y);
                    if (count == 2 && vertical && horizontal)
                    {
                        p[x, y] = false;
                    }
                }
            }
            return p;
        }
    }
}
