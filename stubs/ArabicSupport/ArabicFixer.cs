// Stand-in for the ArabicSupport Unity plugin (ArabicFixer): the text is returned unshaped, as shaping is the renderer's part.
namespace ArabicSupport
{
	public static class ArabicFixer
	{
		public static string Fix(string str)
		{
			return str;
		}
	}
}
