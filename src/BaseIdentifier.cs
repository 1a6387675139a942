/*
 * Holds a name and author pair that identifies an item, and raises Changed whenever either one is
 * assigned. Equality and hashing use both strings, and IsValid requires both to be non-empty.
 * ToString picks one of three display forms, depending on a name prefix and on validity.
 */
using System;
using System.Diagnostics.Contracts;

/// <summary>
/// Identifies an item by its name and author
/// </summary>
[Serializable]
public class BaseIdentifier : ZalraLix.MySerializable, IEquatable<BaseIdentifier>
{
	private string name = string.Empty;
	private string author = string.Empty;

	public BaseIdentifier(string name, string author)
	{
		Name = name;
		Author = author;
	}

	public BaseIdentifier()
	{
	}

	public string Name
	{
		get { return name; }
		set
		{
			// Changed fires on every assignment, even when the new value equals the old one.
			name = value;
			OnChanged();
		}
	}

	public string Author
	{
		get { return author; }
		set
		{
			author = value;
			OnChanged();
		}
	}

	public bool IsValid
	{
		get { return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Author); }
	}

	public event Action Changed;

	private void OnChanged()
	{
		if (Changed != null)
			Changed();
	}

	public override string ToString()
	{
		Contract.Ensures(Contract.Result<string>() != null);

		// When Name has this prefix, Replace removes every occurrence of it, not only the leading
		// one, and Author is not shown.
		if (Name.StartsWith(ResourceStrings.DecodeString(-412302006)))
			return Name.Replace(ResourceStrings.DecodeString(-412302006), string.Empty);

		if (IsValid)
			return Name + ResourceStrings.DecodeString(-412302014) + ZalraLix.L.Loc(ResourceStrings.DecodeString(-412301989))
				+ ResourceStrings.DecodeString(-412301973) + Author;

		return ZalraLix.L.Loc(ResourceStrings.DecodeString(-412301981));
	}

	public bool Equals(BaseIdentifier other)
	{
		return other != null && Name == other.Name && Author == other.Author;
	}

	public override bool Equals(object obj)
	{
		var other = obj as BaseIdentifier;
		return other != null && Equals(other);
	}

	public override int GetHashCode()
	{
		// XOR keeps the hash consistent with Equals, and swapping name and author gives the same
		// hash.
		return Name.GetHashCode() ^ Author.GetHashCode();
	}

	internal void Clear()
	{
		// The chained assignment sets Name first, then Author, so Changed fires twice.
		Author = Name = string.Empty;
	}

	internal void CopyFrom(BaseIdentifier other)
	{
		Author = string.Copy(other.Author);
		Name = string.Copy(other.Name);
	}
}
