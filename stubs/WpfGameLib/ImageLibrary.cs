// Stand-in for the maker's WpfGameLib.ImageLibrary, which can't be had. The game only names it
// in `using static`, so it holds nothing.
namespace WpfGameLib
{
    public static class ImageLibrary
    {
    }
}
