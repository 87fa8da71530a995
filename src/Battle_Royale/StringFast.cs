/*
 * Holds one StringBuilder for its whole life, sized by the constructor's capacity; S and A return
 * the same instance so calls chain, as S("Kills ").A(5) gives "Kills 5".
 */
using System.Text;

namespace Battle_Royale
{
	/// <summary>
	/// Reusable text buffer: S sets the text, A appends to it.
	/// </summary>
	public class StringFast
	{
		private readonly StringBuilder builder;

		public StringFast(int capacity)
		{
			builder = new StringBuilder(capacity);
		}

		public StringFast S(string value)
		{
			// Length 0 empties the text but keeps the buffer's capacity.
			builder.Length = 0;
			builder.Append(value);
			return this;
		}

		public StringFast S(int value)
		{
			builder.Length = 0;
			builder.Append(value);
			return this;
		}

		public StringFast A(string value)
		{
			builder.Append(value);
			return this;
		}

		public StringFast A(int value)
		{
			builder.Append(value);
			return this;
		}

		public override string ToString()
		{
			return builder.ToString();
		}
	}
}
