// Small replacement for the RectpackSharp library, written from the plug-in's callers: a rectangle to pack, its
// position (X, Y) set by RectanglePacker.Pack, its size and an Id the caller uses to find it back.
namespace RectpackSharp
{
    public struct PackingRectangle
    {
        public PackingRectangle(uint x, uint y, uint width, uint height, int id = 0)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Id = id;
        }

        public uint X { get; set; }
        public uint Y { get; set; }
        public uint Width { get; set; }
        public uint Height { get; set; }
        public int Id { get; set; }
        public uint Area => Width * Height;

        public override string ToString() => "Rectangle " + Id + ": " + Width + " x " + Height + " at " + X + ", " + Y;
    }
}
