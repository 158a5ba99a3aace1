/// <summary>
/// Forwards text to ArabicSupport.ArabicFixer.Fix and returns that result.
/// </summary>
public class MyArabicFixer
{
    public static string Fix(string str)
    {
		return ArabicSupport.ArabicFixer.Fix (str);
    }
}
