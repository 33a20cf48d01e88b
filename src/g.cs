/// <summary>
/// Short global helpers.
/// </summary>
public static class g
{
    /// <summary>
    /// The number with at least two digits, e.g. 0 gives "00" and 23 gives "23".
    /// </summary>
    public static string twoDigitString(int value)
    {
        return value.ToString("d2");
    }
}
