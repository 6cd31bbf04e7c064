// Stand-in for LeanTween (DentedPixel): the game imports the namespace but uses nothing from it.
namespace DentedPixel
{
	internal static class NamespacePlaceholder
	{
	}
}
