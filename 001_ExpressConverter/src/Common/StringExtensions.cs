namespace ExpressConverter.Common;

/// <summary>
/// Case-insensitive string comparisons used by name lookups.
/// </summary>
public static class StringExtensions
{
	public static bool EqualsIgnoreCase(this string? value, string? other)
		=> string.Equals(value, other, StringComparison.OrdinalIgnoreCase);

	public static bool EqualsNoCase(this string? value, string? other)
		=> value.EqualsIgnoreCase(other);
}
